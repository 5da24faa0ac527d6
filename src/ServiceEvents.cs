/*
 * Handles the contact-message form, the player title change and leaderboard downloads, each as a
 * JSON POST to SERVER_URL plus a per-endpoint path. The public CR_ coroutines first check that a
 * GameObject named ServerOperations exists and build the body with CreateFormField from the saved
 * TOKEN. They then run a private request coroutine through CoroutineWithData and read its result
 * as the string true or false. Message sending switches children of sendMessagePanel by index and
 * uses systemError to keep a specific server error visible. Leaderboard replies are handed to a
 * ScoreServiceEvents component that must sit on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ServiceEvents : MonoBehaviour
{
	private const string SERVER_URL = "https://api.gamestudio.example/v1/";

	/// <summary>
	/// The path fields below are joined straight onto SERVER_URL, which ends with a slash, so each
	/// must hold only the relative part.
	/// </summary>
	public string getLeaderboardLeadersUrl;
	public string setTitleUrl;
	public string getSelfUrl;
	public string getLeaderboardUrlTypes;
	public string getLeaderboardUrl;
	public string sendMessageUrl;
	/// <summary>
	/// inputField supplies the new title and is also sent with the get-self request; userEmail and
	/// content make up the contact message.
	/// </summary>
	public InputField inputField;
	public InputField userEmail;
	public InputField content;
	/// <summary>
	/// Children are addressed by index: 1 shown on failure, 2 shown after RefreshPanel resets, 3 on
	/// success, 4 while sending, 5 for a server error code, 6 for the invalid-email code. Child 0
	/// is never touched, so reordering the children changes which view appears.
	/// </summary>
	public GameObject sendMessagePanel;
	/// <summary>
	/// Set true when the server rejects a message and its error code has been shown on child 5 or
	/// 6; CR_SendUserMessage then skips the generic failure view so that panel stays visible.
	/// </summary>
	public bool systemError;

	void Start ()
	{
		systemError = false;
	}

	public void SendUserMessageEvent ()
	{
		StartCoroutine (CR_SendUserMessage ());
	}

	/// <summary>
	/// Called by name through Invoke 2.5 s after a success, so renaming it breaks the reset. Clears
	/// the message text and shows child 2; children 5 and 6 are left as they are.
	/// </summary>
	void RefreshPanel ()
	{
		content.text = string.Empty;
		sendMessagePanel.transform.GetChild (1).gameObject.SetActive (false);
		sendMessagePanel.transform.GetChild (2).gameObject.SetActive (true);
		sendMessagePanel.transform.GetChild (3).gameObject.SetActive (false);
		sendMessagePanel.transform.GetChild (4).gameObject.SetActive (false);
	}

	/// <summary>
	/// true shows the success child and schedules RefreshPanel; false shows child 1. Neither branch
	/// touches children 5 or 6.
	/// </summary>
	public void SetSendMessagePanelState (bool sendMessage)
	{
		if (sendMessage) {
			sendMessagePanel.transform.GetChild (1).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (2).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (3).gameObject.SetActive (true);
			sendMessagePanel.transform.GetChild (4).gameObject.SetActive (false);
			Invoke ("RefreshPanel", 2.5f);
		} else {
			sendMessagePanel.transform.GetChild (1).gameObject.SetActive (true);
			sendMessagePanel.transform.GetChild (2).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (3).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (4).gameObject.SetActive (false);
		}
	}

	public void SendMessageContentErrors (string errorType)
	{
		// Only this exact error code selects child 6; any other code, including an empty one,
		// shows the generic error child 5.
		if (errorType == "Calvidor.Dto.ExceptionIsNotEmail") {
			sendMessagePanel.transform.GetChild (1).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (2).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (3).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (4).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (5).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (6).gameObject.SetActive (true);
		} else {
			sendMessagePanel.transform.GetChild (1).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (2).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (3).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (4).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (5).gameObject.SetActive (true);
			sendMessagePanel.transform.GetChild (6).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows child 4 while the request runs, then switches to success, or to failure unless a
	/// specific error view is already shown.
	/// </summary>
	public IEnumerator CR_SendUserMessage ()
	{
		GameObject serverOperations = GameObject.Find ("ServerOperations");
		// Without a GameObject named ServerOperations nothing is sent and the failure view is
		// shown at once.
		if (serverOperations != null) {
			sendMessagePanel.transform.GetChild (1).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (2).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (3).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (4).gameObject.SetActive (true);
			sendMessagePanel.transform.GetChild (5).gameObject.SetActive (false);
			sendMessagePanel.transform.GetChild (6).gameObject.SetActive (false);
			CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
			// Appends context to the message: with content Hi, LastSubmittedLevel 12 and version
			// 1.3 the text becomes Hi > Son tamamlanan bölüm : 12 > Versiyon : 1.3. GetInt gives 0
			// when the key was never saved.
			string lastSubmitted = " > Son tamamlanan bölüm : " + PlayerPrefs.GetInt ("LastSubmittedLevel") + " > Versiyon : " + Application.version;
			// Only the presence of the Reset key matters, not its value.
			if (PlayerPrefs.HasKey ("Reset")) {
				lastSubmitted += " > Oyunu en az bir kere bitirmiş kullanıcı.";
			}
			string jsonStr = form.SetUserMessage (userEmail.text, content.text + lastSubmitted).ToString ();
			CoroutineWithData sessionControl = new CoroutineWithData (this, SendUserMessage (jsonStr));
			yield return sessionControl.coroutine;
			if ((string)sessionControl.result == "true") {
				Debug.Log ("Bize ulaşın başarılı.");
				SetSendMessagePanelState (true);
			} else {
				// systemError was set by SendUserMessage during this same request, so it reflects
				// only the latest reply.
				if (!systemError) {
					SetSendMessagePanelState (false);
				}
			}
		} else {
			SetSendMessagePanelState (false);
			yield return "false";
		}

	}

	/// <summary>
	/// Clears systemError first so a rejection from an earlier send cannot hide the failure view of
	/// this one. Yields true or false explicitly, unlike the Facebook and level-complete request
	/// coroutines, which yield nothing on failure.
	/// </summary>
	IEnumerator SendUserMessage (string jsonStr)
	{
		systemError = false;
		Debug.Log (jsonStr);
		var postData = Encoding.UTF8.GetBytes (jsonStr);
		var form = new WWWForm ();
		Dictionary <string, string> postHeader = form.headers;
		// The form's header dictionary is only a base; Content-Type is forced to application/json
		// because the body is raw UTF-8 JSON, not form fields. The same pattern repeats in every
		// request below.
		if (postHeader.ContainsKey ("Content-Type")) {
			postHeader ["Content-Type"] = "application/json";
		} else {
			postHeader.Add ("Content-Type", "application/json");
		}

		// A 0.05 s pause precedes every request in this class except the leaderboard-leaders one.
		yield return new WaitForSeconds (.05f);
		WWW www = new WWW (SERVER_URL + sendMessageUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		// A transport error skips parsing, so success and systemError both stay false, which leads
		// to the generic failure view.
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("Send Message" + response);
			JSONObject serverJson = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (serverJson);
			if (!success) {
				systemError = true;
				// If reading error.code throws, systemError is reset so the caller falls back to
				// the generic failure view instead of leaving no result state shown.
				try {
					SendMessageContentErrors (serverJson.GetField ("error").GetField ("code").str);
				} catch (System.Exception) {
					systemError = false;	
				}
			}
		}
		if (success) {
			yield return "true";
		} else {
			yield return "false";
		}
	}

	void ChangeTitleDelay ()
	{
		StartCoroutine (CR_RefreshTitle ());
	}

	/// <summary>
	/// Waits 0.2 s via Invoke by method name before starting CR_RefreshTitle; the name string must
	/// match ChangeTitleDelay.
	/// </summary>
	public void ChangeTitle ()
	{
		Invoke ("ChangeTitleDelay", 0.2f);
	}

	private IEnumerator ChangeUserTitle (string jsonStr)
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
		WWW www = new WWW (SERVER_URL+setTitleUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log (response);
			JSONObject serverJson = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (serverJson);
		}
		if (success) {
			yield return "true";
		} else {
			yield return "false";
		}
	}

	/// <summary>
	/// Sends the text of inputField as the new title and, only on success, starts GetUserInfo to
	/// fetch the profile again; GetUserInfo's result is not awaited.
	/// </summary>
	public IEnumerator CR_RefreshTitle ()
	{
		GameObject serverOperations = GameObject.Find ("ServerOperations");
		if (serverOperations != null) {
			CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
			string jsonStr = form.SetTitle (inputField.text).ToString ();
			CoroutineWithData sessionControl = new CoroutineWithData (this, ChangeUserTitle (jsonStr));
			yield return sessionControl.coroutine;
			if ((string)sessionControl.result == "true") {
				Debug.Log ("Kullanıcı Adı Değiştirildi.");
				StartCoroutine (GetUserInfo ());
			}
		} else {
			Debug.Log ("ServerOperations object is NULL");
			yield return "false";
		}

	}

	/// <summary>
	/// Does its own POST inline instead of going through a helper coroutine. On success it reads
	/// data.title from the reply and logs it; nothing is stored.
	/// </summary>
	public IEnumerator GetUserInfo ()
	{
		GameObject serverOperations = GameObject.Find ("ServerOperations");
		if (serverOperations != null) {
			CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
			string jsonStr = form.GetSelf (inputField.text).ToString ();
			Debug.Log ("GetUserInfo");
			Debug.Log (jsonStr);
			var postData = Encoding.UTF8.GetBytes (jsonStr);
			var wwwForm = new WWWForm ();
			Dictionary <string, string> postHeader = wwwForm.headers;
			if (postHeader.ContainsKey ("Content-Type")) {
				postHeader ["Content-Type"] = "application/json";
			} else {
				postHeader.Add ("Content-Type", "application/json");
			}

			yield return new WaitForSeconds (.05f);
			WWW www = new WWW (SERVER_URL+getSelfUrl, postData, postHeader);
			yield return www;
			bool success = false;
			string response = string.Empty;
			if (www.error != null) {
				Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
			} else {
				response = System.Text.RegularExpressions.Regex.Unescape (www.text);
				Debug.Log (response);
				JSONObject serverJson = new JSONObject (response, -2, false, false);
				ResponseParser responseParser = new ResponseParser ();
				success = responseParser.parseOperationSuccess (serverJson);
				if (success) {
					var user = serverJson.GetField ("data").GetField ("title").str;
					Debug.Log ("Kullanıcı Adı: " + user);
				} else {
					Debug.Log ("Kullanıcı Adı Alınamadı");
				}
			}
			if (success) {
				yield return "true";
			} else {
				yield return "false";
			}
		} else {
			Debug.Log ("ServerOperations object is NULL");
			yield return "false";
		}

	}

	// Leaderboard Leaders Service
	public IEnumerator CR_GetLeaderboardLeaders ()
	{
		// Also runs as the first step of CR_GetLeaderboard. On failure it reports to
		// ScoreServiceEvents.LeaderboardError and yields nothing.
		CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
		string jsonStr = form.GetLeaderboardLeaders ().ToString ();
		CoroutineWithData sessionControl = new CoroutineWithData (this, GetLeaderboardLeaders (jsonStr));
		yield return sessionControl.coroutine;
		if ((string)sessionControl.result == "true") {
			Debug.Log ("Leaderboard Leaders başarılı.");
			yield return "true";
		} else {
			GetComponent <ScoreServiceEvents> ().LeaderboardError ();
		}
	}

	private IEnumerator GetLeaderboardLeaders (string jsonStr)
	{
		Debug.Log ("Leaderboard Leaders: " + jsonStr);
		var postData = Encoding.UTF8.GetBytes (jsonStr);
		var form = new WWWForm ();
		Dictionary <string, string> postHeader = form.headers;
		if (postHeader.ContainsKey ("Content-Type")) {
			postHeader ["Content-Type"] = "application/json";
		} else {
			postHeader.Add ("Content-Type", "application/json");
		}

		WWW www = new WWW (SERVER_URL+getLeaderboardLeadersUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("Service Url : " + SERVER_URL+getLeaderboardUrl);
			Debug.Log ("Leader Board Leaders : " + response);
			JSONObject serverJson = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (serverJson);
			if (success) {
				// Leaders are parsed only when the reply succeeds, before the true result reaches
				// the caller.
				GetComponent <ScoreServiceEvents> ().ParseLeaderboardLeaders (serverJson);
			}
		}
		if (success) {
			yield return "true";
		} else {
			yield return "false";
		}
	}

	/// <summary>
	/// Two requests run in strict order: leaders first, then the full leaderboard only if leaders
	/// returned true; any failure ends in LeaderboardError.
	/// </summary>
	public IEnumerator CR_GetLeaderboard ()
	{
		GameObject serverOperations = GameObject.Find ("ServerOperations");
		if (serverOperations != null) {
			CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
			// The body for the second request is built before the leaders call and reused after
			// it.
			string jsonStr = form.GetLeaderboard ().ToString ();
			string response = "false";

			// Leaderboard Leaders
			CoroutineWithData leadersCheck = new CoroutineWithData (this, CR_GetLeaderboardLeaders ());
			yield return leadersCheck.coroutine;
			response = leadersCheck.result.ToString ();

			// Leaderboards
			if (response == "true") {
				CoroutineWithData sessionControl = new CoroutineWithData (this, GetLeaderboard (jsonStr));
				yield return sessionControl.coroutine;
				response = sessionControl.result.ToString ();
			}

			if (response == "true") {
				Debug.Log ("Leaderboard başarılı.");
				yield return "true";
			} else {
				GetComponent <ScoreServiceEvents> ().LeaderboardError ();
			}
		} else {
			Debug.Log ("ServerOperations object is NULL");
			yield return "false";
		}
	}

	private IEnumerator GetLeaderboard (string jsonStr)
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
		WWW www = new WWW (SERVER_URL+getLeaderboardUrl, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("Service Url : " + SERVER_URL+getLeaderboardUrl);
			Debug.Log ("Leader Board" + response);
			JSONObject serverJson = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (serverJson);
			if (success) {
				// Parse order: the whole reply first, then the monthly, weekly and daily lists
				// with an empty profile id, and SetLeaders last.
				GetComponent <ScoreServiceEvents> ().ParseLeaderboard (serverJson);
				GetComponent <ScoreServiceEvents> ().ParseMonthResponse (serverJson.GetField ("data").GetField ("monthly"), string.Empty);
				GetComponent <ScoreServiceEvents> ().ParseWeekResponse (serverJson.GetField ("data").GetField ("weekly"), string.Empty);
				GetComponent <ScoreServiceEvents> ().ParseDayResponse (serverJson.GetField ("data").GetField ("daily"), string.Empty);
				GetComponent <ScoreServiceEvents> ().SetLeaders ();
				// Clears the SyncAllScores flag only after a successful download and parse.
				PlayerPrefs.SetInt ("SyncAllScores", 0);
			}
		}
		if (success) {
			yield return "true";
		} else {
			yield return "false";
		}
	}

// Timeline Leaderboard Service
	public IEnumerator CR_GetLeaderboardTypes ()
	{
		// Unlike CR_GetLeaderboardLeaders, this wrapper yields false on failure as well as calling
		// LeaderboardError.
		GameObject serverOperations = GameObject.Find ("ServerOperations");
		if (serverOperations != null) {
			CreateFormField form = new CreateFormField (PlayerPrefs.GetString ("TOKEN"));
			string jsonStr = form.GetLeaderboardTypes ().ToString ();
			CoroutineWithData sessionControl = new CoroutineWithData (this, GetLeaderboardTypes (jsonStr));
			yield return sessionControl.coroutine;
			if ((string)sessionControl.result == "true") {
				Debug.Log ("Leaderboard types başarılı.");
				yield return "true";
			} else {
				GetComponent <ScoreServiceEvents> ().LeaderboardError ();
				yield return "false";
			}
		} else {
			Debug.Log ("Leaderboard types object is NULL");
			yield return "false";
		}
	}

	private IEnumerator GetLeaderboardTypes (string jsonStr)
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
		WWW www = new WWW (SERVER_URL+getLeaderboardUrlTypes, postData, postHeader);
		yield return www;
		bool success = false;
		string response = string.Empty;
		if (www.error != null) {
			Debug.Log (System.Text.RegularExpressions.Regex.Unescape (www.error));
		} else {
			response = System.Text.RegularExpressions.Regex.Unescape (www.text);
			Debug.Log ("Service Url : " + SERVER_URL+getLeaderboardUrl);
			Debug.Log ("Leader Board" + response);
			JSONObject serverJson = new JSONObject (response, -2, false, false);
			ResponseParser responseParser = new ResponseParser ();
			success = responseParser.parseOperationSuccess (serverJson);
			if (success) {
				// The player's profile_id from this reply is passed to each period parser, whereas
				// GetLeaderboard passes an empty string; the board keys here carry a _board
				// suffix.
				var profile_id = serverJson.GetField ("data").GetField ("profile_id").str;
				GetComponent <ScoreServiceEvents> ().ParseMonthResponse (serverJson.GetField ("data").GetField ("monthly_board"), profile_id);
				GetComponent <ScoreServiceEvents> ().ParseWeekResponse (serverJson.GetField ("data").GetField ("weekly_board"), profile_id);
				GetComponent <ScoreServiceEvents> ().ParseDayResponse (serverJson.GetField ("data").GetField ("daily_board"), profile_id);
			}
		}
		if (success) {
			yield return "true";
		} else {
			yield return "false";
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
