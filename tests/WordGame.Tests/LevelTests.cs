using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J08-J17: the "Level2" scene played through InputManager, GroupController and their parts.</summary>
public class LevelTests : GameTest
{
    static InputManager Input { get { return LevelScene.Input; } }

    /// <summary>Loads the level at this index with the hand guide already seen, and waits until it can be played.</summary>
    static void Play(int level, AllWordGames games = null)
    {
        PlayerPrefs.SetInt("LastSubmittedLevel", level);
        PlayerPrefs.SetInt("GuideFlag", 1);
        if (games != null) Levels(games);
        Load("Level2");
        LevelScene.WaitReady();
    }

    /// <summary>A level of one layer per set; words as the parser keeps them (shortest first).</summary>
    static WordGame Game(string category, params string[] sets)
    {
        var game = new WordGame();
        foreach (var set in sets)
            game.AddWordObject(new WordObject { Category = category, WordList = set.Split(',').OrderBy(w => w.Length).ToList() });
        return game;
    }

    static string Letters(int layer)
    {
        return string.Concat(LevelScene.Grid(layer).transform.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<Text>().text));
    }

    static Transform Store { get { return GameObject.Find("StorePanel").transform; } }

    static void NoExceptions() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception")); }

    [Fact]
    public void J08_LevelBuild()
    {
        Load("Level2");
        Assert.Equal("Level 1", GameObject.Find("LevelNumber").GetComponent<Text>().text);
        LevelScene.WaitReady();

        // Level 0: grid 5_1 with seed 45 for both layers, tiles named "charIndex-wordIndex" with the letters upper-cased in tr-TR.
        Assert.Equal(2, Input.groups.Length);
        Assert.Equal(new[] { "WordCanvas_1", "WordCanvas_2" }, Input.groups.Select(g => g.name));
        Assert.Equal("5_1", LevelScene.Grid(0).currentWordObject.GridType);
        Assert.Equal(new[] { "0-0", "1-0", "2-0", "3-0", "4-0" }, LevelScene.Grid(0).transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal("KİRAZ", Letters(0));
        Assert.Equal("ARMUT", Letters(1));
        Assert.Equal("Meyveler", GameObject.Find("Category").GetComponent<Text>().text);
        var row = GameObject.Find("Packages1").transform.GetChild(0);
        Assert.Equal("KİRAZ", string.Concat(Enumerable.Range(0, 5).Select(i => row.GetChild(i).GetChild(0).GetComponent<Text>().text)));
        Assert.Equal(Vector3.zero, row.GetChild(0).GetChild(0).localScale);

        // CreateDelay revealed the first layer and pushed the second one back.
        Assert.All(LevelScene.Grid(0).transform.Cast<Transform>(), t => Assert.Equal(Vector3.one, t.localScale));
        Assert.True(Input.activation);
        Assert.Equal(500, Input.groups[0].GetComponent<Canvas>().sortingOrder);
        Assert.True(Input.groups[1].GetComponent<Canvas>().sortingOrder < 0);
        Assert.False(LevelScene.Tile(1, 0).transform.GetChild(0).GetComponent<Text>().raycastTarget);
        Assert.Same(LevelScene.Grid(0), Input.groupController);

        // Past level 0 the grid is drawn from GridList by letter count: "at,kedi" has six letters.
        PlayerPrefs.SetInt("LastSubmittedLevel", 1);
        Load("Level2");
        LevelScene.WaitReady();
        Assert.Equal("6_1", LevelScene.Grid(0).currentWordObject.GridType);
        Assert.Equal("K", LevelScene.Tile(0, 2).transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("2-1", LevelScene.Tile(0, 2).name);
        NoExceptions();
    }

    [Fact]
    public void J09_TraceWord()
    {
        Play(0);
        Host.MouseButtonDown();
        Host.Step();
        LevelScene.Touch(LevelScene.Tile(0, 0));
        LevelScene.Touch(LevelScene.Tile(0, 4));   // not next to K: ignored
        LevelScene.Touch(LevelScene.Tile(0, 1));
        LevelScene.Touch(LevelScene.Tile(0, 2));
        LevelScene.Touch(LevelScene.Tile(0, 1));   // back onto İ: R rolls back
        Assert.Equal(new[] { "0-0", "1-0" }, Input.dots.Select(d => d.name));
        foreach (int i in new[] { 2, 3, 4 }) LevelScene.Touch(LevelScene.Tile(0, i));
        Host.MouseButtonUp();
        Host.Step();

        // KİRAZ found: the tiles fly into the bottom row, 20 points each reach the score and the daily score.
        Assert.Equal(0, LevelScene.Grid(0).transform.childCount);
        Assert.Equal("0-0", GameObject.Find("Packages1").transform.GetChild(0).GetChild(0).GetChild(2).name);
        Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("PlayerScore") == 100, 5f));
        Assert.Equal(100, Camera.main.GetComponent<DailyScoreController>().GetDailyScore());
        Assert.Equal(1, PlayerPrefs.GetInt("LastSubmittedSet"));

        // The next layer comes up; a wrong word shakes and stays.
        Assert.True(Host.RunUntil(() => Input.groupController == LevelScene.Grid(1) && !Input.isSliding, 5f));
        LevelScene.Trace(1, 0, 1, 2);
        Host.Run(0.5f);
        Assert.Equal(5, LevelScene.Grid(1).transform.childCount);
        Assert.Empty(Input.dots);

        // ARMUT ends the last layer: the level and the record advance, then the next level loads.
        LevelScene.Trace(1, 0, 1, 2, 3, 4);
        Assert.Equal(1, PlayerPrefs.GetInt("LastSubmittedLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastSubmittedRecord"));
        Assert.Equal(0, PlayerPrefs.GetInt("LastSubmittedSet"));
        Assert.True(Host.RunUntil(() => GameObject.Find("Category").GetComponent<Text>().text == "Hayvanlar", 8f));
        Assert.Equal(200, PlayerPrefs.GetInt("PlayerScore"));
        NoExceptions();
    }

    [Fact]
    public void J10_Hint()
    {
        PlayerPrefs.SetInt("HintCount", 2);
        Play(0);
        var hint = GameObject.Find("HintIcon").GetComponent<Button>();
        var row = GameObject.Find("Packages1").transform.GetChild(0);
        hint.onClick.Invoke();
        Host.Run(0.6f);
        Assert.Equal(1, PlayerPrefs.GetInt("HintCount"));
        Assert.Equal(Vector3.one * 0.4f, row.GetChild(0).GetChild(0).localScale);
        Assert.Equal(Vector3.zero, row.GetChild(1).GetChild(0).localScale);
        hint.onClick.Invoke();
        Host.Run(0.6f);
        Assert.Equal(0, PlayerPrefs.GetInt("HintCount"));
        Assert.Equal(Vector3.one * 0.4f, row.GetChild(1).GetChild(0).localScale);

        // None left: the store opens on tab 0.
        hint.onClick.Invoke();
        Assert.True(Camera.main.GetComponent<StoreController>().storePanelState);
        Assert.True(Store.Find("Pages/Page0").gameObject.activeSelf);
        Assert.False(Store.Find("Pages/Page1").gameObject.activeSelf);

        // Level 1: the first hint is the hint tutorial's, free.
        PlayerPrefs.SetInt("LastSubmittedLevel", 1);
        Load("Level2");
        LevelScene.WaitReady();
        Assert.False(Input.activation);
        GameObject.Find("HintIcon").GetComponent<Button>().onClick.Invoke();
        Host.Run(0.6f);
        Assert.Equal(0, PlayerPrefs.GetInt("HintCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("HintTutorial"));
        Assert.Equal(2, PlayerPrefsController.GetTutorialIndex());
        Assert.True(Input.activation);
        Assert.Equal(Vector3.one * 0.4f, GameObject.Find("Packages1").transform.GetChild(0).GetChild(0).GetChild(0).localScale);
        NoExceptions();
    }

    [Fact]
    public void J11_Mixer()
    {
        PlayerPrefs.SetInt("MixerCount", 1);
        PlayerPrefsController.SetTutorialIndex(5);
        Play(2);
        var grid = LevelScene.Grid(0).transform;
        Assert.Equal("4-0", grid.GetChild(0).name);   // "orman" laid out 4-3-2-1-0 by the stored seed
        Input.ChangeSortingType();
        Host.Run(1.3f);

        // The grid's next layout (0-1-2-3-4): the tiles changed places, slot positions stay.
        Assert.Equal("ORMAN", Letters(0));
        Assert.Equal(new[] { "0-0", "1-0", "2-0", "3-0", "4-0" }, grid.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { 0f, 50f, 100f, 150f, 200f }, grid.Cast<Transform>().Select(t => t.localPosition.x));
        Assert.Equal(0, PlayerPrefs.GetInt("MixerCount"));
        Assert.Contains(Vendors.Calls, c => c.Method == "Answers.LogCustom" && c.Name == "Karıştır Kullanıldı");

        // None left: the store opens on tab 1.
        Input.ChangeSortingType();
        Assert.True(Camera.main.GetComponent<StoreController>().storePanelState);
        Assert.True(Store.Find("Pages/Page1").gameObject.activeSelf);
        Assert.Equal("ORMAN", Letters(0));
        NoExceptions();
    }

    [Fact]
    public void J12_Skip()
    {
        PlayerPrefs.SetInt("SkipCount", 1);
        Play(2);
        Input.SolveCurrentGroup();
        Host.Run(0.5f);
        Assert.Equal(new[] { "0-0", "1-0" }, Input.dots.Select(d => d.name));   // one tile every 0.2 s, in character order
        Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("PlayerScore") == 100, 5f));
        Assert.Equal(1, PlayerPrefs.GetInt("LastSubmittedSet"));
        Assert.Equal(0, PlayerPrefs.GetInt("SkipCount"));
        Assert.True(GameObject.Find("FreeMask").GetComponent<Image>().raycastTarget);

        // None left on the next layer: the store opens on tab 1.
        Assert.True(Host.RunUntil(() => Input.groupController == LevelScene.Grid(1) && !Input.isSliding, 5f));
        Input.SolveCurrentGroup();
        Assert.True(Camera.main.GetComponent<StoreController>().storePanelState);
        Assert.True(Store.Find("Pages/Page1").gameObject.activeSelf);
        Assert.Equal(6, LevelScene.Grid(1).transform.childCount);
        NoExceptions();
    }

    [Fact]
    public void J13_Tutorials()
    {
        // First play: the hand guide runs before tiles take touches; the category comes from the tutorial spot.
        Load("Level2");
        Assert.Equal(-3f, GameObject.Find("Category").transform.position.y);
        Assert.True(Host.RunUntil(() => Input.touchFlag, 10f));
        LevelScene.Touch(LevelScene.Tile(0, 0));
        Assert.Empty(Input.dots);
        Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("GuideFlag") == 1, 5f));
        Assert.False(Input.guideFlag);
        Assert.Equal(8f, GameObject.Find("Category").transform.position.y, 3);

        // Level 1: the hint tutorial holds input until HintSkip, which waits three seconds.
        PlayerPrefs.SetInt("LastSubmittedLevel", 1);
        PlayerPrefsController.SetTutorialIndex(1);
        Load("Level2");
        LevelScene.WaitReady();
        Assert.False(Input.activation);
        Assert.True(GameObject.Find("HintMask").GetComponent<Image>().raycastTarget);
        Input.HintSkip();
        Assert.Equal(1, PlayerPrefsController.GetTutorialIndex());
        Host.Run(3f);
        Input.HintSkip();
        Assert.Equal(2, PlayerPrefsController.GetTutorialIndex());
        Assert.True(Input.activation);

        // Level 2 at index 2: the mixer and then the skip tutorial, both free, the skip even with none left.
        PlayerPrefs.SetInt("LastSubmittedLevel", 2);
        PlayerPrefs.SetInt("MixerCount", 5);
        PlayerPrefs.SetInt("SkipCount", 0);
        Load("Level2");
        LevelScene.WaitReady();
        Input.ChangeSortingType();
        Host.Run(2.5f);
        Assert.Equal("ORMAN", Letters(0));
        Assert.True(Host.RunUntil(() => !Input.groupController.isSliding, 2f));
        Input.SolveCurrentGroup();
        Assert.Equal(3, PlayerPrefsController.GetTutorialIndex());
        Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("LastSubmittedSet") == 1, 5f));
        Assert.Equal((5, 0), (PlayerPrefs.GetInt("MixerCount"), PlayerPrefs.GetInt("SkipCount")));
        Assert.False(Camera.main.GetComponent<StoreController>().storePanelState);
        NoExceptions();
    }

    [Fact]
    public void Tutorials_IceAtThreeGoldenAtFour()
    {
        // Level 3 "mor,mavi" at index 3: an M shared by both words is frozen and the ice tutorial moves on to 4.
        // With it the tiles' own looks (J38): freezing, thawing, golden.
        var games = BundledLevels();
        games.wordGames[4] = Game("Doğa", "ay,su,göl");
        PlayerPrefsController.SetTutorialIndex(3);
        Play(3, games);
        Assert.Equal(4, PlayerPrefsController.GetTutorialIndex());
        var frozen = LevelScene.Grid(0).transform.Cast<Transform>().Single(t => t.name.EndsWith("Frozen"));
        LevelScene.Touch(frozen.gameObject);
        Assert.Empty(Input.dots);
        // The honey grows over it and its letter fades; a word found next to it thaws it.
        Host.Run(2f);
        var honey = frozen.Find("Honey");
        Assert.Equal((Vector3.one * 26.2f, 0.15f), (honey.localScale, frozen.GetChild(0).GetComponent<Text>().color.a));
        LevelScene.Trace(0, 3, 4, 5, 6);
        Host.Run(1.05f);
        Assert.Equal(("0-0", 0f, 1f), (frozen.name, honey.GetComponent<SpriteRenderer>().color.a, frozen.GetChild(0).GetComponent<Text>().color.a));

        // Level 4 at index 4: a golden tile, the golden tutorial, index 5; a word with it earns 100 more per tile.
        PlayerPrefs.SetInt("LastSubmittedLevel", 4);
        Load("Level2");
        LevelScene.WaitReady();
        Assert.Equal((5, 1), (PlayerPrefsController.GetTutorialIndex(), PlayerPrefs.GetInt("HandTutorial")));
        var golden = LevelScene.Grid(0).transform.Cast<Transform>().Single(t => t.CompareTag("Golden"));
        var shine = golden.Find("CellSprite").GetComponent<_2dxFX_Shiny_Reflect>();
        Assert.Equal(("6-2", 1f, true), (golden.name, shine.Intensity, shine.UseShinyCurve));
        LevelScene.Trace(0, 4, 5, 6);
        Assert.True(Host.RunUntil(() => Camera.main.GetComponent<ScoreController>().targetScore == 360, 5f));

        // Each tutorial type keeps its own flag, apart from the index and the others.
        var manager = Make("Tutorials", null, typeof(TutorialManager)).GetComponent<TutorialManager>();
        manager.SetTutorialToCompelted(TutorialType.Golden, true);
        Assert.Equal((true, false, 5), (manager.IsTutorialComplete(TutorialType.Golden), manager.IsTutorialComplete(TutorialType.Icy), PlayerPrefsController.GetTutorialIndex()));
        manager.SetTutorialToCompelted(TutorialType.Golden, false);
        Assert.False(manager.IsTutorialComplete(TutorialType.Golden));
        NoExceptions();
    }

    [Fact]
    public void J14_LevelStats()
    {
        var server = StartServer();
        PlayerPrefs.SetString("TOKEN", server.Enroll("level-device").Token);
        PlayerPrefsController.SetTutorialIndex(5);
        var games = new AllWordGames();
        for (int i = 0; i < 13; i++) games.wordGames.Add(Game("Meyveler", "kiraz"));
        Play(2, games);
        var events = GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>();
        Assert.Equal("k", events.FindNotificationCopy());

        // Each round played ends with its record in the buffer; the tenth sends the buffer as one batch.
        for (int level = 3; level <= 12; level++)
        {
            LevelScene.Trace(0, 0, 1, 2, 3, 4);
            Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Level2" && Input.levelIndex == level, 8f));
            LevelScene.WaitReady();
            if (level == 11)
            {
                Assert.Empty(server.LevelStats);
                Assert.Equal(9, PlayerPrefs.GetString("LogScreenData").Split('*', StringSplitOptions.RemoveEmptyEntries).Length);
            }
        }
        Assert.Equal(Enumerable.Range(3, 10), server.LevelStats.Select(s => s.LevelNumber));
        Assert.All(server.LevelStats, s => Assert.Equal(1, s.ScreenOrder));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("LogScreenData"));

        PlayerPrefs.SetInt("LastSubmittedLevel", 12);   // the last level tells no next word
        Assert.Equal(string.Empty, events.FindNotificationCopy());
        NoExceptions();
    }

    [Fact]
    public void J15_DailyWeeklyMonthlyScore()
    {
        var server = StartServer();
        var player = server.Enroll("level-device");
        PlayerPrefs.SetString("TOKEN", player.Token);
        Play(0);
        var daily = Camera.main.GetComponent<DailyScoreController>();
        PlayerPrefs.SetInt(daily.ChangeFormat(DateTime.Now.AddDays(-3)) + "_Daily", 30);
        PlayerPrefs.SetInt(daily.ChangeFormat(DateTime.Now.AddDays(-10)) + "_Daily", 40);
        PlayerPrefs.SetInt(daily.ChangeFormat(DateTime.Now.AddDays(-40)) + "_Daily", 70);
        daily.AddDailyScore(50);
        daily.AddDailyScore(5);
        Assert.Equal(55, daily.GetDailyScore());
        Assert.Equal(85, daily.GetWeeklyScore());
        Assert.Equal(125, daily.GetMonthlyScore());
        daily.CalculateMonthList();
        Assert.Equal(30, daily.dailyScoreList.Count);
        Assert.Equal(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + " 00:00:00*55", daily.dailyScoreList[0]);

        daily.StartCoroutine(daily.CR_UserDailyScore());
        Host.Run(0.1f);
        Assert.Equal(30, player.DailyScores.Count);
        Assert.Equal(55, player.DailyScores[DateTime.Today]);
        Assert.Equal(30, player.DailyScores[DateTime.Today.AddDays(-3)]);

        // The clock turned back a day and a half hour: the score is dropped and the last 30 days are cleared.
        PlayerPrefs.SetString("LastDailyScore", DateTime.Now.AddDays(1).AddMinutes(30).ToString());
        daily.AddDailyScore(10);
        Assert.Equal(0, daily.GetMonthlyScore());
        Assert.Equal(70, daily.GetDayScore(DateTime.Now.AddDays(-40)));
        NoExceptions();
    }

    [Fact]
    public void J16_RateUs()
    {
        var games = BundledLevels();
        while (games.wordGames.Count <= 60) games.wordGames.Add(games.wordGames[2]);

        // Past level 50 the advantage pack is offered once, for three days.
        PlayerPrefsController.SetTutorialIndex(5);
        Play(51, games);
        Assert.Equal(1, PlayerPrefs.GetInt("AdvantagePack"));
        Assert.InRange(PlayerPrefs.GetFloat("PackageTimer"), 259000f, 259200f);
        Assert.Equal(1f, Store.Find("AdvantagePopUp").localScale.x);
        Assert.StartsWith("71:59:", Store.Find("AdvantagePopUp/AdvantageTime").GetComponent<Text>().text);

        // Level 60 (past 45, a multiple of 30): the rate prompt, once a run.
        PlayerPrefs.SetInt("LastSubmittedLevel", 60);
        Load("Level2");
        LevelScene.WaitReady();
        var panel = Camera.main.GetComponent<StoreController>().rateUsPanel;
        Assert.Equal(Camera.main.GetComponent<StoreController>().storePanelDownPos.position, panel.position);
        Load("Level2");
        LevelScene.WaitReady();
        panel = Camera.main.GetComponent<StoreController>().rateUsPanel;
        Assert.Equal(Camera.main.GetComponent<StoreController>().storePanelUpPos.position, panel.position);

        var rate = GameObject.Find("RateUs").GetComponent<RateUsController>();
        rate.RateValue(1);
        Assert.Equal(new[] { true, true, false, false, false }, rate.images.Cast<Transform>().Select(s => s.GetComponent<Image>().sprite == rate.filled));
        rate.RateValue(3);
        rate.SetValue();
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        var page = Assert.Single(Host.OpenedUrls);
        Assert.StartsWith("market://details?id=", page);

        // The menu's buttons: rate us and update open the game's own page, email a mail form.
        Load("Menu");
        var menu = Camera.main.GetComponent<MenuController>();
        menu.RateUs();
        menu.Email();
        menu.UpdateGame();
        Assert.Equal(new[] { page, page, page }, new[] { Host.OpenedUrls[1], Host.OpenedUrls[3], page });
        Assert.StartsWith("mailto:", Host.OpenedUrls[2]);
        NoExceptions();
    }

    [Fact]
    public void J17_EscapeAndBack()
    {
        Play(0);
        var first = Input;
        first.Restart();
        Host.Step();
        Assert.NotSame(first, Input);
        Assert.Equal("Level2", Application.loadedLevelName);
        LevelScene.WaitReady();

        var store = Camera.main.GetComponent<StoreController>();
        store.StorePanelActivation(true);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.False(store.storePanelState);
        Assert.Equal("Level2", Application.loadedLevelName);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal("Menu", Application.loadedLevelName);
        NoExceptions();
    }

    [Fact]
    public void CheckDirection_SingleAndTwoWordCases()
    {
        // "al" and "ala" laid A L | A L A: tiles 0-1 are "al", tiles 2-4 "ala".
        var games = BundledLevels();
        games.wordGames[0] = Game("Sıfatlar", "al,ala");
        Play(0, games);

        // Single word: "AL" read backwards over ala's own tiles is not its word: rolled back, the back hint shows.
        LevelScene.Trace(0, 4, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("BackFlag"));
        Assert.Equal(0, LevelScene.Grid(0).correctWordCount);
        Host.Run(0.6f);
        Assert.Equal(1f, GameObject.Find("BackTutorialText").GetComponent<Text>().color.a);
        Assert.True(Host.RunUntil(() => LevelScene.Grid(0).transform.childCount == 5 && Input.activation, 3f));

        // Two words, the other one can no longer be traced (A, L, A left apart): rejected.
        LevelScene.Trace(0, 2, 1);
        Assert.Equal(0, LevelScene.Grid(0).correctWordCount);
        Host.Run(2f);

        // Two words, the other one can still be traced (A L left side by side): accepted.
        LevelScene.Trace(0, 0, 1, 2);
        Assert.Equal(1, LevelScene.Grid(0).correctWordCount);
        Assert.Equal(new[] { "3-1", "4-1" }, LevelScene.Grid(0).transform.Cast<Transform>().Select(t => t.name));
        NoExceptions();
    }

    [Fact]
    public void CalculatePlayerLevel_PicksFromCopies()
    {
        // "orman" (five letters) with two copies for five letters and one for six; the score picks from the end.
        var games = BundledLevels();
        games.wordGames[2].hidden = true;
        games.wordGames[2].wordObjects[0].Copies = new List<string> { "5_1-1-30", "6_1-0-10", "5_1-0-40" };
        PlayerPrefs.SetInt("SkipCount", 1);
        Play(2, games);
        Assert.Equal(("5_1", 0, 40), (LevelScene.Grid(0).currentWordObject.GridType, LevelScene.Grid(0).targetSortingTypeIndex, LevelScene.Grid(0).targetTime));
        Assert.Equal("ORMAN", Letters(0));
        Assert.Equal(-1, LevelScene.Grid(1).targetSortingTypeIndex);   // no copies: a random grid
        Assert.Equal("Hidden Category", GameObject.Find("Category").GetComponent<Text>().text);

        // Solved within the copy's target time: the player's level score rises by 5.
        Input.SolveCurrentGroup();
        Assert.True(Host.RunUntil(() => PlayerPrefs.GetInt("LastSubmittedSet") == 1, 5f));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerLevelScore"));

        PlayerPrefs.SetInt("PlayerLevelScore", 100);
        PlayerPrefs.SetInt("LastSubmittedSet", 0);
        Load("Level2");
        Assert.Equal((1, 30), (LevelScene.Grid(0).targetSortingTypeIndex, LevelScene.Grid(0).targetTime));
        LevelScene.WaitReady();
        Assert.Equal("NAMRO", Letters(0));
        NoExceptions();
    }

    [Fact]
    public void LevelEnd_GiftEvery50thLevelElseInterstitial()
    {
        var games = new AllWordGames();
        for (int i = 0; i < 50; i++) games.wordGames.Add(Game("Meyveler", "kiraz"));
        PlayerPrefs.SetInt("SkipCount", 2);
        PlayerPrefsController.SetTutorialIndex(5);

        // Level 50 reached: the gift (one hint), no ad; it was the last level, so EndScene follows.
        Play(49, games);
        Input.SolveCurrentGroup();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "EndScene", 8f));
        Assert.Equal(1, PlayerPrefs.GetInt("HintCount"));
        Assert.DoesNotContain(Vendors.Calls, c => c.Method == "Advertisement.Show");

        // Level 16 reached: an interstitial instead, then the level reloads.
        PlayerPrefs.SetInt("LastSubmittedLevel", 15);
        Load("Level2");
        LevelScene.WaitReady();
        Input.SolveCurrentGroup();
        Assert.True(Host.RunUntil(() => Vendors.Calls.Any(c => c.Method == "Advertisement.Show" && c.Name == "video"), 8f));
        Assert.Equal(16, PlayerPrefs.GetInt("LastWatchedAd"));
        Assert.Equal(1, PlayerPrefs.GetInt("HintCount"));
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Level2" && Input.levelIndex == 16, 3f));
        NoExceptions();
    }
}
