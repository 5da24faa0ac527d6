/*
 * Sends JSON bodies to server endpoints through Unity's WWW, each inside a coroutine whose last
 * yielded string, "true" or "false", is read as a result by CoroutineWithData wrappers, as the
 * calls within this class do. Every request follows the same steps: encode the string as UTF-8,
 * take a header dictionary from a fresh WWWForm, force Content-Type to application/json, wait 0.05
 * seconds, and post to the fixed base address plus a URL field set in the Inspector. The reply is
 * then unescaped and handed to ResponseParser. State is shared through the PlayerPrefs keys TOKEN,
 * ScoreSync and PlayerScore, and through the scene object found by the name UserObject.
 * Enroll2System runs ScoreSync, which runs CR_ScoreSync, so the token must be stored before the
 * sync body is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnrollOperations : MonoBehaviour
{
    /// <summary>
    /// Path segments appended to the fixed base address. checkSessionURL is shared by
    /// SessionControl, SessionControlLive and UserControl.
    /// </summary>
    public string enrollURL;
    public string checkSessionURL;
    public string getCustomURL;

    /// <summary>
    /// Optional overlay hidden when a request ends. Each use checks it for null first, and the
    /// methods differ in which outcomes hide it.
    /// </summary>
    public GameObject WaitPanel;

    /// <summary>
    /// Posts jsonStr to enrollURL. On a successful reply it keeps data.token on the UserObject
    /// component and in PlayerPrefs under TOKEN. While the ScoreSync flag is still 0, it then waits
    /// for ScoreSync to finish before reporting. The reply is parsed only when UserObject exists,
    /// so a missing UserObject yields "false" even if the server answered with success.
    /// </summary>
    public System.Collections.IEnumerator Enroll2System(string jsonStr)
    {
        Debug.Log("Enroll to system");

        byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);

        WWWForm form = new WWWForm();

        // The headers come from WWWForm so that any defaults it supplies are kept. Content-Type is
        // then replaced or added so the server reads the body as JSON rather than form data.
        Dictionary<string, string> postHeader = form.headers;
        if (postHeader.ContainsKey("Content-Type"))
        {
            postHeader["Content-Type"] = "application/json";
        }
        else
        {
            postHeader.Add("Content-Type", "application/json");
        }

        // Yields for 0.05 seconds of game time, so the request is created on a later frame than
        // the call that started the coroutine.
        yield return new WaitForSeconds(0.05f);
        WWW www = new WWW("https://api.gamestudio.example/v1/" + enrollURL, postData, postHeader);
        yield return www;

        bool success = false;
        string response = string.Empty;
        GameObject userObject = GameObject.Find("UserObject");

        if (www.error != null)
        {
            Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));
        }
        else
        {
            // Regex.Unescape turns escape sequences in the body, such as \n, into the characters
            // they denote before the JSON is parsed.
            response = System.Text.RegularExpressions.Regex.Unescape(www.text);

            if (userObject != null)
            {
                JSONObject json = new JSONObject(response);
                ResponseParser parser = new ResponseParser();
                success = parser.parseOperationSuccess(json);
                if (success)
                {
                    // Reads data.token from the success reply. The same value is kept in memory
                    // and persisted, so ScoreSync can later read it back from PlayerPrefs.
                    string activeToken = json.GetField("data").GetField("token").str;
                    userObject.GetComponent<UserObject>().token = activeToken;
                    PlayerPrefs.SetString("TOKEN", activeToken);

                    // GetInt returns 0 when the key is absent, so the first successful enroll on a
                    // device triggers the sync. CR_ScoreSync sets the flag to 1 once the server
                    // confirms.
                    if(PlayerPrefs.GetInt("ScoreSync") == 0)
                    {
                        CoroutineWithData syncControl = new CoroutineWithData(this, ScoreSync());
                        yield return syncControl.coroutine;
                    }
                }
                else
                {
                    ErrorItem error = parser.parseErrorItem(json);
                    if (error != null)
                    {
                    }
                    else
                    {
                        Debug.Log("Operation Failed. " + typeof(ResponseParser) + ":parseErrorItem");
                    }
                }
            }
        }

        // The panel is hidden on every path, success or failure, before the result string is
        // yielded.
        if (WaitPanel != null)
        {
            WaitPanel.SetActive(false);
        }

        if (success)
        {
            yield return "true";
        }
        else
        {
            yield return "false";
        }
    }

    /// <summary>
    /// Builds a request body from the stored TOKEN with CreateFormField.GetSelf, then runs
    /// CR_ScoreSync and waits for it. It proceeds only when an object named ServerOperations is in
    /// the scene. If the inner result is not "true", the coroutine ends without yielding any result
    /// string.
    /// </summary>
    public System.Collections.IEnumerator ScoreSync()
    {
        GameObject serverOperations = GameObject.Find("ServerOperations");

        if (serverOperations != null)
        {
            CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
            string jsonStr = form.GetSelf(string.Empty).ToString();

            CoroutineWithData sessionControl = new CoroutineWithData(this, CR_ScoreSync(jsonStr));
            yield return sessionControl.coroutine;

            if (sessionControl.result.ToString() == "true")
            {
                Debug.Log("GetSync Score başarılı.");
                yield return "true";
            }
        }
        else
        {
            Debug.Log("GetSync Score object is NULL");
            yield return "false";
        }
    }

    /// <summary>
    /// Posts to getCustomURL. On success it marks ScoreSync as done in PlayerPrefs and compares the
    /// server's data.score with the locally stored PlayerScore.
    /// </summary>
    public System.Collections.IEnumerator CR_ScoreSync(string jsonStr)
    {
        Debug.Log(jsonStr);

        byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);

        WWWForm form = new WWWForm();

        Dictionary<string, string> postHeader = form.headers;
        if (postHeader.ContainsKey("Content-Type"))
        {
            postHeader["Content-Type"] = "application/json";
        }
        else
        {
            postHeader.Add("Content-Type", "application/json");
        }

        yield return new WaitForSeconds(0.05f);
        WWW www = new WWW("https://api.gamestudio.example/v1/" + getCustomURL, postData, postHeader);
        yield return www;

        bool success = false;
        string response = string.Empty;

        if (www.error != null)
        {
            Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));
        }
        else
        {
            response = System.Text.RegularExpressions.Regex.Unescape(www.text);

            Debug.Log("SetUserScore " + response);

            JSONObject json = new JSONObject(response);
            ResponseParser parser = new ResponseParser();
            success = parser.parseOperationSuccess(json);
            if (success)
            {
                PlayerPrefs.SetInt("ScoreSync", 1);
                float currentScore = json.GetField("data").GetField("score").f;

                // The float score is truncated when stored, and only a higher value replaces the
                // local one. A server score of 123.7 against a local 100 stores 123, while a
                // server score of 80 leaves 100 in place.
                if (currentScore > PlayerPrefs.GetInt("PlayerScore"))
                {
                    PlayerPrefs.SetInt("PlayerScore", (int)currentScore);
                }
                Debug.Log("Kayıtlı Score: " + currentScore);
            }
        }

        if (success)
        {
            yield return "true";
            // This log runs only if the caller advances the enumerator again after reading the
            // result.
            Debug.Log("Skor gönderildi");
        }
        else
        {
            yield return "false";
            Debug.Log("Skor gönderilemedi!!!");
        }
    }

    /// <summary>
    /// Posts the session body to checkSessionURL and reports only whether the server called it a
    /// success; it changes no token or user state. The reply is unescaped and parsed before the
    /// error check, and the panel is hidden only when the check succeeds.
    /// </summary>
    public System.Collections.IEnumerator SessionControl(string jsonStr)
    {
        Debug.Log(jsonStr);

        byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);

        WWWForm form = new WWWForm();

        Dictionary<string, string> postHeader = form.headers;
        if (postHeader.ContainsKey("Content-Type"))
        {
            postHeader["Content-Type"] = "application/json";
        }
        else
        {
            postHeader.Add("Content-Type", "application/json");
        }

        yield return new WaitForSeconds(0.05f);
        WWW www = new WWW("https://api.gamestudio.example/v1/" + checkSessionURL, postData, postHeader);
        yield return www;

        bool success = false;
        string response = System.Text.RegularExpressions.Regex.Unescape(www.text);

        ResponseParser parser = new ResponseParser();
        JSONObject json = new JSONObject(response);
        if (www.error != null)
        {
            Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));
        }
        else
        {
            Debug.Log("https://api.gamestudio.example/v1/" + checkSessionURL + " - " + response);
            Debug.Log(jsonStr);

            success = parser.parseOperationSuccess(json);
        }

        if (success)
        {
            Debug.Log("TOKEN VALID");
            if (WaitPanel != null)
            {
                WaitPanel.SetActive(false);
            }
            yield return "true";
        }
        else
        {
            yield return "false";
        }
    }

    /// <summary>
    /// Checks the session and, if the server accepts the request, asks parseSessionLiveController
    /// whether the token is still valid. A valid token is copied from PlayerPrefs onto UserObject,
    /// and the SessionController is set to generateToken true and isProcessing false. Otherwise
    /// SessionController.CR_RefreshToken runs, and a "false" result from it turns success off.
    /// </summary>
    public System.Collections.IEnumerator SessionControlLive(string jsonStr)
    {
        Debug.Log(jsonStr);

        byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        
        WWWForm form = new WWWForm();

        Dictionary<string, string> postHeader = form.headers;
        if (postHeader.ContainsKey("Content-Type"))
        {
            postHeader["Content-Type"] = "application/json";
        }
        else
        {
            postHeader.Add("Content-Type", "application/json");
        }

        yield return new WaitForSeconds(0.05f);
        WWW www = new WWW("https://api.gamestudio.example/v1/" + checkSessionURL, postData, postHeader);
        yield return www;

        bool success = false;
        string response = string.Empty;
        
        if (www.error != null)
        {
            Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));
        }
        else
        {
            response = System.Text.RegularExpressions.Regex.Unescape(www.text);
            Debug.Log(response);
            GameObject userObject = GameObject.Find("UserObject");
            if (userObject != null)
            {
                Debug.Log("Set User Values" + PlayerPrefs.GetInt("LOGIN_STATUS"));

                JSONObject json = new JSONObject(response);
                ResponseParser parser = new ResponseParser();
                success = parser.parseOperationSuccess(json);
                if (success)
                {
                    bool tokenIsValid = parser.parseSessionLiveController(json);

                    if (tokenIsValid)
                    {
                        Debug.Log("TOKEN VALID LIVE");

                        // Takes the token from PlayerPrefs rather than from the reply, so this
                        // path assumes TOKEN was saved earlier, for example by Enroll2System.
                        userObject.GetComponent<UserObject>().token = PlayerPrefs.GetString("TOKEN");
                        userObject.GetComponent<SessionController>().generateToken = true;
                        userObject.GetComponent<SessionController>().isProcessing = false;
                    }
                    else
                    {
                        Debug.Log("TOKEN REFRESHING LIVE");

                        CoroutineWithData tokenOperation = new CoroutineWithData(this, userObject.GetComponent<SessionController>().CR_RefreshToken());
                        yield return tokenOperation.coroutine;

                        if ((tokenOperation.result as string) == "false")
                        {
                            success = false;
                        }
                    }

                }
                else
                {
                    ErrorItem error = parser.parseErrorItem(json);
                    if (error != null)
                    {
                    }
                    else
                    {
                        Debug.Log("Operation Failed. " + typeof(ResponseParser) + ":parseErrorItem");
                    }
                }
            }
            else
            {
                Debug.Log("UserObject is NULL");
            }
        }

        // Only success yields a result string. On any failure the coroutine ends with nothing
        // yielded, where the sibling methods yield "false".
        if (success)
        {
            yield return "true";
        }
    }

    /// <summary>
    /// Posts to checkSessionURL and yields "true" when the server reports success, "false"
    /// otherwise. The reply is examined only when UserObject exists. Without it, the panel is
    /// hidden and the result is "false".
    /// </summary>
    public System.Collections.IEnumerator UserControl(string jsonStr, string id)
    {
        Debug.Log(jsonStr);

        byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonStr);

        WWWForm form = new WWWForm();

        Dictionary<string, string> postHeader = form.headers;
        if (postHeader.ContainsKey("Content-Type"))
        {
            postHeader["Content-Type"] = "application/json";
        }
        else
        {
            postHeader.Add("Content-Type", "application/json");
        }

        yield return new WaitForSeconds(0.05f);
        WWW www = new WWW("https://api.gamestudio.example/v1/" + checkSessionURL, postData, postHeader);
        yield return www;

        bool success = false;
        string response = string.Empty;
        GameObject userObject = GameObject.Find("UserObject");

        if (userObject != null)
        {
            if (www.error != null)
            {
                Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));
            }
            else
            {
                response = System.Text.RegularExpressions.Regex.Unescape(www.text);
                Debug.Log(response);

                JSONObject json = new JSONObject(response);
                ResponseParser parser = new ResponseParser();
                success = parser.parseOperationSuccess(json);
                if (success)
                {
                }
                else
                {
                    ErrorItem error = parser.parseErrorItem(json);
                    if (error != null)
                    {
                    }
                    else
                    {
                        Debug.Log("Operation Failed. " + typeof(ResponseParser) + ":parseErrorItem");
                    }
                    // A reply from the server that reports failure hides the panel. A transport
                    // error leaves the panel as it was.
                    if (WaitPanel)
                    {
                        WaitPanel.SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (WaitPanel)
            {
                WaitPanel.SetActive(false);
            }
            // This branch is reached only when UserObject was not found; the SessionController
            // that LogOut belongs to lives on UserObject, so it is called only when one exists.
            if (userObject != null)
            {
                userObject.GetComponent<SessionController>().LogOut();
            }
        }

        if (success)
        {
            Debug.Log("USER REFRESHED");
            yield return "true";
        }
        else
        {
            Debug.Log("USER FAILED");
            yield return "false";
        }
    }
}
