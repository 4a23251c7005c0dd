/*
 * Reads the current time from the Date header of an HTTP reply from a fixed address, or checks
 * that the address answers. GetInternetTimeSafe runs the request as a coroutine on the caller's
 * component and calls back with DateTime.MinValue on a request error. The blocking variants wait
 * in a loop and fall back to the local clock instead. The connection checks use a synchronous
 * HttpWebRequest and return false on any exception. All members are static and share no state.
 */
using UnityEngine;
using System.Net;
using System;
using UnityEngine.Networking;
using System.Collections;
using System.Globalization;

namespace Pet
{
    public class InternetTime : MonoBehaviour
    {
        /// <summary>
        /// Requests the time from the web server's date header and passes it to the callback.
        /// </summary>
        public static void GetInternetTimeSafe(MonoBehaviour instance, Action<DateTime> callback)
        {
            // The coroutine belongs to the given component, so it stops if that object is
            // destroyed or deactivated before the reply arrives.
            instance.StartCoroutine(SetRequest(callback));
        }

        private static IEnumerator SetRequest(Action<DateTime> callback)
        {
            var www = new UnityWebRequest("http://www.google.com");
            www.downloadHandler = new DownloadHandlerBuffer();

            // Yielding on the send operation resumes this coroutine only after the request
            // finishes, without holding up frames.
            yield return www.Send();

            DateTime dt;

            // On failure DateTime.MinValue is passed; callers test for it (a clock read here never
            // equalled their own later DateTime.Now).
            if (www.isError)
            {
                dt = DateTime.MinValue;
                Debug.Log(www.error);
            }
            else
            {
                // The 'GMT' in the pattern is matched as literal text, so AssumeUniversal is what
                // marks the parsed time as UTC. Without AdjustToUniversal, ParseExact then returns
                // it as local time.
                dt = DateTime.ParseExact(www.GetResponseHeader("date"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
            }
            // The request is disposed before the callback, since only the parsed DateTime is
            // passed on.
            www.Dispose();

            // With a null callback, the request only logs.
            if (callback != null)
                callback(dt);
        }

        /// <summary>
        /// Reads the time from the web server's date header, blocking until the request is answered.
        /// </summary>
        public static DateTime GetInternetTimeFast()
        {
            try
            {
                using (var www = new UnityWebRequest("http://www.google.com"))
                {
                    www.downloadHandler = new DownloadHandlerBuffer();
                    AsyncOperation request = www.Send();
                    // The loop spins without yielding, so the calling thread is held until the
                    // request reports done.
                    while (!request.isDone) { }
                    if (www.isError)
                    {
                        Debug.Log(www.error);
                    }
                    else
                    {
                        Debug.Log(1);
                        return DateTime.ParseExact(www.GetResponseHeader("date"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Message: " + ex.Message);
            }

            // This is reached after a request error or an exception, and the local clock is
            // returned instead.
            return DateTime.Now;           
        }

        public static void GetInternetTimeFast(Action<DateTime> callback)
        {
            // The local clock is the fallback, passed to the callback when the request reports an
            // error; if an exception is thrown, the callback is not called at all.
            DateTime t = DateTime.Now;

            try
            {
                string url = "http://www.google.com";
                WWWForm form = new WWWForm();
                // WWW starts asynchronously; it is waited for before its error and header are read.
                WWW www = new WWW(url, form);
                while (!www.isDone) { }
                if (www.error != null)
                {
                    print(www.error);
                }
                else
                {
                    print(www.text);
                    t = DateTime.ParseExact(www.responseHeaders["date"], "ddd, dd MMM yyyy HH:mm:ss 'GMT'", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
                }
                www.Dispose();

                if (callback != null)
                    callback(t);
            }
            catch (Exception ex)
            {
                Debug.Log("Message: " + ex.Message);
            }
        }

        public static long DateTimeToSeconds(DateTime dateTime)
        {
            // Seconds since year 1 are far beyond int range, so they are counted in a long.
            TimeSpan t = dateTime.Subtract(DateTime.MinValue);
            // The cast drops fractions of a second; for example, 1.9 seconds becomes 1.
            return (long)t.TotalSeconds;
        }

        /// <summary>
        /// Blocks until the reply comes. Statuses from 200 up to 298 count as connected.
        /// HttpWebRequest throws WebException for error statuses, and the catch turns that into
        /// false.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            string url = "http://www.google.com";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) // 200
                {
                    bool status = response.StatusCode >= HttpStatusCode.OK &&
                           response.StatusCode < (HttpStatusCode)299;  // 299

                    if (status)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Works like CheckInternetConnection, but also calls the callback, when it is not null,
        /// just before returning true; it is never called on failure.
        /// </summary>
        public static bool CheckInternetConnectionCallback(Action callback)
        {
            string url = "http://www.google.com";

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) // 200
                {
                    bool status = response.StatusCode >= HttpStatusCode.OK &&
                           response.StatusCode < (HttpStatusCode)299;  // 299

                    if (status)
                    {
                        if (callback != null)
                            callback();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            return false;
        }
    }
}
