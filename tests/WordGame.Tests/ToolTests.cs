/*
 * Tests the editor-scene tools and data checks by building their components directly. Creator
 * wraps WordGames in a WordGameCreator asset, and Game builds a level whose word objects get the
 * categories K0, K1 and so on. Inspect sets inspector fields on an inactive object before
 * switching it on, so Awake and Start see them. The level-editor tests load the hexagonal scene,
 * seed UnityEngine.Random so the letter path is repeatable, and click cells by turning world
 * positions into mouse positions. The rest run one or a few frames and read the log, PlayerPrefs
 * or the changed objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J31-J39: the editor scenes' tools, data checks, tile looks and singletons.</summary>
public class ToolTests : GameTest
{
    static WordGameCreator Creator(params WordGame[] games)
    {
        var creator = ScriptableObject.CreateInstance<WordGameCreator>();
        creator.wordGameList = games.ToList();
        return creator;
    }

    static WordGame Game(params string[][] sets)
    {
        var game = new WordGame();
        // The category is built before AddWordObject, so the first object is K0. J37's log lines
        // name objects by these categories.
        foreach (var words in sets) game.AddWordObject(new WordObject { WordList = words.ToList(), Category = "K" + game.wordObjects.Count });
        return game;
    }

    /// <summary>A component whose inspector values are set before its Awake: built inactive, then switched on.</summary>
    static T Inspect<T>(string name, Action<T> set) where T : Component
    {
        var go = Make(name);
        // Unity runs Awake only once the object is active, so set runs before it.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Last with a predicate throws when no line matches, so a missing log line fails the test.
    /// </summary>
    static string LastLog(string prefix) => Host.Log.Last(l => l.StartsWith(prefix));

    // ---- J31: level editor ----

    /// <summary>Loads the "hexagonal" scene: its camera holds the editor.</summary>
    static WordsController Editor()
    {
        Load("hexagonal");
        return Camera.main.GetComponent<WordsController>();
    }

    /// <summary>A click a little off the cell's centre; the camera's orthographic size 5 makes the screen height 10 units.</summary>
    static void Click(Transform cell)
    {
        // The offset keeps the click inside the cell but off its centre.
        Vector3 p = cell.position + new Vector3(0.3f, 0.2f, 0);
        // With the camera centred on the origin, a unit is Screen.height/10 pixels. On a
        // 600-pixel-high screen a cell at x = 1 is clicked at Screen.width/2 + 78, which is 1.3
        // units times 60.
        Host.MousePosition = new Vector3(Screen.width / 2f + p.x * Screen.height / 10f, Screen.height / 2f + p.y * Screen.height / 10f, 0);
        Host.MouseButtonDown();
        Host.Step();
    }

    /// <summary>Lays the word on the grid of set 1 and checks the path: along the chain the middle cell holds the middle letter.</summary>
    static List<Transform> LayWord(WordsController editor, int seed)
    {
        // Value 1 chooses set 1, whose grid lives in WordCanvas_1.
        editor.dropDownSet.GetChild(0).GetComponent<Dropdown>().value = 1;
        // The seed fixes where the path starts: seed 1 lays it at once, and seed 5 runs into a
        // dead end.
        UnityEngine.Random.InitState(seed);
        editor.CreateSet(0);
        var grid = GameObject.Find("WordCanvas_1").transform.GetChild(0);
        Host.Run(0.5f);
        // The cells are taken in child order. Each is named full_N, with N its letter's index in
        // "ARI", and the middle child must be full_1.
        var cells = Enumerable.Range(0, 3).Select(grid.GetChild).ToList();
        Assert.Equal("full_1", cells[1].name);
        foreach (var cell in cells)
            Assert.Equal("ARI"[int.Parse(cell.name.Split('_')[1])].ToString(), cell.GetChild(0).GetComponent<Text>().text);
        // The word object's Chars follow the cells' child order, which the name check above ties
        // to the word.
        Assert.Equal(string.Concat(cells.Select(c => c.GetChild(0).GetComponent<Text>().text)), editor.currentWordObject.Chars);
        return cells;
    }

    [Fact]
    public void J31_LevelEditor()
    {
        var editor = Editor();
        editor.inputField.text = "ARI";
        editor.catergoryInputField.text = "Böcekler";
        // Called before a set is chosen in the dropdown, so nothing is laid on WordCanvas_1.
        editor.CreateSet(0);
        Host.Step();
        Assert.Equal(0, GameObject.Find("WordCanvas_1").transform.childCount);

        // Seed 1: the path starts at an end cell and is laid at once.
        var cells = LayWord(editor, 1);
        var grid = cells[0].parent;
        Assert.Equal(("1", "ARI", "Böcekler"), (grid.name, grid.GetComponent<SlotManager>().currentWord, grid.GetComponent<SlotManager>().category));
        Assert.DoesNotContain("Error", Host.Log);

        // Copy index 2 disables its own button, and the next click colours cell 0 with
        // colorSet[2]. After -1, a click gives cell 2 colorSet[4].
        editor.SetCopyIndex(2);
        Assert.False(editor.copyPanel.GetChild(2).GetComponent<Button>().interactable);
        Click(cells[0]);
        editor.SetCopyIndex(-1);
        Click(cells[2]);
        Assert.Equal(editor.colorSet[2], cells[0].Find("CellSprite").GetComponent<SpriteRenderer>().color);
        Assert.Equal(editor.colorSet[4], cells[2].Find("CellSprite").GetComponent<SpriteRenderer>().color);

        var pushed = editor.currentWordObject;
        // Space pushes the word. After 1.1 s it holds one copy joining 2, 0 and the first cell's
        // letter index, has cell index 2 frozen, and lists the path's letter indexes.
        Host.PressKey(KeyCode.Space);
        Host.Run(1.1f);
        var order = cells.Select(c => int.Parse(c.name.Split('_')[1])).ToList();
        Assert.Equal(new[] { "2_0_" + order[0] }, pushed.Copies);
        Assert.Equal(new[] { 2 }, pushed.FrozenList);
        Assert.Equal(order, pushed.IndexList);
        Assert.Same(pushed, editor.wordGame.wordObjects.Single());
        // The pushed grid moves under SavedCanvas at (0,3,0) at a fifth of its size, with its cell
        // colliders disabled.
        Assert.Equal(GameObject.Find("SavedCanvas").transform, grid.parent);
        Assert.Equal(new Vector3(0, 3, 0), grid.position);
        Assert.Equal(Vector3.one * 0.2f, grid.localScale);
        Assert.All(cells, c => Assert.False(c.GetComponent<BoxCollider2D>().enabled));

        // A second word pushed to the next slot, then removed: the first stays.
        LayWord(editor, 1);
        Host.PressKey(KeyCode.Space);
        Host.Run(1.1f);
        Assert.Equal(2, editor.wordGame.wordObjects.Count);
        // Remove takes off the last pushed word.
        editor.Remove();
        Assert.Same(pushed, editor.wordGame.wordObjects.Single());

        // Saved: the level joins the creator's list, which the reloaded editor holds, and the editor starts over.
        editor.SaveData();
        Host.Step();
        var reloaded = Camera.main.GetComponent<WordsController>();
        Assert.Same(editor.wordGame, reloaded.wordGameList.wordGameList.Single());
        Assert.Equal("hexagonal", Application.loadedLevelName);
        Assert.Empty(reloaded.wordGame.wordObjects);
    }

    [Fact]
    public void J31_DeadEndRestartsPath()
    {
        var editor = Editor();
        editor.inputField.text = "ARI";
        // Seed 5: the path starts at the middle cell, its second letter lands on an end with no free neighbour.
        var grid = LayWord(editor, 5)[0].parent;
        // The dead end logs an Error and the path restarts, with the slot's counter staying under
        // 20.
        Assert.Contains("Error", Host.Log);
        Assert.True(grid.GetComponent<SlotManager>().counter < 20);
    }

    // ---- J32-J34: level data ----

    [Fact]
    public void J32_XmlToLevelList()
    {
        var creator = Creator();
        // One step runs the controller's start, which fills the creator from the bundled XML.
        Inspect<PuzzleLevelController>("Levels", p => p.wordGameList = creator);
        Host.Step();
        var games = creator.wordGameList;
        Assert.Equal(new[] { "Meyveler", "Hayvanlar", "Doğa", "Renkler", "Vücut", "İçecekler" }, games.Select(g => g.wordObjects[0].Category));
        Assert.Equal(new[] { "at", "kedi" }, games[1].wordObjects[0].WordList);
        // "su" (a set of two letters) is dropped; "ay,su,göl" keeps its words, shortest first.
        Assert.Equal(3, games[2].wordObjects.Count);
        Assert.Equal("göl", games[2].wordObjects[2].WordList[2]);
        // Every kept word object has at least one word.
        Assert.All(games, g => Assert.All(g.wordObjects, o => Assert.True(o.WordList.Count > 0)));
    }

    [Fact]
    public void J33_AnalyticsCsv()
    {
        var gaParser = Make("GA", null, typeof(GAParser)).GetComponent<GAParser>();
        // Level 0 has three word objects and level 1 has one. Object 2 of level 0 starts with the
        // copy "eski".
        var creator = Creator(Game(new[] { "kiraz" }, new[] { "armut" }, new[] { "elma" }), Game(new[] { "kedi" }));
        creator.wordGameList[0].wordObjects[2].Copies = new List<string> { "eski" };
        Inspect<AnalyticsToWordGame>("Analytics", a => { a.allWordGames = creator; a.gaParser = gaParser; });
        Host.Step();
        // Four levels are read from the analytics data, and the second has layers with two and one
        // sub-formations.
        Assert.Equal(4, gaParser.AllLevels.Length);
        Assert.Equal(new[] { 2, 1 }, gaParser.AllLevels[1].Select(l => l.subFormations.Count));
        // Entries for one level and layer are joined by '|'.
        Assert.Equal("6/1/0/6/80|6/1/1/4/55", Host.Log.Last(l => l.StartsWith("6/")));

        Host.Run(1.1f);
        var objects = creator.wordGameList[0].wordObjects;
        // Each entry "a/b/c/d/e" becomes a copy "a_b-c-e": "6/1/0/6/80" gives "6_1-0-80" and the
        // fourth field is dropped. Copies are ordered by the last number, largest first: 40 before
        // 25, 80 before 55.
        Assert.Equal(new[] { "5_1-1-40", "5_1-0-25" }, objects[0].Copies);
        Assert.Equal(new[] { "5_1-1-30" }, objects[1].Copies);
        // Level 1 has no third layer: its copies stay as they were.
        Assert.Equal(new[] { "eski" }, objects[2].Copies);
        Assert.Equal(new[] { "6_1-0-80", "6_1-1-55" }, creator.wordGameList[1].wordObjects[0].Copies);
    }

    [Fact]
    public void J33_LayersByDuration()
    {
        var gaParser = Make("GA", null, typeof(GAParser)).GetComponent<GAParser>();
        Host.Step();
        // With false, entries come in ascending order of the last number, 25 then 40. A level and
        // layer with no data gives an empty string.
        Assert.Equal("5/1/0/12/25|5/1/1/8/40", gaParser.GetDataByLevelLayer(1, 0, false));
        Assert.Equal("7/1/0/3/130", gaParser.GetDataByLevelLayer(3, 2, true));
        Assert.Equal(string.Empty, gaParser.GetDataByLevelLayer(5, 0, true));
    }

    [Fact]
    public void J34_JsonRoundTrip()
    {
        var dummy = Make("Json", null, typeof(DummyJson)).GetComponent<DummyJson>();
        Host.Step();
        string json = Host.Log.First(l => l.StartsWith("{"));
        // The logged JSON spans several lines, and reading it back keeps word lists and copies.
        Assert.Contains("\n", json);
        var back = JsonUtility.FromJson<AllWordGames>(json).wordGames.Single().wordObjects;
        Assert.Equal(new[] { "AD", "SOYAD" }, back[0].WordList);
        Assert.Equal(new[] { "5_1-4-65", "5_2-0-32", "5_1-2-12" }, back[1].Copies);

        // parseAllwordGames is the set DummyJson read: iteration 1, with the first word object's
        // Chars and GridType.
        var read = dummy.parseAllwordGames;
        Assert.Equal(1, read.iteration);
        Assert.Equal(("ATKEDİ", "6_1"), (read.wordGames[0].wordObjects[0].Chars, read.wordGames[0].wordObjects[0].GridType));
        Assert.Equal(new[] { "5_1-1-50" }, read.wordGames[0].wordObjects[1].Copies);
    }

    // ---- J35-J37: encryption, debug panel, data checks ----

    [Fact]
    public void J35_Encryption()
    {
        PlayerPrefs.SetString("PlayerUUID", "cihaz-42");
        Make("Decoder", null, typeof(Decoder));
        Host.Step();
        string sealedText = Host.Log.Last();
        // The first eight bytes of the decoded text are the "Salted__" header of OpenSSL's salted
        // format.
        Assert.Equal("Salted__", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(sealedText), 0, 8));
        Host.PressKey(KeyCode.Space);
        Host.Step();
        // Space decrypts the logged text back to "122334" with the stored PlayerUUID as password.
        Assert.Equal("122334", Host.Log.Last());
        // Encrypting the same text with the same password again gives different text.
        Assert.NotEqual(sealedText, AESEncryption.Encrypt("122334", "cihaz-42"));
    }

    [Fact]
    public void J35_OpenSslTextAndWrongPassword()
    {
        // Written by `openssl enc -aes-128-cbc -md md5 -pass pass:dogru` from "gizli".
        byte[] blob = Convert.FromBase64String("U2FsdGVkX1/jVEtzHUlUARPI2t6M1y1B/Enq8u2FxP0=");
        // Decrypt reads text made by the openssl tool and returns null for the wrong password
        // rather than throwing.
        Assert.Equal("gizli", System.Text.Encoding.UTF8.GetString(AESEncryption.Decrypt(blob, "dogru")));
        Assert.Null(AESEncryption.Decrypt(blob, "yanlis"));
    }

    [Fact]
    public void J36_DebugPanel()
    {
        PlayerPrefs.SetInt("LastSubmittedLevel", 12);
        PlayerPrefs.SetInt("PlayerLevelScore", 40);
        PlayerPrefs.SetInt("LastSubmittedSet", 3);
        var slider = Make("Slider", null, typeof(Slider)).GetComponent<Slider>();
        var label = Make("Hardness", slider.transform, typeof(Text)).GetComponent<Text>();
        var debugger = Make("Debugger", null, typeof(Debugger)).GetComponent<Debugger>();
        debugger.levelInputField = Make("Level", null, typeof(InputField)).GetComponent<InputField>();
        debugger.hardnessSlider = slider;
        Host.Step();
        // Start resets the set to 0 and shows level 12, with score 40 as slider value 0.4.
        Assert.Equal((0, "12", 0.4f, "Zorluk : 40"), (PlayerPrefs.GetInt("LastSubmittedSet"), debugger.levelInputField.text, slider.value, label.text));

        slider.value = 0.25f;
        // Right after start SetSlider keeps 40. After 1.05 s it stores 25 from 0.25 and relabels.
        debugger.SetSlider();
        Assert.Equal(40, PlayerPrefs.GetInt("PlayerLevelScore"));
        Host.Run(1.05f);
        debugger.SetSlider();
        Assert.Equal((25, "Zorluk : 25"), (PlayerPrefs.GetInt("PlayerLevelScore"), label.text));

        debugger.levelInputField.text = "30";
        // SetLastSubmitted stores the typed level.
        debugger.SetLastSubmitted();
        Assert.Equal(30, PlayerPrefs.GetInt("LastSubmittedLevel"));
    }

    [Fact]
    public void J37_DataChecks()
    {
        // Level 0 holds "kedi" and "at" plus an empty set. Level 1 holds an 18-letter word and a
        // set of 10 and 9 letters.
        var checkedGames = Creator(Game(new[] { "kedi", "at" }, new string[0]),
            Game(new[] { "muvaffakiyetsizlik" }, new[] { "abcdefghij", "klmnopqrs" }));
        Inspect<ScoreCounter>("Score", s => s.wordGameCreator = checkedGames);
        var levels = Creator(Game(), Game(), Game(), Game());
        var kept = new[] { levels.wordGameList[0], levels.wordGameList[3] };
        // RemoveLevel removes index 1 on each Space: [0,1,2,3] becomes [0,2,3], then [0,3].
        Inspect<RemoveLevel>("Remove", r => { r.wordGames = levels; r.levelIndex = 1; });
        var resources = Make("Resources", null, typeof(ResourceController)).GetComponent<ResourceController>();
        Host.Step();
        // The score of level 0's first set is logged. Also logged are the empty set K1, the word
        // over 13 letters in K0, and level 1's K1 at 10 + 9 = 19 letters over 18; level 0's K0
        // stays under.
        Assert.Contains("kediat - 120", Host.Log);
        Assert.Contains("Boş kelime varK1", Host.Log);
        Assert.Contains("Kelime uzunluğu> 13K0_muvaffakiyetsizlik", Host.Log);
        Assert.Contains("Kelime uzunluğu 18 den fazlaK1", Host.Log);
        Assert.DoesNotContain("Kelime uzunluğu 18 den fazlaK0", Host.Log);
        Assert.Equal("Max : 860", LastLog("Max"));

        Host.PressKey(KeyCode.Space);
        Host.Step();
        Host.PressKey(KeyCode.Space);
        Host.Step();
        Assert.Equal(kept, levels.wordGameList);

        // ResourceController reads the bundled set: six levels, starting with kiraz.
        var bundled = resources.myInstance.wordGames;
        Assert.Equal(6, bundled.Count);
        Assert.Equal(new[] { "kiraz" }, bundled[0].wordObjects[0].WordList);
    }

    [Fact]
    public void J37_PlayerProfilerBounds()
    {
        // A score of 100 against reference 60 logs target level 0.
        var profiler = Inspect<PlayerProfiler>("Profiler", p => { p.playerLevelScore = 100; p.currentLevelReferanceScore = 60; });
        Assert.Equal("Target Level : 0", LastLog("Target"));
        // A result of 70 leaves the score at its top of 100, while 50 then 60 bring it to 95.
        profiler.CalculatePlayerScore(70);
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerLevelScore"));
        profiler.CalculatePlayerScore(50);
        profiler.CalculatePlayerScore(60);
        Assert.Equal(95, PlayerPrefs.GetInt("PlayerLevelScore"));
        profiler.playerLevelScore = 3;
        // From 3, a result of 10 brings the score to 0 and not below.
        profiler.CalculatePlayerScore(10);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerLevelScore"));
    }

    // ---- J38: tile looks ----

    static SpriteRenderer Sprite(Transform tile, string child) => tile.Find(child).GetComponent<SpriteRenderer>();
    static Text Letter(Transform tile) => tile.Find("Text").GetComponent<Text>();


    [Fact]
    public void J38_TileLooks()
    {
        // Level 3 past the tutorials: its board with a frozen tile pushed back, then brought forward again, as the level switches layers.
        PlayerPrefs.SetInt("GuideFlag", 1);
        PlayerPrefs.SetInt("LastSubmittedLevel", 3);
        PlayerPrefsController.SetTutorialIndex(5);
        Load("Level2");
        LevelScene.WaitReady();
        var board = LevelScene.Input.groups[0];
        var tiles = LevelScene.Grid(0).transform.Cast<Transform>().ToList();
        var frozen = tiles.Single(t => t.name.EndsWith("Frozen"));
        // The colours of the tiles that are neither frozen nor a coloured copy.
        var plain = tiles.Where(t => t != frozen && Letter(t).color == new Color(0.2f, 0.2f, 0.2f)).ToList();
        // The tiles' own orders: CellSprite at the canvas's order less the cell's value, mask above the canvas, the honey above its CellSprite.
        void Orders(int canvas, bool input)
        {
            Assert.Equal(canvas, board.GetComponent<Canvas>().sortingOrder);
            Assert.All(tiles, t => Assert.Equal((canvas - t.GetComponent<CheckPosition>().value, canvas + 1, input), (Sprite(t, "CellSprite").sortingOrder, Sprite(t, "mask").sortingOrder, Letter(t).raycastTarget)));
            Assert.Equal(Sprite(frozen, "CellSprite").sortingOrder + 1, Sprite(frozen, "Honey").sortingOrder);
        }
        // At rest the canvas sorts at 500 and letters take raycasts.
        Orders(500, true);
        // The finished-level sticker shows one of its stickers.
        var sticker = GameObject.Find("FinalText");
        Assert.Contains(sticker.GetComponent<Image>().sprite, sticker.GetComponent<FinalText>().stickers);

        // Touching the frozen tile fades the ice text in, past the ice tutorial too.
        var ice = GameObject.Find("IceTutorialText").GetComponent<Text>();
        Assert.Equal(0f, ice.color.a);
        // The text fades in within 0.3 s.
        LevelScene.Touch(frozen.gameObject);
        Host.Run(0.3f);
        Assert.Equal(1f, ice.color.a);

        // SetState(false) pushes the board back. After 1.05 s the canvas sorts at -1500, letters
        // take no raycasts, plain cells turn brown and their letters darken to about 0.082 at half
        // alpha.
        board.GetComponent<WordCanvas>().SetState(false);
        Host.Run(1.05f);
        float dark = 0.2f - 0.11764706f;
        Orders(-1500, false);
        Assert.All(plain, t => Assert.Equal((new Color(0xBC / 255f, 0x89 / 255f, 0x53 / 255f), new Color(dark, dark, dark, 0.5f)), (Sprite(t, "CellSprite").color, Letter(t).color)));

        // The honey follows its CellSprite at once, without waiting for the tile's own check.
        board.GetComponent<WordCanvas>().SetState(true);
        // Checked right after SetState(true), before any frame runs.
        Assert.Equal(Sprite(frozen, "CellSprite").sortingOrder + 1, Sprite(frozen, "Honey").sortingOrder);
        Host.Run(1.05f);
        // Another 1.05 s brings the orders back to 500 and the plain cells back to white with 0.2
        // grey letters.
        Orders(500, true);
        Assert.All(plain, t => Assert.Equal((Color.white, new Color(0.2f, 0.2f, 0.2f)), (Sprite(t, "CellSprite").color, Letter(t).color)));
    }

    [Fact]
    public void J38_CopySphereTrail()
    {
        var main = Make("Main", null, typeof(Text)).GetComponent<Text>();
        main.text = "Tebrikler";
        main.resizeTextMaxSize = 50;
        var copy = Make("Ref", null, typeof(Text)).GetComponent<Text>();
        var controller = Make("Copier", null, typeof(ComponentController)).GetComponent<ComponentController>();
        controller.mainGameObject = main.gameObject;
        controller.refGameObject = copy.gameObject;
        var sphere = Make("Sphere");
        for (int i = 0; i < 3; i++) Make("Dot", sphere.transform, typeof(SpriteRenderer));
        sphere.AddComponent<SphereAnim>();
        var trail = Make("Trail", null, typeof(TrailRenderer), typeof(OrderTrail)).GetComponent<TrailRenderer>();
        // Half a second of frames lets the copier, the sphere animation and the trail order run.
        Host.Run(0.5f);

        // The text's own members are copied onto the other one.
        Assert.Equal(("Tebrikler", 50), (copy.text, copy.resizeTextMaxSize));
        // GetCopyOf between an Image and a Text gives null.
        Assert.Null(Make("Image", null, typeof(Image)).GetComponent<Image>().GetCopyOf(main));
        // Each dot's alpha stays between 0.2 and just under 1.
        foreach (Transform dot in sphere.transform) Assert.InRange(dot.GetComponent<SpriteRenderer>().color.a, 0.2f, 0.9999f);
        Assert.Equal(("Background", 20000), (trail.sortingLayerName, trail.sortingOrder));
    }

    // ---- J39: singletons ----

    [Fact]
    public void J39_Singletons()
    {
        // Built inactive so isPersistant is set before Awake.
        var keeper = Inspect<SingletonObject>("Keeper", s => s.isPersistant = true);
        var set = Inspect<ObjectSet>("ObjectSet", s => s.isPersistant = true);
        var ads = Inspect<AdManager>("AdManager", a => { a.gameObject.AddComponent<UnityAdsInitializer>(); a.isPersistant = true; });
        var sound = Make("S&M", null, typeof(SoundAndMusic)).GetComponent<SoundAndMusic>();
        Application.LoadLevel("EndScene");
        Host.Step();
        // Unity objects test false once destroyed: the three persistent ones survive EndScene, and
        // the plain SoundAndMusic does not.
        Assert.True(keeper && set && ads);
        Assert.False(sound);

        // The new scene holds its own copies: persistent ones are destroyed, plain ones take over.
        var copies = new MonoBehaviour[]
        {
            Inspect<SingletonObject>("Keeper", s => s.isPersistant = true),
            Inspect<ObjectSet>("ObjectSet", s => s.isPersistant = true),
            Inspect<AdManager>("AdManager", a => { a.gameObject.AddComponent<UnityAdsInitializer>(); a.isPersistant = true; }),
        };
        var sound2 = Make("S&M", null, typeof(SoundAndMusic)).GetComponent<SoundAndMusic>();
        // Two UserObjectParents in one scene.
        var users = new[] { Make("UserObject", null, typeof(UserObjectParent)), Make("UserObject", null, typeof(UserObjectParent)) };
        Host.Step();
        // The new persistent copies are destroyed and the first ones stay the instances. The new
        // SoundAndMusic takes over, and of the two UserObjectParents the later becomes the
        // instance while the earlier stays alive.
        Assert.All(copies, c => Assert.False(c));
        Assert.Equal((keeper, set, ads), (SingletonObject.instance, ObjectSet.instance, AdManager.instance));
        Assert.Same(sound2, SoundAndMusic.instance);
        Assert.Same(users[1].GetComponent<UserObjectParent>(), UserObjectParent.instance);
        Assert.True(users[0]);
    }
}
