// Stand-in for the Facebook SDK's entry points (Facebook.Unity.FB, AccessToken); the SDK's result
// interfaces and delegates are in src/Facebook/Unity. Init calls back at once and sets IsInitialized;
// ShareLink calls back with a share result: shared without a post id unless the host sets ShareAnswer.
// Calls are recorded in Vendors.Calls.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    /// <summary>How the next shares end (set by the host).</summary>
    public enum ShareOutcome { SharedWithoutPostId, Posted, Cancelled, Failed }

    public static class FB
    {
        static int shareCount;

        public static bool IsInitialized { get; private set; }

        /// <summary>The outcome every ShareLink reports; SharedWithoutPostId until the host sets another.</summary>
        public static ShareOutcome ShareAnswer = ShareOutcome.SharedWithoutPostId;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Vendors.Record("FB.Init", null);
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { Vendors.Record("FB.ActivateApp", null); }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", FacebookDelegate<IShareResult> callback = null)
        {
            shareCount++;
            Vendors.Record("FB.ShareLink", contentURL == null ? null : contentURL.ToString(),
                new Dictionary<string, object> { { "title", contentTitle }, { "description", contentDescription } });
            var result = new ShareResult(ShareAnswer, "post-" + shareCount);
            if (callback != null) callback(result);
        }

        internal static void Reset()
        {
            IsInitialized = false;
            ShareAnswer = ShareOutcome.SharedWithoutPostId;
            shareCount = 0;
        }
    }

    /// <summary>The user's access token (the scripts only name the type).</summary>
    public class AccessToken { }

    sealed class ShareResult : IShareResult
    {
        public ShareResult(ShareOutcome outcome, string newPostId)
        {
            var data = new Dictionary<string, object>();
            if (outcome == ShareOutcome.Cancelled)
            {
                Cancelled = true;
                data["cancelled"] = true;
            }
            else if (outcome == ShareOutcome.Failed)
            {
                Error = "The share could not be completed.";
                data["error"] = Error;
            }
            else if (outcome == ShareOutcome.Posted)
            {
                PostId = newPostId;
                data["postId"] = PostId;
            }
            ResultDictionary = data;
            RawResult = JsonConvert.SerializeObject(data);
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public string PostId { get; private set; }
    }
}
