/*
 * Holds Inspector-set key and secret strings for Android, iOS and other platforms as public fields
 * on a scene component.
 */
using UnityEngine;

public class SessionConstants : MonoBehaviour
{
    #region AndroidConstants
    [Header("Android")]
    public string android_key;
    public string android_secret;
    #endregion

    #region IOSConstants
    [Header("iOS")]
    public string ios_key;
    public string ios_secret;
    #endregion

    #region OtherConstants
    [Header("Other")]
    public string other_key;
    public string other_secret;
    #endregion


}
