/*
 * Serializable holder for per-platform version strings, a change flag, word games and alerts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Data {

	
	public string read;
    public int iteration;
    public string ios_ver;
    public string android_ver;
    public bool changed;
    public List<WordGame> wordGames;
    public List<object> alerts;

}
