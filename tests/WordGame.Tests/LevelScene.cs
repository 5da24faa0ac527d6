using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameTest;

/// <summary>
/// The "Level2" scene as its objects are named and wired for the scripts, built each time the scene
/// loads, and the engine assets the level instantiates (word canvas, grids, bottom packages, stars).
/// Grid tiles lie on a line 50 units apart: tile i and i+1 are within IsNearObject's radius (60, both
/// times the grid's scale), tiles further apart are not.
/// </summary>
public sealed class LevelScene
{
    const float TileStep = 50f;
    /// <summary>What LevelServiceEvents holds: Resources AllWordGames unless a test gives its own.</summary>
    public readonly AllWordGames games;

    public LevelScene(AllWordGames games = null)
    {
        this.games = games ?? Bundled();
        PlayerPrefs.SetInt("LevelCount", this.games.wordGames.Count);
        AddAssets();
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Level2") Build(); };
    }

    /// <summary>The levels as the game reads them from Resources AllWordGames (ResourceController).</summary>
    public static AllWordGames Bundled()
    {
        return (AllWordGames)new BinaryFormatter().Deserialize(new MemoryStream(Resources.Load<TextAsset>("AllWordGames").bytes));
    }

    /// <summary>Loads "Level2": its Awakes run at the end of this frame.</summary>
    public void Load()
    {
        Application.LoadLevel("Level2");
        Host.Step();
    }

    /// <summary>Frames until the layers are revealed and the current grid has stopped sliding.</summary>
    public static void WaitReady()
    {
        Xunit.Assert.True(Host.RunUntil(() => Input.touchFlag && !Input.isSliding && !Input.groupController.isSliding, 15f));
    }

    public static InputManager Input { get { return Camera.main.GetComponent<InputManager>(); } }

    /// <summary>The grid (GroupController) of a layer, 0-based.</summary>
    public static GroupController Grid(int layer)
    {
        return Input.groups[layer].transform.GetChild(0).GetComponent<GroupController>();
    }

    /// <summary>The tile of a layer showing the character at charIndex (tiles are named "charIndex-wordIndex").</summary>
    public static GameObject Tile(int layer, int charIndex)
    {
        foreach (Transform t in Grid(layer).transform)
            if (t.name.Split('-')[0] == charIndex.ToString()) return t.gameObject;
        return null;
    }

    /// <summary>A finger entering a tile: its letter's EventTrigger PointerEnter, as the event system calls it.</summary>
    public static void Touch(GameObject tile)
    {
        foreach (var entry in tile.transform.GetChild(0).GetComponent<EventTrigger>().triggers)
            if (entry.eventID == EventTriggerType.PointerEnter) entry.callback.Invoke(new PointerEventData());
    }

    /// <summary>A drag over the tiles of these characters, released at the end.</summary>
    public static void Trace(int layer, params int[] charIndexes)
    {
        Host.MouseButtonDown();
        Host.Step();
        foreach (int i in charIndexes) Touch(Tile(layer, i));
        Host.MouseButtonUp();
        Host.Step();
    }

    static GameObject Asset(string path, params Type[] components)
    {
        var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Host.AddAsset(path, root);
        foreach (var c in components) root.AddComponent(c);
        return root;
    }

    static void AddAssets()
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
        Asset("GoldenSprite", typeof(_2dxFX_Shiny_Reflect));
        foreach (var colour in new[] { "Green", "Blue", "Pink" }) Asset("Block/" + colour, typeof(SpriteRenderer));
    }

    void Build()
    {
        if (!GameObject.Find("LevelServiceEvents"))
        {
            // Kept from the Splash scene, as the game keeps it.
            var service = Inactive("LevelServiceEvents", null, typeof(LevelServiceEvents));
            var events = service.GetComponent<LevelServiceEvents>();
            events.isPersistant = true;
            events.allWordGames = games;
            events.sendLevelStatUri = "level/stats";
            service.SetActive(true);
        }
        Make("GAv3", null, typeof(GoogleAnalyticsV3));
        var sound = Make("S&M", null);
        Make("Music", sound.transform, typeof(AudioSource), typeof(MusicManager), typeof(NotificationExample));
        Make("Sounds", sound.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>().sounds = new AudioClip[8];
        for (int i = 2; i < 5; i++)
            Make("Other" + i, sound.transform, typeof(AudioSource), typeof(OtherSounds)).GetComponent<OtherSounds>().sounds = new AudioClip[8];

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
            Make("Glow", Make("Hand", sticker.transform, typeof(SpriteRenderer), typeof(Animator)).transform, typeof(SpriteRenderer));
            Make("Text", sticker.transform, typeof(Text));
            Make("Frame", sticker.transform, typeof(Image));
            Make("Star", sticker.transform, typeof(Image));
            Make("Button", sticker.transform, typeof(Image));
        }
        foreach (var name in new[] { "Flame", "Refresh", "FinalText", "GiftImageSticker", "GiftImageText", "BottomCanvas" }) Make(name, ui);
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

        var store = Make("StorePanel", ui, typeof(StorePanelinitializer));
        var panel = store.GetComponent<StorePanelinitializer>();
        panel.noAdsButtons = new Text[0];
        panel.tabButtonList = Make("Tabs", store.transform).transform;
        panel.scrollList = Make("Pages", store.transform).transform;
        for (int i = 0; i < 2; i++)
        {
            Make("Tab" + i, panel.tabButtonList, typeof(Button));
            Make("Page" + i, panel.scrollList);
        }
        foreach (var name in new[] { "BuyPack0", "BuyPack1", "BuyPack2", "BuyPack3", "BuyPackage1", "BuyPackage2", "BuyPackage3", "BuyAdvantage" })
            Make("Price", Make(name, store.transform, typeof(Button)).transform, typeof(Text));
        panel.packageItems = Make("PackageItems", store.transform);
        panel.packageTimerText = Make("Timer", Make("Row", panel.packageItems.transform).transform, typeof(Text)).transform;
        panel.advantagePopUp = Make("AdvantagePopUp", store.transform).transform;
        panel.advantagePopUp.localScale = Vector3.zero;
        Make("AdvantageTime", panel.advantagePopUp, typeof(Text));
        Make("Price", Make("AdvantageBuy", panel.advantagePopUp, typeof(Button)).transform, typeof(Text));
        Make("StoreMask", ui, typeof(Image));

        var ads = Inactive("AdManager", null, typeof(AdManager), typeof(UnityAdsInitializer), typeof(InAppPurchaseController), typeof(FacebookShare));
        ads.GetComponent<UnityAdsInitializer>().gameId = "level-scene";
        ads.SetActive(true);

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
        storeController.storePanelUpPos = Make("StoreUp", ui).transform;
        storeController.storePanelUpPos.position = new Vector3(0f, 20f, 0f);
        storeController.storePanelDownPos = Make("StoreDown", ui).transform;
        storeController.storePanelMask = GameObject.Find("StoreMask").GetComponent<Image>();
        storeController.facebookPanel = Make("FacebookPanel", ui).transform;
        storeController.facebookPanelMask = Make("FacebookMask", ui, typeof(Image)).GetComponent<Image>();
        storeController.rateUsPanel = Make("RateUsPanel", ui).transform;
        storeController.rateUsPanel.position = storeController.storePanelUpPos.position;
        store.transform.position = storeController.storePanelUpPos.position;
        camera.GetComponent<GuideController>().hand = Make("Hand", ui, typeof(SpriteRenderer));
        camera.SetActive(true);
    }
}
