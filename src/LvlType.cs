/*
 * Serializable named group of level textures; Quiz uses each texture's name as an answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LvlType  {

    public string name;
    public List<Texture2D> lvl;
}
