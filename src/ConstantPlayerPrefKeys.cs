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

    //Tutorial HintTutorial
    public const string KEY_TUTORIAL_HINT = "HintTutorial";

    //Tutorial SkipTutorial
    public const string KEY_TUTORIAL_SKIP = "SkipTutorial";

    //Tutorial MixerTutorial
    public const string KEY_TUTORIAL_MIXER = "MixerTutorial";

    //Tutorial IcyTutorial
    public const string KEY_TUTORIAL_ICY = "IcyTutorial";

    //Tutorial GoldenTutorial
    public const string KEY_TUTORIAL_GOLDEN = "GoldenTutorial";

    //Tutorial AllTutorialsCompleted
    public const string KEY_TUTORIAL_ALL_COMPLETED = "AllTutorialsCompleted";

    //Tutorial TutorialIndex
    public const string KEY_TUTORIAL_INDEX = "TutorialIndex";
}
