/*
 * Checks the app's start-up. Launch loads the Splash scene and runs engine frames until the
 * scripts switch to Menu; each test then reads the level list, PlayerPrefs keys and the test
 * server's players. Relaunch stands for a second start of the app: it resets the host and clears
 * the static flags that would otherwise carry over, while saved files and PlayerPrefs stay. The
 * next Launch therefore sees what the first one stored. Tests that need the network call
 * StartServer first, and disposing the server makes it unreachable.
 */
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J01-J03: the Splash start, the session token and the level data, with the example's scene builders.</summary>
public class StartupTests : GameTest
{
    /// <summary>
    /// Looked up in whichever scene is loaded, so it is only read after Launch has reached Menu.
    /// </summary>
    static List<WordGame> Levels => GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames.wordGames;

    /// <summary>Loads Splash as the engine does and runs frames until the scripts load Menu; gives the time it came.</summary>
    static float Launch()
    {
        Load("Splash");
        // The 12 s cap is simulated time, so a start-up that never reaches Menu fails here instead
        // of looping. The returned Time.time is the boot length the tests check: about 1.5 s from
        // bundled levels and about 5.5 s when a server is started.
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 12f));
        return Time.time;
    }

    /// <summary>The app started again: a new run, files and PlayerPrefs kept.</summary>
    static void Relaunch()
    {
        Host.Reset();
        // These statics live on the types, not on scene objects, so Host.Reset does not touch
        // them. Without clearing them the second launch would begin with the first launch's
        // values.
        DataController.isCompleted = false;
        UserEnrollListenerMain.tokenFlag = UserEnrollListenerMain.checkTokenFlag = false;
        // Registers the scene builders again after the reset, before the next Launch.
        Scenes.Register();
    }

    static SessionController Session => GameObject.Find("UserObject").GetComponent<SessionController>();

    /// <summary>SessionController.CheckToken read through CoroutineWithData, as the game's callers read it.</summary>
    static string CheckToken()
    {
        // The coroutine runs on the session's object and one second of frames lets it finish. `as
        // string` turns a non-string result into null instead of throwing.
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
        // In the bundled data the first level's two word objects share one category, and level
        // three's last object holds three words.
        Assert.Equal(new[] { "Meyveler", "Meyveler" }, Levels[0].wordObjects.Select(w => w.Category));
        Assert.Equal(new[] { "at", "kedi" }, Levels[1].wordObjects[0].WordList);
        Assert.Equal(new[] { "orman", "yıldız", "ay,su,göl" }, Levels[2].wordObjects.Select(w => string.Join(",", w.WordList)));
        // Bundled levels need no network, so the menu comes after about 1.5 s.
        Assert.InRange(menuAt, 1.45f, 1.55f);
    }

    [Fact]
    public void J02_SessionToken()
    {
        StartServer();
        PlayerPrefs.SetString("PlayerUUID", "device-1");
        PlayerPrefs.SetInt("PlayerScore", 10);
        // The device is enrolled before the launch with a best score of 300 against a local 10.
        // The launch's sync is then expected to leave 300 locally and set ScoreSync to 1.
        Player player = server.Enroll("device-1");
        player.BestScore = 300;
        Launch();
        Assert.True(Host.RunUntil(() => Session.generateToken, 2f));
        Assert.Equal(player.Token, PlayerPrefs.GetString("TOKEN"));
        Assert.Equal(player.Token, Session.GetComponent<UserObject>().token);
        Assert.Equal(300, PlayerPrefs.GetInt("PlayerScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("ScoreSync"));
        Assert.False(GameObject.Find("UserEnrollListener").GetComponent<UserEnrollListenerMain>().WaitPanel.activeSelf);

        // The next launch: the menu finds the stored token valid, enrols nobody and hides its wait panel.
        Relaunch();
        Launch();
        // TOKEN stays in PlayerPrefs across Relaunch, so this start only checks the stored token
        // and the server still holds one player.
        Assert.True(Host.RunUntil(() => Host.Log.Contains("TOKEN VALID"), 2f));
        Assert.False(GameObject.Find("UserEnrollListener").GetComponent<UserEnrollListenerMain>().WaitPanel.activeSelf);
        Assert.DoesNotContain("Enroll to system", Host.Log);
        Assert.Single(server.Players);
    }

    [Fact]
    public void J02_UnknownTokenRenewedWithoutSecondSync_WrongSecretRefused()
    {
        StartServer();
        // No PlayerUUID is set, so this launch enrols a fresh device: the single player read
        // below.
        Launch();
        Assert.True(Host.RunUntil(() => Session.generateToken, 2f));
        Player player = Assert.Single(server.Players);
        // Raised after the first sync. PlayerScore staying 0 below shows that renewing the token
        // does not fetch scores again.
        player.BestScore = 500;

        // The server does not know this token. CheckToken still answers "true" because it renews
        // the token and stores the server's current one.
        PlayerPrefs.SetString("TOKEN", "stale");
        Assert.Equal("true", CheckToken());
        Assert.Contains("Refresh Token", Host.Log);
        Assert.Equal(player.Token, PlayerPrefs.GetString("TOKEN"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerScore"));

        // With a wrong secret and no stored token the renewal fails: "false", an empty TOKEN and
        // no new player.
        Session.GetComponent<SessionConstants>().android_secret = "wrong";
        PlayerPrefs.DeleteKey("TOKEN");
        Assert.Equal("false", CheckToken());
        Assert.Equal("", PlayerPrefs.GetString("TOKEN"));
        Assert.Contains("Check Your Connection...", Host.Log);
        Assert.Single(server.Players);

        // After 36 minutes of play a fallback id is still made; a user check with no UserObject reports "false".
        Host.Step(2200f);
        Assert.StartsWith(Application.systemLanguage + "-", SessionController.GetUniqueID());
        var ops = GameObject.Find("ServerOperations").GetComponent<EnrollOperations>();
        UnityEngine.Object.Destroy(Session.gameObject);
        var user = new CoroutineWithData(ops, ops.UserControl(new CreateFormField(player.Token).SendToken_FormField().ToString(), ""));
        Host.Run(0.5f);
        Assert.Equal("false", user.result);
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
        // The server's words are in capitals, e.g. KEDİ, against the bundled lower-case "kedi".
        Assert.Equal(new[] { "AT", "KEDİ" }, Levels[0].wordObjects[0].WordList);
        Assert.Equal("Hayvanlar", Levels[0].wordObjects[0].Category);
        Assert.Equal(server.LevelIteration, PlayerPrefs.GetInt("CurrentVersion"));
        // The fetched set is saved under dataPath. J03_ChangedSetSavedAndReloadedFromFile reads it
        // back on the next launch.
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
        // Word-object counts per level, compared after the relaunch loads the set from the saved
        // file.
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
        // Started and disposed at once, so the server is unreachable and the bundled set is used.
        StartServer().Dispose();
        Launch();
        Assert.Equal("Meyveler", Levels[0].wordObjects[0].Category);
        Assert.Equal(Levels.Count, PlayerPrefs.GetInt("LevelCount"));

        Relaunch();
        // First a launch with the server saves its set, then a launch without the server shows
        // that the saved file wins over the bundled resources.
        StartServer();
        Launch();
        Relaunch();
        server.Dispose();
        Launch();
        Assert.Equal("Hayvanlar", Levels[0].wordObjects[0].Category);
        Assert.Equal(server.WordGames.Count, PlayerPrefs.GetInt("LevelCount"));

        // No saved file and a bundled set that does not read: the menu still comes.
        Relaunch();
        File.Delete(Path.Combine(dataPath, "AllWordGames.dat"));
        // A Sprite under the bundled set's asset name cannot be read as levels. With no file
        // either, the menu still comes and CurrentVersion is -1.
        Host.AddAsset("AllWordGames", new Sprite());
        Launch();
        Assert.Equal(-1, PlayerPrefs.GetInt("CurrentVersion"));
    }

    [Fact]
    public void J03_NewerAndroidVersionForcesUpdate()
    {
        // The server reports an Android version of 1.0.1, which the test expects to count as newer
        // than the app's.
        StartServer().AndroidVer = "1.0.1";
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        Launch();
        Assert.True(MenuController.forceUpdate);
    }

    [Fact]
    public void J03_TokenFailureOnSplashLoadsWithoutServerLevels()
    {
        // A stored token the server does not know, and a wrong secret: the token cannot be renewed.
        StartServer();
        PlayerPrefs.SetInt("LastSubmittedRecord", 1000);
        PlayerPrefs.SetString("TOKEN", "stale");
        // Session finds UserObject in the loaded scene, so the secret can only be changed once
        // Splash has loaded. The handler does this before Launch's frames run the Splash scripts.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Splash") Session.GetComponent<SessionConstants>().android_secret = "wrong";
        };
        float menuAt = Launch();
        // The boot length matches the server case, but the levels are the bundled six, no file is
        // written and nobody is enrolled.
        Assert.InRange(menuAt, 5.45f, 5.55f);
        Assert.Equal("Meyveler", Levels[0].wordObjects[0].Category);
        Assert.Equal(6, PlayerPrefs.GetInt("LevelCount"));
        Assert.False(File.Exists(Path.Combine(dataPath, "AllWordGames.dat")));
        Assert.Empty(server.Players);
    }
}
