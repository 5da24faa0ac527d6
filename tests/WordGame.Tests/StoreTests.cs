using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using Server;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>J18-J22: store and purchases, ads, Facebook share, analytics, notifications.</summary>
public class StoreTests : GameTest
{
    // The billing stand-in's catalog ids in InAppPackages order, then the advantage pack.
    static readonly string[] ProductIds = { "noads", "hint10", "hint35", "hint100", "bundle1", "bundle2", "bundle3", "advantage" };
    static readonly string[] BuyButtons = { "BuyPack0", "BuyPack1", "BuyPack2", "BuyPack3", "BuyPackage1", "BuyPackage2", "BuyPackage3", "BuyAdvantage" };

    /// <summary>Every test's objects are complete: nothing the engine ran threw.</summary>
    public override void Dispose()
    {
        var thrown = Host.Log.Where(l => l.StartsWith("Exception:")).ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    static int Hints => PlayerPrefsController.GetPowerUpCount(PowerUps.HINT);
    static int Count(string method, string name = null) => Vendors.Calls.Count(c => c.Method == method && (name == null || c.Name == name));

    /// <summary>"AdManager" with its scripts and inspector values.</summary>
    static AdManager Ads(string gameId = "ads-game")
    {
        var go = Inactive("AdManager");
        var ads = go.AddComponent<AdManager>();
        go.AddComponent<UnityAdsInitializer>().gameId = gameId;
        go.AddComponent<InAppPurchaseController>().productIds = ProductIds;
        go.AddComponent<FacebookShare>();
        go.AddComponent<FacebookServiceEvent>().facebookShareUrl = "event/share";
        go.SetActive(true);
        return ads;
    }

    /// <summary>A level's main camera with StoreController, its panels, markers and masks, and the share button.</summary>
    static StoreController LevelCamera()
    {
        var cam = Inactive("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var store = cam.AddComponent<StoreController>();
        store.storePanelUpPos = Make("UpPos").transform;
        store.storePanelUpPos.position = new Vector3(0, 20, 0);
        store.storePanelDownPos = Make("DownPos").transform;
        store.storePanel = (GameObject.Find("StorePanel") ?? Make("Store")).transform;
        store.storePanelMask = Make("StoreMask", null, typeof(Image)).GetComponent<Image>();
        store.facebookPanel = Make("FacebookPanel").transform;
        store.facebookPanelMask = Make("FacebookMask", null, typeof(Image)).GetComponent<Image>();
        Make("FacebookShare", null, typeof(Button));
        cam.SetActive(true);
        return store;
    }

    /// <summary>The level's InputManager, kept asleep: its Awake builds the level, which other jobs own.</summary>
    static InputManager Level()
    {
        Make("GiftImageSticker");
        Make("GiftImageText");
        return Inactive("Level").AddComponent<InputManager>();
    }

    /// <summary>"S&amp;M": child 0 plays the music and schedules notifications, child 1 plays the sounds.</summary>
    static GameObject SoundAndMusic()
    {
        var sm = Make("S&M");
        var music = Make("Music", sm.transform, typeof(AudioSource), typeof(MusicManager), typeof(NotificationExample));
        Make("Sounds", sm.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>().sounds = new AudioClip[8];
        return music;
    }

    /// <summary>The menu's main camera with MenuController and the daily gift objects it reads.</summary>
    static MenuController Menu()
    {
        Make("LevelText", null, typeof(Text));
        Make("GAv3", null, typeof(GoogleAnalyticsV3));
        var cam = Inactive("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var menu = cam.AddComponent<MenuController>();
        menu.packageIcon = Make("PackageIcon", null, typeof(Image));
        menu.packageButton = Make("PackageButton", null, typeof(Button));
        menu.giftIcon = Make("DailyGiftIcon");
        menu.mask = Make("Mask");
        menu.musicPassiveObject = Make("MusicPassive");
        menu.soundPassiveObject = Make("SoundPassive");
        menu.giftPanel = Make("GiftPanel");
        for (int i = 0; i < 7; i++)
        {
            var slot = Make("Day" + i, menu.giftPanel.transform, typeof(Image), typeof(Button));
            for (int j = 0; j < 4; j++) Make("Part" + j, slot.transform);
        }
        menu.giftCanvas = Make("DailyCanvas");
        Make("Close", menu.giftCanvas.transform);
        Make("x2", menu.giftCanvas.transform, typeof(Button));
        menu.giftPackage = Make("GiftPackage", null, typeof(SpriteRenderer), typeof(Animator));
        var inner = Make("InnerGift", menu.giftPackage.transform);
        for (int i = 0; i < 7; i++)
        {
            var gift = Inactive("Gift" + (i + 1), inner.transform);
            foreach (var item in new[] { "Hint", "Mixer" }) Make("Value", Make(item, gift.transform).transform, typeof(Text)).GetComponent<Text>().text = "1";
        }
        Make("Flash", menu.giftPackage.transform, typeof(SpriteRenderer));
        cam.SetActive(true);
        return menu;
    }

    /// <summary>The store panel: tabs and pages, buy buttons with their price labels, the package and the advantage popup.</summary>
    static StorePanelinitializer StorePanel()
    {
        var panel = Inactive("StorePanel");
        var store = panel.AddComponent<StorePanelinitializer>();
        store.tabButtonList = Make("Tabs", panel.transform).transform;
        store.scrollList = Make("Pages", panel.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            Make("Tab" + i, store.tabButtonList, typeof(Button));
            Make("Page" + i, store.scrollList);
        }
        foreach (var name in BuyButtons) Make("Price", Make(name, store.scrollList.GetChild(0), typeof(Button)).transform, typeof(Text));
        store.packageItems = Make("PackageItems", store.scrollList.GetChild(0));
        store.packageTimerText = Make("TimerText", Make("TimerFrame", store.packageItems.transform).transform, typeof(Text)).transform;
        store.advantagePopUp = Make("AdvantagePopUp", panel.transform).transform;
        store.advantagePopUp.localScale = Vector3.zero;
        Make("Price", Make("AdvantageBuy", store.advantagePopUp, typeof(Button)).transform, typeof(Text));
        Make("AdvantageTime", store.advantagePopUp, typeof(Text));
        store.noAdsButtons = new Text[0];
        panel.SetActive(true);
        return store;
    }

    static string Label(string button) => GameObject.Find(button).transform.GetChild(0).GetComponent<Text>().text;
    static void Click(string button) => GameObject.Find(button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void J18_Store()
    {
        var store = StorePanel();
        var camera = LevelCamera();
        Host.Run(0.2f);
        Assert.Equal(string.Empty, Label("BuyPack0"));
        // No advantage offer running: the package block is hidden.
        Assert.False(store.packageItems.activeSelf);

        Ads();
        for (int i = 0; i < BuyButtons.Length; i++)
            Assert.Equal(new[] { 9.99m, 4.99m, 12.99m, 29.99m, 14.99m, 24.99m, 49.99m, 19.99m }[i] + " TRY", Label(BuyButtons[i]));
        Assert.Equal(Label("BuyAdvantage"), Label("AdvantageBuy"));

        Click("BuyPack0");
        Click("BuyPack3");
        Assert.Equal(new[] { "noads", "hint100" }, Vendors.Calls.Where(c => c.Method == "UnityPurchasing.InitiatePurchase").Select(c => c.Name));
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(0, Hints);

        UnityPurchasing.AnswerPaid(true);
        Click("BuyPack0");
        Click("BuyPack1");
        Click("BuyPack3");
        Click("BuyPackage1");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(110, Hints);

        store.SetStorePanelTabIndex(1);
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => store.scrollList.GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(i => store.tabButtonList.GetChild(i).GetComponent<Button>().interactable));

        camera.StorePanelActivation(true);
        Host.Run(0.6f);
        Assert.Equal(camera.storePanelDownPos.position, store.transform.position);
        Assert.True(camera.storePanelMask.raycastTarget);
        Assert.Equal(0.45f, camera.storePanelMask.color.a, 3);
        camera.StorePanelActivation(false);
        Host.Run(0.4f);
        Assert.Equal(camera.storePanelUpPos.position, store.transform.position);
        Assert.False(camera.storePanelMask.raycastTarget);
    }

    [Fact]
    public void J18_AdvantagePackTimer()
    {
        // An offer seconds from its end: the package shows the countdown, then hides.
        PlayerPrefs.SetString("ExpireDate", DateTime.Now.AddSeconds(3).ToString());
        var store = StorePanel();
        LevelCamera();
        Host.Run(0.2f);
        Assert.Matches("^00:00:0[12]$", store.packageTimerText.GetComponent<Text>().text);
        Assert.True(store.packageItems.activeSelf);
        Host.Run(3f);
        Assert.False(store.packageItems.activeSelf);
        Assert.True(PlayerPrefs.GetFloat("PackageTimer") <= 0);

        store.AdvantagePackagePanelActivation(true);
        var left = Convert.ToDateTime(PlayerPrefs.GetString("ExpireDate")) - DateTime.Now;
        Assert.InRange(left.TotalSeconds, 3 * 86400 - 2, 3 * 86400);
        Host.Run(0.9f);
        Assert.Matches(@"^71:59:\d\d$", store.advantagePopUp.Find("AdvantageTime").GetComponent<Text>().text);
        Assert.Equal(Vector3.one.x, store.advantagePopUp.localScale.x);
        Assert.True(store.panelMask.raycastTarget);
        Assert.Equal(0.35f, store.panelMask.color.a, 3);
    }

    [Fact]
    public void J19_Ads()
    {
        var ads = Ads();
        var giftIcon = Make("GiftIcon", null, typeof(Button)).GetComponent<Button>();
        giftIcon.interactable = false;
        ads.inputManager = Level(); // the link the level's Awake sets
        Host.Run(0.6f);
        Assert.True(giftIcon.interactable);

        PlayerPrefs.SetInt("LastSubmittedLevel", 16);
        PlayerPrefs.SetFloat("GameplayTimer", 90f);
        ads.ShowInterstitial(45f);
        Assert.Equal(1, Count("Advertisement.Show", "video"));
        Assert.Equal(16, PlayerPrefs.GetInt("LastWatchedAd"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("GameplayTimer"));

        // A finished rewarded video in a level grants the gift.
        ads.ShowVideoAd();
        Assert.Equal(1, Count("Advertisement.Show", "rewardedVideo"));
        Assert.Equal(1, Hints);
        Assert.Equal(1, PlayerPrefs.GetInt("WatchedVideoCount"));
        Host.Run(1f);
        Assert.Equal(Vector3.one, GameObject.Find("GiftImageSticker").transform.localScale);

        // A skipped one grants nothing.
        Advertisement.ShowAnswer = ShowResult.Skipped;
        ads.ShowVideoAd();
        Assert.Equal(1, Hints);
    }

    [Fact]
    public void J19_NotReadyAdsShowNothing()
    {
        var ads = Ads(gameId: string.Empty);
        var giftIcon = Make("GiftIcon", null, typeof(Button)).GetComponent<Button>();
        ads.inputManager = Level();
        Host.Run(0.6f);
        Assert.False(giftIcon.interactable);
        PlayerPrefs.SetInt("LastSubmittedLevel", 30);
        PlayerPrefs.SetFloat("GameplayTimer", 90f);
        ads.ShowInterstitial(45f);
        ads.ShowVideoAd();
        ads.Showx2VideoAd();
        Assert.Equal(0, Count("Advertisement.Show"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("GameplayTimer"));
        Assert.Equal(0, PlayerPrefs.GetInt("WatchedVideoCount"));
    }

    [Fact]
    public void J19_InterstitialRules()
    {
        var ads = Ads();
        PlayerPrefs.SetInt("MagicLevelNumber", 40);
        bool Shown(int level, float playTime, int lastAd)
        {
            PlayerPrefs.SetInt("LastSubmittedLevel", level);
            PlayerPrefs.SetFloat("GameplayTimer", playTime);
            PlayerPrefs.SetInt("LastWatchedAd", lastAd);
            int before = Count("Advertisement.Show");
            ads.ShowInterstitial(0f);
            return Count("Advertisement.Show") > before;
        }
        Assert.True(Shown(30, 0f, 16));
        Assert.False(Shown(20, 500f, 0));
        Assert.False(Shown(31, 500f, 0));
        Assert.True(Shown(35, 241f, 32));
        Assert.Equal(45, PlayerPrefs.GetInt("MagicLevelNumber"));
        Assert.False(Shown(36, 500f, 34));
        Assert.False(Shown(38, 200f, 30));
        Assert.True(Shown(45, 0f, 44));
        PlayerPrefs.SetInt("NoAds", 1);
        Assert.False(Shown(16, 0f, 0));
        Assert.False(Shown(60, 500f, 0));
    }

    [Fact]
    public void J19_FacebookPromptInsteadOfVideo()
    {
        var ads = Ads();
        var camera = LevelCamera();
        var level = ads.inputManager = Level();
        Host.Step();
        PlayerPrefs.SetInt("WatchedVideoCount", 2);
        ads.ShowVideoAd();
        Assert.Equal(3, PlayerPrefs.GetInt("WatchedVideoCount"));
        Assert.False(camera.facebookActivation);

        // The 3rd and every 7th video ask for a share first; closing the prompt shows the video.
        ads.ShowVideoAd();
        Assert.True(camera.facebookActivation);
        Assert.Equal(1, Count("Advertisement.Show"));
        camera.FacebookPanelActivation(false);
        Assert.Equal(4, PlayerPrefs.GetInt("WatchedVideoCount"));
        Assert.Equal(2, Hints);
        PlayerPrefs.SetInt("WatchedVideoCount", 14);
        ads.ShowVideoAd();
        Assert.True(camera.facebookActivation);
        Assert.Equal(2, Count("Advertisement.Show"));

        // After a share the videos come without the prompt; a finished level gets none.
        PlayerPrefs.SetInt("FacebookShare", 1);
        ads.ShowVideoAd();
        Assert.Equal(3, Count("Advertisement.Show"));
        level.isFinished = true;
        ads.ShowVideoAd();
        Assert.Equal(3, Count("Advertisement.Show"));
    }

    [Fact]
    public void J19_MenuX2Gift()
    {
        SoundAndMusic();
        Ads();
        var menu = Menu();
        Host.Step();
        menu.CollectGift(-1);
        Assert.Equal((11, 6), (Hints, PlayerPrefsController.GetPowerUpCount(PowerUps.MIXER)));
        menu.giftCanvas.transform.Find("x2").GetComponent<Button>().onClick.Invoke();
        Assert.Equal((12, 7), (Hints, PlayerPrefsController.GetPowerUpCount(PowerUps.MIXER)));
        Assert.Equal("2", menu.giftPackage.transform.Find("InnerGift/Gift1/Hint/Value").GetComponent<Text>().text);
    }

    [Fact]
    public void J20_FacebookShare()
    {
        StartServer();
        var player = server.Enroll("device-1");
        PlayerPrefs.SetString("TOKEN", player.Token);
        var camera = LevelCamera();
        var share = GameObject.Find("FacebookShare").GetComponent<Button>();
        Ads();
        Host.Run(1.6f);
        Assert.Equal(1, Count("FB.Init"));
        for (int i = 0; i < 2; i++)
        {
            camera.FacebookPanelActivation(true);
            Host.Run(0.6f);
            share.onClick.Invoke();
            Assert.False(camera.facebookActivation);
            Host.Run(0.4f);
            Assert.Equal(camera.storePanelUpPos.position, camera.facebookPanel.position);
        }
        Assert.Equal(2, Count("FB.ShareLink"));
        Assert.Equal(3, Hints);
        Assert.Equal(1, PlayerPrefs.GetInt("FacebookShare"));
        Assert.Equal(1, Count("Answers.LogCustom", "Facebook Paylaşımı Yapıldı"));
        Assert.Equal(new ShareEvent(player.Id, true), Assert.Single(server.ShareEvents));
        Assert.Contains("FacebookShareEvent başarılı.", Host.Log);
    }

    [Fact]
    public void J20_CancelErrorOrPostGrantNothing()
    {
        var camera = LevelCamera();
        var share = GameObject.Find("FacebookShare").GetComponent<Button>();
        Ads();
        Host.Run(1.6f);
        foreach (var outcome in new[] { ShareOutcome.Cancelled, ShareOutcome.Failed, ShareOutcome.Posted })
        {
            FB.ShareAnswer = outcome;
            camera.FacebookPanelActivation(true);
            share.onClick.Invoke();
            Assert.False(camera.facebookActivation);
        }
        Assert.Equal(3, Count("FB.ShareLink"));
        Assert.Equal(0, Hints);
        Assert.Equal(0, PlayerPrefs.GetInt("FacebookShare"));
    }

    [Fact]
    public void J21_Analytics()
    {
        var music = SoundAndMusic();
        var flurry = Make("Flurry", null, typeof(main));
        music.GetComponent<MusicManager>().FirebaseStart();
        Host.Step();
        Assert.Equal(1, Count("FirebaseAnalytics.SetAnalyticsCollectionEnabled", "True"));
        Assert.Equal("Google", Vendors.Calls.Single(c => c.Method == "FirebaseAnalytics.SetUserProperty").Parameters["sign_up_method"]);
        Assert.StartsWith("User - ", Vendors.Calls.Single(c => c.Method == "FirebaseAnalytics.SetUserId").Name);
        var firebase = music.GetComponent<FirebaseDataController>();
        firebase.SendData("Open");
        firebase.SendStringData("Store", "tab", "hints");
        firebase.SendIntegerData("Level", "index", 12);
        firebase.SendFloatData("Level", "time", 1.5f);
        Assert.Equal(new object[] { null, "hints", 12L, 1.5 }, Vendors.Calls.Where(c => c.Method == "FirebaseAnalytics.LogEvent").Select(c => c.Parameters.Values.SingleOrDefault()));

        Assert.Equal(1, Count("FlurryAgent.onStartSession"));
        Assert.Equal(0, Count("FlurryAgent.logEvent"));
        Host.Run(1f);
        Assert.Equal(1, Count("FlurryAgent.logEvent", "App Start"));
        UnityEngine.Object.Destroy(flurry);
        Host.Step();
        Assert.Equal(1, Count("FlurryAgent.onEndSession"));

        Menu();
        Assert.Equal(1, Count("GoogleAnalyticsV3.StartSession"));
        Assert.Equal(1, Count("GoogleAnalyticsV3.LogScreen", "Menu"));
        PlayerPrefs.SetInt("LastSubmittedLevel", 4);
        new LevelScene().Load();
        Host.Step();
        Assert.Equal(1, Count("Answers.LogLevelStart", "Level: 5"));
    }

    [Fact]
    public void J22_Notifications()
    {
        // The bundled levels repeated to twelve, so that level 10 (index 10: "el,kol") exists.
        var games = LevelScene.Bundled();
        while (games.wordGames.Count < 12) games.wordGames.Add(games.wordGames[games.wordGames.Count - 6]);
        var scene = new LevelScene(games);
        PlayerPrefs.SetInt("LastSubmittedLevel", 9);
        scene.Load();
        Host.Step();
        Assert.Empty(NotificationManager.Scheduled);

        PlayerPrefs.SetInt("LastSubmittedLevel", 10);
        scene.Load();
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("NotifFlag"));
        Assert.NotNull(GameObject.Find("S&M").transform.GetChild(0).GetComponent<FirebaseDataController>());
        var letter = NotificationManager.Scheduled.Single(n => n.Id == 3);
        Assert.Equal(TimeSpan.FromDays(2), letter.Delay);
        Assert.Contains("starts with e.", letter.Message);
        Assert.Equal(TimeSpan.FromDays(3), NotificationManager.Scheduled.Single(n => n.Id == 2).Delay);
        NotificationManager.Scheduled.Clear();
        scene.Load();
        Host.Step();
        Assert.Empty(NotificationManager.Scheduled);

        Ads();
        var menu = Menu();
        Host.Step();
        menu.CollectGift(-1);
        var daily = Assert.Single(NotificationManager.Scheduled);
        Assert.Equal(1, daily.Id);
        Assert.InRange(daily.Delay, TimeSpan.FromDays(1) - TimeSpan.FromSeconds(2), TimeSpan.FromDays(1));
    }
}
