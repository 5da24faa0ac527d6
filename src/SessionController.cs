/*
 * Manages the player's server session. On startup it either preloads words on the Splash scene or
 * makes sure a player ID exists and checks the stored token. Each server step runs through
 * EnrollOperations on the ServerOperations object and is wrapped in CoroutineWithData, so the
 * caller can read the "true" or "false" the step yielded last. A rejected or missing token falls
 * back to re-enrolling with the key and secret from SessionConstants. On the Splash scene, success
 * or failure is passed to DataController.StartGetAllUsers, while the public flags report progress.
 */
using UnityEngine;
using System.Collections;
using System;

public class SessionController : MonoBehaviour
{

    private const int CONNECTION_TIMEOUT = 5;

    public bool isActive;
    /// <summary>
    /// Set only by SetToken; selectIntroType ignores every choice until it is true.
    /// </summary>
    public bool generateToken;
    /// <summary>
    /// Set when CheckToken starts and cleared only by SetToken, so it stays true after a failed or
    /// aborted check.
    /// </summary>
    public bool isProcessing = false;
    /// <summary>
    /// 0 before any user call, 1 while UserControl runs and 2 once it has returned, whatever its
    /// result.
    /// </summary>
    public int userProcessing = 0;
    float waitTime;

    /// <summary>
    /// Joins the system language, the whole seconds since epochStart, the game time in microseconds
    /// and a random number below one billion with dashes, the last three in hex; for example
    /// Time.time 2.5 gives 2500000, written 2625A0.
    /// </summary>
    public static string GetUniqueID()
    {
        System.Random random = new System.Random();
        DateTime epochStart = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        double timestamp = (DateTime.UtcNow - epochStart).TotalSeconds;
        // Time.time * 1000000 passes int.MaxValue after about 2147 seconds of play (roughly 36
        // minutes), so it is converted to a long.
        string uniqueID = Application.systemLanguage +
                    "-" + string.Format("{0:X}", Convert.ToInt32(timestamp)) +
                    "-" + string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) +
                    "-" + string.Format("{0:X}", random.Next(1000000000));
        Debug.Log("Generated Unique ID: "+uniqueID);
        return uniqueID;
    }

    /// <summary>
    /// GetInt returns 0 for a missing LastSubmittedRecord, so a first run on the Splash scene takes
    /// the word-loading branch and skips the token check entirely.
    /// </summary>
    void Awake()
    {
        Debug.Log("PlayerUUID Check");

        if (Application.loadedLevelName == "Splash" && PlayerPrefs.GetInt("LastSubmittedRecord") < 1000)
        {
            GameObject service = GameObject.Find("ServiceEvents");
            service.GetComponent<DataController>().GetAllWordsFromXML();
        }
        else
        {
            Debug.Log("GetToken - " + PlayerPrefs.GetString("PlayerUUID"));
            // The device identifier is tried first, and the generated ID is used only if that
            // still leaves the value empty.
            if ((!PlayerPrefs.HasKey("PlayerUUID")) || PlayerPrefs.GetString("PlayerUUID") == string.Empty)
            {
                PlayerPrefs.SetString("PlayerUUID", SystemInfo.deviceUniqueIdentifier);
            }
            if (PlayerPrefs.GetString("PlayerUUID") == string.Empty)
            {
                PlayerPrefs.SetString("PlayerUUID", GetUniqueID());
            }
            
            Debug.Log("Created UUID : " + PlayerPrefs.GetString("PlayerUUID"));
            // UserObject gets the stored token before the check runs, so it holds a value even
            // while CheckToken is still waiting on the server.
            GetComponent<UserObject>().token = PlayerPrefs.GetString("TOKEN");
            StartCoroutine(CheckToken());
        }
        
    }

    void Update()
    {
    }

    /// <summary>
    /// Validates the stored token with SessionControl; if the server rejects it or none is stored,
    /// it re-enrolls through RefreshToken. Success goes to SetToken and failure to TokenFail, and
    /// the final yield is "true" or "false" for a CoroutineWithData wrapper.
    /// </summary>
    public IEnumerator CheckToken()
    {
        isProcessing = true;
        Debug.Log("CheckToken");
        if (!PlayerPrefs.GetString("TOKEN").Equals(string.Empty))
        {
            GameObject serverOperations = GameObject.Find("ServerOperations");
            if (serverOperations != null)
            {
                string jsonStr = new CreateFormField(PlayerPrefs.GetString("TOKEN")).SendToken_FormField().ToString();

                CoroutineWithData tokenOperation = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().SessionControl(jsonStr));
                // Yielding the Coroutine suspends this method until SessionControl finishes, so
                // result then holds that coroutine's last yielded value.
                yield return tokenOperation.coroutine;

                if ((tokenOperation.result as string) == "true")
                {
                    Debug.Log("Set Result");
                    StartCoroutine(SetToken());
                    yield return "true";
                }
                else
                {
                    Debug.Log("Refresh Token");
                    CoroutineWithData tokenRefresh = new CoroutineWithData(this, RefreshToken());
                    yield return tokenRefresh.coroutine;

                    if ((tokenRefresh.result as string) == "true")
                    {
                        StartCoroutine(SetToken());
                        yield return "true";
                    }
                    else
                    {
                        TokenFail();
                        yield return "false";
                    }
                }
            }
            else
            {
                // Nothing is yielded as a result on this path, and isProcessing stays true.
                Debug.Log("ServerOperations object is NULL");
            }
        }
        else
        {
            Debug.Log("RefreshToken");
            CoroutineWithData tokenRefresh = new CoroutineWithData(this, RefreshToken());
            yield return tokenRefresh.coroutine;

            if ((tokenRefresh.result as string) == "true")
            {
                StartCoroutine(SetToken());
                yield return "true";
            }
            else if ((tokenRefresh.result as string) == "false")
            {
                Debug.Log("Check Your Connection...");
                TokenFail();
                yield return "false";
            }
        }
    }

    /// <summary>
    /// Only on the Splash scene, and only if ServiceEvents exists, does it call StartGetAllUsers
    /// with false; elsewhere it does nothing.
    /// </summary>
    public void TokenFail()
    {
        if (Application.loadedLevelName == "Splash")
        {
            GameObject dataSources = GameObject.Find("ServiceEvents");
            if (dataSources != null)
            {
                dataSources.GetComponent<DataController>().StartGetAllUsers(false);
            }
        }
    }

    /// <summary>
    /// On the Splash scene it reports success to DataController, then reads TOKEN from PlayerPrefs
    /// into UserObject again and sets the flags that mark processing as finished.
    /// </summary>
    public IEnumerator SetToken()
    {
        if (Application.loadedLevelName == "Splash")
        {
            GameObject dataSources = GameObject.Find("ServiceEvents");
            if (dataSources != null)
            {
                dataSources.GetComponent<DataController>().StartGetAllUsers(true);
            }
        }

        GetComponent<UserObject>().token = PlayerPrefs.GetString("TOKEN");

        generateToken = true;
        isProcessing = false;
        yield return new WaitForSeconds(0.01f);
    }

    /// <summary>
    /// Reads the commands array under options in a server status. For each API_ALERT command it
    /// re-enrolls and then runs UserControl, yielding "true" or "false" for that command. The loop
    /// goes on after each yield, so a wrapper's result ends as the value for the last command, and
    /// an empty array yields nothing.
    /// </summary>
    public IEnumerator CR_CheckToken(JSONObject status)
    {
        if (status.GetField("options").HasField("commands"))
        {
            JSONObject messageList = status.GetField("options").GetField("commands");
            foreach (JSONObject message in messageList.list)
            {
                if (message.str == "API_ALERT")
                {
                    GameObject serverOperations = GameObject.Find("ServerOperations");
                    if (serverOperations != null)
                    {
                        CoroutineWithData tokenOperation = new CoroutineWithData(this, CR_RefreshToken());
                        yield return tokenOperation.coroutine;

                        if ((tokenOperation.result as string) == "true")
                        {
                            userProcessing = 1;
                            string userJsonStr = new CreateFormField(PlayerPrefs.GetString("TOKEN")).SendToken_FormField().ToString();

                            CoroutineWithData userOperation = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().UserControl(userJsonStr, GetComponent<UserObject>().userID));
                            yield return userOperation.coroutine;

                            if ((userOperation.result as string) == "true")
                            {
                                Debug.Log("OK");
                                yield return "true";
                            }
                            else
                            {
                                Debug.Log("FAILED");
                                
                                yield return "false";
                            }

                            // Reached on the step after the result yield, for both outcomes.
                            userProcessing = 2;
                        }
                        else
                        {
                            yield return "false";
                        }
                    }
                    else
                    {
                        Debug.Log("ServerOperations Object is NULL");
                        yield return "false";
                    }
                }
                else
                {
                    yield return "false";
                }

                // Logged after the result yield, once for each command.
                Debug.Log("Debug Mes: " + message.str);
            }

        }
        else
        {
            yield return "false";
        }
    }

    /// <summary>
    /// Performs the same enrollment as RefreshToken: it builds the enroll form from the
    /// SessionConstants key and secret, and any Enroll2System result other than "true" becomes
    /// "false".
    /// </summary>
    public IEnumerator CR_RefreshToken()
    {
        GameObject serverOperations = GameObject.Find("ServerOperations");
        if (serverOperations != null)
        {
            CreateFormField form = new CreateFormField(string.Empty);
            string key = GetComponent<SessionConstants>().android_key;
            string secret = GetComponent<SessionConstants>().android_secret;
            string jsonStr = form.Enroll_FormField(key, secret).ToString();

            CoroutineWithData enroll = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().Enroll2System(jsonStr));
            yield return enroll.coroutine;

            if ((enroll.result as string) == "true")
            {
                yield return "true";
            }
            else
            {
                yield return "false";
            }
        }
        else
        {
            Debug.Log("ServerOperations object is NULL");
            yield return "false";
        }
    }

    /// <summary>
    /// Builds the enroll form from the SessionConstants key and secret and maps Enroll2System's
    /// result to "true" or "false"; a missing ServerOperations also gives "false".
    /// </summary>
    public IEnumerator RefreshToken()
    {
        GameObject serverOperations = GameObject.Find("ServerOperations");
        if (serverOperations != null)
        {
            CreateFormField form = new CreateFormField(string.Empty);
            string key = GetComponent<SessionConstants>().android_key;
            string secret = GetComponent<SessionConstants>().android_secret;
            string jsonStr = form.Enroll_FormField(key, secret).ToString();

            CoroutineWithData enroll2System = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().Enroll2System(jsonStr));
            yield return enroll2System.coroutine;

            if ((enroll2System.result as string) == "true")
            {
                yield return "true";
            }
            else
            {
                yield return "false";
            }

        }
        else
        {
            Debug.Log("ServerOperations object is NULL");
            yield return "false";
        }
    }

    /// <summary>
    /// Checks the user with UserControl, using the stored token and UserObject.userID; if
    /// ServerOperations is missing it ends without a result, so a wrapper's result stays null.
    /// </summary>
    public IEnumerator Login()
    {
        GameObject serverOperations = GameObject.Find("ServerOperations");
        if (serverOperations != null)
        {
            string userJsonStr = new CreateFormField(PlayerPrefs.GetString("TOKEN")).SendToken_FormField().ToString();

            CoroutineWithData userOperation = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().UserControl(userJsonStr, GetComponent<UserObject>().userID));
            yield return userOperation.coroutine;

            if ((userOperation.result as string) == "true")
            {
                Debug.Log("USER SERVER LOGIN OK...");
                yield return "true";
            }
            else
            {
                Debug.Log("USER SERVER LOGIN FAILED...");
                yield return "false";
            }
        }
        else
        {
            Debug.Log("ServerOperations object is NULL");
        }
    }

    public void LogOut()
    {
    }
    
    public void selectIntroType(int type)
    {
        if (generateToken)
        {
            userController(type);
        }
    }
    
    /// <summary>
    /// Types 0 and 1 only log a message, and any other type does nothing.
    /// </summary>
    public void userController(int type)
    {
        if (type == 0)
        {
            Debug.Log("SIGNUP");
        }
        else if (type == 1)
        {
            Debug.Log("LOGIN");
        }
    }

    /// <summary>
    /// Checks the token with SessionControlLive and, if it is accepted, runs UserControl while
    /// userProcessing moves from 1 to 2. No refresh is tried when the token is rejected, and
    /// nothing is yielded as a result.
    /// </summary>
    public IEnumerator checkSessionWhenSet2Online()
    {
        waitTime = Time.time;
        GameObject serverOperations = GameObject.Find("ServerOperations");
        if (serverOperations != null)
        {
            string jsonStr = new CreateFormField(PlayerPrefs.GetString("TOKEN")).SendToken_FormField().ToString();

            CoroutineWithData tokenOperation = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().SessionControlLive(jsonStr));
            yield return tokenOperation.coroutine;

            if ((tokenOperation.result as string) == "true")
            {
                Debug.Log("READY TO TOGGLE");
                userProcessing = 1;
                string userJsonStr = new CreateFormField(PlayerPrefs.GetString("TOKEN")).SendToken_FormField().ToString();

                CoroutineWithData userOperation = new CoroutineWithData(this, serverOperations.GetComponent<EnrollOperations>().UserControl(userJsonStr, GetComponent<UserObject>().userID));
                yield return userOperation.coroutine;

                if ((userOperation.result as string) == "true")
                {
                    Debug.Log("OK");
                }
                else
                {
                    Debug.Log("FAILED");
                }

                userProcessing = 2;
            }
            else
            {
                Debug.Log("TOKEN GENERATE ERROR");
            }
        }
        else
        {
            Debug.Log("ServerOperations object is NULL");
        }
    }
}

/// <summary>
/// Runs a coroutine on owner and keeps the last value it yielded, so a caller can yield coroutine
/// and then read result.
/// </summary>
public class CoroutineWithData
{
    public Coroutine coroutine { get; private set; }
    public object result;
    private IEnumerator target;
    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        // StartCoroutine runs Run at once up to the target's first yield, so result may already be
        // set when the constructor returns.
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        // Stepping target by hand forwards each yielded object to Unity, so a yielded Coroutine or
        // WaitForSeconds still suspends Run and nested waits work.
        while (target.MoveNext())
        {
            // Overwritten on every step, so only the last yield counts; a target that yields
            // nothing leaves it null.
            result = target.Current;
            yield return result;
        }
    }
}
