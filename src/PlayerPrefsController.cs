using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Power-up counts and tutorial progress kept in PlayerPrefs under the keys of
/// ConstantPlayerPrefKeys, and the reading of the dates saved there.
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

    // Dates are saved with ToString("o"), which reads back in any culture; one saved before in
    // the device's own culture is read as before.
    public static DateTime ParseDate(string date)
    {
        DateTime result;
        return DateTime.TryParseExact(date, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result) ? result : Convert.ToDateTime(date);
    }

    // Until the index has a key of its own, it is the value saved before under the hand key.
    public static int GetTutorialIndex()
    {
        return PlayerPrefs.GetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_INDEX, PlayerPrefs.GetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_HAND));
    }

    public static void SetTutorialIndex(int index)
    {
        PlayerPrefs.SetInt(ConstantPlayerPrefKeys.KEY_TUTORIAL_INDEX, index);
    }

    public static bool IsAllTutorialsCompleted()
    {
        return GetTutorialIndex() >= ALL_TUTORIALS_COMPLETED_INDEX;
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

    // Each tutorial type keeps its own flag: 1 complete, else not.
    public static bool GetTutorialTypeStatus(TutorialType type)
    {
        return PlayerPrefs.GetInt(GetTutorialKey(type)) == 1;
    }

    public static void SetTutorialTypeStatus(TutorialType type, int status)
    {
        PlayerPrefs.SetInt(GetTutorialKey(type), status);
    }
}
