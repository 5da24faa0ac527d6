/*
 * Drives a leaderboard panel. On open it can check the session token, send the stored player score
 * and then the daily score to the score service, and ask ServiceEvents to fetch the leaderboard.
 * It then fills the panel's rows from the JSON that comes back. CR_OpenLeaderboard chains
 * coroutines through CoroutineWithData, and a step passes only when its result's string form is
 * "true"; any other result leads to LeaderboardError. ParseLeaderboard, the three period parsers
 * and ParseLeaderboardLeaders write titles and scores into fixed child slots by index, and they
 * create extra rows from the LeaderboardItem resource. The leaderboardIsLoaded flag is set only by
 * ParseLeaderboard, and once set, later opens just show the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Text;
using System.Text.RegularExpressions;

public class ScoreServiceEvents : MonoBehaviour
{
    /// <summary>
    /// Path appended to the fixed service base address when SetUserScore posts the score.
    /// </summary>
    public string setCustomUrl;

    /// <summary>
    /// Containers read by child index. SetTabIndex toggles the children of leaderboardUserScores
    /// and leaderboardUserLists in step with the buttons. ParseLeaderboardLeaders reads children 1,
    /// 2 and 3 of leaderboardUserLists for the monthly, weekly and daily leaders.
    /// </summary>
    public Transform leaderboardLeaderScores, leaderboardUserScores, leaderboardUserLists, leaderboardTabButtons;

    /// <summary>
    /// Index of the selected tab, written only by SetTabIndex.
    /// </summary>
    public int leaderboardTabIndex;

    public GameObject leaderBoardPanel, scrollPanel, scrollPanelMonth, scrollPanelWeek, scrollPanelDay;

    /// <summary>
    /// Set true by ParseLeaderboard. Once true, OpenLeaderBoard only reactivates the panel and
    /// LeaderboardTryAgain does nothing.
    /// </summary>
    public bool leaderboardIsLoaded;

    /// <summary>
    /// First-entry rows chosen by ParseLeaderboardLeaders and later moved and shown by SetLeaders.
    /// Each stays null until its list has had at least one item.
    /// </summary>
    Transform dailyLeaderTransform, weeklyLeaderTransform, monthlyLeaderTransform;
    /// <summary>
    /// Shared number format for every score label. Its en-US defaults are overridden in Start, so
    /// text formatted before Start runs still uses commas and two decimals.
    /// </summary>
    NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
    private void Start()
    {
        // With zero decimal digits and a dot as group separator, the "N" format used for scores
        // prints 1234567 as "1.234.567".
        nfi.NumberDecimalDigits = 0;
        nfi.NumberGroupSeparator = ".";
        // Selects the first tab so that exactly one tab's content is visible at start.
        SetTabIndex();
    }
    /// <summary>
    /// Shows the score and list children at tabIndex and hides the others. It disables the chosen
    /// tab's button so it cannot be pressed again, and enables all the rest. The loop runs over the
    /// button count, so leaderboardUserScores and leaderboardUserLists need at least that many
    /// children. A tabIndex outside the range hides every tab and enables every button.
    /// </summary>
    public void SetTabIndex(int tabIndex = 0)
    {
        leaderboardTabIndex = tabIndex;

        for (int i = 0; i < leaderboardTabButtons.childCount; i++)
        {
            if (i == leaderboardTabIndex)
            {
                leaderboardUserScores.GetChild(i).gameObject.SetActive(true);
                leaderboardUserLists.GetChild(i).gameObject.SetActive(true);
                leaderboardTabButtons.GetChild(i).GetComponent<Button>().interactable = false;
            }
            else
            {
                leaderboardUserScores.GetChild(i).gameObject.SetActive(false);
                leaderboardUserLists.GetChild(i).gameObject.SetActive(false);
                leaderboardTabButtons.GetChild(i).GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Before the first successful load, shows child 0 of the panel, hides the error view (child 1)
    /// and the loaded view (child 2), then starts the sync-and-fetch coroutine. After a load, the
    /// panel is reopened as it was left. checkToken matters only when the session controller is not
    /// in token-generating mode.
    /// </summary>
    public void OpenLeaderBoard(bool checkToken = false)
    {
        if (!leaderboardIsLoaded)
        {
            leaderBoardPanel.SetActive(true);

            leaderBoardPanel.transform.GetChild(0).gameObject.SetActive(true);
            leaderBoardPanel.transform.GetChild(1).gameObject.SetActive(false);
            leaderBoardPanel.transform.GetChild(2).gameObject.SetActive(false);

            StartCoroutine(CR_OpenLeaderboard(checkToken));
        }
        else
        {
            leaderBoardPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Runs the sequence user score sync, daily score sync, then leaderboard fetch. Each step runs
    /// only if the previous one produced "true". When SyncAllScores is 0, both sync steps are
    /// skipped and the fetch starts directly.
    /// </summary>
    IEnumerator CR_OpenLeaderboard(bool checkToken)
    {
        // The log reads the key before the default below is written, so on a first run it prints
        // 0.
        Debug.Log("Sync All Scores : " + PlayerPrefs.GetInt("SyncAllScores"));
        // A missing SyncAllScores key counts as enabled. Writing 1 here makes every check below
        // see sync turned on.
        if (!PlayerPrefs.HasKey("SyncAllScores"))
        {
            PlayerPrefs.SetInt("SyncAllScores", 1);
        }

        // With generateToken set, the token check is skipped whatever checkToken says.
        if (GameObject.Find("UserObject").GetComponent<SessionController>().generateToken == true)
        {
            string userScoreSync = "true";
            if (PlayerPrefs.GetInt("SyncAllScores") == 1)
            {
                var userScoreControll = new CoroutineWithData(this, CR_UserScore());
                yield return userScoreControll.coroutine;
                // The step passes only when its result's string form is exactly "true".
                userScoreSync = userScoreControll.result.ToString();
            }
            if (userScoreSync == "true")
            {
                if (PlayerPrefs.GetInt("SyncAllScores") == 1)
                {
                    var dailyScoreControl = new CoroutineWithData(this, GetComponent<DailyScoreController>().CR_UserDailyScore());
                    yield return dailyScoreControl.coroutine;
                    userScoreSync = dailyScoreControl.result.ToString();
                }
                if (userScoreSync == "true")
                {
                    // The fetch is started as its own coroutine and not awaited, so this coroutine
                    // ends here.
                    StartCoroutine(GetComponent<ServiceEvents>().CR_GetLeaderboard());
                }
                else
                {
                    LeaderboardError();
                }
            }
            else
            {
                LeaderboardError();
            }
        }
        else
        {
            string tokenIsValid = "true";
            if (checkToken)
            {
                // Asks SessionController to validate the stored token. A result other than "true"
                // sends the panel to the error view without syncing anything.
                var tokenControl = new CoroutineWithData(this, GameObject.Find("UserObject").GetComponent<SessionController>().CheckToken());
                yield return tokenControl.coroutine;
                tokenIsValid = tokenControl.result.ToString();
            }

            if (tokenIsValid == "true")
            {
                string userScoreSync = "true";
                if (PlayerPrefs.GetInt("SyncAllScores") == 1)
                {
                    var userScoreControll = new CoroutineWithData(this, CR_UserScore());
                    yield return userScoreControll.coroutine;
                    userScoreSync = userScoreControll.result.ToString();
                }

                // Same gating as the generateToken branch, written as one condition: the daily
                // sync runs only after a successful user sync with sync enabled.
                if (userScoreSync == "true" && PlayerPrefs.GetInt("SyncAllScores") == 1)
                {
                    var dailyScoreControl = new CoroutineWithData(this, GetComponent<DailyScoreController>().CR_UserDailyScore());
                    yield return dailyScoreControl.coroutine;
                    userScoreSync = dailyScoreControl.result.ToString();
                }
                if (userScoreSync == "true")
                {
                    StartCoroutine(GetComponent<ServiceEvents>().CR_GetLeaderboard());
                }
                else
                {
                    LeaderboardError();
                }
            }
            else
            {
                LeaderboardError();
            }
        }
    }

    /// <summary>
    /// Shows the error view (child 1) in place of the other two views. It leaves
    /// leaderboardIsLoaded unchanged, so a later open retries the full sequence.
    /// </summary>
    public void LeaderboardError()
    {
        leaderBoardPanel.SetActive(true);

        leaderBoardPanel.transform.GetChild(0).gameObject.SetActive(false);
        leaderBoardPanel.transform.GetChild(1).gameObject.SetActive(true);
        leaderBoardPanel.transform.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Retries only the leaderboard fetch, skipping the token check and score syncs, and shows the
    /// child-0 view while it runs. After a successful load it does nothing.
    /// </summary>
    public void LeaderboardTryAgain()
    {
        if (!leaderboardIsLoaded)
        {
            StartCoroutine(GetComponent<ServiceEvents>().CR_GetLeaderboard());

            leaderBoardPanel.SetActive(true);

            leaderBoardPanel.transform.GetChild(0).gameObject.SetActive(true);
            leaderBoardPanel.transform.GetChild(1).gameObject.SetActive(false);
            leaderBoardPanel.transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies the first entry of each of data.daily, data.weekly and data.monthly into the first
    /// row of the matching list tab; each break stops its loop after one item. An empty list leaves
    /// that tab's stored transform unchanged, and SetLeaders then reuses it.
    /// </summary>
    public void ParseLeaderboardLeaders(JSONObject leaders)
    {
        JSONObject dailyScores = leaders.GetField("data").GetField("daily");
        Debug.Log(dailyScores.ToString());
        foreach (JSONObject item in dailyScores.list)
        {
            dailyLeaderTransform = leaderboardUserLists.GetChild(3).GetChild(0).GetChild(0);
            dailyLeaderTransform.GetChild(0).GetComponent<Text>().text = item.GetField("title").str;
            dailyLeaderTransform.GetChild(1).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
            break;
        }

        JSONObject weeklyScores = leaders.GetField("data").GetField("weekly");
        foreach (JSONObject item in weeklyScores.list)
        {
            weeklyLeaderTransform = leaderboardUserLists.GetChild(2).GetChild(0).GetChild(0);
            weeklyLeaderTransform.GetChild(0).GetComponent<Text>().text = item.GetField("title").str;
            weeklyLeaderTransform.GetChild(1).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
            break;
        }

        JSONObject monthlyScores = leaders.GetField("data").GetField("monthly");
        foreach (JSONObject item in monthlyScores.list)
        {
            monthlyLeaderTransform = leaderboardUserLists.GetChild(1).GetChild(0).GetChild(0);
            monthlyLeaderTransform.GetChild(0).GetComponent<Text>().text = item.GetField("title").str;
            monthlyLeaderTransform.GetChild(1).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
            break;
        }
    }

    /// <summary>
    /// Moves each period's leader row to the top of its siblings and shows it.
    /// ParseLeaderboardLeaders must have filled all three transforms first.
    /// </summary>
    public void SetLeaders()
    {
        dailyLeaderTransform.SetSiblingIndex(0);
        dailyLeaderTransform.gameObject.SetActive(true);

        weeklyLeaderTransform.SetSiblingIndex(0);
        weeklyLeaderTransform.gameObject.SetActive(true);

        monthlyLeaderTransform.SetSiblingIndex(0);
        monthlyLeaderTransform.gameObject.SetActive(true);

    }

    /// <summary>
    /// Fills the current-user row of the total tab (child 0 under child 4 of the loaded view). The
    /// title goes into an InputField, the score uses the shared format, and the rank comes from
    /// "order" with a trailing dot. Unlike the overload below, the rank is not cast to int here.
    /// </summary>
    public void ParseCurrentUser(JSONObject currentUser)
    {
        Transform loadedView = leaderBoardPanel.transform.GetChild(2);
        Debug.Log("Panel Name : " + loadedView.transform.GetChild(4).name);
        loadedView.transform.GetChild(4).GetChild(0).GetChild(1).GetComponent<InputField>().text = currentUser.GetField("title").str;
        loadedView.transform.GetChild(4).GetChild(0).GetChild(2).GetComponent<Text>().text = currentUser.GetField("score").f.ToString("N", nfi);
        loadedView.transform.GetChild(4).GetChild(0).GetChild(3).GetComponent<Text>().text = currentUser.GetField("order").f + ".";
    }

    /// <summary>
    /// Same fill for a period tab. panelIndex picks the row under child 4, and the period parsers
    /// pass 1 for monthly, 2 for weekly and 3 for daily. Casting order to int drops any fraction,
    /// so 7.0 prints as "7.".
    /// </summary>
    public void ParseCurrentUser(JSONObject leaderboardData,int panelIndex)
    {
        Transform loadedView = leaderBoardPanel.transform.GetChild(2);
        loadedView.transform.GetChild(4).GetChild(panelIndex).GetChild(1).GetComponent<InputField>().text = leaderboardData.GetField("title").str;
        loadedView.transform.GetChild(4).GetChild(panelIndex).GetChild(2).GetComponent<Text>().text = leaderboardData.GetField("score").f.ToString("N", nfi);
        loadedView.transform.GetChild(4).GetChild(panelIndex).GetChild(3).GetComponent<Text>().text = (int)leaderboardData.GetField("order").f + ".";
    }

    /// <summary>
    /// Rebuilds the monthly list. The first three entries go into fixed slots (children 1 to 3 of
    /// scrollPanelMonth), and each later entry becomes a LeaderboardItem row appended to the panel.
    /// The last entry is left out when it belongs to the current user and the list has 11 or more
    /// entries. For example, with 11 entries where the 11th is "me", ten rows are shown and the
    /// user's rank appears only in the user row. Any entry flagged "me" is also copied into user
    /// row 1.
    /// </summary>
    public void ParseMonthResponse(JSONObject leaderboardMonth, string profileID = "")
    {
        Debug.Log("Monthly : " + leaderboardMonth.ToString());
        Debug.Log("Monthly count: " + leaderboardMonth.list.Count);
        int i = 0;
        // Hidden during the rebuild and shown again at the end.
        scrollPanelMonth.SetActive(false);
        // Hides the three fixed slots first, so a list with fewer than three entries leaves the
        // unused slots hidden.
        for (int j = 0; j < 3; j++)
        {
            scrollPanelMonth.transform.GetChild(j + 1).gameObject.SetActive(false);
        }
        foreach (JSONObject item in leaderboardMonth.list)
        {

            if (i < 3)
            {
                scrollPanelMonth.transform.GetChild(i + 1).gameObject.SetActive(true);
                scrollPanelMonth.transform.GetChild(i + 1).GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                scrollPanelMonth.transform.GetChild(i + 1).GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);

            }
            else if (i + 1 == leaderboardMonth.list.Count)
            {
                if (!item.GetField("me").b || leaderboardMonth.list.Count < 11)
                {
                    // Position and scale are reset after SetParent because parenting keeps the
                    // world placement.
                    GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                    prefab.transform.SetParent(scrollPanelMonth.transform);
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = Vector2.zero;
                    prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                    prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                    // The rank shown is the 1-based position in the list, not the "order" field.
                    prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
                }
            }
            else
            {
                GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                prefab.transform.SetParent(scrollPanelMonth.transform);
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector2.zero;
                prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
            }
            i++;

            // Runs for any position, including the top three and a last entry that was left out.
            if (item.GetField("me").b == true)
            {
                ParseCurrentUser(item,1);
            }
        }
        scrollPanelMonth.SetActive(true);
    }

    /// <summary>
    /// Same rules as ParseMonthResponse, applied to scrollPanelWeek, with the user's entry sent to
    /// user row 2.
    /// </summary>
    public void ParseWeekResponse(JSONObject leaderboardWeek, string profileID = "")
    {
        Debug.Log("Weekly : " + leaderboardWeek.ToString());
        Debug.Log("Weekly count: " + leaderboardWeek.list.Count);
        int i = 0; scrollPanelWeek.SetActive(false);
        for (int j = 0; j < 3; j++)
        {
            scrollPanelWeek.transform.GetChild(j + 1).gameObject.SetActive(false);
        }
        foreach (JSONObject item in leaderboardWeek.list)
        {
            if (i < 3)
            {
                scrollPanelWeek.transform.GetChild(i + 1).gameObject.SetActive(true);
                scrollPanelWeek.transform.GetChild(i + 1).GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                scrollPanelWeek.transform.GetChild(i + 1).GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
            }
            else if (i + 1 == leaderboardWeek.list.Count)
            {
                if (!item.GetField("me").b || leaderboardWeek.list.Count < 11)
                {
                    GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                    prefab.transform.SetParent(scrollPanelWeek.transform);
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = Vector2.zero;
                    prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                    prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                    prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
                }
            }
            else
            {
                GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                prefab.transform.SetParent(scrollPanelWeek.transform);
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector2.zero;
                prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
            }
            i++;

            if (item.GetField("me").b == true)
            {
                ParseCurrentUser(item,2);
            }
        }
        scrollPanelWeek.SetActive(true);
    }

    /// <summary>
    /// Same rules as ParseMonthResponse, applied to scrollPanelDay, with the user's entry sent to
    /// user row 3.
    /// </summary>
    public void ParseDayResponse(JSONObject leaderboardDay, string profileID = "")
    {
        Debug.Log("Daily : " + leaderboardDay.ToString());
        Debug.Log("Daily count: " + leaderboardDay.list.Count);
        int i = 0; scrollPanelDay.SetActive(false);
        for (int j = 0; j < 3; j++)
        {
            scrollPanelDay.transform.GetChild(j + 1).gameObject.SetActive(false);
        }
        foreach (JSONObject item in leaderboardDay.list)
        {
            if (i < 3)
            {
                scrollPanelDay.transform.GetChild(i + 1).gameObject.SetActive(true);
                scrollPanelDay.transform.GetChild(i + 1).GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                scrollPanelDay.transform.GetChild(i + 1).GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
            }
            else if (i + 1 == leaderboardDay.list.Count)
            {
                if (!item.GetField("me").b || leaderboardDay.list.Count < 11)
                {
                    GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                    prefab.transform.SetParent(scrollPanelDay.transform);
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = Vector2.zero;
                    prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                    prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                    prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
                }
            }
            else
            {
                GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                prefab.transform.SetParent(scrollPanelDay.transform);
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector2.zero;
                prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
            }
            i++;

            if (item.GetField("me").b == true)
            {
                ParseCurrentUser(item,3);
            }
        }
        scrollPanelDay.SetActive(true);
    }

    /// <summary>
    /// Switches the panel to the loaded view and fills the total list from data.total. Unlike the
    /// period parsers, the top three go into children 0 to 2 of scrollPanel, and those slots are
    /// neither hidden nor cleared first, so with fewer than three entries the rest keep their
    /// earlier text. The last entry follows the same 11-entry "me" rule. Setting
    /// leaderboardIsLoaded at the end changes how OpenLeaderBoard and LeaderboardTryAgain behave.
    /// </summary>
    public void ParseLeaderboard(JSONObject leaderboardJson)
    {
        leaderBoardPanel.transform.GetChild(0).gameObject.SetActive(false);
        leaderBoardPanel.transform.GetChild(1).gameObject.SetActive(false);
        leaderBoardPanel.transform.GetChild(2).gameObject.SetActive(true);


        //Parse Leaderboard
        JSONObject list = leaderboardJson.GetField("data").GetField("total");

        int i = 0;
        scrollPanel.SetActive(false);
        foreach (JSONObject item in list.list)
        {

            if (i < 3)
            {
                scrollPanel.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                scrollPanel.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);

            }
            else if (i + 1 == list.list.Count)
            {
                if (item.GetField("me").b == false || list.list.Count < 11)
                {
                    GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                    prefab.transform.SetParent(scrollPanel.transform);
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = Vector2.zero;
                    prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                    prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                    prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
                }
            }
            else
            {
                GameObject prefab = Instantiate(Resources.Load<GameObject>("LeaderboardItem"));
                prefab.transform.SetParent(scrollPanel.transform);
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector2.zero;
                prefab.transform.GetChild(1).GetComponent<Text>().text = item.GetField("title").str;
                prefab.transform.GetChild(2).GetComponent<Text>().text = item.GetField("score").f.ToString("N", nfi);
                prefab.transform.GetChild(3).GetComponent<Text>().text = (i + 1).ToString() + ".";
            }
            i++;

            // The "me" entry fills the total tab's user row through the one-argument overload.
            if (item.GetField("me").b == true)
            {
                ParseCurrentUser(item);
            }
        }
        scrollPanel.SetActive(true);
        leaderboardIsLoaded = true;
    }

    /// <summary>
    /// Sends the stored PlayerScore, combined with the stored TOKEN by CreateFormField, through
    /// SetUserScore. It yields "true" only when that request reports success. When no
    /// ServerOperations object exists, it yields "false" and sends nothing. After a failed request
    /// it yields nothing further.
    /// </summary>
    IEnumerator CR_UserScore()
    {
        GameObject serverOperations = GameObject.Find("ServerOperations");
        if (serverOperations != null)
        {
            CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
            string jsonStr = form.SetUserScore(PlayerPrefs.GetInt("PlayerScore")).ToString();

            var sessionControl = new CoroutineWithData(this, SetUserScore(jsonStr));
            yield return sessionControl.coroutine;

            if (sessionControl.result == (object)"true")
            {
                Debug.Log("SetUserScore başarılı.");
                yield return "true";

            }
        }
        else
        {
            Debug.Log("ServerOperations object is NULL");
            yield return "false";

        }
    }

    /// <summary>
    /// Posts jsonStr as a UTF-8 JSON body to the base address plus setCustomUrl. It yields "true"
    /// only when the response parses and ResponseParser reports success. A transport error or a
    /// failed operation ends without yielding a result.
    /// </summary>
    IEnumerator SetUserScore(string jsonStr)
    {
        Debug.Log("SetUserScore request, length " + jsonStr.Length);
        byte[] postData = Encoding.UTF8.GetBytes(jsonStr);
        
        WWWForm form = new WWWForm();
        // The WWWForm is used only for its header dictionary. Content-Type is replaced or added so
        // the body is sent as JSON rather than form data.
        Dictionary<string, string> postHeader = form.headers;

        if (postHeader.ContainsKey("Content-Type"))
            postHeader["Content-Type"] = "application/json";
        else
            postHeader.Add("Content-Type", "application/json");
        yield return new WaitForSeconds(0.01f);

        WWW www = new WWW("https://api.score-service.example/v1/" + setCustomUrl, postData, postHeader);

        // Suspends until the request completes; error is non-null on failure.
        yield return www;
        bool success = false;
        string response = string.Empty;
        if (www.error != null)
        {
            Debug.Log(Regex.Unescape(www.error));
        }
        else
        {
            // Escape sequences in the body are unescaped before parsing, so the JSON parser sees
            // the decoded text.
            response = Regex.Unescape(www.text);
            Debug.Log("SetUserScore " + response);
            JSONObject serverJson = new JSONObject(response);

            ResponseParser responseParser = new ResponseParser();
            success = responseParser.parseOperationSuccess(serverJson);
        }

        if (success)
        {
            // The caller reads this value as the step result. The log below runs only if the
            // coroutine is resumed after this yield.
            yield return "true";
            Debug.Log("Skor gönderildi");
        }
        else
        {
            Debug.Log("Skor gönderilemedi!!!");
        }
    }
}
