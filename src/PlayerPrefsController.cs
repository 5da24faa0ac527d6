using UnityEngine;

/// <summary>
/// Power-up counts and tutorial progress kept in PlayerPrefs under the keys of
/// ConstantPlayerPrefKeys.
/// </summary>
public static class PlayerPrefsController
{
    // Tutorial steps as the callers number them: 0 category (level 0), 1 hint (level 1),
    // 2 mixer then skip, 3 ice, 4 golden, 5 all done.
    private const int ALL_TUTORIALS_COMPLETED_INDEX = 5;

    private static string GetPowerUpKey(PowerUps powerUp)
    {
        switch (powerUp)
        {
            case PowerUps.MIXER:
                return ConstantPlayerPrefKeys.KEY_COUNT_POWER_UP_MIXER;
            case PowerUps.SKIP:
                return ConstantPlayerPrefKeys.KEY_COUNT_POWER_UP_SKIP;
            default:
                return ConstantPlayerPrefKeys.KEY_COUNT_POWER_UP_HINT;
        }
    }

    public static int GetPowerUpCount(PowerUps powerUp)
    {
        return PlayerPrefs.GetInt(GetPowerUpKey(powerUp));
    }

    public static void SetPowerUpCount(PowerUps powerUp, int count)
    {
        PlayerPrefs.SetInt(GetPowerUpKey(powerUp), count);
    }

    public static void IncrementPowerUpCountBy(PowerUps powerUp, int amount)
    {
        SetPowerUpCount(powerUp, GetPowerUpCount(powerUp) + amount);
    }

    public static int GetTutorialIndex()
    {
        return PlayerPrefs.GetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_INDEX);
    }

    public static void SetTutorialIndex(int index)
    {
        PlayerPrefs.SetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_INDEX, index);
    }

    public static bool IsAllTutorialsCompleted()
    {
        return PlayerPrefs.GetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_ALL_COMPLETED) >= ALL_TUTORIALS_COMPLETED_INDEX;
    }

    // The step at which a tutorial type is shown. Mixer and skip share step 2.
    private static int GetTutorialStep(TutorialType type)
    {
        switch (type)
        {
            case TutorialType.Hint:
                return 1;
            case TutorialType.Mix:
            case TutorialType.Skip:
                return 2;
            case TutorialType.Icy:
                return 3;
            default:
                return 4;
        }
    }

    private static string GetTutorialKey(TutorialType type)
    {
        switch (type)
        {
            case TutorialType.Hint:
                return ConstantPlayerPrefKeys.KEY_TUTORIAL_HINT;
            case TutorialType.Icy:
                return ConstantPlayerPrefKeys.KEY_TUTORIAL_ICY;
            case TutorialType.Golden:
                return ConstantPlayerPrefKeys.KEY_TUTORIAL_GOLDEN;
            case TutorialType.Mix:
                return ConstantPlayerPrefKeys.KEY_TUTORIAL_MIXER;
            default:
                return ConstantPlayerPrefKeys.KEY_TUTORIAL_SKIP;
        }
    }

    // Every tutorial key shares one value with the tutorial index, so a type counts as complete
    // once the stored step has passed the type's own step.
    public static bool GetTutorialTypeStatus(TutorialType type)
    {
        return PlayerPrefs.GetInt(GetTutorialKey(type)) > GetTutorialStep(type);
    }

    // 1 moves the step past this type (never back); 0 moves it back to this type's step.
    public static void SetTutorialTypeStatus(TutorialType type, int status)
    {
        var key = GetTutorialKey(type);
        var step = GetTutorialStep(type);
        if (status == 1 && PlayerPrefs.GetInt(key) <= step)
        {
            PlayerPrefs.SetInt(key, step + 1);
        }
        else if (status == 0 && PlayerPrefs.GetInt(key) > step)
        {
            PlayerPrefs.SetInt(key, step);
        }
    }
}
