/*
 * Drives the login screen. Login_SendInfo reads the phone and password from fixed child positions
 * under LoginPanel, checks the phone length, shows WaitPanel, and starts Login_GetUserIdOp with a
 * body that CreateFormField builds from the UserObject token. Login_GetUserIdOp posts to loginURL,
 * reads the command list in the reply to fill userItem and the channel fields, and on success
 * starts Login_GetParentDetailsOp for the user's Id. Every request sends UTF-8 JSON with a
 * Content-Type of application/json and unescapes the reply before ResponseParser reads it.
 * Login_SimpleOp posts to the same loginURL but only yields "true" or "false".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginOperations : MonoBehaviour
{
    public bool startFlag;
    public bool isProcessing;

    public int userOrder;

    /// <summary>
    /// loginURL and getParentDetailURL are posted to as given, with no base prefix added.
    /// </summary>
    public string loginURL;
    public string getParentDetailURL;
    public string getChildListURL;

    /// <summary>
    /// Widgets are found by child index. Child 0's children 1 and 2 are the phone and password
    /// rows, each row's child 0 holds the InputField, and the phone row's child 1 is its error
    /// label container. Reordering this hierarchy breaks the lookups.
    /// </summary>
    public Transform LoginPanel;
    public GameObject WaitPanel;

    #region User Item Properites
    /// <summary>
    /// Created on demand when null, then filled by Login_GetUserIdOp from the USER_REFRESHED and
    /// CHANNEL_REFRESHED commands.
    /// </summary>
    [Header("User Item")]
    public UserItem userItem;
    #endregion

    #region Channel Item Properites
    /// <summary>
    /// Set from the CHANNEL_REFRESHED command. Its Tag is also copied into userItem.Type.
    /// </summary>
    [Header("Channel Info")]
    public string channelId;
    public string channelTag;
    #endregion

    #region UserList Item Properites
    [Header("UserList")]
    public List<UserItem> userList;
    #endregion

    private void Update()
    {
    }

    #region SentLoginInfo GetToken

    /// <summary>
    /// There is no delay before this post, unlike the ones in EnrollOperations. Commands are
    /// handled in the order received, so a later command of the same kind overwrites the fields an
    /// earlier one set. On failure WaitPanel is hidden here; on success it stays shown until
    /// Login_GetParentDetailsOp ends.
    /// </summary>
    public System.Collections.IEnumerator Login_GetUserIdOp(string jsonStr)
    {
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

        WWW www = new WWW(loginURL, postData, postHeader);
        yield return www;

        //Check if we hit an HTTP error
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

            JSONObject json = new JSONObject(response);
            ResponseParser parser = new ResponseParser();
            success = parser.parseOperationSuccess(json);
            if (success)
            {
                parser.parseOperationID(json);

                if (userItem == null)
                {
                    userItem = new UserItem();
                }
 
                List<CommandListItem.CommandList> commands = parser.parseOptionsCommands(json);

                if (commands != null)
                {
                    if (commands.Count > 0)
                    {                                                                      
                        for (int i = 0; i < commands.Count; i++)
                        {
                            if (commands[i] == CommandListItem.CommandList.USER_REFRESHED)
                            {
                                // The cast assumes parseOptionsItems returns a CommandUserItem for
                                // this command. An object of another type would throw
                                // InvalidCastException here.
                                CommandUserItem userCommand = (CommandUserItem)parser.parseOptionsItems(json, commands[i]);
                                if (userCommand != null)
                                {
                                    userItem.Id = userCommand.Id;
                                    userItem.Caption = userCommand.Caption;
                                    userItem.Cover = userCommand.Cover;

                                }
                                else
                                {
                                    Debug.Log("CommandItem_Parser Error");
                                }
                            }
                            else if (commands[i] == CommandListItem.CommandList.CHANNEL_REFRESHED)
                            {
                                CommandChannelItem channelCommand = (CommandChannelItem)parser.parseOptionsItems(json, commands[i]);
                                if (channelCommand != null)
                                {
                                    channelId = channelCommand.Id;
                                    channelTag = channelCommand.Tag;
                                    // userItem cannot be null at this point, because it was
                                    // created above when missing.
                                    userItem.Type = channelCommand.Tag;
                                }
                                else
                                {
                                    Debug.Log("CommandItem_Parser Error");
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Command_Parser Error");
                }


            }
            else
            {
                Debug.Log("Login_GetUserIdOp - Server Response - Success:False");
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

        if (success)
        {
            GameObject userObject = GameObject.Find("UserObject");
            if (userObject != null)
            {

                // The follow-up body uses the token stored on UserObject and userItem.Id. If no
                // USER_REFRESHED command arrived, Id keeps whatever value it had before.
                CreateFormField formField = new CreateFormField(userObject.GetComponent<UserObject>().token);
                string parentJsonStr = formField.GetParent_FormField(userItem.Id).ToString();

                // Started as a separate coroutine rather than awaited, so this method returns
                // before the parent details arrive.
                StartCoroutine(Login_GetParentDetailsOp(parentJsonStr));
            }
            else
            {
                Debug.Log("UserObject is NULL");
            }

        }
        else
        {
            if (WaitPanel)
            {
                WaitPanel.SetActive(false);
            }
            Debug.Log("Error: Login_GetUserIdOp");            
        }      
    }

    /// <summary>
    /// Posts the parent request and evaluates only the success flag. The reply is logged but none
    /// of its data is stored. WaitPanel is hidden whether or not the request worked, which ends the
    /// wait begun in Login_SendInfo.
    /// </summary>
    public System.Collections.IEnumerator Login_GetParentDetailsOp(string jsonStr)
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

        WWW www = new WWW(getParentDetailURL, postData, postHeader);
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
            Debug.Log("Login_GetParentDetailsOp--->" + response);
            
            JSONObject json = new JSONObject(response);
            ResponseParser parser = new ResponseParser();
            success = parser.parseOperationSuccess(json);
        }

        if (WaitPanel)
        {
            WaitPanel.SetActive(false);
        }
    }

    #endregion



    #region Client Functions
    /// <summary>
    /// The only validation is that the phone text has at least 11 characters. A 10-character entry
    /// shows the error label and stops, while 11 or more hides the label and continues.
    /// </summary>
    public void Login_SendInfo()
    {
        string phone = LoginPanel.GetChild(0).GetChild(1).GetChild(0).GetComponent<InputField>().text;
        string pass = LoginPanel.GetChild(0).GetChild(2).GetChild(0).GetComponent<InputField>().text;

        Debug.Log("Login_SendInfo");
        bool isValid = true;
        if (phone.Length < 11)
        {
            isValid = false;
            LoginPanel.GetChild(0).GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text = "Lütfen doğru formatta telefon yazınız.";
            LoginPanel.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            LoginPanel.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(false);
        }

        if (isValid)
        {
            if (WaitPanel)
            {
                WaitPanel.gameObject.SetActive(true);
            }       

            if (userItem == null)
            {
                userItem = new UserItem();
            }
            // An empty or non-numeric password is kept as 0 here; the typed text is what is sent.
            int password;
            int.TryParse(pass, out password);
            userItem.Password = password;

            GameObject userObject = GameObject.Find("UserObject");
            if (userObject != null)
            {
                CreateFormField form = new CreateFormField(userObject.GetComponent<UserObject>().token);
                string jsonStr = form.Login_FormField(phone, pass).ToString();


                StartCoroutine(Login_GetUserIdOp(jsonStr));
            }
            else
            {
                Debug.Log("UserObject is NULL");
            }
        }
    }
    #endregion
    /// <summary>
    /// Makes the same post to loginURL as Login_GetUserIdOp, but reads no commands and leaves
    /// userItem, WaitPanel and follow-up requests untouched. The yielded "true" or "false" is its
    /// only output.
    /// </summary>
    public System.Collections.IEnumerator Login_SimpleOp(string jsonStr)
    {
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

        WWW www = new WWW(loginURL, postData, postHeader);
        yield return www;

        //Check if we hit an HTTP error
        bool success = false;
        string response = string.Empty;

        if (www.error != null)
        {
            Debug.Log(System.Text.RegularExpressions.Regex.Unescape(www.error));

            yield return "false";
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
                parser.parseOperationID(json);

                yield return "true";
            }
            else
            {
                Debug.Log("Login_GetUserIdOp - Server Response - Success:False");
                ErrorItem error = parser.parseErrorItem(json);
                if (error != null)
                {
                }
                else
                {
                    Debug.Log("Operation Failed. " + typeof(ResponseParser) + ":parseErrorItem");
                }

                yield return "false";
            }
        }
    }
}
