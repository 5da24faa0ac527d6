/*
 * Holds hours, minutes and seconds and converts them to total seconds; 1:02:03 gives 3723.
 */
using UnityEngine;

public class SimpleTime
{

    public int hour;
    public int min;
    public int sec;

    public SimpleTime(int h, int m, int s)
    {
        hour = h;
        min = m;
        sec = s;
    }

    public int GetSec()
    {
        int result = (hour * 3600) + (min * 60) + sec;
        return result;
    }
}
