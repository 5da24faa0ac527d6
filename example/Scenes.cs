// Does the host's (engine's) part: scene files and prefabs are engine assets, so this builds the
// objects of every scene the scripts load (Splash, Menu, Level2, hexagonal), with the names,
// children and inspector values the scripts look for, and registers the prefabs they instantiate.
// EndScene holds nothing the scripts look for and stays empty.
using System.Runtime.Serialization.Formatters.Binary;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The store's product ids as the AdManager's InAppPurchaseController holds them: InAppPackages order, then the advantage pack.</summary>
    public static readonly string[] ProductIds = { "noads", "hint10", "hint35", "hint100", "bundle1", "bundle2", "bundle3", "advantage" };
    /// <summary>Base of the inspector fields that hold a full URL (the engine's WWW keeps only its path).</summary>
    const string Api = "https://api.gamestudio.example/v1/";
    /// <summary>Level grid tiles lie on a line this far apart: tile i and i+1 are within IsNearObject's radius (60, both times the grid's scale), tiles further apart are not.</summary>
    const float TileStep = 50f;

    /// <summary>Registers the prefabs and builds a scene's objects each time the engine loads it, as its scene file would.</summary>
    public static void Register()
    {
        AddPrefabs();
        // The editor's WordGameCreator is an asset: one for the whole run, handed to each load of "hexagonal".
        var creator = ScriptableObject.CreateInstance<WordGameCreator>();
        creator.wordGameList = new List<WordGame>();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Splash") BuildSplash();
            else if (scene.name == "Menu") BuildMenu();
            else if (scene.name == "Level2") BuildLevel();
            else if (scene.name == "hexagonal") BuildEditor(creator);
        };
    }

    /// <summary>
    /// Level data, session and server objects. The engine wakes a scene's objects once all exist, so
    /// they are built inactive, given their inspector values, then activated. UserObject,
    /// ServerOperations and the Flurry session live under the persistent UserObjectParent, LevelServiceEvents is persistent
    /// itself: the menu and levels find them after the load.
    /// </summary>
    static void BuildSplash()
    {
        var levels = LevelServiceObject();

        var service = Inactive("ServiceEvents", null, typeof(DataController), typeof(PuzzleLevelParser));
        service.GetComponent<DataController>().getAllWordsUri = "levels";

        var parent = Inactive("UserObjectParent", null, typeof(UserObjectParent));
        parent.GetComponent<UserObjectParent>().isPersistant = true;
        var operations = Make("ServerOperations", parent.transform, typeof(EnrollOperations)).GetComponent<EnrollOperations>();
        operations.enrollURL = "enroll";
        operations.checkSessionURL = "session/check";
        operations.getCustomURL = "user/custom";
        var user = Make("UserObject", parent.transform, typeof(UserObject), typeof(SessionConstants));
        var constants = user.GetComponent<SessionConstants>();
        constants.android_key = BackendServer.ApiId;
        constants.android_secret = BackendServer.Secret;
        user.AddComponent<SessionController>();
        // The app's analytics session (Flurry): it starts here and ends only with the app.
        Make("Flurry", parent.transform, typeof(main));

        levels.SetActive(true);
        service.SetActive(true);
        parent.SetActive(true);
    }

    /// <summary>The persistent "LevelServiceEvents", inactive until its scene activates it.</summary>
    static GameObject LevelServiceObject()
    {
        var levels = Inactive("LevelServiceEvents", null, typeof(LevelServiceEvents));
        var events = levels.GetComponent<LevelServiceEvents>();
        events.isPersistant = true;
        events.sendLevelStatUri = "level/stats";
        return levels;
    }

    /// <summary>
    /// The levels as Splash leaves them (LevelServiceEvents with its levels, PlayerPrefs LevelCount),
    /// for a level started without Splash: these levels, or the bundled ones that the level loads itself.
    /// </summary>
    public static void Levels(AllWordGames games)
    {
        var levels = LevelServiceObject();
        levels.GetComponent<LevelServiceEvents>().allWordGames = games;
        PlayerPrefs.SetInt("LevelCount", games.wordGames.Count);
        levels.SetActive(true);
    }

    /// <summary>The levels of Resources AllWordGames, as ResourceController reads them.</summary>
    public static AllWordGames BundledLevels()
    {
        return (AllWordGames)new BinaryFormatter().Deserialize(new MemoryStream(Resources.Load<TextAsset>("AllWordGames").bytes));
    }

    /// <summary>
    /// The menu: sound objects, ads and purchases, the main camera with MenuController (woken last),
    /// its panels and daily gift, the store, the leaderboard, the support form, the name field,
    /// the login panel and the intro listeners with their wait and error panels.
    /// </summary>
    static void BuildMenu()
    {
        SoundAndMusic();
        Make("GAv3", null, typeof(GoogleAnalyticsV3));
        AdManager("menu-ads");
        var ui = Make("Canvas").transform;
        Make("LevelText", ui, typeof(Text));
        var mask = Make("StoreMask", ui, typeof(Image)).GetComponent<Image>();
        mask.raycastTarget = false;
        var store = StorePanel(ui);
        var scores = Leaderboard(ui);
        var services = scores.GetComponent<ServiceEvents>();
        services.sendMessagePanel = Make("MessagePanel", ui);
        for (int i = 0; i < 7; i++) Make(i.ToString(), services.sendMessagePanel.transform).SetActive(i == 0 || i == 2);
        services.userEmail = Make("Email", services.sendMessagePanel.transform.GetChild(2), typeof(InputField)).GetComponent<InputField>();
        services.content = Make("Content", services.sendMessagePanel.transform.GetChild(2), typeof(InputField)).GetComponent<InputField>();
        services.inputField = Make("Name", ui, typeof(InputField)).GetComponent<InputField>();
        LoginPanel(ui);
        IntroListeners(ui);

        var cam = Inactive("Main Camera", null, typeof(Camera), typeof(MenuController));
        cam.tag = "MainCamera";
        var menu = cam.GetComponent<MenuController>();
        menu.storePanelUpPos = menu.leaderPanelUpPos = Marker("UpPos", ui, 10);
        menu.storePanelDownPos = menu.leaderPanelDownPos = Marker("DownPos", ui, 0);
        menu.storePanel = store.transform;
        menu.messagePanel = services.sendMessagePanel.transform;
        menu.leaderboardPanel = scores.leaderBoardPanel.transform;
        foreach (var panel in new[] { menu.storePanel, menu.messagePanel, menu.leaderboardPanel }) panel.position = menu.storePanelUpPos.position;
        menu.storePanelMask = mask;
        menu.forceUpdatePanel = Hidden(Make("ForceUpdatePanel", ui)).transform;
        menu.musicPassiveObject = Make("MusicPassive", ui);
        menu.soundPassiveObject = Make("SoundPassive", ui);
        menu.resumeButton = Hidden(Make("Resume", ui, typeof(Button)));
        menu.toNewRecordButton = Hidden(Make("ToNewRecord", ui, typeof(Button)));
        menu.restartDesc = Hidden(Make("RestartDesc", ui, typeof(Text)));
        menu.packageIcon = Make("PackageIcon", ui, typeof(Image));
        menu.packageButton = Make("PackageButton", ui, typeof(Button));
        menu.packagePassiveImage = new Sprite { name = "PackagePassive" };
        menu.giftIcon = Hidden(Make("DailyGiftIcon", ui, typeof(Button)));
        menu.mask = Hidden(Make("Mask", ui));
        DailyGift(menu, ui);
        cam.SetActive(true);
    }

    static Transform Marker(string name, Transform parent, float y)
    {
        var t = Make(name, parent).transform;
        t.position = new Vector3(0, y, 0);
        return t;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // What each day's reward shows: hint, mixer and skip counts (0 = that item is hidden).
    static readonly string[] RewardItems = { "110", "120", "201", "320", "021", "111", "222" };

    /// <summary>The daily gift: the canvas with its seven day slots (each wired to CollectGift), Close and x2; the gift package with each day's reward.</summary>
    static void DailyGift(MenuController menu, Transform ui)
    {
        menu.giftCanvas = Make("DailyCanvas", ui);
        Make("Close", menu.giftCanvas.transform);
        Make("x2", menu.giftCanvas.transform, typeof(Button));
        menu.giftPanel = Make("GiftPanel", menu.giftCanvas.transform);
        for (int day = 0; day < 7; day++)
        {
            var slot = Make("Day" + day, menu.giftPanel.transform, typeof(Image), typeof(Button));
            int index = day;
            slot.GetComponent<Button>().onClick.AddListener(() => menu.CollectGift(index));
            for (int k = 0; k < 4; k++) Make(k == 3 ? "Claimed" : "Part" + k, slot.transform);
        }
        Hidden(menu.giftCanvas);

        menu.giftPackage = Make("GiftPackage", ui, typeof(SpriteRenderer), typeof(Animator));
        var inner = Make("InnerGift", menu.giftPackage.transform);
        foreach (var items in RewardItems)
        {
            var reward = Make("Reward", inner.transform);
            for (int k = 0; k < 3; k++)
            {
                var item = Make(new[] { "Hint", "Mixer", "Skip" }[k], reward.transform);
                Make("Value", item.transform, typeof(Text)).GetComponent<Text>().text = items[k].ToString();
                item.SetActive(items[k] != '0');
            }
            reward.SetActive(false);
        }
        Make("Flash", menu.giftPackage.transform, typeof(SpriteRenderer));
        Hidden(menu.giftPackage);
    }

    /// <summary>"S&amp;M": 0 the music (MusicManager, NotificationExample), 1 the sounds (SoundManager), 2-4 the other sounds (OtherSounds).</summary>
    static void SoundAndMusic()
    {
        var sm = Make("S&M", null, typeof(SoundAndMusic));
        Make("Music", sm.transform, typeof(AudioSource), typeof(MusicManager), typeof(NotificationExample));
        var clips = Enumerable.Range(0, 8).Select(i => new AudioClip { name = "Clip" + i }).ToArray();
        Make("Sounds", sm.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>().sounds = clips;
        for (int i = 2; i < 5; i++) Make("OtherSounds", sm.transform, typeof(AudioSource), typeof(OtherSounds)).GetComponent<OtherSounds>().sounds = clips;
    }

    /// <summary>"AdManager": ads, purchases with the store's product ids, the Facebook share and its server event.</summary>
    static void AdManager(string gameId)
    {
        var ads = Inactive("AdManager", null, typeof(AdManager), typeof(UnityAdsInitializer), typeof(InAppPurchaseController), typeof(FacebookShare), typeof(FacebookServiceEvent));
        ads.GetComponent<UnityAdsInitializer>().gameId = gameId;
        ads.GetComponent<InAppPurchaseController>().productIds = ProductIds;
        ads.GetComponent<FacebookServiceEvent>().facebookShareUrl = "event/share";
        ads.SetActive(true);
    }

    static readonly string[] BuyButtons = { "BuyPack0", "BuyPack1", "BuyPack2", "BuyPack3", "BuyPackage1", "BuyPackage2", "BuyPackage3", "BuyAdvantage" };

    /// <summary>The store panel: tabs and pages, the buy buttons with their price labels, the package with its timer and the advantage popup.</summary>
    static GameObject StorePanel(Transform ui)
    {
        var panel = Inactive("StorePanel", ui, typeof(StorePanelinitializer));
        var store = panel.GetComponent<StorePanelinitializer>();
        store.noAdsButtons = new Text[0];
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
        panel.SetActive(true);
        return panel;
    }

    /// <summary>
    /// "ServiceEvents" (ScoreServiceEvents, ServiceEvents, DailyScoreController with their routes)
    /// and the leaderboard panel: loading, error and loaded views; under the loaded view the tab
    /// buttons, the four lists (each a scroll panel: total with three podium rows, the periods with
    /// the leader row and three podium rows) and at child 4 the player's row per tab.
    /// </summary>
    static ScoreServiceEvents Leaderboard(Transform ui)
    {
        var panel = Make("LeaderboardPanel", ui);
        Make("Loading", panel.transform);
        Make("Error", panel.transform);
        var loaded = Make("Loaded", panel.transform);
        var tabs = Make("Tabs", loaded.transform);
        var lists = Make("Lists", loaded.transform);
        Make("Title", loaded.transform);
        Make("Close", loaded.transform);
        var users = Make("Users", loaded.transform);
        var scrolls = new GameObject[4];
        for (int t = 0; t < 4; t++)
        {
            Make("Tab" + t, tabs.transform, typeof(Button));
            scrolls[t] = Make("Scroll", Make("List" + t, lists.transform).transform);
            if (t > 0) Row("Leader", scrolls[t].transform, typeof(Text), typeof(Text)).SetActive(false);
            // The period lists' podium rows are shown as their parsers fill them.
            for (int k = 0; k < 3; k++) Row("Podium" + k, scrolls[t].transform, typeof(Text), typeof(Text), typeof(Text), typeof(Text)).SetActive(t == 0);
            Row("User" + t, users.transform, typeof(Text), typeof(InputField), typeof(Text), typeof(Text));
        }
        panel.SetActive(false);

        var go = Make("ServiceEvents", null, typeof(ScoreServiceEvents), typeof(ServiceEvents), typeof(DailyScoreController));
        var score = go.GetComponent<ScoreServiceEvents>();
        score.setCustomUrl = "user/score";
        (score.leaderBoardPanel, score.leaderboardTabButtons, score.leaderboardUserLists, score.leaderboardUserScores) = (panel, tabs.transform, lists.transform, users.transform);
        (score.scrollPanel, score.scrollPanelMonth, score.scrollPanelWeek, score.scrollPanelDay) = (scrolls[0], scrolls[1], scrolls[2], scrolls[3]);
        for (int t = 0; t < 4; t++)
        {
            int tab = t;
            tabs.transform.GetChild(t).GetComponent<Button>().onClick.AddListener(() => score.SetTabIndex(tab));
        }
        var service = go.GetComponent<ServiceEvents>();
        (service.getLeaderboardLeadersUrl, service.getLeaderboardUrl, service.getLeaderboardUrlTypes) = ("leaderboard/leaders", "leaderboard", "leaderboard/types");
        (service.setTitleUrl, service.getSelfUrl, service.sendMessageUrl) = ("user/title", "user/self", "message");
        go.GetComponent<DailyScoreController>().dailyScoreServiceURL = "user/daily-score";
        return score;
    }

    /// <summary>An object with one child per given component, named by index.</summary>
    static GameObject Row(string name, Transform parent, params Type[] kids)
    {
        var row = Make(name, parent);
        for (int i = 0; i < kids.Length; i++) Make(i.ToString(), row.transform, kids[i]);
        return row;
    }

    /// <summary>The login panel (child 0: title, phone field with its hidden error text, password field), its wait panel and LoginOperations with its full URLs.</summary>
    static void LoginPanel(Transform ui)
    {
        var panel = Make("LoginPanel", ui);
        var form = Make("Form", panel.transform);
        Make("Title", form.transform);
        var phone = Make("Phone", form.transform);
        Make("Field", phone.transform, typeof(InputField));
        Make("Text", Hidden(Make("Error", phone.transform)).transform, typeof(Text));
        Make("Field", Make("Password", form.transform).transform, typeof(InputField));
        var login = Make("Login", null, typeof(LoginOperations)).GetComponent<LoginOperations>();
        (login.LoginPanel, login.WaitPanel) = (panel.transform, Hidden(Make("LoginWait", ui)));
        (login.loginURL, login.getParentDetailURL) = (Api + "login", Api + "parent");
    }

    /// <summary>
    /// The session's wait panel (child 0 of "CanvasWaitPanel", shown) and the menu's intro listener
    /// with its error panel (hidden, two texts); the intro screen with its sign-up and log-in buttons
    /// is hidden until it is shown.
    /// </summary>
    static void IntroListeners(Transform ui)
    {
        var wait = Make("WaitPanel", Make("CanvasWaitPanel", ui).transform);
        var go = Inactive("UserEnrollListener", ui, typeof(UserEnrollListenerMain));
        var error = Hidden(Make("ErrorPanel", go.transform));
        Make("Title", error.transform);
        Hidden(Make("Message", error.transform));
        var listener = go.GetComponent<UserEnrollListenerMain>();
        (listener.WaitPanel, listener.ErrorPanel) = (wait, error);
        go.SetActive(true);

        var intro = Inactive("Intro", ui, typeof(UserEnrollListener)).GetComponent<UserEnrollListener>();
        intro.SigninButton = Make("SignUp", intro.transform, typeof(Button)).GetComponent<Button>();
        intro.LoginButton = Make("LogIn", intro.transform, typeof(Button)).GetComponent<Button>();
    }

    static void AddPrefabs()
    {
        // The word canvas is saved inactive: CreateDelay activates each layer, and only then do the
        // grid's GroupController (given its word object first) and the tiles wake.
        var canvas = Asset("WordCanvas_", typeof(WordCanvas), typeof(Canvas), typeof(GraphicRaycaster));
        canvas.SetActive(false);
        canvas.GetComponent<Canvas>().sortingOrder = 500;
        for (int letters = 5; letters <= 7; letters++)
        {
            var grid = Asset("Packages/" + letters + "/1", typeof(RectTransform));
            for (int i = 0; i < letters; i++)
            {
                var tile = Make("Cell", grid.transform, typeof(RectTransform), typeof(Image), typeof(CheckPosition), typeof(BoxCollider2D));
                tile.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * TileStep, 0f);
                Make("Text", tile.transform, typeof(Text));
                Make("NearObjects", tile.transform);
                Make("CellSprite", tile.transform, typeof(SpriteRenderer));
                Make("mask", tile.transform, typeof(SpriteRenderer));
            }
        }
        // Bottom packages: one row per word, seven slots (the longest word), each with its hidden
        // letter (scale 0 until a hint or the word shows it) and its block sprite.
        for (int words = 1; words <= 3; words++)
        {
            var package = Asset("BottomPackages/Packages_" + words);
            for (int w = 0; w < words; w++)
            {
                var row = Make("Row", package.transform);
                for (int s = 0; s < 7; s++)
                {
                    var slot = Make("Slot", row.transform);
                    slot.transform.localPosition = new Vector3(s * 40f, -600f - w * 60f, 0f);
                    Make("Letter", slot.transform, typeof(Text)).transform.localScale = Vector3.zero;
                    Make("Block", slot.transform, typeof(SpriteRenderer));
                }
            }
        }
        foreach (var name in new[] { "StarBackUp", "ScoreEffect", "StarBomb" }) Asset(name);
        Asset("Star", typeof(TrailRenderer));
        var shine = Asset("GoldenSprite", typeof(_2dxFX_Shiny_Reflect)).GetComponent<_2dxFX_Shiny_Reflect>();
        (shine.Intensity, shine.UseShinyCurve) = (1f, true);
        foreach (var colour in new[] { "Green", "Blue", "Pink" }) Asset("Block/" + colour, typeof(SpriteRenderer));

        var item = Asset("LeaderboardItem");
        for (int i = 0; i < 4; i++) Make(i.ToString(), item.transform, typeof(Text));

        // The editor's three-letter grid "Packages/3/1": three cells in a chain, one unit apart;
        // each cell's NearObjects points lie on its neighbours.
        var cells = new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) };
        var chain = Asset("Packages/3/1", typeof(SlotManager));
        chain.GetComponent<SlotManager>().counter = 20;
        chain.GetComponent<SlotManager>().isActive = true;
        chain.transform.localPosition = new Vector3(0, -1, 0);
        for (int i = 0; i < cells.Length; i++)
        {
            var cell = Make((i + 1).ToString(), chain.transform, typeof(RectTransform), typeof(CheckPosition), typeof(BoxCollider2D));
            cell.transform.localPosition = cells[i];
            Make("Text", cell.transform, typeof(Text));
            Make("CellSprite", cell.transform, typeof(SpriteRenderer));
            var near = Make("NearObjects", cell.transform);
            foreach (var other in cells)
                if ((other - cells[i]).magnitude is > 0.5f and < 1.5f) Make("Dot", near.transform).transform.localPosition = other - cells[i];
        }
    }

    static GameObject Asset(string path, params Type[] components)
    {
        var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Host.AddAsset(path, root);
        foreach (var c in components) root.AddComponent(c);
        return root;
    }

    /// <summary>
    /// "Level2": the level's sound, ads, UI, store and rate objects, then the main camera whose
    /// InputManager.Awake builds the level from everything above. Started without Splash, it loads
    /// the bundled levels as Splash would have left them.
    /// </summary>
    static void BuildLevel()
    {
        if (!GameObject.Find("LevelServiceEvents")) Levels(BundledLevels());
        Make("GAv3", null, typeof(GoogleAnalyticsV3));
        SoundAndMusic();

        var ui = Make("Canvas", null, typeof(GraphicRaycaster)).transform;
        Make("Category", ui, typeof(Text));
        Make("CategoryFinalPos", ui).transform.position = new Vector3(0f, 8f, 0f);
        Make("CategoryTutorialPos", ui).transform.position = new Vector3(0f, -3f, 0f);
        foreach (var name in new[] { "CategoryTutorialText", "HintText", "MixerText", "SkipText", "GiftDesc", "HintTutorialText",
            "BackTutorialText", "IceTutorialText", "GoldenTutorialText" })
            Make(name, ui, typeof(Text));
        foreach (var name in new[] { "Sticker1", "Sticker1_1", "Sticker2", "Sticker2_1", "Sticker3", "Sticker3_1", "Sticker_Ice", "Sticker_Ice2",
            "Sticker_Golden", "Sticker_Golden2", "HintTextFrame", "SettingsMask", "FreeMask" })
            Make(name, ui, typeof(Image));
        var hintMask = Make("HintMask", ui, typeof(Image), typeof(EventTrigger));
        hintMask.GetComponent<Image>().raycastTarget = false;
        // Saved at alpha 0: the scripts only fade these in (DOFade to 1) and out again.
        var clear = new Color(1f, 1f, 1f, 0f);
        foreach (var name in new[] { "CategoryTutorialText", "GiftDesc", "HintTutorialText", "BackTutorialText", "IceTutorialText", "GoldenTutorialText",
            "Sticker1", "Sticker1_1", "Sticker2", "Sticker2_1", "Sticker3", "Sticker3_1", "Sticker_Ice", "Sticker_Ice2", "Sticker_Golden", "Sticker_Golden2", "HintMask" })
            GameObject.Find(name).GetComponent<Graphic>().color = clear;
        var hintButton = Make("HintButton", ui);
        Make("Badge", Make("HintIcon", hintButton.transform, typeof(Button)).transform);
        Make("GiftIcon", Make("GiftButton", ui).transform, typeof(Button));
        var skipButton = Make("SkipButton", ui);
        Make("Icon", skipButton.transform);
        var mixButton = Make("MixButton", ui);
        Make("Icon", mixButton.transform);
        Make("MixerImage", ui, typeof(Animator));
        foreach (var name in new[] { "Sticker_Mixer", "Sticker_Skip" })
        {
            // Child 0 the hand (with its glow), 1-3 the texts and images that fade, 4 the button.
            var sticker = Make(name, ui);
            var hand = Make("Hand", sticker.transform, typeof(SpriteRenderer), typeof(Animator));
            hand.GetComponent<SpriteRenderer>().color = clear;
            Make("Glow", hand.transform, typeof(SpriteRenderer));
            Make("Text", sticker.transform, typeof(Text)).GetComponent<Text>().color = clear;
            Make("Frame", sticker.transform, typeof(Image)).GetComponent<Image>().color = clear;
            Make("Star", sticker.transform, typeof(Image)).GetComponent<Image>().color = clear;
            Make("Button", sticker.transform, typeof(Image));
        }
        foreach (var name in new[] { "Flame", "Refresh", "GiftImageSticker", "GiftImageText", "BottomCanvas" }) Make(name, ui);
        // The finished-level sticker: its Image shows one of the stickers (blank placeholders for the art).
        Make("FinalText", ui, typeof(Image), typeof(FinalText)).GetComponent<FinalText>().stickers = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Sticker" + i }).ToArray();
        Make("Effect", ui, typeof(ParticleSystem));
        Make("FacebookShare", ui, typeof(Button));
        var points = Make("Points", ui).transform;
        Make("P0", points);
        Make("P1", points).transform.position = new Vector3(1f, 0f, 0f);
        var arrows = Make("PassiveArrows", ui);
        for (int i = 0; i < 6; i++) Make("Arrow", arrows.transform);

        var rate = Make("RateUs", ui, typeof(RateUsController)).GetComponent<RateUsController>();
        rate.images = Make("Stars", ui).transform;
        for (int i = 0; i < 5; i++) Make("Star", rate.images, typeof(Image));
        rate.filled = new Sprite();
        rate.free = new Sprite();

        var store = StorePanel(ui);
        Make("StoreMask", ui, typeof(Image));
        AdManager("level-ads");

        // The main camera last: InputManager.Awake builds the level from everything above.
        var camera = Inactive("Main Camera", null, typeof(Camera), typeof(InputManager), typeof(ScoreController), typeof(DailyScoreController),
            typeof(StoreController), typeof(GuideController));
        camera.tag = "MainCamera";
        var input = camera.GetComponent<InputManager>();
        input.storePanel = store;
        input.dots = new List<GameObject>();
        input.levelNumberGenerator = Make("LevelNumber", ui, typeof(Text), typeof(LevelNumbersGenerator)).GetComponent<LevelNumbersGenerator>();
        input.passiveArrows = arrows;
        input.activeArrows = Make("ActiveArrows", ui);
        input.cellSprite = new Sprite();
        input.cellAnimators = new[] { new RuntimeAnimatorController(), new RuntimeAnimatorController(), new RuntimeAnimatorController(), new RuntimeAnimatorController() };
        input.cellColors = new[] { new Color(0.2f, 0.2f, 0.2f, 1f), new Color(0f, 0.6f, 0f, 1f), new Color(0f, 0f, 0.8f, 1f), Color.red };
        input.currentText = Make("CurrentText", ui, typeof(Text)).GetComponent<Text>();
        input.currentTextBG = Make("CurrentTextBG", ui, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        input.wordCanvas = (GameObject)Resources.Load("WordCanvas_");
        input.flag = Make("Flag", ui);
        input.settingsButton = Make("SettingsButton", ui);
        input.musicPassiveObject = Make("MusicPassive", ui);
        input.soundPassiveObject = Make("SoundPassive", ui);
        input.skipButton = skipButton;
        input.mixerButton = mixButton;
        input.hintMask = hintMask;
        var score = camera.GetComponent<ScoreController>();
        score.playerScoreText = Make("PlayerScore", ui, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        score.playerScoreStarImage = Make("ScoreStar", ui, typeof(Image)).GetComponent<Image>();
        camera.GetComponent<DailyScoreController>().dailyScoreServiceURL = "user/daily-score";
        var storeController = camera.GetComponent<StoreController>();
        storeController.storePanel = store.transform;
        storeController.storePanelUpPos = Marker("StoreUp", ui, 20);
        storeController.storePanelDownPos = Marker("StoreDown", ui, 0);
        storeController.storePanelMask = GameObject.Find("StoreMask").GetComponent<Image>();
        storeController.facebookPanel = Make("FacebookPanel", ui).transform;
        storeController.facebookPanelMask = Make("FacebookMask", ui, typeof(Image)).GetComponent<Image>();
        storeController.rateUsPanel = Make("RateUsPanel", ui).transform;
        storeController.rateUsPanel.position = storeController.storePanelUpPos.position;
        storeController.facebookPanel.position = storeController.storePanelUpPos.position;
        store.transform.position = storeController.storePanelUpPos.position;
        camera.GetComponent<GuideController>().hand = Make("Hand", ui, typeof(SpriteRenderer));
        camera.GetComponent<GuideController>().hand.GetComponent<SpriteRenderer>().color = clear;
        camera.SetActive(true);
    }

    /// <summary>
    /// "hexagonal", the level editor: the camera with WordsController and its colour set, the grid
    /// dropdowns, word and category fields, copy buttons, the canvas a grid is laid on and the
    /// canvas pushed grids are saved to (a slot each), and the run's WordGameCreator asset it fills.
    /// </summary>
    static void BuildEditor(WordGameCreator creator)
    {
        var dropDowns = Make("DropDownSet");
        Make("Dropdown3", dropDowns.transform, typeof(Dropdown));
        var copyPanel = Make("CopyPanel");
        for (int i = 0; i < 4; i++) Make("Copy" + i, copyPanel.transform, typeof(Button));
        Make("WordCanvas_1");
        var slots = Make("Slots", Make("SavedCanvas").transform).transform;
        for (int i = 0; i < 4; i++) Make("Slot" + i, slots).transform.position = new Vector3(0, 3 - i, 0);
        Make("Category");
        var cam = Inactive("MainCamera", null, typeof(Camera), typeof(WordsController));
        cam.tag = "MainCamera";
        var editor = cam.GetComponent<WordsController>();
        editor.index = -1;
        editor.wordGameList = creator;
        editor.colorSet = new[] { Color.white, Color.red, new Color(0, 1, 0), new Color(0, 0, 1), new Color(0, 1, 1) };
        editor.dropDownSet = dropDowns.transform;
        editor.copyPanel = copyPanel.transform;
        editor.inputField = Make("WordField", null, typeof(InputField)).GetComponent<InputField>();
        editor.catergoryInputField = Make("CategoryField", null, typeof(InputField)).GetComponent<InputField>();
        cam.SetActive(true);
    }

    /// <summary>A scene object with the given components, as the scene file would hold it.</summary>
    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>An object whose Awake waits for SetActive(true), so inspector values can be set first, as a scene's objects get them.</summary>
    public static GameObject Inactive(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }
}
