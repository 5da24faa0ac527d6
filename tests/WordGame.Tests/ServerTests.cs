/*
 * Runs the game's server-backed jobs end to end against a local BackendServer: leaderboard loading
 * and tabs, support messages, name change, the level-complete activity, parent login, the intro
 * and menu token checks, and reading the session file. Most tests start the server, then call
 * Enrolled, which loads Splash and waits until the menu has obtained a token, and then act on
 * scene components found by name. The GAME_SERVER environment variable sets the origin the game
 * talks to, so switching it to Down makes requests fail and switching back restores them.
 * Assertions read the UI hierarchy by child index and the server's recorded players, messages and
 * activities, taking server.Sync before changing shared server state.
 */
using System.Runtime.Serialization.Formatters.Binary;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J23-J29: leaderboard, messages, account and session jobs against the backend stand-in on loopback.</summary>
public class ServerTests : GameTest
{
    /// <summary>Base the full-URL inspector fields hold (the engine's WWW keeps only its path).</summary>
    const string Api = "https://api.gamestudio.example/v1/";
    /// <summary>An origin nothing listens on: the server is down.</summary>
    const string Down = "http://127.0.0.1:1";


    /// <summary>
    /// Walks the given child indices in order, so Child(go, 0, 1, 0) is the first child of go's
    /// first child's second child.
    /// </summary>
    static GameObject Child(GameObject go, params int[] path)
    {
        var t = go.transform;
        foreach (int i in path) t = t.GetChild(i);
        return t.gameObject;
    }

    static string Text(GameObject go, params int[] path) { return Child(go, path).GetComponent<Text>().text; }

    /// <summary>
    /// Changing the variable mid-test affects only the requests made after it.
    /// </summary>
    static void SetServer(string origin) { Environment.SetEnvironmentVariable("GAME_SERVER", origin); }

    /// <summary>
    /// These look the objects up again on every access, so they return the current instances after
    /// a scene reload.
    /// </summary>
    static SessionController Session => GameObject.Find("UserObject").GetComponent<SessionController>();
    static EnrollOperations Ops => GameObject.Find("ServerOperations").GetComponent<EnrollOperations>();
    static ScoreServiceEvents Score => GameObject.Find("ServiceEvents").GetComponent<ScoreServiceEvents>();
    static ServiceEvents Service => GameObject.Find("ServiceEvents").GetComponent<ServiceEvents>();

    /// <summary>Splash, then the menu, whose intro listener checks the token: this device enrolls. Its player at the server.</summary>
    Player Enrolled()
    {
        Load("Splash");
        // Waits until both the Menu scene is loaded and the session reports a generated token,
        // failing after the limit of 5.
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu" && Session.generateToken, 5));
        // Single fails unless exactly one server player holds the token the game stored under
        // "TOKEN".
        return server.Players.Single(p => p.Token == PlayerPrefs.GetString("TOKEN"));
    }

    Player Other(string device, string title, int best, params (int daysAgo, int score)[] days)
    {
        // Extra players are enrolled straight at the server; their fields are set under
        // server.Sync because the server reads them while answering requests.
        var p = server.Enroll(device);
        lock (server.Sync)
        {
            (p.Title, p.BestScore) = (title, best);
            // Days are counted back from today: (1, 500) stores 500 under yesterday's date.
            foreach (var d in days) p.DailyScores[DateTime.Today.AddDays(-d.daysAgo)] = d.score;
        }
        return p;
    }

    static string[] View(ScoreServiceEvents score)
    {
        // Returns the names of whichever of the panel's first three children are active, which are
        // the Loading, Loaded and Error states.
        return Enumerable.Range(0, 3).Where(i => Child(score.leaderBoardPanel, i).activeSelf).Select(i => Child(score.leaderBoardPanel, i).name).ToArray();
    }

