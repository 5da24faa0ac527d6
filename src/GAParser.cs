/*
 * Reads level definitions from a CSV text file at a fixed path on Start and groups them by level
 * and layer. Each line starting "Seviye" gives a level number, a layer number, grid length and
 * type, sorting type, show count and an h:m:s duration. These become a SubFormation inside the
 * matching LevelLayer. GetDataByLevelLayer later sorts one layer's formations by duration and
 * joins them into a single string.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GAParser : MonoBehaviour
{

	public List<LevelLayer>[] AllLevels;

	// Use this for initialization
	void Start ()
	{	
		ParseCSV("Assets/Data.csv");
	}
	
	int GetSize(string[] AllLines)
	{
		// Takes the number between the first '-' and the first '/' of each "Seviye" line and
		// returns the largest, or -1 when there is none.
		int maxSize = -1;
		for (int i = 0; i < AllLines.Length; i++)
		{
			if(AllLines[i].StartsWith("Seviye"))
			{
				int startIndex = AllLines[i].IndexOf('-')+1;
				int endIndex = AllLines[i].IndexOf('/');
			
				int currentNumber = int.Parse(AllLines[i].Substring(startIndex, endIndex - startIndex));
				if(currentNumber > maxSize)
				{
					maxSize = currentNumber;
				}
			}
		}

		Debug.Log(maxSize);
		return maxSize;
	}

	public void ParseCSV(string path)
	{
		string text = File.ReadAllText(path);
		
		// Drops any header text before the first "Seviye".
		text = text.Remove(0, text.IndexOf("Seviye"));

		string[] AllLines = text.Split('\n');

		
		// One slot per level number from 0 up to the largest, so a level is found by indexing with
		// its number; levels with no lines keep a null slot.
		AllLevels = new List<LevelLayer>[GetSize(AllLines) + 1];

		foreach(string line in AllLines) 
		{
			if (line.StartsWith("Seviye"))
			{
				string[] levelInfo = line.Split('/');

				string levelNumberStr = levelInfo[0];
				// The line "Seviye-4/x: 2/x: 5_1/x: 0,3,0:1:30" gives level 4, layer 2, grid 5 of
				// type 1, sorting type 0, show count 3 and a duration of 0 h 1 min 30 s.
				int levelNumber = int.Parse(levelNumberStr.Substring(levelNumberStr.IndexOf('-')+1));

				string layerNumberStr = levelInfo[1];
				// IndexOf(':')+2 skips the colon and the one character after it, the space in
				// "label: value".
				int layerNumber = int.Parse(layerNumberStr.Substring(layerNumberStr.IndexOf(':')+2));

				string gridInfo = levelInfo[2].Substring(levelInfo[2].IndexOf(':')+2);
				string[] gridInfoSplitted = gridInfo.Split('_');
				
				int gridLength = int.Parse(gridInfoSplitted[0]);
				int gridType = int.Parse(gridInfoSplitted[1]);

				string sortingProp = levelInfo[3].Substring(levelInfo[3].IndexOf(':')+2);
				
				Debug.Log("Sorting Props: "+sortingProp);

				string[] sortingInfoSplitted = sortingProp.Split(',');

				int sortingType = int.Parse(sortingInfoSplitted[0]);
				int showCount = int.Parse(sortingInfoSplitted[1]);
				
				string[] durationSplitted = sortingInfoSplitted[2].Split(':');

				
				int h = int.Parse(durationSplitted[0]);
				int m = int.Parse(durationSplitted[1]);
				int s = int.Parse(durationSplitted[2]);

				SimpleTime simpleTime = new SimpleTime(h,m,s);

				try
				{
					if(AllLevels[levelNumber] == null)
					{
						AllLevels[levelNumber] = new List<LevelLayer>();
					}
				}
				catch(System.Exception ex)
				{
					Debug.Log("Bu oç yok : " + levelNumber);
				}

				

				SubFormation subFormation = new SubFormation(gridLength, gridType, sortingType, showCount, simpleTime);
				// Lines with the same level and layer add to one LevelLayer; the first such line
				// creates it.
				int layerIndex = FindLayerIndex(AllLevels[levelNumber], layerNumber);

				if(layerIndex == -1)
				{
					AllLevels[levelNumber].Add(new LevelLayer(levelNumber, layerNumber, subFormation));
				}
				else
				{
					AllLevels[levelNumber][layerIndex].AddFormation(subFormation);
				}
			}
		}
		Debug.Log(GetDataByLevelLayer(2,0, true));
	}



	int FindLayerIndex(List<LevelLayer> levelLayers, int layerNo)
	{
		for(int i = 0; i < levelLayers.Count; i++)
		{
			if(levelLayers[i].layer == layerNo)
			{
				return i;
			}
		}

		return -1;
	}

	public string GetDataByLevelLayer(int level, int layer, bool wantHardestFirst)
	{
		try
		{
			string retStr = string.Empty;
			Debug.Log(level + " --- " + layer + " -- " + AllLevels.Length);
			// layer is a 0-based position, while stored layer numbers are matched as layer+1. The
			// slot at that position is used when its number fits; otherwise the list is searched
			// for layer+1, and the last match wins.
			LevelLayer tempLevelLayer = AllLevels[level][layer];

			if(tempLevelLayer.layer == layer+1)
			{
					// Sorting works in place on the stored list, so later reads see the new order.
					SortList(ref tempLevelLayer.subFormations, wantHardestFirst);
			}
			else
			{
				// A layer the level does not hold leaves nothing to return.
				tempLevelLayer = null;
				foreach(LevelLayer item in AllLevels[level])
				{
					if(item.layer == layer+1)
					{
						tempLevelLayer = item;
					}
				}
				
				SortList(ref tempLevelLayer.subFormations, wantHardestFirst);
			}


			for(int i = 0; i < tempLevelLayer.subFormations.Count; i++)
			{
				SubFormation subForm = tempLevelLayer.subFormations[i];
				

				if (i != 0)
				{
					retStr += "|";
				}

				// Two formations give a string such as "5/1/0/3/<sec>|4/0/1/2/<sec>", where the
				// last field is duration.GetSec().
				retStr += subForm.gridLength + "/" + subForm.gridType + "/" + subForm.sortingType + "/" + subForm.showCount + "/" + subForm.duration.GetSec();
			}
			
			return retStr;
		}
		catch(System.Exception ex)
		{
			// Any exception, such as an out-of-range level or a layer that is not found, yields an
			// empty string.
			return string.Empty;
		}
	}
	
	void SortList(ref List<SubFormation> list, bool wantHardestFirst)
	{
		if(wantHardestFirst)
		{
			// Naming the lambda parameters in swapped order reverses the comparison, so
			// wantHardestFirst orders by GetSec descending.
			list.Sort((c2, c1) => c1.duration.GetSec().CompareTo(c2.duration.GetSec()));
		}
		else
		{
			list.Sort((c1, c2) => c1.duration.GetSec().CompareTo(c2.duration.GetSec()));
		}
	}
}
