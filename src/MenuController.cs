/*
 * Runs the main menu scene: it writes first-launch defaults to PlayerPrefs, slides the store,
 * message and leaderboard panels in and out behind one shared dimming mask, runs a seven-day daily
 * gift streak, toggles music and sound, and picks which scene to load when play is pressed. Awake
 * does first-launch setup, then calls dayCheck (which may reset GiftIndex) before
 * SetDailyPanelState reads it. It opens the gift panel by itself only when a day has passed and
 * this is not the first launch. The gift flow keeps its state in the PlayerPrefs keys PlayDate and
 * GiftIndex: dayCheck, SetDailyPanelState and CollectGift read them, and CollectGift advances
 * them. The panel flags record what is open, so Escape closes the topmost layer first.
 * Collectx2Gift repeats the last claim using collectedGift and collectedGiftIndex, which
 * CollectGift sets.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene reloads; CheckForceUpdate reads it in Awake to decide whether
    /// to block the menu behind the update panel.
    /// </summary>
    public static bool forceUpdate;
    public Transform forceUpdatePanel;

    public Transform storePanelUpPos;
    public Transform leaderPanelUpPos;
    public Transform storePanelDownPos;
    public Transform leaderPanelDownPos;
    public Transform storePanel;
    public Transform messagePanel;
    public Transform leaderboardPanel;
    public Image storePanelMask;
    public SpriteRenderer fireEffect;


    public bool soundIsActive = false;
    public bool musicIsActive = false;
    public GameObject soundPassiveObject;
    public GameObject musicPassiveObject;
    Transform storePanelTabs;
    Transform targetStorePanel;
    public GameObject mask;
    public GameObject giftPanel, giftCanvas, giftPackage;
    /// <summary>
    /// Set by the three panel activation methods and read by Update, so Escape knows which panel to
    /// close.
    /// </summary>
    bool storePanelState, messagePanelState, leaderPanelState;
    public GameObject giftIcon;
    public  int index;
    public GoogleAnalyticsV3 googleAnalytics;
    /// <summary>
    /// Static, so the analytics session starts only once per app run even though Awake runs on
    /// every visit to the menu.
    /// </summary>
    public static bool sessionFlag;
    public GameObject packageIcon,packageButton;
    public Sprite packagePassiveImage;
    /// <summary>
    /// Empty parent created in Awake; FireEffect counts its children to cap how many burn effects
    /// exist at once.
    /// </summary>
    GameObject burnObjects;
    public GameObject resumeButton;
    public GameObject toNewRecordButton;
    public GameObject restartDesc;
    public List<Words> allWords;

    void IphoneXCheck()
    {
        float width = Screen.width;
        float height = Screen.height;
        float aspectRatio = width / height;

        // Tall, narrow screens fall below 0.47 width/height; for example 1125x2436 gives about
        // 0.46, so the Mail and SoundB buttons are moved 50 units down.
        if (aspectRatio < 0.47f)
        {
            Vector2 mailPosition = GameObject.Find("Mail").GetComponent<RectTransform>().anchoredPosition;
            GameObject.Find("Mail").GetComponent<RectTransform>().anchoredPosition = new Vector2(mailPosition.x, mailPosition.y - 50f);

            Vector2 soundPosition = GameObject.Find("SoundB").GetComponent<RectTransform>().anchoredPosition;
            GameObject.Find("SoundB").GetComponent<RectTransform>().anchoredPosition = new Vector2(soundPosition.x, soundPosition.y - 50f);
            Debug.Log("IPHONEX");
        }
        else
        {
            Debug.Log("IPHONEX Değil");
        }
    }
    

    /// <summary>
    /// Slides the message panel to the lower anchor with an overshooting 0.5 s ease when opening,
    /// and back up with a linear 0.3 s move when closing. The shared mask fades to 0.755 alpha and
    /// catches raycasts only while a panel is open, which blocks taps on the menu behind it.
    /// </summary>
    public void MessagePanelActivation(bool isActive)
    {
        messagePanelState = isActive;
        if (isActive)
        {
            // The panel may start inactive in the scene, so it is activated before the tween;
            // otherwise the slide would run unseen.
            if (!messagePanel.gameObject.activeSelf)
            {
                messagePanel.gameObject.SetActive(true);
            }

            messagePanel.DOMove(leaderPanelDownPos.position, .5f).SetEase(Ease.OutBack);
            storePanelMask.raycastTarget = true;
            storePanelMask.DOFade(.755f, .3f);
        }
        else
        {
            messagePanel.DOMove(leaderPanelUpPos.position, .3f).SetEase(Ease.Linear);
            storePanelMask.raycastTarget = false;
            storePanelMask.DOFade(0f, .3f);
        }
    }
    /// <summary>
    /// Same open and close pattern as MessagePanelActivation, using the same up and down anchors,
    /// so all three panels share one slide path and one mask.
    /// </summary>
    public void StorePanelActivation(bool isActive)
    {
        storePanelState = isActive;
       if(isActive)
        {
            if(!storePanel.gameObject.activeSelf)
            {
                storePanel.gameObject.SetActive(true);
            }

            storePanel.DOMove(leaderPanelDownPos.position, .5f).SetEase(Ease.OutBack);
            storePanelMask.raycastTarget = true;
            storePanelMask.DOFade(.755f, .3f);
        }
        else
        {
            storePanel.DOMove(leaderPanelUpPos.position, .3f).SetEase(Ease.Linear);
            storePanelMask.raycastTarget = false;
            storePanelMask.DOFade(0f, .3f);
        }
    }
    /// <summary>
    /// Same pattern again; setting leaderPanelState lets Escape close this panel before any other.
    /// </summary>
    public void LeaderboardPanelActivation(bool isActive)
    {
        leaderPanelState = isActive;
      if(isActive)
        {
            if (!leaderboardPanel.gameObject.activeSelf)
            {
                leaderboardPanel.gameObject.SetActive(true);
            }
            leaderboardPanel.DOMove(leaderPanelDownPos.position, .5f).SetEase(Ease.OutBack);
            storePanelMask.raycastTarget = true;
            storePanelMask.DOFade(.755f, .3f);
        }
        else 
        {
            leaderboardPanel.DOMove(leaderPanelUpPos.position, .3f).SetEase(Ease.Linear);
            storePanelMask.raycastTarget = false;
            storePanelMask.DOFade(0f, .3f);
        }
    }
    public void LeaderboardPanelUp()
    {
        // Moves the leaderboard to the midpoint between the store's up and down anchors.
        Vector2 leaderboardPos = (storePanelDownPos.position+storePanelUpPos.position)/2;

        leaderboardPanel.DOMove(leaderboardPos, .5f).SetEase(Ease.OutBack);
    }
    public void LeaderboardPanelDown()
    {
        leaderboardPanel.DOMove(storePanelDownPos.position, .5f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Calls itself from OnComplete, so the package icon shakes for 0.5 s, waits 1 s and repeats
    /// for as long as the tween chain is not killed.
    /// </summary>
    void AddShakeEvent()
    {
        packageIcon.transform.DOShakeRotation(.5f,Vector3.forward*30f,10).SetDelay(1f).OnComplete(()=>{ AddShakeEvent(); });
    }
    public void CheckForceUpdate()
    {
        if(forceUpdate)
        {
            storePanelMask.raycastTarget = true;
            // A 0.01 s fade makes the mask opaque almost at once, so nothing behind the update
            // panel can be tapped.
            storePanelMask.DOFade(.755f, .01f);
            forceUpdatePanel.gameObject.SetActive(true);
        }
    }
    void Awake()
    {
        // Runs before any other setup, so the block is in place for the whole scene when an update
        // is forced.
        CheckForceUpdate();

        // Caps the menu at 30 frames per second.
        Application.targetFrameRate = 30;
        burnObjects = new GameObject();

        // An endless yoyo punch wobbles the gift icon; dayCheck and CollectGift kill it and reset
        // the rotation once today's gift is gone.
        packageIcon.transform.DOPunchRotation(Vector3.forward * 5f, .4f, 10, 1).SetLoops(-1, LoopType.Yoyo);
        if (GameObject.Find("GAv3"))
        {
            googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
            if (!sessionFlag)
            {
                googleAnalytics.StartSession();
            }
            googleAnalytics.LogScreen("Menu");
            sessionFlag = true;
        }
        // GetInt returns 0 for a missing key, so this stores a default of 40 the first time and
        // never overwrites a saved non-zero value.
        if (PlayerPrefs.GetInt("MagicLevelNumber") == 0)
        {
            PlayerPrefs.SetInt("MagicLevelNumber", 40);
        }
        
        bool isFirstLaunch=false;
        // Because the First2 flag is set to 1 inside this block, the defaults below are written
        // only once per install.
        if (PlayerPrefs.GetInt("First2") == 0)
        {
            isFirstLaunch = true;
            PlayerPrefs.SetInt("Music", 1);
            PlayerPrefs.SetInt("Sound", 1);
            PlayerPrefs.SetInt("First2", 1);
            PlayerPrefsController.SetPowerUpCount(PowerUps.HINT, 10);
            PlayerPrefsController.SetPowerUpCount(PowerUps.MIXER, 5);
            PlayerPrefsController.SetPowerUpCount(PowerUps.SKIP, 5);
            PlayerPrefs.SetInt("LastSubmittedLevel", 0);
            PlayerPrefs.SetInt("LastSubmittedSet", 0);
            // Both dates are backdated one day so the first dayCheck sees exactly 1 day and the
            // day-0 gift is available. isFirstLaunch keeps the panel from opening on this first
            // launch.
            PlayerPrefs.SetString("PlayDate", DateTime.Now.AddDays(-1).ToString("o"));
            PlayerPrefs.SetString("RewardDate", DateTime.Now.AddDays(-1).ToString("o"));
           // Product of the current hour, minute and second; for example 14:30:20 gives 14*30*20 =
           // 8400.
           int seedNumber =DateTime.Now.Hour*DateTime.Now.Minute*DateTime.Now.Second;           
            Debug.Log("Seed: "+ seedNumber);
            PlayerPrefs.SetInt("Seed",seedNumber);
           
        }
      
        // LastSubmittedLevel is zero-based, so a stored 0 is shown as "Level 1".
        index = PlayerPrefs.GetInt("LastSubmittedLevel");
        GameObject.Find("LevelText").GetComponent<Text>().text = "Level " + (index + 1);

        // dayCheck must run first: it may reset GiftIndex to 0 or wrap it after 7, and
        // SetDailyPanelState draws from that value.
        bool giftAvailable =dayCheck();
        SetDailyPanelState();
        if (giftAvailable && !isFirstLaunch)
        {
            OpenDailyPanel();
        }
        if (GameObject.Find("S&M"))
        {
          // The music manager is expected as child 0 of the S&M object and the sound manager as
          // child 1; several methods here rely on this order.
          GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckMusicState();
        }
    }
    public void RateUs()
    {
        // Opens the app's store listing through the market URI scheme, which the Android store app
        // handles.
        string url = "market://details?id=com.torvidex.hiddenwordz";
        Application.OpenURL(url);
    }
    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    public void Email()
    {
        string email = "support@wordstudio.example";

        string subject =
            MyEscapeURL("Hidden Wordz");
        string version = Application.version;
        // The body leaves blank lines for the user's message, then appends the app version, system
        // language, device model and OS, so support gets these without asking.
        string body =
            MyEscapeURL("Message : \r\n" + "\r\n" + "\r\n" + "\r\n" + "Version : : " + version + "\r\nLanguage : : " + Application.systemLanguage.ToString() + "\r\nDevice Type : : " + SystemInfo.deviceModel + "\r\nOS_Version : : " + SystemInfo.operatingSystem);

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    public void SetDailyPanelState()
    {
        string lastDate = PlayerPrefs.GetString("PlayDate");
       
        // PlayDate is saved in the round-trip format, so a change of the device's culture still
        // reads it. TimeSpan.Days truncates, so 23h59m since the last claim still counts as 0 days.
        DateTime oldDate = PlayerPrefsController.ParseDate(lastDate);
        DateTime newDate = DateTime.Now;
        TimeSpan elapsed = newDate.Subtract(oldDate);

        int giftIndex = PlayerPrefs.GetInt("GiftIndex");
        // Exactly seven child slots are expected under giftPanel, one per streak day. Slots before
        // GiftIndex show their claimed marker (child 3), the slot at GiftIndex is clickable only
        // once a whole day has passed, and all later slots are inert. For example, GiftIndex 2
        // with 1 day elapsed: slots 0 and 1 show claimed, slot 2 is active, and slots 3 to 6 are
        // disabled.
        for (int i = 0; i < 7; i++)
        {
            if (i < giftIndex)
            {
                giftPanel.transform.GetChild(i).GetComponent<Image>().enabled = false;
                giftPanel.transform.GetChild(i).GetComponent<Button>().enabled = false;
                giftPanel.transform.GetChild(i).GetComponent<Button>().interactable = false;
                giftPanel.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
                // Killing the package wobble here means that once any day has been claimed, the
                // package stops moving unless the current-day branch below starts it again.
                giftPackage.transform.DOKill();
                giftPackage.transform.eulerAngles = Vector2.zero;
            }
            else if (i == giftIndex && elapsed.Days>=1)
            {
                giftPanel.transform.GetChild(i).GetComponent<Image>().enabled = true;
                giftPanel.transform.GetChild(i).GetComponent<Button>().enabled = true;
                giftPanel.transform.GetChild(i).GetComponent<Button>().interactable = true;
                giftPanel.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);

                giftPackage.transform.DOPunchRotation(Vector3.forward * 5f, .4f, 10, 1).SetLoops(-1, LoopType.Yoyo);

            }
            else
            {
                giftPanel.transform.GetChild(i).GetComponent<Image>().enabled = false;
                giftPanel.transform.GetChild(i).GetComponent<Button>().enabled = false;
                giftPanel.transform.GetChild(i).GetComponent<Button>().interactable = false;
                giftPanel.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }
    }
  
    /// <summary>
    /// Refreshes the slots before showing them, so the panel reflects the current date even if it
    /// was built earlier in the scene.
    /// </summary>
    public void OpenDailyPanel()
    {
        SetDailyPanelState();
        mask.SetActive(true);
        giftCanvas.gameObject.SetActive(true);
        giftPackage.SetActive(true);
    }
    /// <summary>
    /// Called by name through Invoke in CollectGift; the string there must match this method's
    /// name.
    /// </summary>
    public void CloseButtonDelay()
    {
        giftCanvas.transform.Find("Close").gameObject.SetActive(true);
    }
    public void CollectInnerGift()
    {
        // While a double-reward offer is pending (x2Flag set in CollectGift), the inner gift stays
        // on screen; once Collectx2Gift clears the flag, this shrinks it and greys out the package
        // button and icons.
        if (!x2Flag)
        {
            Transform innerGift = giftPackage.transform.GetChild(0).transform;
            innerGift.transform.DOKill();
            innerGift.DOScale(Vector3.zero, .2f).SetEase(Ease.Linear);
            packageButton.GetComponent<Button>().interactable = false;
            packageIcon.GetComponent<Image>().sprite = packagePassiveImage;
            giftPackage.GetComponent<SpriteRenderer>().sprite = packagePassiveImage;
        }
    }
    /// <summary>
    /// Found under giftCanvas in CollectGift, which must run before Setx2ButtonEvent or
    /// Collectx2Gift use it.
    /// </summary>
    GameObject x2Button;
    public void Setx2ButtonEvent()
    {
        // Removing old listeners first means repeated claims do not stack several ad requests on
        // one tap.
        x2Button.GetComponent<Button>().onClick.RemoveAllListeners();
        x2Button.GetComponent<Button>().onClick.AddListener(() =>
        {
            AdSingleton<AdManager>.instance.Showx2VideoAd();
        });
    }
    /// <summary>
    /// collectedGift is the revealed reward node and collectedGiftIndex its 1-based reward number;
    /// CollectGift sets both and Collectx2Gift reads them.
    /// </summary>
    Transform collectedGift;
    int collectedGiftIndex;
    bool x2Flag;
    public void Collectx2Gift()
    {
        x2Flag = false;
        x2Button.GetComponent<Button>().interactable = false;
        x2Button.transform.DOScale(Vector2.zero, .5f);
        // Doubles every visible number under the revealed reward; for example a "Value" text of 2
        // becomes 4. int.Parse expects the text to hold a plain integer.
        for (int i = 0; i < collectedGift.childCount; i++)
        {
            Transform thisGift = collectedGift.GetChild(i);
            if (thisGift.gameObject.activeSelf)
            {
                Transform value = thisGift.transform.Find("Value");
                value.GetComponent<Text>().text = (int.Parse(thisGift.transform.Find("Value").GetComponent<Text>().text) * 2).ToString();
                thisGift.DOPunchScale((Vector2.one * .2f), 2f, 3, .1f);
            }
        }
        // Cases 1 to 7 give the same amounts as CollectGift's cases 0 to 6, since rewardIndex is
        // dayIndex plus one, so the day's power-ups are granted a second time in total.
        switch (collectedGiftIndex)
        {
            case 1:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 1);
                break;
            case 2:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                break;
            case 3:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 2);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                break;
            case 4:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 3);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                break;
            case 5:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                break;
            case 6:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 1);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                break;
            case 7:
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 2);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 2);
                break;



        }
    }
    /// <summary>
    /// dayIndex -1 means use the saved GiftIndex. The Close button stays hidden for 3 s, and the x2
    /// button scales in only when the ad initializer reports an ad ready. Rewards are granted only
    /// if a whole day has passed since PlayDate.
    /// </summary>
    public void CollectGift(int dayIndex)
    {
        giftCanvas.transform.Find("Close").gameObject.SetActive(false);
        Invoke("CloseButtonDelay", 3f);
        x2Button = giftCanvas.transform.Find("x2").gameObject;
        if(AdSingleton<AdManager>.instance.gameObject.GetComponent<UnityAdsInitializer>().isReady(true))
        {
            x2Button.transform.DOScale(Vector2.one, 1f).SetEase(Ease.OutBack).SetDelay(.3f);
            // After the scale-in, the x2 button nudges 0.2 units sideways and back twice (4 yoyo
            // loops of 0.1 s) to draw attention.
            x2Button.transform.DOMoveX(.2f, .1f).SetRelative().SetEase(Ease.Linear).SetLoops(4, LoopType.Yoyo).SetDelay(1.4f);
            x2Flag = true;
        }
        Setx2ButtonEvent();
        if (dayIndex==-1)
        {
            dayIndex = PlayerPrefs.GetInt("GiftIndex");
        }

        int rewardIndex = 0;

        string lastDate = PlayerPrefs.GetString("PlayDate");
        DateTime oldDate = PlayerPrefsController.ParseDate(lastDate);

        DateTime newDate = DateTime.Now;
        TimeSpan elapsed = newDate.Subtract(oldDate);

        if (elapsed.Days >= 1)
        {
            // Days 0 to 6 map to rewardIndex 1 to 7. rewardIndex picks which reward child to
            // reveal and is used again by Collectx2Gift.
            switch (dayIndex)
            {
                case 0:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 1);
                    rewardIndex = 1;
                    break;
                case 1:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                    rewardIndex = 2;
                    break;
                case 2:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 2);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                    rewardIndex = 3;
                    break;
                case 3:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 3);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                    rewardIndex = 4;
                    break;
                case 4:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                    rewardIndex = 5;
                    break;
                case 5:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 1);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 1);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 1);
                    rewardIndex = 6;
                    break;
                case 6:
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.HINT, 2);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, 2);
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, 2);
                    rewardIndex = 7;
                    break;

            }
            collectedGiftIndex = rewardIndex;
                // Whenever a day has passed, GiftIndex is advanced from its stored value and
                // PlayDate is stamped with now in round-trip format, so another call within a day
                // takes the branch below.
                PlayerPrefs.SetInt("GiftIndex", PlayerPrefs.GetInt("GiftIndex") + 1);
                PlayerPrefs.SetString("PlayDate", newDate.ToString("o"));
        }
        else if (elapsed.Days < 1)
        {
            packageIcon.GetComponent<Image>().sprite = packagePassiveImage;

            packageIcon.transform.DOKill();
            packageIcon.transform.eulerAngles = Vector3.zero;
        }
        if (GameObject.Find("S&M"))
        {
            GameObject.Find("S&M").transform.GetChild(0).GetComponent<NotificationExample>().DailyNotif();
          
        }

        if (rewardIndex>0)
        {
            packageButton.GetComponent<Button>().interactable = false;
            packageIcon.GetComponent<Image>().sprite = packagePassiveImage;
            giftPackage.GetComponent<SpriteRenderer>().sprite = packagePassiveImage;
        }
        
        // Plays sound 3 on the sound manager (child 1 of S&M) for the opening animation.
        GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(3);

       
        giftPackage.GetComponent<Animator>().SetTrigger("Anim");
        // The package's last child flashes in over 0.2 s and fades out over 1 s. When that fade
        // completes, the Animator is destroyed so the opening animation cannot be triggered again.
        giftPackage.transform.GetChild(giftPackage.transform.childCount - 1).GetComponent<SpriteRenderer>().DOFade(1f, .2f);
        giftPackage.transform.GetChild(giftPackage.transform.childCount - 1).GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetDelay(.4f).OnComplete(() =>
        {
            Destroy(giftPackage.GetComponent<Animator>());
        });
        // A claim refused today has no reward child to reveal.
        if (rewardIndex > 0)
        {
            giftPackage.transform.GetChild(0).transform.GetChild(rewardIndex - 1).gameObject.SetActive(true);
            collectedGift = giftPackage.transform.GetChild(0).transform.GetChild(rewardIndex - 1).transform;
        }
        // The inner gift grows to 0.03 scale while rising 3 units and then settling 2 units lower,
        // as the package sprite fades out behind it.
        Transform innerGift = giftPackage.transform.GetChild(0).transform;
        innerGift.transform.DOScale(Vector3.one * .03f, 1.2f).SetEase(Ease.OutBack);
        innerGift.DOLocalMoveY(3f, .4f).SetRelative();
        innerGift.DOLocalMoveY(-2f, .6f).SetRelative().SetEase(Ease.Linear).SetDelay(.4f);
        giftPackage.GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetDelay(.4f);
        // Re-run after PlayDate and GiftIndex change, so the just-claimed slot now shows as
        // claimed.
        SetDailyPanelState();

        packageIcon.transform.DOKill();
        packageIcon.transform.eulerAngles = Vector3.zero;
    }
    public void CloseDailyPanel()
    {
        mask.SetActive(false);
        giftCanvas.gameObject.SetActive(false);
        giftPackage.SetActive(false);

    }

    void Start()
    {

        if (GameObject.Find("S&M"))
        {
           GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckFadeFlag();
        }
        if (PlayerPrefs.GetInt("Music") == 1)
        {
           
            musicIsActive = true;
        }
        else
        {
         
            musicIsActive = false;
        }
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
           

            soundIsActive = true;
        }
        else
        {
           
            soundIsActive = false;
        }
        CheckMusic();
        CheckSound();
    }

    void Update()
    {
        // Escape closes one layer per press in a fixed order: leaderboard, message panel, store,
        // daily gift canvas. It quits the app only when none of these is open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (leaderPanelState)
            {
                LeaderboardPanelActivation(false);
            }
            else if(messagePanelState)
            {
                MessagePanelActivation(false);
            }
            else if (storePanelState)
            {
                StorePanelActivation(false);
            }
            else if(GameObject.Find("DailyCanvas"))
            {
                CloseDailyPanel();
            }
            else
            {
               Application.Quit();
            }
         
        }
        else if(Input.GetKeyDown(KeyCode.C))
        {
        }
    }
    public void Resume()
    {
        // Reaching LevelCount means every level is done, so the end scene is loaded instead of the
        // game scene.
        if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
        {
            Application.LoadLevel("EndScene");
        }
        else
        {
            Application.LoadLevel("Level2");
        }
    }
    public void ToNewRecord()
    {
        // Jumps progress forward to the recorded level and resets the set within it to 0; a record
        // that is not ahead of the current level is left as is.
        if (PlayerPrefs.GetInt("LastSubmittedLevel")<PlayerPrefs.GetInt("LastSubmittedRecord"))
        {
            PlayerPrefs.SetInt("LastSubmittedLevel", PlayerPrefs.GetInt("LastSubmittedRecord"));
            PlayerPrefs.SetInt("LastSubmittedSet", 0);
        }

        if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
        {
            Application.LoadLevel("EndScene");
        }
        else
        {
            Application.LoadLevel("Level2");
        }
    }



    public void OpenScene()
    {
 
        // With a Reset key present, the player may be behind a stored record. If the record is
        // still a playable level, the mask and the resume and new-record buttons are shown so the
        // player can choose; otherwise the scene is loaded as in the other branches.
        if (PlayerPrefs.HasKey("Reset"))
        {
            if (!PlayerPrefs.HasKey("LastSubmittedRecord"))
            {
                // Stores a fixed record value only when none is saved yet.
                PlayerPrefs.SetInt("LastSubmittedRecord", 565);
            }
            if (PlayerPrefs.GetInt("LastSubmittedLevel") < PlayerPrefs.GetInt("LastSubmittedRecord"))
            {
                if (PlayerPrefs.GetInt("LastSubmittedRecord") < PlayerPrefs.GetInt("LevelCount"))
                {
                    storePanelMask.raycastTarget = true;
                    storePanelMask.DOFade(.755f, .2f);
                    resumeButton.SetActive(true);
                    toNewRecordButton.SetActive(true);
                    restartDesc.SetActive(true);

                }
                else if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
                {
                    Application.LoadLevel("EndScene");
                }
                else
                {
                    Application.LoadLevel("Level2");
                }
            }
            else   if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
            {
                Application.LoadLevel("EndScene");
            }
            else
            {
                Application.LoadLevel("Level2");
            }
        }
        else if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
        {
            Application.LoadLevel("EndScene");
        }
        else
        {
            Application.LoadLevel("Level2");
        }
    }
    /// <summary>
    /// The "passive" overlay marks the button as off, so it is shown when the stored setting is not
    /// 1.
    /// </summary>
    void CheckMusic()
    {
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            musicPassiveObject.gameObject.SetActive(false);
        }
        else
        {
            musicPassiveObject.gameObject.SetActive(true);
        }
    }
    void CheckSound()
    {
        Debug.Log("Sound Setting : "+PlayerPrefs.GetInt("Sound"));
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            soundPassiveObject.gameObject.SetActive(false);
        }
        else
        {
            soundPassiveObject.gameObject.SetActive(true);
        }
    }
    public void ChangeMusicSetting()
    {
        // Flips the stored flag between 1 and 0, updates the overlay, then lets the music manager
        // apply the new state.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            PlayerPrefs.SetInt("Music", 0);

            musicIsActive = false;
        }
        else
        {
            PlayerPrefs.SetInt("Music", 1);

            musicIsActive = true;
        }
        CheckMusic();
        if (GameObject.Find("S&M"))
        {
            GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckMusicState();
        }
    }
    /// <summary>
    /// Flips the stored sound flag and mirrors it into the static isActive flags on OtherSounds and
    /// SoundManager, which those scripts share across scenes.
    /// </summary>
    public void ChangeSoundSetting()
    {
        if (GameObject.Find("S&M"))
        {
       }
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            soundIsActive = false;
			
			OtherSounds.isActive = false;
			SoundManager.isActive = false;
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
            soundIsActive = true;

			OtherSounds.isActive = true;
			SoundManager.isActive = true;
        }
        Debug.Log("Sound : " + PlayerPrefs.GetInt("Sound"));
        CheckSound();
    }
    public void FireEffect()
    {
        // Killing the running fade first lets repeated taps restart the glow: fade to 0.8 over 1
        // s, then FadeOut over 1.5 s.
        fireEffect.DOKill();
        fireEffect.DOFade(.8f, 1f).OnComplete(() =>
        {
            FadeOut();
        });

        // Limits the effect to five live burn objects. Each one is loaded from a Resources prefab
        // named "Burn", parented under burnObjects and destroyed after 4 s, which frees a slot.
        if (burnObjects.transform.childCount < 5)
        {
            GameObject newObj = Instantiate(Resources.Load("Burn", typeof(GameObject))) as GameObject;
            newObj.transform.position = fireEffect.transform.position;
            newObj.transform.SetParent(burnObjects.transform);
            Destroy(newObj, 4f);
            newObj = null;
        }
       
    }
    void FadeOut()
    {
        fireEffect.DOFade(0f, 1.5f);
    }
    /// <summary>
    /// Uses whole days since PlayDate, as TimeSpan.Days truncates. For example, PlayDate yesterday
    /// at 20:00 and now 21:00 gives Days 1, so the gift is available; at 19:00 it gives 23 h, which
    /// is Days 0. A clock set behind PlayDate gives a negative value, which also takes the
    /// under-one-day branch. Only the exactly-one-day case returns true.
    /// </summary>
    bool dayCheck()
    {
        bool giftAvailable=false;
        string lastDate = PlayerPrefs.GetString("PlayDate");
        DateTime oldDate = PlayerPrefsController.ParseDate(lastDate);

        DateTime newDate = DateTime.Now;
        TimeSpan elapsed = newDate.Subtract(oldDate);
        // Two or more whole days since the last claim breaks the streak, so it restarts at day 0.
        // giftAvailable stays false, so the panel does not open by itself.
        if(elapsed.Days>1)
        {
            PlayerPrefs.SetInt("GiftIndex", 0);
            giftIcon.SetActive(true);
        }
        else if(elapsed.Days==1)
        {
            // After all seven days are claimed, the streak wraps to day 0 on the next day.
            if (PlayerPrefs.GetInt("GiftIndex")==7)
            {
                PlayerPrefs.SetInt("GiftIndex", 0);
            }
            giftAvailable = true;
            giftIcon.SetActive(true);
            Debug.Log("Passive");
            
        }
        else if(elapsed.Days<1)
        {
            // Nothing to claim today: the icon's wobble is stopped, its rotation reset, and the
            // package button and sprites are set to their passive look.
            packageIcon.transform.DOKill();
            packageButton.GetComponent<Button>().interactable = false;
            packageIcon.GetComponent<Image>().sprite = packagePassiveImage;
            giftPackage.GetComponent<SpriteRenderer>().sprite = packagePassiveImage;
            packageIcon.transform.eulerAngles = Vector3.zero;
            Debug.Log("Active");
        }
      
        return giftAvailable;
    }
    public void UpdateGame()
    {
        // Sends the player to the same store listing as RateUs; the force-update panel's button
        // relies on this.
        string url = "market://details?id=com.torvidex.hiddenwordz";
        Application.OpenURL(url);
    }
}
