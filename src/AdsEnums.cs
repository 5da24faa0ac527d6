/*
 * Enums for banner placement and size; values are set explicitly starting at one, and the tablet
 * size is obsolete.
 */
using UnityEngine;

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}

public enum IronSourceBannerSize
{
    BANNER = 1,
    LARGE_BANNER = 2,
    RECTANGLE_BANNER = 3,
    [System.Obsolete]
    TABLET_BANNER = 4,
    SMART_BANNER = 5
}
