// Stand-in for the vendor SDKs the scripts call that have no effect inside the game: the analytics
// SDKs (Firebase Analytics, Fabric Answers and Crashlytics, FlurryAgent, GoogleAnalyticsV3), the
// sprite effect _2dxFX_Shiny_Reflect, and the namespaces GoogleMobileAds.Api and DoozyUI that files
// only import. Every call is recorded in Vendors.Calls for the host (example, tests) to read;
// Vendors.Reset empties that record and puts every vendor stand-in (Vendor*.cs) back to its start.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>One call the scripts made to a vendor SDK.</summary>
public sealed class VendorCall
{
    /// <summary>"Class.Method", for example "Answers.LogCustom".</summary>
    public readonly string Method;
    /// <summary>The call's first argument: event, screen, level, product or placement name.</summary>
    public readonly string Name;
    /// <summary>The call's other arguments by name (empty when it has none).</summary>
    public readonly Dictionary<string, object> Parameters;

    public VendorCall(string method, string name, Dictionary<string, object> parameters)
    {
        Method = method;
        Name = name;
        Parameters = parameters ?? new Dictionary<string, object>();
    }

    public override string ToString() { return Method + "(" + Name + ")"; }
}

/// <summary>The host's view of the vendor stand-ins.</summary>
public static class Vendors
{
    /// <summary>Every vendor call, in order.</summary>
    public static readonly List<VendorCall> Calls = new List<VendorCall>();

    /// <summary>Empties the record and resets Facebook, ads, billing and notifications.</summary>
    public static void Reset()
    {
        Calls.Clear();
        Facebook.Unity.FB.Reset();
        UnityEngine.Advertisements.Advertisement.Reset();
        UnityEngine.Purchasing.UnityPurchasing.Reset();
        Assets.SimpleAndroidNotifications.NotificationManager.Scheduled.Clear();
    }

    internal static void Record(string method, string name, Dictionary<string, object> parameters = null)
    {
        Calls.Add(new VendorCall(method, name, parameters == null ? null : new Dictionary<string, object>(parameters)));
    }
}

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>Everything the SDK needs is present here.</summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }
}

namespace Firebase.Analytics
{
    /// <summary>An event parameter (the scripts only name the type).</summary>
    public class Parameter { }

    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Vendors.Record("FirebaseAnalytics.SetAnalyticsCollectionEnabled", enabled.ToString());
        }
        public static void SetUserProperty(string name, string property)
        {
            Vendors.Record("FirebaseAnalytics.SetUserProperty", name, new Dictionary<string, object> { { name, property } });
        }
        public static void SetUserId(string userId) { Vendors.Record("FirebaseAnalytics.SetUserId", userId); }
        public static void LogEvent(string name) { Vendors.Record("FirebaseAnalytics.LogEvent", name); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogParameter(name, parameterName, parameterValue); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogParameter(name, parameterName, parameterValue); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogParameter(name, parameterName, parameterValue); }

        static void LogParameter(string name, string parameterName, object value)
        {
            Vendors.Record("FirebaseAnalytics.LogEvent", name, new Dictionary<string, object> { { parameterName, value } });
        }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            Vendors.Record("Answers.LogCustom", eventName, customAttributes);
        }
        public static void LogLevelStart(string level) { Vendors.Record("Answers.LogLevelStart", level); }
        public static void LogLevelEnd(string level, double score, bool success, Dictionary<string, object> customAttributes)
        {
            var parameters = new Dictionary<string, object>(customAttributes ?? new Dictionary<string, object>());
            parameters["score"] = score;
            parameters["success"] = success;
            Vendors.Record("Answers.LogLevelEnd", level, parameters);
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void RecordCustomException(string name, string reason, string stackTraceString)
        {
            Vendors.Record("Crashlytics.RecordCustomException", name, new Dictionary<string, object> { { "reason", reason }, { "stackTrace", stackTraceString } });
        }
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>Only so that the files importing this namespace compile; nothing calls it.</summary>
    internal static class NamespaceAnchor { }
}

namespace DoozyUI
{
    /// <summary>Only so that the files importing this namespace compile; nothing calls it.</summary>
    internal static class NamespaceAnchor { }
}

/// <summary>The Flurry analytics agent: sessions and events.</summary>
public sealed class FlurryAgent
{
    public static readonly FlurryAgent Instance = new FlurryAgent();

    FlurryAgent() { }

    public void onStartSession(string apiKey) { Vendors.Record("FlurryAgent.onStartSession", apiKey); }
    public void onEndSession() { Vendors.Record("FlurryAgent.onEndSession", null); }
    public void setLogEnabled(bool enabled) { Vendors.Record("FlurryAgent.setLogEnabled", enabled.ToString()); }
    public void logEvent(string eventName) { Vendors.Record("FlurryAgent.logEvent", eventName); }
}

/// <summary>The Google Analytics component on the "GAv3" object: sessions and screens.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { Vendors.Record("GoogleAnalyticsV3.StartSession", null); }
    public void LogScreen(string title) { Vendors.Record("GoogleAnalyticsV3.LogScreen", title); }
}

/// <summary>A shader effect on a sprite (golden tiles): plain settings, nothing is drawn here.</summary>
public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
    public float Intensity;
    public bool UseShinyCurve;
}
