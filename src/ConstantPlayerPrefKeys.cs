using UnityEngine;

/// <summary>
/// Key names stored in PlayerPrefs. Renaming a value means data already saved under the old name is
/// no longer read.
/// </summary>
public static class ConstantPlayerPrefKeys
{
    //Player UUID
    public const string KEY_UUID = "PlayerUUID";

    //App Version
    public const string KEY_CURRENT_VERSION = "CurrentVersion";

    //No Ads
    public const string KEY_NO_ADS = "NoAds";

    //Power Up Hint Count
    public const string KEY_COUNT_POWER_UP_HINT = "HintCount";

    //Power Up Mixer Count
    public const string KEY_COUNT_POWER_UP_MIXER= "MixerCount";

    //Power Up Skip Count
    public const string KEY_COUNT_POWER_UP_SKIP = "SkipCount";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_HAND = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_HINT = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_SKIP = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_MIXER = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_ICY = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_GOLDEN = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_ALL_COMPLETED = "HandTutorial";

    //Tutorial HandTutorial
    public const string KEY_TUTORIAL_INDEX = "HandTutorial";
}
