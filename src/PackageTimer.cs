/*
 * Counts down a saved timer and shows it as hours, minutes and seconds in a Text on the same
 * object. The remaining time lives in PlayerPrefs: enabling reads it and subtracts the time since
 * the last activation, and disabling or destroying writes it back. At zero the key is cleared and
 * the grandparent object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PackageTimer : MonoBehaviour {
    Text timerText;
    float packageTimer = 0;
    bool isPassive;
    float activationTime;

    // Use this for initialization
    void Start () {
	    timerText = GetComponent<Text>();
    }
    void OnEnable()
    {
        packageTimer = PlayerPrefs.GetFloat("PackageTimer");
        // On the first enable activationTime is still 0, so the whole time since level load is
        // subtracted; a saved 100 enabled at 30 seconds leaves 70.
        float gap = Time.timeSinceLevelLoad - activationTime;
        packageTimer -= gap;
        activationTime = Time.timeSinceLevelLoad;
    }
    void OnDisable()
    {
        PlayerPrefs.SetFloat("PackageTimer", packageTimer);
    }
	// Update is called once per frame
	void Update () {
        if (packageTimer > 0)
        {
            packageTimer -= Time.deltaTime;
            int timerInt = (int)packageTimer * 100;

            int totalMin = timerInt / 6000;
            int totalSec = (timerInt % 6000) / 100;
            int totalMSec = timerInt % 100;

            int totalHour = totalMin / 60;
            // The text is rebuilt only when the whole-second value changes, not every frame.
            if (cachedSeconds != totalSec)
            {
                timerText.text = String.Format("{0:00}:{1:00}:{2:00}", totalHour, totalMin % 60, totalSec);
            }
            cachedSeconds = totalSec;

        }else if(!isPassive)
        {
            // isPassive lets this expiry branch run once rather than every frame after zero.
            isPassive = true;
            PlayerPrefs.SetFloat("PackageTimer", 0);
            transform.parent.parent.gameObject.SetActive(false);
        }
	}
    int cachedSeconds;
    void OnDestroy()
    {
        PlayerPrefs.SetFloat("PackageTimer", packageTimer);
    }
    void OpApplicationQuit()
    {
        PlayerPrefs.SetFloat("PackageTimer", packageTimer);
    }
}
