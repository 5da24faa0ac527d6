/*
 * Keeps a running score for each day in PlayerPrefs, under keys built by ChangeFormat plus
 * "_Daily". Weekly and monthly totals are sums of the last 7 and 30 of those keys. Before adding,
 * AddDailyScore compares the current time with the stored LastDailyScore time; if the clock has
 * gone back, it wipes the 30-day window instead. CR_UserDailyScore turns the last 30 days into
 * "date*score" strings, sends them as JSON through SetUserDailyScore, and ends by yielding "true"
 * or "false".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class DailyScoreController : MonoBehaviour {

	/// <summary>
	/// Both hold the sum from the latest GetWeeklyScore or GetMonthlyScore call; each call zeroes
	/// its field and refills it.
	/// </summary>
	public int weeklyScore = 0;
	public int monthlyScore = 0;

	
	/// <summary>
	/// Filled by CalculateMonthList, newest day first; Start replaces it with an empty list when
	/// inGame is false.
	/// </summary>
	public List<string> dailyScoreList;
	public string dailyScoreServiceURL;

	public bool inGame;
	// Use this for initialization
	void Start () 
	{
		// Only a scene with inGame false seeds LastDailyScore, and only when the key is missing,
		// so the first AddDailyScore measures elapsed time from this moment.
		if(!inGame)
		{
			dailyScoreList = new List<string>();
			if(!PlayerPrefs.HasKey("LastDailyScore"))
			{
				PlayerPrefs.SetString("LastDailyScore", DateTime.Now.ToString("o"));
			}
		}
	}

	public void ResetAllScores()
	{
		// Covers today and the 29 days before, the same window GetMonthlyScore sums; older day
		// keys are left in place.
		for (int i = 0; i < 30; i++)
		{
			if(PlayerPrefs.HasKey(ChangeFormat(DateTime.Now.AddDays((-1) * i)) + "_Daily"))
			{
				PlayerPrefs.DeleteKey(ChangeFormat(DateTime.Now.AddDays((-1) * i)) + "_Daily");
			}
		}	
	}

	public void AddDailyScore(int value)
	{
		string lastScoreDateText = PlayerPrefs.GetString("LastDailyScore");
		// Saved in the round-trip format, so a change of the device's culture still reads it.
		DateTime lastScoreDate = PlayerPrefsController.ParseDate( lastScoreDateText );

		TimeSpan elapsed = DateTime.Now.Subtract(lastScoreDate);

		// Hours is only the hour part of the span, so a gap of one day and two hours logs 2.
		Debug.Log("Zaman Farkı : "+elapsed.Hours);
		// TotalHours is the whole span, so this fires when the clock moved backwards by more than
		// one hour, however many days; the score is then discarded, not added, and the last time
		// restarts from now.
		if(elapsed.TotalHours < -1)
		{
			Debug.Log("Reset All Scores");
			ResetAllScores();
			PlayerPrefs.SetString("LastDailyScore", DateTime.Now.ToString("o"));
			return;
		}
		
		// A missing key reads as 0, so the first score of a day starts that day's total at value.
		PlayerPrefs.SetInt(ChangeFormat(DateTime.Now) + "_Daily",PlayerPrefs.GetInt(ChangeFormat(DateTime.Now) + "_Daily")+value);
		PlayerPrefs.SetString("LastDailyScore", DateTime.Now.ToString("o"));
	}

	public int GetDailyScore()
	{
		return PlayerPrefs.GetInt(ChangeFormat(DateTime.Now) + "_Daily");
	}

	public int GetDayScore(DateTime targetDateTime)
	{
		return PlayerPrefs.GetInt(ChangeFormat(targetDateTime) + "_Daily");
	}	

	public int GetWeeklyScore()
	{
		weeklyScore = 0;
		// i from 0 to 6 means today plus the six days before, 7 keys.
		for (int i = 0; i < 7; i++)
		{
			weeklyScore += PlayerPrefs.GetInt(ChangeFormat(DateTime.Now.AddDays((-1) * i)) + "_Daily");
		}

		return weeklyScore;

	}
	
	public int GetMonthlyScore()
	{
		monthlyScore = 0;
		for (int i = 0; i < 30; i++)
		{
  			monthlyScore += PlayerPrefs.GetInt(ChangeFormat(DateTime.Now.AddDays((-1) * i)) + "_Daily"); 
		}

		return monthlyScore;
	}

	/// <summary>
	/// No zero padding: day 5 of month 3 gives "5-3-" followed by the year, and every key written
	/// and read here must use this same form.
	/// </summary>
	public string ChangeFormat(DateTime dateTime)
	{
		return dateTime.Day + "-" + dateTime.Month + "-" + dateTime.Year;
	}

	public void CalculateMonthList()
	{
        dailyScoreList = new List<string>();

		for(int i = 0; i < 30; i++)
		{
			DateTime dateTime = DateTime.Now.AddDays((-1)*i);
			string day = dateTime.Day.ToString();
			string month = dateTime.Month.ToString();
			string year = dateTime.Year.ToString();
		
			// Each entry is year-month-day, a midnight time, then the day's score after '*'; a
			// score of 40 on day 5 of month 3 gives the year followed by "-3-5 00:00:00*40".
			dailyScoreList.Add(year + "-" + month + "-" + day + " 00:00:00" + "*"+GetDayScore(dateTime));
		}
	}

	public IEnumerator CR_UserDailyScore()
	{
		CalculateMonthList();
		
		// The JSON carries the TOKEN value stored in PlayerPrefs.
		CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
		string jsonStr = form.SetUserDailyScore(dailyScoreList).ToString();
		
		CoroutineWithData sessionControl = new CoroutineWithData(this, SetUserDailyScore(jsonStr));
		yield return sessionControl.coroutine;
		
		// Any result other than the exact string "true", including a failed request, ends in
		// "false".
		if((string)sessionControl.result == "true")
		{
            Debug.Log("SetUserDailyScore başarılı.");
			yield return "true";
		}
		else
		{
            Debug.Log("SetUserDailyScore başarısız.");
			yield return "false";
		}
	}
	
	IEnumerator SetUserDailyScore(string jsonStr)
	{
		Debug.Log(jsonStr);

		// The JSON goes as UTF-8 bytes in the request body; WWWForm only supplies the header
		// dictionary that gets the JSON Content-Type.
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

		// Waits 0.01 seconds before starting the request.
		yield return new WaitForSeconds(1*0.01f);
		WWW www = new WWW("https://api.wordgame.example/v1/"+ dailyScoreServiceURL, postData, postHeader);

		yield return www;

		bool success = false;
		string response = string.Empty;

		// A transport error leaves success false; the body is parsed only when there is no error.
		if (www.error != null)
		{
			Debug.Log(Regex.Unescape(www.error));
		}
		else
		{
			response = Regex.Unescape(www.text);
			Debug.Log("SetUser DailyScore " + response);
			
			// Without an error, success is whatever ResponseParser reads from the unescaped body.
			JSONObject responseJson = new JSONObject(response); 
			ResponseParser responseParser = new ResponseParser();
			
			success = responseParser.parseOperationSuccess(responseJson);
		}
		
		if(success)
		{
		    Debug.Log("Günlük Skor gönderildi");
			yield return "true";
		}
		else
		{
		    Debug.Log(" Günlük Skor gönderilemedi!!!");
			yield return "false";
		}
	}
}
