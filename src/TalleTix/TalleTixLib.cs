/*
 * Holds an empty class and a string extension that parses enum names ignoring case.
 */
using System;
using UnityEngine;

namespace TalleTix
{
    public class TalleTixLib
    {

    }

    public static class EnumOperations
    {
        public static T ParseEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
