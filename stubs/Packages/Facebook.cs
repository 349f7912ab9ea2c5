// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): never initialised, since nothing calls FB.Init; app events are printed.
// Sign-in answers at once with a logged-in stand-in user; a shared link is printed.
using System;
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

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB login: stand-in user");
            if (callback != null) callback(new Result());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB share: " + contentURL + " " + contentDescription);
            if (callback != null) callback(new Result());
        }

        class Result : ILoginResult, IShareResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return false; } }
        }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }
}
