/*
 * Plain value holder; the constructor copies its five arguments straight into the matching public
 * fields, with no checks.
 */
using UnityEngine;

public class SubFormation {

	public int gridLength;
	public int gridType;
	public int sortingType;
	public int showCount;
	public SimpleTime duration;

	public SubFormation(int gLength,int gType,int sType,int sCount, SimpleTime dur){
		gridLength = gLength;
		gridType = gType;
		sortingType = sType;
		showCount = sCount;
		duration = dur;
	}
}
