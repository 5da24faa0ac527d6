/*
 * Starts the Facebook SDK on Awake, or only activates the app when the SDK is already running, and
 * sets IsInitialized once it reports ready. While the SDK hides the game, time scale is 0. Share
 * posts a store link only after initialization. The callback grants a one-time reward of three
 * hints for a share that comes back with no error, cancel or post id. It then notifies a
 * StoreController on the main camera, if one is there, whatever the result.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class FacebookShare : MonoBehaviour
{

    bool IsInitialized;

    void Awake()
    {
        IsInitialized = false;

        if (!FB.IsInitialized)
        {
            // InitCallback runs later, so IsInitialized stays false until the SDK reports success.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
            IsInitialized = true;
        }
    }

    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            // Signal an app activation App Event
            IsInitialized = true;
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void Share()
    {
        // Before initialization, a call does nothing and no callback follows.
        if (IsInitialized)
        {
            FB.ShareLink(
                new Uri("https://play.google.com/store/apps/details?id=com.example.hiddenwordz"),
                "Hidden Wordz",
                "Come on! The words are waiting for you.",
                callback: ShareCallback
            );
        }
    }

    void ShareCallback(IShareResult result)
    {
        // A share that returns a post id only logs it; the reward branch is reached only when
        // there is no post id.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID

            if (PlayerPrefs.GetInt("FacebookShare") == 0)
            {
                string eventName = "Facebook Paylaşımı Yapıldı";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Level: " + PlayerPrefs.GetInt("LastSubmittedLevel").ToString(), "Facebook Share");
                Fabric.Answers.Answers.LogCustom(eventName, parameters);

                // Setting the flag to 1 stops later shares from logging the event or adding hints
                // again; 2 hints become 5 once and only once.
                PlayerPrefs.SetInt("FacebookShare", 1);
                PlayerPrefs.SetInt("HintCount", PlayerPrefs.GetInt("HintCount") + 3);

                if (GetComponent<FacebookServiceEvent>() != null)
                {
                    GetComponent<FacebookServiceEvent>().SendFacebookEvent();
                }
            }
            Debug.Log("ShareLink success!");
        }

        // Runs for every result, including cancelled and failed shares.
        if (Camera.main.GetComponent<StoreController>())
        {
            Camera.main.GetComponent<StoreController>().ShareEvent();
        }
    }
}
