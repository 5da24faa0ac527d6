/*
 * Tracks a player level score from 0 to 100. CalculatePlayerScore moves it by 5 toward 100 when a
 * level time is above the reference and toward 0 when below, then stores it as PlayerLevelScore.
 * Awake only builds a random reference list and logs a target count.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProfiler : MonoBehaviour {

	public int playerLevelScore;
	public int currentLevelReferanceScore;

	public List<string> referanceList;

	void Awake ()
	{
		CalculatePlayerLevel(playerLevelScore);
	}

	void CalculatePlayerLevel(int playerLevelScore)
	{
		referanceList = new List<string>();
		// Integer Random.Range excludes its upper bound, giving 7 to 14 entries, each from 100 to
		// 299.
		int length = Random.Range(7,15);
		for( int i =0; i < length; i ++)
		{
			referanceList.Add((Random.Range(100,300)).ToString());
		}

		// A score of 40 with 10 entries gives 4 given and 6 remaining, logged as target 6.
		float verilenSoruSayisi = ((float)playerLevelScore * referanceList.Count)/100.0f;
		
		float kalanSoruSayisi = referanceList.Count - verilenSoruSayisi;
		Debug.Log(kalanSoruSayisi);
		
		int targetLevel = (int)Mathf.Round(kalanSoruSayisi);
		Debug.Log("Target Level : "+targetLevel);
	}

	public void CalculatePlayerScore(float currentLevelTime)
	{
		if(currentLevelTime > currentLevelReferanceScore)
		{
			// Clamped at the ends, so 98 becomes 100; a time equal to the reference leaves the
			// score unchanged.
			playerLevelScore = Mathf.Min(100, playerLevelScore + 5);
		}
		else if(currentLevelTime < currentLevelReferanceScore)
		{
			playerLevelScore = Mathf.Max(0, playerLevelScore - 5);
		}

		PlayerPrefs.SetInt("PlayerLevelScore", playerLevelScore);
	}
}