    /// <summary>The numbered rows the LeaderboardItem prefab added under a scroll panel: rank, title, score.</summary>
    static string[] Rows(GameObject scroll)
    {
        // Only instantiated prefab rows are read, so the fixed podium children are skipped;
        // children 3, 1 and 2 give rank, title and score.
        return Enumerable.Range(0, scroll.transform.childCount).Select(i => Child(scroll, i)).Where(r => r.name == "LeaderboardItem(Clone)")
            .Select(r => Text(r, 3) + " " + Text(r, 1) + " " + Text(r, 2)).ToArray();
    }

    static string UserRow(ScoreServiceEvents score, int tab)
    {
        // The tab index picks the player's own row for that tab; the title there sits in an
        // InputField rather than a Text.
        var row = Child(score.leaderboardUserScores.gameObject, tab);
        return Text(row, 3) + " " + Child(row, 1).GetComponent<InputField>().text + " " + Text(row, 2);
    }

    [Fact]
    public void J23_Leaderboard()
    {
        StartServer();
        var me = Enrolled();
        Other("a", "Ayşe", 2500, (0, 300));
        Other("b", "Burak", 1800, (1, 500));
        Other("c", "Cem", 1200, (10, 900));
        var score = Score;
        // These local values are what opening the leaderboard uploads, as the server-side check
        // after loading shows.
        PlayerPrefs.SetInt("PlayerScore", 1000);
        var daily = score.GetComponent<DailyScoreController>();
        // The daily score is stored under the key ChangeFormat(now) plus "_Daily".
        PlayerPrefs.SetInt(daily.ChangeFormat(DateTime.Now) + "_Daily", 200);

        score.OpenLeaderBoard();
        // The Loading state appears as soon as the board is opened, before any reply arrives.
        Assert.Equal(new[] { "Loading" }, View(score));
        Assert.True(Host.RunUntil(() => score.leaderboardIsLoaded, 5));

        Assert.Equal(new[] { "Loaded" }, View(score));
        Assert.Equal((1000, 200), (me.BestScore, me.DailyScores[DateTime.Today]));
        // A successful upload leaves "SyncAllScores" at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SyncAllScores"));
        // Total: podium, then numbered rows from 4 (the player last of four among them), the player's own row.
        Assert.Equal(new[] { "Ayşe 2.500", "Burak 1.800", "Cem 1.200" }, Enumerable.Range(0, 3).Select(i => Text(score.scrollPanel, i, 1) + " " + Text(score.scrollPanel, i, 2)));
        Assert.Equal(new[] { "4. Oyuncu 1 1.000" }, Rows(score.scrollPanel));
        Assert.Equal("4. Oyuncu 1 1.000", UserRow(score, 0));
        // Periods: the leader row on top, the podium, the player's row of each tab.
        Assert.Equal(new[] { "Cem", "Burak", "Ayşe" }, new[] { score.scrollPanelMonth, score.scrollPanelWeek, score.scrollPanelDay }.Select(s => Text(s, 0, 0)));
        Assert.True(Child(score.scrollPanelDay, 0).activeSelf);
        Assert.Equal(new[] { "Ayşe", "Oyuncu 1", "Burak" }, Enumerable.Range(1, 3).Select(i => Text(score.scrollPanelDay, i, 1)));
        Assert.Equal(new[] { "4. Oyuncu 1 200" }, Rows(score.scrollPanelMonth));
        // Tabs 1 to 3 each show the player's 200 for today, ranked 4th, 3rd and 2nd respectively.
        Assert.Equal(new[] { "4. Oyuncu 1 200", "3. Oyuncu 1 200", "2. Oyuncu 1 200" }, Enumerable.Range(1, 3).Select(t => UserRow(score, t)));

        // Tabs: pressing a tab shows its list and row, its button is the pressed one.
        Assert.True(score.leaderboardUserLists.GetChild(0).gameObject.activeSelf);
        score.leaderboardTabButtons.GetChild(2).GetComponent<Button>().onClick.Invoke();
        // Only the list and the score row at the pressed tab's index become active.
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => score.leaderboardUserLists.GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => score.leaderboardUserScores.GetChild(i).gameObject.activeSelf));
        // The pressed tab's button becomes non-interactable while the others stay clickable.
        Assert.Equal(new[] { true, true, false, true }, Enumerable.Range(0, 4).Select(i => score.leaderboardTabButtons.GetChild(i).GetComponent<Button>().interactable));

        // Reopening once loaded shows the panel again without new rows.
        score.leaderBoardPanel.SetActive(false);
        score.OpenLeaderBoard();
        // A second open after loading only reactivates the panel; the single numbered row shows no
        // rows were added again.
        Host.Run(0.5f);
        Assert.True(score.leaderBoardPanel.activeSelf);
        Assert.Single(Rows(score.scrollPanel));

        // The per-type boards once the others have left: "true" to a caller; each list keeps its leader row and only the player's podium row.
        lock (server.Sync) server.Players.RemoveAll(p => p != me);
        // CoroutineWithData exposes the coroutine's yielded value as a string result, here "true"
        // for a successful fetch.
        var types = new CoroutineWithData(score, Service.CR_GetLeaderboardTypes());
        Host.Run(0.5f);
        Assert.Equal("true", types.result);
        foreach (var list in new[] { score.scrollPanelMonth, score.scrollPanelWeek, score.scrollPanelDay })
            Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(i => Child(list, i).activeSelf));
    }

    [Fact]
    public void J23_ServerDownShowsErrorThenTryAgainLoadsWithoutUpload()
    {
        StartServer();
        var me = Enrolled();
        var score = Score;
        PlayerPrefs.SetInt("PlayerScore", 700);
        // The origin is switched only after enrollment, so it is the leaderboard requests that
        // fail.
        SetServer(Down);

        score.OpenLeaderBoard();
        Assert.True(Host.RunUntil(() => View(score).SequenceEqual(new[] { "Error" }), 5));
        var types = new CoroutineWithData(score, Service.CR_GetLeaderboardTypes());
        Host.Run(0.5f);
        // The same fetch reports "false" when the server cannot be reached.
        Assert.Equal("false", types.result);

        SetServer(server.Origin);
        // The retry reloads the board; the server's BestScore staying 0 below shows the 700 set
        // locally was not uploaded again.
        score.LeaderboardTryAgain();
        Assert.Equal(new[] { "Loading" }, View(score));
        Assert.True(Host.RunUntil(() => score.leaderboardIsLoaded, 5));
        Assert.Equal(new[] { "Loaded" }, View(score));
        Assert.Equal(0, me.BestScore);
        // The player's own row ranks 1st with 0, the server's value, rather than the local 700.
        Assert.Equal("1. Oyuncu 1 0", UserRow(score, 0));
        // One player: the period lists show only the first podium row.
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(1, 3).Select(i => Child(score.scrollPanelDay, i).activeSelf));
    }

    [Fact]
    public void J23_PlayerBelowTheTopTenOnlyInOwnRow()
    {
        StartServer();
        Enrolled();
        // Eleven players with bests 100 to 1100 and today's scores 10 to 110; the player's 50
        // makes them 12th.
        for (int i = 1; i <= 11; i++) Other("p" + i, "P" + i, 100 * i, (0, 10 * i));
        var score = Score;
        PlayerPrefs.SetInt("PlayerScore", 50);

        score.OpenLeaderBoard();
        Assert.True(Host.RunUntil(() => score.leaderboardIsLoaded, 5));

        // Top ten plus the player's row come back: the player is left out of the numbered rows.
        Assert.Equal(Enumerable.Range(4, 7).Select(n => n + ". P" + (12 - n)), Rows(score.scrollPanel).Select(r => r.Substring(0, r.LastIndexOf(' '))));
        Assert.Equal(7, Rows(score.scrollPanelDay).Length);
        // The day tab's row shows 0 because no daily score was stored locally.
        Assert.Equal(("12. Oyuncu 1 50", "12. Oyuncu 1 0"), (UserRow(score, 0), UserRow(score, 3)));
    }

    /// <summary>The support form's children: 1 error, 2 form, 3 success, 4 waiting, 5 other error, 6 bad email.</summary>
    static int[] Shown(ServiceEvents service)
    {
        // Returns the indices of the active children among 1 to 6, in order.
        return Enumerable.Range(1, 6).Where(i => Child(service.sendMessagePanel, i).activeSelf).ToArray();
    }

    [Fact]
    public void J24_SupportMessage()
    {
        StartServer();
        var me = Enrolled();
        var service = Service;
        PlayerPrefs.SetInt("LastSubmittedLevel", 7);
        (service.userEmail.text, service.content.text) = ("ali@example.com", "Merhaba");

        // The waiting panel (4) is shown at once, before the request completes.
        service.SendUserMessageEvent();
        Assert.Equal(new[] { 4 }, Shown(service));
        Assert.True(Host.RunUntil(() => Shown(service).SequenceEqual(new[] { 3 }), 5));

        // The stored message content has the last completed level from "LastSubmittedLevel" (7)
        // and a version appended.
        Assert.Equal(new Message(me.Id, "ali@example.com", "Merhaba > Son tamamlanan bölüm : 7 > Versiyon : 1.0"), server.Messages.Single());
        // Success stays visible for at least 2.4 seconds and gives way to the form by 2.6 seconds.
        Host.Run(2.4f);
        Assert.Equal(new[] { 3 }, Shown(service));
        Host.Run(0.2f);
        Assert.Equal(new[] { 2 }, Shown(service));
        // Returning to the form clears the content but keeps the email.
        Assert.Equal(("", "ali@example.com"), (service.content.text, service.userEmail.text));
    }

    [Fact]
    public void J24_ServerDownThenBadEmail()
    {
        StartServer();
        Enrolled();
        var service = Service;
        (service.userEmail.text, service.content.text) = ("ali@example.com", "Merhaba");
        SetServer(Down);

        service.SendUserMessageEvent();
        Host.Run(0.5f);
        // An unreachable server shows the error panel (1).
        Assert.Equal(new[] { 1 }, Shown(service));

        SetServer(server.Origin);
        service.userEmail.text = "ali";
        service.SendUserMessageEvent();
        Host.Run(0.5f);
        // An email without "@" shows the bad-email panel (6), and the empty message list shows
        // nothing reached the server.
        Assert.Equal(new[] { 6 }, Shown(service));
        Assert.Empty(server.Messages);

        // The email corrected: the bad-email error gives way to waiting, then success.
        service.userEmail.text = "ali@example.com";
        service.SendUserMessageEvent();
        // With a valid email the waiting panel appears at once again.
        Assert.Equal(new[] { 4 }, Shown(service));
        Assert.True(Host.RunUntil(() => Shown(service).SequenceEqual(new[] { 3 }), 5));
    }

    [Fact]
    public void J25_ChangeName()
    {
        StartServer();
        var me = Enrolled();
        var service = Service;
        service.inputField.text = "Yeni Ad";

        service.ChangeTitle();
        // Completion is seen through the logged line carrying the new name; the server-side title
        // confirms the update.
        Assert.True(Host.RunUntil(() => Host.Log.Contains("Kullanıcı Adı: Yeni Ad"), 5));
        Assert.Equal("Yeni Ad", me.Title);
    }

    [Fact]
    public void J26_LevelCompleteEvent()
    {
        StartServer();
        var me = Enrolled();
        var service = Make("LevelComplete", null, typeof(LevelCompleteService)).GetComponent<LevelCompleteService>();
        // A full URL is set; the WWW in use keeps only its path, so the request still reaches the
        // local server.
        service.transactionServiceUrl = Api + "activity";

        service.LevelComplete(3);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("Satın alma başarılı."), 5));
        var activity = server.Activities.Single();
        // Exactly one activity is recorded, against the enrolled player's id, with a single label
        // id.
        Assert.Equal((me.Id, "78363b21-96e0-4932-b0bf-3c1d0411cacb", ""), (activity.PlayerId, activity.ActivityId, activity.LabelIds.Single()));
    }

    static void Type(LoginOperations login, string phone, string password)
    {
        // Paths 0,1,0 and 0,2,0 hold the phone and password inputs; 0,1,1 is the phone format
        // error, checked in the login tests.
        Child(login.LoginPanel.gameObject, 0, 1, 0).GetComponent<InputField>().text = phone;
        Child(login.LoginPanel.gameObject, 0, 2, 0).GetComponent<InputField>().text = password;
    }

    [Fact]
    public void J27_ParentLogin()
    {
        StartServer();
        var me = Enrolled();
        var login = GameObject.Find("Login").GetComponent<LoginOperations>();
        Type(login, BackendServer.ParentGsm, BackendServer.ParentPassword);

        login.Login_SendInfo();
        // The wait panel is shown synchronously and hidden once the parent details step has
        // finished.
        Assert.True(login.WaitPanel.activeSelf);
        Assert.True(Host.RunUntil(() => Host.Log.Any(l => l.StartsWith("Login_GetParentDetailsOp--->")), 5));

        var user = login.userItem;
        // The parent's password arrives as the number 1234 and an absent cover as an empty string.
        Assert.Equal(("parent-1", "Veli", "", "PARENT", 1234), (user.Id, user.Caption, user.Cover, user.Type, user.Password));
        Assert.Equal(("channel-1", "PARENT"), (login.channelId, login.channelTag));
        // The server links the enrolled player to the parent account.
        Assert.Equal("parent-1", me.ParentId);
        Assert.Contains("veli@example.com", Host.Log.Single(l => l.StartsWith("Login_GetParentDetailsOp--->")));
        Assert.False(login.WaitPanel.activeSelf);
        Assert.False(Child(login.LoginPanel.gameObject, 0, 1, 1).activeSelf);
    }

    [Fact]
    public void J27_ShortPhoneAndWrongPassword()
    {
        StartServer();
        var me = Enrolled();
        var login = GameObject.Find("Login").GetComponent<LoginOperations>();
        // A seven-digit phone is rejected before any request: the format error appears, the wait
        // panel never shows and no parent is linked.
        Type(login, "0532123", BackendServer.ParentPassword);

        login.Login_SendInfo();
        Host.Run(0.3f);
        Assert.True(Child(login.LoginPanel.gameObject, 0, 1, 1).activeSelf);
        Assert.Equal("Lütfen doğru formatta telefon yazınız.", Text(login.LoginPanel.gameObject, 0, 1, 1, 0));
        Assert.False(login.WaitPanel.activeSelf);
        Assert.Null(me.ParentId);

        // A wrong numeric password and then a non-numeric one both end with the wait panel hidden
        // and no parent linked.
        Type(login, BackendServer.ParentGsm, "9999");
        login.Login_SendInfo();
        Assert.True(login.WaitPanel.activeSelf);
        Assert.True(Host.RunUntil(() => !login.WaitPanel.activeSelf, 5));
        Assert.Null(me.ParentId);
        Type(login, BackendServer.ParentGsm, "abc");
        login.Login_SendInfo();
        Assert.True(Host.RunUntil(() => !login.WaitPanel.activeSelf, 5));

        var form = new CreateFormField(me.Token);
        // Login_SimpleOp yields "false" for the wrong password and "true" for the right one.
        var wrong = new CoroutineWithData(login, login.Login_SimpleOp(form.Login_FormField(BackendServer.ParentGsm, "9999").ToString()));
        var right = new CoroutineWithData(login, login.Login_SimpleOp(form.Login_FormField(BackendServer.ParentGsm, BackendServer.ParentPassword).ToString()));
        Host.Run(0.2f);
        Assert.Equal(("false", "true"), (wrong.result, right.result));
    }

    /// <summary>
    /// Counts log lines equal to the given text exactly.
    /// </summary>
    static int Count(string line) { return Host.Log.Count(l => l == line); }

    [Fact]
    public void J28_IntroScreen()
    {
        // The server down: the menu's token check fails, and the intro's choices wait for a token.
        StartServer();
        // The origin is down before Splash loads, so the menu's token check fails; choosing intro
        // type 1 then logs no "LOGIN" because no token exists.
        SetServer(Down);
        Load("Splash");
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 5));
        Host.Run(0.3f);
        Session.selectIntroType(1);
        Assert.False(Session.generateToken);
        Assert.Equal(0, Count("LOGIN"));

        // The intro screen shown: it hands the session's wait panel on, wires its buttons and checks the token.
        SetServer(server.Origin);
        var listener = GameObject.Find("Canvas").transform.Find("Intro").GetComponent<UserEnrollListener>();
        // This listener is added before activation; the count of 0 below shows the intro removes
        // earlier button listeners when it wires its own.
        listener.SigninButton.onClick.AddListener(() => Debug.Log("old listener"));
        listener.gameObject.SetActive(true);
        var wait = GameObject.Find("CanvasWaitPanel").transform.GetChild(0).gameObject;
        // Activating the intro hands the first child of CanvasWaitPanel to EnrollOperations as its
        // wait panel.
        Assert.Same(wait, Ops.WaitPanel);
        Assert.True(Host.RunUntil(() => Session.generateToken, 5));
        Assert.False(wait.activeSelf);
        Assert.Equal(server.Players.Single().Token, PlayerPrefs.GetString("TOKEN"));
        listener.SigninButton.onClick.Invoke();
        listener.LoginButton.onClick.Invoke();
        Assert.Equal((1, 1, 0), (Count("SIGNUP"), Count("LOGIN"), Count("old listener")));
        Session.selectIntroType(1);
        // With a token present, intro type 1 logs "LOGIN" again.
        Assert.Equal(2, Count("LOGIN"));
    }

    static UserEnrollListenerMain Listener => GameObject.Find("UserEnrollListener").GetComponent<UserEnrollListenerMain>();

    [Fact]
    public void J28_MenuChecksTokenOncePerRun()
    {
        StartServer();
        Enrolled();
        var first = Listener;
        Assert.Same(first.WaitPanel, Ops.WaitPanel);
        // The token check runs once, during the first Menu load.
        Assert.Equal(1, Count("CheckToken"));

        // The menu again in the same run: no second check; its wait panel is hidden at once.
        Time.timeScale = 0;
        Load("Menu");
        var again = Listener;
        Assert.Equal(1f, Time.timeScale);
        Assert.False(again.WaitPanel.activeSelf);
        Assert.Equal(1, Count("CheckToken"));
        Assert.Same(first.WaitPanel, Ops.WaitPanel);

        again.ShowErrorMessage();
        // ShowErrorMessage activates ErrorPanel and also its second child.
        Assert.True(again.ErrorPanel.activeSelf && again.ErrorPanel.transform.GetChild(1).gameObject.activeSelf);
    }

    string SessionFile { get { return Path.Combine(Application.persistentDataPath, "UserSessionInfo.dat"); } }

    void WriteSessionFile(object content)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // BinaryFormatter writes the object to UserSessionInfo.dat under persistentDataPath, where
        // the game's session reader looks.
        using (var stream = File.Create(SessionFile)) new BinaryFormatter().Serialize(stream, content);
    }

    [Fact]
    public void J29_SessionFile()
    {
        PlayerPrefs.SetString("TOKEN", "tok-1");
        WriteSessionFile(new UserSessionItem { UserID = "user-7", Token = "file-token" });
        Load("Splash");
        var user = GameObject.Find("UserObject").GetComponent<UserObject>();

        user.getUserInfo();
        // The token comes from PlayerPrefs "TOKEN", not the file's Token field, while userID comes
        // from the file.
        Assert.Equal(("tok-1", "user-7"), (user.token, user.userID));
    }

    [Fact]
    public void J29_MissingOrForeignFileChangesNothing()
    {
        PlayerPrefs.SetString("TOKEN", "tok-1");
        Load("Splash");
        var user = GameObject.Find("UserObject").GetComponent<UserObject>();
        (user.token, user.userID) = ("old", "id-0");

        user.getUserInfo();
        // The first read finds no file; the second finds a file holding a List<string> instead of
        // a UserSessionItem, and neither changes the fields.
        WriteSessionFile(new List<string> { "user-7" });
        user.getUserInfo();
        Assert.Equal(("old", "id-0"), (user.token, user.userID));
    }
}
