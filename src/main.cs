/*
 * Starts a Flurry session with FLURRY_API on Start, enables logging and logs an "App Start" event
 * one second later, and ends the session when destroyed.
 */
using UnityEngine;

public class main : MonoBehaviour
{
    private string FLURRY_API = "YOUR_FLURRY_API_KEY";
	// Use this for initialization
	void Start () {
        FlurryAgent.Instance.onStartSession (FLURRY_API);
        Invoke("LogDummy", 1);
	}

    void LogDummy()
    {
        FlurryAgent.Instance.setLogEnabled(true);
        FlurryAgent.Instance.logEvent("App Start");
    }

    void OnDestroy()
    {
        FlurryAgent.Instance.onEndSession ();
    }
}
