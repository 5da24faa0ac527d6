// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): ads are ready once Initialize was given
// a game id; Show calls back at once with ShowAnswer (Finished unless the host sets another).
// Calls are recorded in Vendors.Calls.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>How the next ads end (set by the host); Finished until then.</summary>
        public static ShowResult ShowAnswer = ShowResult.Finished;

        /// <summary>An empty game id is refused: the ads stay not ready.</summary>
        public static void Initialize(string gameId)
        {
            Vendors.Record("Advertisement.Initialize", gameId);
            if (!string.IsNullOrEmpty(gameId)) initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized && !string.IsNullOrEmpty(placementId);
        }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            ShowResult result = IsReady(placementId) ? ShowAnswer : ShowResult.Failed;
            Vendors.Record("Advertisement.Show", placementId, new System.Collections.Generic.Dictionary<string, object> { { "result", result } });
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }

        internal static void Reset()
        {
            initialized = false;
            ShowAnswer = ShowResult.Finished;
        }
    }
}
