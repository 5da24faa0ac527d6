/*
 * Singleton that holds the loaded word games and sends level statistics to a web service in
 * batches. Each LogScreen call builds one stat entry as JSON and appends it, prefixed by '*', to a
 * string kept in PlayerPrefs. When the buffer holds ten entries, they are deduplicated, the buffer
 * is emptied and one request posts them all. FindNotificationCopy reads the current level and set
 * from PlayerPrefs and returns a single letter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class LevelServiceEvents : Singleton<LevelServiceEvents>
{
	public AllWordGames allWordGames = new AllWordGames();

	public List<string> logScreenList;

	public string sendLevelStatUri; 

	/// <summary>
	/// Returns the first character of the first word in the current set of the current level. It
	/// returns an empty string when the level is at or past the last index, or when any lookup
	/// throws.
	/// </summary>
	public string FindNotificationCopy()
	{
		string result = string.Empty;
		try
		{
			int currentLevel = PlayerPrefs.GetInt("LastSubmittedLevel");
			if(currentLevel < allWordGames.wordGames.Count - 1)
			{
				int currentSet = PlayerPrefs.GetInt("LastSubmittedSet");
				string targetWord = allWordGames.wordGames[currentLevel].wordObjects[currentSet].WordList[0];	
				
				Debug.Log("Target Word : " + allWordGames.wordGames[currentLevel].wordObjects[currentSet].WordList[0]);

				result = targetWord[0].ToString();
				Debug.Log("Target Word Char : " + result);
			}
		}
		catch(Exception ex)
		{
		
		}
		
		return result;
	}

	public void AddLogScreenData(int levelNumber, int screenOrder, string variation, int duration)
	{
		// Rebuilt on every call, so it holds only the batch being sent.
		logScreenList = new List<string>();
		CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
		string campaignLogData = form.SetLevelStat(levelNumber, screenOrder, variation, duration).ToString();
		// Starting from an empty buffer, one call leaves "*" plus the entry, which splits into an
		// empty piece and the entry.
		PlayerPrefs.SetString ("LogScreenData" , PlayerPrefs.GetString("LogScreenData") + "*" + campaignLogData);

        string[] logEvents = PlayerPrefs.GetString("LogScreenData").Split(new char[]{'*'});        
        
        // n stored entries split into n + 1 pieces, so the batch goes out when the tenth entry is
        // added.
        if(logEvents.Length > 10)
		{
			for(int i = 0; i < logEvents.Length; i++)
			{
				// Skips the empty piece before the first '*'.
				if(logEvents[i].Length > 0 && logEvents[i] != string.Empty)
				{
					// Identical entries are sent only once.
					if(!logScreenList.Contains(logEvents[i]))
					{
						logScreenList.Add(logEvents[i]);
					}
					Debug.Log("Log > "+logEvents[i]);
				}
			}
            
            //Send Service
			PlayerPrefs.SetString ("LogScreenData" , string.Empty);
			// The buffer is already empty when this starts, and the coroutine sends only if a
			// TOKEN key exists.
			StartCoroutine(CR_SendLevelMultiple(logScreenList));
		}
	}
	
	public void LogScreen(int levelNumber, int screenOrder, string variation, int duration)
	{
        Debug.Log ("Log Screen Event");
		AddLogScreenData(levelNumber, screenOrder, variation, duration);
	}
	
	private IEnumerator CR_SendLevelMultiple(List<string> levelLogs)
	{
		// Without a stored TOKEN, the coroutine ends with no request and no result.
		if(PlayerPrefs.HasKey("TOKEN"))
		{
			CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
			string jsonStr = form.SetLevelStatMultiple(levelLogs).ToString();
			
			CoroutineWithData sendLevelControl = new CoroutineWithData(this, SendLevelStat(jsonStr));
			yield return sendLevelControl.coroutine;
			
			if((string)sendLevelControl.result == "true")
			{
			    Debug.Log("SendLevelStat Multiple başarılı.");
				yield return "true";
			}
			else
			{
			    Debug.Log("SendLevelStat Multiple başarısız.");
				yield return "false";
			}
		}
	}

	private IEnumerator CR_SendLevelStat(int levelNumber, int screenOrder, string variation, int duration)
	{
		if(PlayerPrefs.HasKey("TOKEN"))
		{
			CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
			string jsonStr = form.SetLevelStat(levelNumber, screenOrder, variation, duration).ToString();
			
			CoroutineWithData sendLevelControl = new CoroutineWithData(this, SendLevelStat(jsonStr));
			yield return sendLevelControl.coroutine;
			
			if((string)sendLevelControl.result == "true")
			{
				Debug.Log("SendLevelStat başarılı.");
				yield return "true";
			}
			else
			{
				Debug.Log("SendLevelStat başarısız.");
				yield return "false";
			}
		}
	}
	
	IEnumerator SendLevelStat(string jsonStr)
	{
		Debug.Log(jsonStr);
		
		byte[] postData = Encoding.UTF8.GetBytes(jsonStr);
		
		WWWForm form = new WWWForm ();
		Dictionary<string, string> postHeader = form.headers;
		
		if (postHeader.ContainsKey ("Content-Type")) 
		{
			postHeader ["Content-Type"] = "application/json";
		} 
		else
		{
			postHeader.Add ("Content-Type", "application/json");
		}
		
		// Posts the JSON as UTF-8 with a JSON Content-Type to the base address plus
		// sendLevelStatUri. Success is read from the body by ResponseParser only when there is no
		// transport error.
		WWW www = new WWW("https://api.wordgame.example/v1/" + sendLevelStatUri, postData, postHeader);
		
		yield return www;
		
		bool success = false;
		string response = string.Empty;
		
		if (www.error != null)
		{
			Debug.Log(Regex.Unescape(www.error));
		}
		else
		{
			response = Regex.Unescape(www.text);
			Debug.Log("SendLevelStat  > " + response);
			
			JSONObject responseJson = new JSONObject(response); 
			ResponseParser responseParser = new ResponseParser();
			
			success = responseParser.parseOperationSuccess(responseJson);
		}
		
		if(success)
		{
			yield return "true";
		    Debug.Log("SendLevelStat gönderildi");
		}
		else
		{
			yield return "false";
		    Debug.Log("SendLevelStat gönderilemedi!!!");
		}
	}
}
