/*
 * Posts a Facebook-share event to the game server as JSON and checks whether the server reports
 * success. SendFacebookEvent starts a wrapper coroutine that builds the body from the TOKEN saved
 * in PlayerPrefs. It runs the request coroutine through CoroutineWithData and reads back its
 * result. The request coroutine yields the string true only when the parsed reply passes
 * parseOperationSuccess.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FacebookServiceEvent : MonoBehaviour
{
	private const string SERVER_URL = "https://api.gamestudio.example/v1/";

    /// <summary>
    /// Relative path joined directly onto SERVER_URL, which already ends with a slash, so this
    /// value should not start with one.
    /// </summary>
    public string facebookShareUrl;
	public FacebookServiceEvent ()
	{

	}
	// FacebookEvent Service
	public void SendFacebookEvent ()
	{
		StartCoroutine (CR_FacebookShareEvent ());
	}

	private IEnumerator CR_FacebookShareEvent ()
	{
		CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
		string jsonStr = form.SetFacebookShareEvent ().ToString ();
		CoroutineWithData sessionControl = new CoroutineWithData (this, FacebookShareEvent (jsonStr));

		yield return sessionControl.coroutine;
		// Anything other than the string true just ends the coroutine; failures are logged only
		// inside FacebookShareEvent.
		if ((string)sessionControl.result == "true") {
			Debug.Log ("FacebookShareEvent başarılı.");
			yield return "true";
		}

	}

	private IEnumerator FacebookShareEvent (string jsonStr)
	{
		Debug.Log (jsonStr);
		var postData = Encoding.UTF8.GetBytes (jsonStr);
		var form = new WWWForm ();
		Dictionary <string, string> postHeader = form.headers;
		if (postHeader.ContainsKey ("Content-Type")) {
			postHeader ["Content-Type"] = "application/json";
		} else {
			postHeader.Add ("Content-Type", "application/json");
		}

		yield return new WaitForSeconds (.05f);
		WWW www = new WWW (SERVER_URL + facebookShareUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("SetFacebookShareEvent " + response);
			JSONObject jSONObject = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (jSONObject);
		}
		if (success) {
			yield return "true";
			Debug.Log ("SetFacebookShareEvent gönderildi");
		} else {
			Debug.Log ("SetFacebookShareEvent gönderilemedi!!!");
		}
	}
}
