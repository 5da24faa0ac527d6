/*
 * Reports a finished level to the server as a JSON POST. LevelComplete starts a wrapper coroutine
 * that builds the body from the saved TOKEN and the given packageType. It runs the request through
 * CoroutineWithData and logs when the result is the string true. The request coroutine logs
 * network errors; otherwise it unescapes and parses the reply and yields true only if
 * parseOperationSuccess accepts it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelCompleteService : MonoBehaviour
{
	/// <summary>
	/// Used as the complete request address with no base URL in front, unlike the other services
	/// here.
	/// </summary>
	public string transactionServiceUrl;
	public LevelCompleteService ()
	{

	}
	// TransactionEvent Service
	public void LevelComplete (int packageType)
	{
		StartCoroutine (CR_LevelCompleteEvent (packageType));
	}

	private IEnumerator CR_LevelCompleteEvent (int packageType)
	{
		CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
		string jsonStr = form.LevelCompleteActivity (packageType).ToString ();
		CoroutineWithData sessionControl = new CoroutineWithData (this, LevelCompleteEvent (jsonStr));

		yield return sessionControl.coroutine;
		if ((string)sessionControl.result == "true") {
			Debug.Log ("Satın alma başarılı.");
			yield return "true";
		}

	}

	private IEnumerator LevelCompleteEvent (string jsonStr)
	{
		Debug.Log (jsonStr);
		var postData = Encoding.UTF8.GetBytes (jsonStr);
		var form = new WWWForm ();
		Dictionary <string, string> postHeader = form.headers;
		// WWWForm.headers serves only as a starting header dictionary; Content-Type is overwritten
		// or added so the raw UTF-8 bytes are sent as JSON rather than as form fields.
		if (postHeader.ContainsKey ("Content-Type")) {
			postHeader ["Content-Type"] = "application/json";
		} else {
			postHeader.Add ("Content-Type", "application/json");
		}

		yield return new WaitForSeconds (.05f);
		WWW www = new WWW (transactionServiceUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("Bölüm bitirme başarılı. " + response);
			JSONObject jSONObject = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (jSONObject);
		}
		if (success) {
			yield return "true";
			Debug.Log ("Bölüm bitirme gönderildi");
		} else {
			Debug.Log ("Bölüm bitirme gönderilemedi!!!");
		}
	}
}
