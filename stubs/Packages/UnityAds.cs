// Stand-in for the legacy Unity Ads package (UnityEngine.Advertisements): an ad that plays to the end on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        static readonly List<Action> finishing = new List<Action>();

        static Advertisement()
        {
            Engine.Updating += () => { Action[] due = finishing.ToArray(); finishing.Clear(); foreach (Action a in due) try { a(); } catch (Exception e) { Engine.LogException(e); } };
            Engine.Resetting += () => { initialized = false; finishing.Clear(); };
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            initialized = true;
            Debug.Log("Unity Ads initialized: " + gameId);
        }

        /// <summary>
        /// Any placement counts as ready once Initialize has run; Unity Ads reports readiness per
        /// placement, after its ad has loaded.
        /// </summary>
        public static bool IsReady(string placementId = null) { return initialized; }

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Debug.Log("Ad shown: " + placementId);
            if (showOptions != null && showOptions.resultCallback != null) finishing.Add(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }
}
