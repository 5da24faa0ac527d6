/*
 * Drives a star rating popup. RateValue gives the first index+1 child images the filled sprite and
 * the rest the free sprite. SetValue logs the choice, saves RateUs, then either just closes or
 * opens an external link, and hides the popup through StoreController. The static rateUsFlag lets
 * RateUsEvent open the popup once per run.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsController : MonoBehaviour {
    public static bool rateUsFlag;
    public Transform images;
    public Sprite filled;
    public Sprite free;

    public int rateIndex;
    public bool clickActivate;

	// Use this for initialization
	void Start () {
        // Starting at index 4 means that with five star children all five start filled.
        rateIndex = 4;
        clickActivate = true;
        RateValue(4);
    }
    public void RateUsEvent()
    {
        if (!rateUsFlag)
        {
            Camera.main.GetComponent<StoreController>().RateUsActivation(true);
            rateUsFlag = true;
        }
    }
    public void CloseRateUsEvent() {
        rateUsFlag = true;
    }
    public void SetValue() {
        Debug.Log("Rate Index: " + rateIndex);
        try
        {
            Fabric.Answers.Answers.LogCustom("Kullanıcı Oyu :" + (rateIndex+1).ToString(), new System.Collections.Generic.Dictionary<string, object>()  {
                 { "Level: "+ PlayerPrefs.GetInt("LastSubmittedLevel").ToString() , " Rate "}
              });
        }
        catch (System.Exception)
        {

        }
        // Indexes 0 to 2 (one to three stars) only close; 3 and above open the link. Both branches
        // set RateUs to 1.
        if (rateIndex < 3)
        {
            PlayerPrefs.SetInt("RateUs", 1);
            CloseRateUsEvent();
        }
        else
        {
            PlayerPrefs.SetInt("RateUs", 1);
            string url = "market://details?id=com.torvidex.hiddenwordz";
            Application.OpenURL(url);
        }
        Camera.main.GetComponent<StoreController>().RateUsActivation(false);
    }
    public void RateValue(int index) {
        if (clickActivate)
        {
            rateIndex = index;
            for (int i = 0; i < images.childCount; i++)
            {
                if (i <= index)
                {
                    images.transform.GetChild(i).GetComponent<Image>().sprite = filled;
                }
                else
                {
                    images.transform.GetChild(i).GetComponent<Image>().sprite = free;
                }
            }
        }
    }
}
