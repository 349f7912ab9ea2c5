// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): never initialised, since nothing calls FB.Init; app events are printed.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get { return false; } }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB app event: " + logEvent);
        }
    }
}
