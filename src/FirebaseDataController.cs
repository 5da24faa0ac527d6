/*
 * Prepares Firebase Analytics. Start checks the SDK's dependencies; if they are not available, it
 * asks the SDK to fix them and checks again in a continuation before initializing. Initialization
 * enables collection, sets a sign-up property and a user id, and starts a repeating
 * CheckCurrentSceneName call when logSceneName is true. The Send methods forward an event name,
 * with an optional single string, float or integer parameter, to FirebaseAnalytics and log it.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using System;

public class FirebaseDataController : MonoBehaviour 
{

	string currentSceneName;

		
	public bool logSceneName = true;

	/// <summary>
	/// Starts as a non-available value, so nothing counts as ready before the first check.
	/// </summary>
	DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
	// Use this for initialization
	void Start () 
	{
		dependencyStatus = FirebaseApp.CheckDependencies();

		if (dependencyStatus != DependencyStatus.Available)
		{

			// The continuation is scheduled on the main thread, where InitializeFirebase's
			// InvokeRepeating must run.
			FirebaseApp.FixDependenciesAsync().ContinueWith((task =>
			{
				dependencyStatus = FirebaseApp.CheckDependencies();

				if (dependencyStatus == DependencyStatus.Available) {
					// Reached only if the second check succeeds; otherwise the status is logged as
					// an error and InitializeFirebase is not called.
					InitializeFirebase();
				} else {
					Debug.LogError(
					"Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			}), System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
		}
		else
		{
			InitializeFirebase();
		}
	}

	private void InitializeFirebase()
	{
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

		// Set the user's sign up method.
        FirebaseAnalytics.SetUserProperty(
			FirebaseAnalytics.UserPropertySignUpMethod,
			"Google");
		
		// Set the user ID.
		FirebaseAnalytics.SetUserId("User - " + DateTime.Now.ToString());
		
		if(logSceneName)
		{
			// The first call happens at once, then every 0.1 seconds while this component exists.
			InvokeRepeating ("CheckCurrentSceneName", 0f,0.1f);
		}
	}

	

	void CheckCurrentSceneName()
	{
	}

	void OnDestroy()
	{		
	}

	public void SendData(string eventName)
	{
		FirebaseAnalytics.LogEvent(eventName);
		Debug.Log("SendData: "+eventName);
    }

	public void SendStringData(string eventName, string eventDescription, string value)
	{
		FirebaseAnalytics.LogEvent(eventName, eventDescription, value);
        Debug.Log("SendStringData: " + eventName +" - "+ eventDescription +" - "+value);
    }

	public void SendFloatData(string eventName, string eventDescription, float value)
	{
		FirebaseAnalytics.LogEvent(eventName, eventDescription, value);
        Debug.Log("SendFloatData: " + eventName + " - " + eventDescription + " - " + value);
    }

	public void SendIntegerData(string eventName, string eventDescription, int value)
	{
		FirebaseAnalytics.LogEvent(eventName, eventDescription, value);
        Debug.Log("SendIntegerData: " + eventName + " - " + eventDescription + " - " + value);
    }

	public void SendMultipleData(string eventName, Parameter[] parameters)
	{
	}

}
