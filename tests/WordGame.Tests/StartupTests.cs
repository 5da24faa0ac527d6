using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J01-J03: the Splash start, the session token and the level data, with the example's scene builders.</summary>
public class StartupTests : GameTest
{
    static List<WordGame> Levels => GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames.wordGames;

    /// <summary>Loads Splash as the engine does and runs frames until the scripts load Menu; gives the time it came.</summary>
    static float Launch()
    {
        Scenes.Register();
        Application.LoadLevel("Splash");
        Host.Step();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 12f));
        return Time.time;
    }

    /// <summary>The app started again: a new run, files and PlayerPrefs kept.</summary>
    static void Relaunch()
    {
        Host.Reset();
        DataController.isCompleted = false;
        UserEnrollListenerMain.tokenFlag = UserEnrollListenerMain.checkTokenFlag = false;
    }

    static SessionController Session => GameObject.Find("UserObject").GetComponent<SessionController>();

    /// <summary>SessionController.CheckToken read through CoroutineWithData, as the game's callers read it.</summary>
    static string CheckToken()
    {
        var check = new CoroutineWithData(Session, Session.CheckToken());
        Host.Run(1f);
        return check.result as string;
    }

    [Fact]
    public void J01_BootFromBundledLevels()
    {
        float menuAt = Launch();
        Assert.Equal(6, Levels.Count);
        Assert.Equal(6, PlayerPrefs.GetInt("LevelCount"));
        Assert.Equal(new[] { "Meyveler", "Meyveler" }, Levels[0].wordObjects.Select(w => w.Category));
        Assert.Equal(new[] { "at", "kedi" }, Levels[1].wordObjects[0].WordList);
        Assert.Equal(new[] { "orman", "yıldız", "ay,su,göl" }, Levels[2].wordObjects.Select(w => string.Join(",", w.WordList)));
        Assert.InRange(menuAt, 1.45f, 1.55f);
    }

    [Fact]
    public void J02_SessionToken()
    {
        StartServer();
        PlayerPrefs.SetString("PlayerUUID", "device-1");
        PlayerPrefs.SetInt("PlayerScore", 10);
        Player player = server.Enroll("device-1");
        player.BestScore = 300;
        Launch();
        Assert.True(Host.RunUntil(() => Session.generateToken, 2f));
        Assert.Equal(player.Token, PlayerPrefs.GetString("TOKEN"));
        Assert.Equal(player.Token, Session.GetComponent<UserObject>().token);
        Assert.Equal(300, PlayerPrefs.GetInt("PlayerScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("ScoreSync"));
        Assert.False(GameObject.Find("UserEnrollListener").GetComponent<UserEnrollListenerMain>().WaitPanel.activeSelf);

        int logged = Host.Log.Count;
        Assert.Equal("true", CheckToken());
        Assert.Contains("TOKEN VALID", Host.Log.Skip(logged));
        Assert.DoesNotContain("Enroll to system", Host.Log.Skip(logged));
        Assert.Single(server.Players);
    }

    [Fact]
    public void J02_UnknownTokenRenewedWithoutSecondSync_WrongSecretRefused()
    {
        StartServer();
        Launch();
        Assert.True(Host.RunUntil(() => Session.generateToken, 2f));
        Player player = Assert.Single(server.Players);
        player.BestScore = 500;

        PlayerPrefs.SetString("TOKEN", "stale");
        Assert.Equal("true", CheckToken());
        Assert.Contains("Refresh Token", Host.Log);
        Assert.Equal(player.Token, PlayerPrefs.GetString("TOKEN"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerScore"));

        Session.GetComponent<SessionConstants>().android_secret = "wrong";
        PlayerPrefs.DeleteKey("TOKEN");
        Assert.Equal("false", CheckToken());
        Assert.Equal("", PlayerPrefs.GetString("TOKEN"));
        Assert.Contains("Check Your Connection...", Host.Log);
        Assert.Single(server.Players);
    }

    [Fact]
    public void J03_LevelsFromServer()
    {
        StartServer();
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        float menuAt = Launch();
        Assert.Equal(server.Players.Single().Token, PlayerPrefs.GetString("TOKEN"));
        Assert.Equal(server.WordGames.Count, Levels.Count);
        Assert.Equal(Levels.Count, PlayerPrefs.GetInt("LevelCount"));
        Assert.Equal(new[] { "AT", "KEDİ" }, Levels[0].wordObjects[0].WordList);
        Assert.Equal("Hayvanlar", Levels[0].wordObjects[0].Category);
        Assert.Equal(server.LevelIteration, PlayerPrefs.GetInt("CurrentVersion"));
        Assert.True(File.Exists(Path.Combine(dataPath, "AllWordGames.dat")));
        Assert.False(MenuController.forceUpdate);
        Assert.InRange(menuAt, 5.45f, 5.55f);
    }

    [Fact]
    public void J03_ChangedSetSavedAndReloadedFromFile()
    {
        StartServer();
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        Launch();
        var saved = Levels.Select(g => g.wordObjects.Count).ToList();
        Relaunch();
        Launch();
        Assert.Contains("Load All Word Games", Host.Log);
        Assert.Equal(saved, Levels.Select(g => g.wordObjects.Count));
        Assert.Equal("Hayvanlar", Levels[0].wordObjects[0].Category);
    }

    [Fact]
    public void J03_ServerDownFallsBackToSavedFileElseResources()
    {
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        StartServer().Dispose();
        Launch();
        Assert.Equal("Meyveler", Levels[0].wordObjects[0].Category);
        Assert.Equal(Levels.Count, PlayerPrefs.GetInt("LevelCount"));

        Relaunch();
        StartServer();
        Launch();
        Relaunch();
        server.Dispose();
        Launch();
        Assert.Equal("Hayvanlar", Levels[0].wordObjects[0].Category);
        Assert.Equal(server.WordGames.Count, PlayerPrefs.GetInt("LevelCount"));
    }

    [Fact]
    public void J03_NewerAndroidVersionForcesUpdate()
    {
        StartServer().AndroidVer = "1.0.1";
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        Launch();
        Assert.True(MenuController.forceUpdate);
    }

    [Fact]
    public void J03_NoAnswerWithinTimeoutFallsBack()
    {
        // A stored token whose check never answers (no ServerOperations): DataController's timer gives up at 10.5 s.
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        PlayerPrefs.SetString("TOKEN", "stalled");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "Splash") return;
            Make("LevelServiceEvents", null, typeof(LevelServiceEvents));
            Make("ServiceEvents", null, typeof(DataController), typeof(PuzzleLevelParser));
            Make("UserObject", null, typeof(UserObject), typeof(SessionConstants), typeof(SessionController));
        };
        Application.LoadLevel("Splash");
        Host.Step();
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 12f));
        Assert.InRange(Time.time, 10.5f, 10.6f);
        Assert.Equal(6, PlayerPrefs.GetInt("LevelCount"));
    }
}
