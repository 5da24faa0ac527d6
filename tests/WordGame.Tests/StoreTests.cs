/*
 * Exercises a level's store and vendor SDK paths: purchases, ads, Facebook share, analytics and
 * local notifications. Vendor calls are read back from Vendors.Calls, a log of methods, names and
 * parameters, mostly through Count. Answers such as a paid purchase, a skipped video or a share
 * outcome are set on the vendor types before the action. Most tests load Level2 through Level,
 * with the guide flag set and the store's buttons already wired. Dispose fails any test during
 * which the engine logged an exception.
 */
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
    /// <summary>
    /// In the order of InAppPurchaseController.productList: button i shows and buys product i. J18
    /// relies on this for both the labels and ProductIds.
    /// </summary>
    static readonly string[] BuyButtons = { "BuyPack0", "BuyPack1", "BuyPack2", "BuyPack3", "BuyPackage1", "BuyPackage2", "BuyPackage3", "BuyAdvantage" };

    /// <summary>Every test's objects are complete: nothing the engine ran threw.</summary>
    public override void Dispose()
    {
        // Read before base.Dispose so the check sees this test's log. The assertion comes last so
        // teardown runs even when it fails.
        var thrown = Host.Log.Where(l => l.StartsWith("Exception:")).ToList();
        base.Dispose();
        Assert.Empty(thrown);
    }

    static int Hints => PlayerPrefsController.GetPowerUpCount(PowerUps.HINT);
    /// <summary>
    /// With name null, every call of the method counts whatever its name.
    /// </summary>
    static int Count(string method, string name = null) => Vendors.Calls.Count(c => c.Method == method && (name == null || c.Name == name));

    static AdManager Ads => AdSingleton<AdManager>.instance;
    static StoreController Store => Camera.main.GetComponent<StoreController>();

    /// <summary>Loads "Level2" (the bundled first level) and runs its first frames: the store's buttons are wired 0.1 s after its Start.</summary>
    static void Level()
    {
        PlayerPrefs.SetInt("GuideFlag", 1);
        Load("Level2");
        // 0.2 s leaves a margin past the 0.1 s wiring delay.
        Host.Run(0.2f);
    }

    /// <summary>
    /// The price label is the button's first child.
    /// </summary>
    static string Label(string button) => GameObject.Find(button).transform.GetChild(0).GetComponent<Text>().text;
    static void Click(string button) => GameObject.Find(button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void J18_Store()
    {
        Level();
        var store = GameObject.Find("StorePanel").GetComponent<StorePanelinitializer>();
        // No advantage offer running: the package block is hidden.
        Assert.False(store.packageItems.activeSelf);
        // Each button shows its product's price from the billing metadata.
        var products = InAppPurchaseController.instance.productList;
        for (int i = 0; i < BuyButtons.Length; i++)
            Assert.Equal(products[i].metadata.localizedPrice + " " + products[i].metadata.isoCurrencyCode, Label(BuyButtons[i]));
        Assert.Equal(Label("BuyAdvantage"), Label("AdvantageBuy"));

        // Without a paid answer the purchases start but grant nothing.
        Click("BuyPack0");
        Click("BuyPack3");
        Assert.Equal(new[] { ProductIds[0], ProductIds[3] }, Vendors.Calls.Where(c => c.Method == "UnityPurchasing.InitiatePurchase").Select(c => c.Name));
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(0, Hints);

        // From here purchases succeed, and the four below together set NoAds and give 110 hints.
        UnityPurchasing.AnswerPaid(true);
        Click("BuyPack0");
        Click("BuyPack1");
        Click("BuyPack3");
        Click("BuyPackage1");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(110, Hints);

        // Tab 1 shows only its own scroll list and is the one tab button that cannot be pressed.
        store.SetStorePanelTabIndex(1);
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => store.scrollList.GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { true, false, true }, Enumerable.Range(0, 3).Select(i => store.tabButtonList.GetChild(i).GetComponent<Button>().interactable));

        // Opening slides the panel to its down position within 0.6 s and darkens the mask to alpha
        // 0.45, which then catches clicks. Closing slides it back up within 0.4 s and the mask
        // lets clicks through.
        Store.StorePanelActivation(true);
        Host.Run(0.6f);
        Assert.Equal(Store.storePanelDownPos.position, store.transform.position);
        Assert.True(Store.storePanelMask.raycastTarget);
        Assert.Equal(0.45f, Store.storePanelMask.color.a, 3);
        Store.StorePanelActivation(false);
        Host.Run(0.4f);
        Assert.Equal(Store.storePanelUpPos.position, store.transform.position);
        Assert.False(Store.storePanelMask.raycastTarget);
    }

    [Fact]
    public void J18_AdvantagePackTimer()
    {
        // An offer seconds from its end: the package shows the countdown, then hides.
        PlayerPrefs.SetString("ExpireDate", DateTime.Now.AddSeconds(3).ToString());
        Level();
        var store = GameObject.Find("StorePanel").GetComponent<StorePanelinitializer>();
        // Shows 00:00:01 or 00:00:02, depending on how much of the 3 s has passed by the first
        // frames.
        Assert.Matches("^00:00:0[12]$", store.packageTimerText.GetComponent<Text>().text);
        Assert.True(store.packageItems.activeSelf);
        Host.Run(3f);
        Assert.False(store.packageItems.activeSelf);
        Assert.True(PlayerPrefs.GetFloat("PackageTimer") <= 0);

        // Activation starts a fresh offer three days (259200 s) ahead. The 2 s of tolerance covers
        // the time between the call and the read.
        store.AdvantagePackagePanelActivation(true);
        var left = Convert.ToDateTime(PlayerPrefs.GetString("ExpireDate")) - DateTime.Now;
        Assert.InRange(left.TotalSeconds, 3 * 86400 - 2, 3 * 86400);
        Host.Run(0.9f);
        // Hours are shown as a total: 72 hours less under a second reads 71:59:xx.
        Assert.Matches(@"^71:59:\d\d$", store.advantagePopUp.Find("AdvantageTime").GetComponent<Text>().text);
        Assert.Equal(Vector3.one.x, store.advantagePopUp.localScale.x);
        Assert.True(store.panelMask.raycastTarget);
        Assert.Equal(0.35f, store.panelMask.color.a, 3);
    }

    [Fact]
    public void J19_Ads()
    {
        Level();
        // Disabled by hand; within 2 s the level turns it back on.
        var giftIcon = GameObject.Find("GiftIcon").GetComponent<Button>();
        giftIcon.interactable = false;
        Host.Run(2f);
        Assert.True(giftIcon.interactable);

        PlayerPrefs.SetInt("LastSubmittedLevel", 16);
        PlayerPrefs.SetFloat("GameplayTimer", 90f);
        // At level 16 with 90 s of play the interstitial shows on the "video" placement, records
        // level 16 as the last watched ad and resets the play timer.
        Ads.ShowInterstitial(45f);
        Assert.Equal(1, Count("Advertisement.Show", "video"));
        Assert.Equal(16, PlayerPrefs.GetInt("LastWatchedAd"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("GameplayTimer"));

        // A finished rewarded video in a level grants the gift.
        Ads.ShowVideoAd();
        // A finished rewarded video gives one hint, counts the video and brings the gift sticker
        // to full scale within a second.
        Assert.Equal(1, Count("Advertisement.Show", "rewardedVideo"));
        Assert.Equal(1, Hints);
        Assert.Equal(1, PlayerPrefs.GetInt("WatchedVideoCount"));
        Host.Run(1f);
        Assert.Equal(Vector3.one, GameObject.Find("GiftImageSticker").transform.localScale);

        // A skipped one grants nothing.
        Advertisement.ShowAnswer = ShowResult.Skipped;
        Ads.ShowVideoAd();
        Assert.Equal(1, Hints);
    }

    [Fact]
    public void J19_InterstitialRules()
    {
        Load("Menu");
        PlayerPrefs.SetInt("MagicLevelNumber", 40);
        // Sets the three values the interstitial reads and reports whether Advertisement.Show was
        // called.
        bool Shown(int level, float playTime, int lastAd)
        {
            PlayerPrefs.SetInt("LastSubmittedLevel", level);
            PlayerPrefs.SetFloat("GameplayTimer", playTime);
            PlayerPrefs.SetInt("LastWatchedAd", lastAd);
            int before = Count("Advertisement.Show");
            Ads.ShowInterstitial(0f);
            return Count("Advertisement.Show") > before;
        }
        // Play time alone does not decide: level 30 with 0 s shows an ad, while level 31 with 500
        // s does not.
        Assert.True(Shown(30, 0f, 16));
        Assert.False(Shown(31, 500f, 0));
        // An ad shown at level 35 moves MagicLevelNumber from 40 to 45, and level 45 then shows
        // one at 0 s of play.
        Assert.True(Shown(35, 241f, 32));
        Assert.Equal(45, PlayerPrefs.GetInt("MagicLevelNumber"));
        Assert.False(Shown(36, 500f, 34));
        Assert.False(Shown(38, 200f, 30));
        Assert.True(Shown(45, 0f, 44));
        PlayerPrefs.SetInt("NoAds", 1);
        // NoAds blocks the ad even where the other values would allow one.
        Assert.False(Shown(16, 0f, 0));
    }

    [Fact]
    public void J19_FacebookPromptInsteadOfVideo()
    {
        Level();
        // The count is 2 before this call, so the video plays and the count becomes 3.
        PlayerPrefs.SetInt("WatchedVideoCount", 2);
        Ads.ShowVideoAd();
        Assert.Equal(3, PlayerPrefs.GetInt("WatchedVideoCount"));
        Assert.False(Store.facebookActivation);

        // The 3rd and every 7th video ask for a share first; closing the prompt shows the video.
        Ads.ShowVideoAd();
        Assert.True(Store.facebookActivation);
        Assert.Equal(1, Count("Advertisement.Show"));
        Store.FacebookPanelActivation(false);
        Assert.Equal(4, PlayerPrefs.GetInt("WatchedVideoCount"));
        Assert.Equal(2, Hints);
        PlayerPrefs.SetInt("WatchedVideoCount", 14);
        // At 14 the prompt opens again and no video is shown, so Show stays at 2.
        Ads.ShowVideoAd();
        Assert.True(Store.facebookActivation);
        Assert.Equal(2, Count("Advertisement.Show"));

        // After a share the videos come without the prompt; a finished level gets none.
        PlayerPrefs.SetInt("FacebookShare", 1);
        Ads.ShowVideoAd();
        Assert.Equal(3, Count("Advertisement.Show"));
        LevelScene.Input.isFinished = true;
        Ads.ShowVideoAd();
        Assert.Equal(3, Count("Advertisement.Show"));
    }

    [Fact]
    public void J20_FacebookShare()
    {
        StartServer();
        var player = server.Enroll("device-1");
        // The stored token ties the share to this player, so the server's ShareEvent carries
        // player.Id.
        PlayerPrefs.SetString("TOKEN", player.Token);
        Level();
        var share = GameObject.Find("FacebookShare").GetComponent<Button>();
        // 1.4 s of frames lets FB.Init run once.
        Host.Run(1.4f);
        Assert.Equal(1, Count("FB.Init"));
        for (int i = 0; i < 2; i++)
        {
            Store.FacebookPanelActivation(true);
            Host.Run(0.6f);
            // Each share closes the panel at once, and 0.4 s later the panel is back at its up
            // position.
            share.onClick.Invoke();
            Assert.False(Store.facebookActivation);
            Host.Run(0.4f);
            Assert.Equal(Store.storePanelUpPos.position, Store.facebookPanel.position);
        }
        // Both shares reach ShareLink, yet the analytics event and the server event are each
        // logged once.
        Assert.Equal(2, Count("FB.ShareLink"));
        Assert.Equal(3, Hints);
        Assert.Equal(1, PlayerPrefs.GetInt("FacebookShare"));
        Assert.Equal(1, Count("Answers.LogCustom", "Facebook Paylaşımı Yapıldı"));
        Assert.Equal(new ShareEvent(player.Id, true), Assert.Single(server.ShareEvents));
        Assert.Contains("FacebookShareEvent başarılı.", Host.Log);
    }

    [Fact]
    public void J20_CancelOrPostGrantNothing()
    {
        Level();
        var share = GameObject.Find("FacebookShare").GetComponent<Button>();
        Host.Run(1.4f);
        foreach (var outcome in new[] { ShareOutcome.Cancelled, ShareOutcome.Posted })
        {
            // Neither a cancelled nor a posted share grants hints or sets FacebookShare, though
            // each closes the panel.
            FB.ShareAnswer = outcome;
            Store.FacebookPanelActivation(true);
            share.onClick.Invoke();
            Assert.False(Store.facebookActivation);
        }
        Assert.Equal(2, Count("FB.ShareLink"));
        Assert.Equal(0, Hints);
        Assert.Equal(0, PlayerPrefs.GetInt("FacebookShare"));
    }

    [Fact]
    public void J21_Analytics()
    {
        // The app starts its Flurry session on Splash and logs "App Start" one second later; the session outlives the scenes.
        Load("Splash");
        // One step starts the Flurry session without logging any event yet.
        Host.Step();
        Assert.Equal((1, 0), (Count("FlurryAgent.onStartSession"), Count("FlurryAgent.logEvent")));
        Host.Run(1f);
        Assert.Equal(1, Count("FlurryAgent.logEvent", "App Start"));

        Load("Menu");
        // Menu starts the Google Analytics session once and logs its screen by name.
        Assert.Equal(1, Count("GoogleAnalyticsV3.StartSession"));
        Assert.Equal(1, Count("GoogleAnalyticsV3.LogScreen", "Menu"));

        var music = GameObject.Find("S&M/Music");
        music.GetComponent<MusicManager>().FirebaseStart();
        Host.Step();
        // Enabling collection is logged with the parameter "True".
        Assert.Equal(1, Count("FirebaseAnalytics.SetAnalyticsCollectionEnabled", "True"));
        Assert.Equal("Google", Vendors.Calls.Single(c => c.Method == "FirebaseAnalytics.SetUserProperty").Parameters["sign_up_method"]);
        Assert.StartsWith("User - ", Vendors.Calls.Single(c => c.Method == "FirebaseAnalytics.SetUserId").Name);
        var firebase = music.GetComponent<FirebaseDataController>();
        firebase.SendData("Open");
        firebase.SendStringData("Store", "tab", "hints");
        firebase.SendIntegerData("Level", "index", 12);
        firebase.SendFloatData("Level", "time", 1.5f);
        var events = Vendors.Calls.Where(c => c.Method == "FirebaseAnalytics.LogEvent").ToList();
        Assert.Equal(new[] { "Open", "Store", "Level", "Level" }, events.Select(c => c.Name));
        Assert.Empty(events[0].Parameters);
        Assert.Equal(("tab", "hints"), (events[1].Parameters.Keys.Single(), events[1].Parameters["tab"]));
        Assert.Equal(12, Convert.ToDouble(events[2].Parameters["index"]));
        Assert.Equal(1.5, Convert.ToDouble(events[3].Parameters["time"]));

        PlayerPrefs.SetInt("LastSubmittedLevel", 4);
        Load("Level2");
        Host.Step();
        // With LastSubmittedLevel 4 the level start is logged as "Level: 5".
        Assert.Equal(1, Count("Answers.LogLevelStart", "Level: 5"));
        // The scenes change, yet the one Flurry session is neither restarted nor ended.
        Assert.Equal((1, 0), (Count("FlurryAgent.onStartSession"), Count("FlurryAgent.onEndSession")));
    }

    [Fact]
    public void J22_Notifications()
    {
        // The bundled levels repeated to twelve, so that level 10 exists.
        var games = BundledLevels();
        while (games.wordGames.Count < 12) games.wordGames.Add(games.wordGames[games.wordGames.Count - 6]);
        Levels(games);
        PlayerPrefs.SetInt("LastSubmittedLevel", 9);
        Load("Level2");
        Host.Step();
        // At level 9 nothing is scheduled.
        Assert.Empty(NotificationManager.Scheduled);

        // From level 10, once: the reminder with the next word's first letter and the come-back reminder.
        PlayerPrefs.SetInt("LastSubmittedLevel", 10);
        Load("Level2");
        Host.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("NotifFlag"));
        Assert.NotNull(GameObject.Find("S&M").transform.GetChild(0).GetComponent<FirebaseDataController>());
        // The letter the game picked is read back to find the reminder that names it.
        string letter = LevelServiceEvents.instance.FindNotificationCopy();
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        Assert.Single(NotificationManager.Scheduled, n => n.Message.Contains("starts with " + letter + "."));
        Assert.All(NotificationManager.Scheduled, n => Assert.True(n.Delay > TimeSpan.Zero));
        // NotifFlag is now 1, so loading the level again schedules nothing.
        NotificationManager.Scheduled.Clear();
        Load("Level2");
        Host.Step();
        Assert.Empty(NotificationManager.Scheduled);
    }
}
