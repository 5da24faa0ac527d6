/*
 * Drives the Menu and Level2 scenes through MenuController and InputManager, then checks the
 * PlayerPrefs values, UI objects, audio sources, scheduled notifications and vendor calls they
 * leave behind. Each test first seeds PlayerPrefs (Returning stands for a player who has launched
 * before), then opens a scene with OpenMenu or Load, and moves frames on with Host.Step or
 * Host.Run before asserting. The sceneLoaded handler added in the constructor records every loaded
 * scene. Press clears that record before a button, so its result is only the scene that one button
 * loaded. InCulture swaps the current culture around a step and restores it even when the step
 * throws.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J04-J07: the menu's start, daily gift, play buttons and the music and sound settings.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Reassigned by every OpenMenu, so after a reload it points at the new scene's controller.
    /// </summary>
    MenuController menu;
    readonly List<string> loads = new List<string>();

    public MenuTests()
    {
        // The list also catches the loads done by Load and OpenMenu. Press clears it first, so
        // those loads never count as a button's result.
        SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
    }

    /// <summary>Loads the "Menu" scene: MenuController wakes at the end of this frame.</summary>
    void OpenMenu()
    {
        Load("Menu");
        menu = Camera.main.GetComponent<MenuController>();
    }

    /// <summary>Runs a button's method and the frame after it; the scene it loaded, or null.</summary>
    string Press(Action button)
    {
        loads.Clear();
        button();
        Host.Step();
        // SingleOrDefault gives null when the button loaded nothing and throws when it loaded two
        // scenes, so a double load fails the test.
        return loads.SingleOrDefault();
    }

    static void Escape()
    {
        Host.PressKey(KeyCode.Escape);
        // The time run after the key lets the next asserts read the panels as the key left them,
        // not in the same frame.
        Host.Run(0.4f);
    }

    static (int, int, int) Counts()
    {
        // Tuple order is hint, mixer, skip. For example, (3, 3, 2) after a day-0 claim means one
        // more hint and one more mixer than the seeded 2 each.
        return (PlayerPrefs.GetInt("HintCount"), PlayerPrefs.GetInt("MixerCount"), PlayerPrefs.GetInt("SkipCount"));
    }

    /// <summary>
    /// Convert.ToDateTime reads the stored string with the current culture, so the culture that
    /// wrote the date matters to this parse.
    /// </summary>
    static double DaysSince(string key) { return (DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString(key))).TotalDays; }

    /// <summary>A player who has launched before, on level index 3, with two of each power-up.</summary>
    static void Returning(int daysSincePlay, int giftIndex = 0)
    {
        // With First2 at 1, J04_LaterLaunchKeepsStateAndShowsForceUpdate sees the seeded counts
        // kept as (2, 2, 2) rather than the first-launch (10, 5, 5).
        PlayerPrefs.SetInt("First2", 1);
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("LastSubmittedLevel", 3);
        PlayerPrefs.SetInt("GiftIndex", giftIndex);
        // 0 days means already claimed today (no panel). 1 makes the next gift due and opens the
        // panel. 2 resets GiftIndex to 0 without opening it, as J05_TwoDayLapseRestartsAtDayZero
        // checks.
        PlayerPrefs.SetString("PlayDate", DateTime.Now.AddDays(-daysSincePlay).ToString());
        foreach (var key in new[] { "HintCount", "MixerCount", "SkipCount" }) PlayerPrefs.SetInt(key, 2);
    }

    /// <summary>Runs a step with the device set to another language and region.</summary>
    static void InCulture(string name, Action step)
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The previous culture is kept so the finally block can restore it, which stops one test's
        // culture from leaking into the next step.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(name);
        try { step(); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// Slots are children of giftPanel by day index; the tests read days 0 to 6, so the panel has
    /// at least seven children.
    /// </summary>
    Button Slot(int day) { return menu.giftPanel.transform.GetChild(day).GetComponent<Button>(); }

    [Fact]
    public void J04_MenuStart()
    {
        // The first launch runs under ko-KR to check that it writes dates the later tr-TR start
        // can read without an exception.
        InCulture("ko-KR", OpenMenu);

        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
        // A first launch grants (10, 5, 5) and resets the level to 0. The label shows index plus
        // one, so 0 reads "Level 1", as 3 reads "Level 4" in the next test.
        Assert.Equal((10, 5, 5), Counts());
        Assert.Equal(0, PlayerPrefs.GetInt("LastSubmittedLevel"));
        Assert.Contains("Seed: " + PlayerPrefs.GetInt("Seed"), Host.Log);
        // Both dates are back-dated by one day on the first launch, so they read between 1 and
        // 1.001 days old.
        Assert.InRange(DaysSince("PlayDate"), 1, 1.001);
        Assert.InRange(DaysSince("RewardDate"), 1, 1.001);
        Assert.Equal("Level 1", GameObject.Find("LevelText").GetComponent<Text>().text);
        // The day-0 gift is due, but the first launch does not open the panel.
        Assert.True(menu.giftIcon.activeSelf);
        Assert.False(menu.giftCanvas.activeSelf);
        Assert.False(menu.forceUpdatePanel.gameObject.activeSelf);

        // Music and sound state are checked only after one more frame has run.
        Host.Step();
        Assert.False(menu.musicPassiveObject.activeSelf);
        Assert.False(menu.soundPassiveObject.activeSelf);
        Assert.True(GameObject.Find("S&M/Music").GetComponent<AudioSource>().isPlaying);

        // The device's region changes: the next start still reads the saved dates.
        InCulture("tr-TR", OpenMenu);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        Assert.True(menu.giftIcon.activeSelf);
    }

    [Fact]
    public void J04_LaterLaunchKeepsStateAndShowsForceUpdate()
    {
        Returning(0);
        PlayerPrefs.SetInt("Music", 0);
        // forceUpdate is static and set before the scene opens, so MenuController finds it when it
        // wakes.
        MenuController.forceUpdate = true;
        OpenMenu();
        Host.Run(0.1f);

        Assert.Equal((2, 2, 2), Counts());
        Assert.Equal("Level 4", GameObject.Find("LevelText").GetComponent<Text>().text);
        Assert.True(menu.forceUpdatePanel.gameObject.activeSelf);
        Assert.True(menu.storePanelMask.raycastTarget);
        // After 0.1 s the mask's alpha reads .755, to three decimals.
        Assert.Equal(.755f, menu.storePanelMask.color.a, 3);
        Assert.True(menu.musicPassiveObject.activeSelf);
        Assert.False(menu.soundPassiveObject.activeSelf);
        Assert.False(GameObject.Find("S&M/Music").GetComponent<AudioSource>().isPlaying);
        // Claimed today: no gift is due.
        Assert.False(menu.giftCanvas.activeSelf);
        Assert.False(menu.packageButton.GetComponent<Button>().interactable);
    }

    [Fact]
    public void J04_EscapeClosesTopmostPanelThenQuits()
    {
        OpenMenu();
        menu.StorePanelActivation(true);
        menu.MessagePanelActivation(true);
        menu.LeaderboardPanelActivation(true);
        menu.OpenDailyPanel();
        Host.Run(0.6f);

        var panels = new[] { menu.leaderboardPanel, menu.messagePanel, menu.storePanel };
        // The panels are listed top first. After the first Escape only the leaderboard sits at y
        // 10, after the second the message panel too, after the third the store; the gift canvas
        // stays open throughout.
        for (int closed = 0; closed < 3; closed++)
        {
            Escape();
            for (int i = 0; i < 3; i++) Assert.Equal(i <= closed ? 10f : 0f, panels[i].position.y, 3);
            Assert.True(menu.giftCanvas.activeSelf);
        }
        // The fourth Escape closes the gift canvas and the fifth asks to quit, so quitting comes
        // only once nothing is left open.
        Escape();
        Assert.False(menu.giftCanvas.activeSelf);
        Assert.False(Host.QuitRequested);
        Escape();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void J05_DailyGift()
    {
        Returning(1);
        OpenMenu();
        Host.Step();
        // A whole day since the last claim: the panel opens with day 0 claimable.
        Assert.True(menu.giftCanvas.activeSelf && menu.mask.activeSelf && menu.giftPackage.activeSelf);
        Assert.True(Slot(0).interactable);
        Assert.False(Slot(1).interactable);

        Slot(0).onClick.Invoke();
        // Claiming day 0 moves the counts from (2, 2, 2) to (3, 3, 2), advances GiftIndex to 1,
        // stamps PlayDate as now and schedules one reminder about 24 hours ahead.
        Assert.Equal((3, 3, 2), Counts());
        Assert.Equal(1, PlayerPrefs.GetInt("GiftIndex"));
        Assert.InRange(DaysSince("PlayDate"), 0, 0.001);
        var daily = Assert.Single(NotificationManager.Scheduled);
        Assert.InRange(daily.Delay.TotalHours, 23.99, 24.01);
        Assert.True(menu.giftPanel.transform.GetChild(0).Find("Claimed").gameObject.activeSelf);
        Assert.False(Slot(0).interactable || Slot(1).interactable);
        var reward = menu.giftPackage.transform.GetChild(0).GetChild(0);
        Assert.True(reward.gameObject.activeSelf);

        // x2 after a finished rewarded ad: the day again, the shown values doubled.
        menu.giftCanvas.transform.Find("x2").GetComponent<Button>().onClick.Invoke();
        Assert.Contains(Vendors.Calls, c => c.Method == "Advertisement.Show" && c.Name == "rewardedVideo");
        Assert.Equal((4, 4, 2), Counts());
        Assert.Equal(new[] { "2", "2" }, new[] { "Hint", "Mixer" }.Select(n => reward.Find(n + "/Value").GetComponent<Text>().text));

        // The Close button only shows after the 3 s run.
        Host.Run(3f);
        Assert.True(menu.giftCanvas.transform.Find("Close").gameObject.activeSelf);
        menu.CloseDailyPanel();
        Assert.False(menu.giftCanvas.activeSelf || menu.mask.activeSelf || menu.giftPackage.activeSelf);
    }

    [Fact]
    public void J05_SecondClaimSameDayGrantsNothing()
    {
        Returning(1);
        OpenMenu();
        Host.Step();
        Slot(0).onClick.Invoke();
        // The panel offers no slot for a second claim today.
        Assert.DoesNotContain(Enumerable.Range(0, 7), day => Slot(day).interactable);

        // CollectGift itself refuses it too, and its animation still runs: nothing is granted, the
        // day and the date stay, no second reminder is scheduled.
        string playDate = PlayerPrefs.GetString("PlayDate");
        // A direct second claim must neither throw nor grant: counts stay (3, 3, 2), GiftIndex
        // stays 1, PlayDate is unchanged and only one notification stays scheduled.
        Assert.Null(Record.Exception(() => menu.CollectGift(1)));
        Assert.Equal((3, 3, 2), Counts());
        Assert.Equal((1, playDate), (PlayerPrefs.GetInt("GiftIndex"), PlayerPrefs.GetString("PlayDate")));
        Assert.Single(NotificationManager.Scheduled);
    }

    [Fact]
    public void J05_TwoDayLapseRestartsAtDayZero()
    {
        // A two-day lapse with GiftIndex 4 resets it to 0 and, unlike the one-day case, the panel
        // does not open by itself.
        Returning(2, giftIndex: 4);
        OpenMenu();
        Host.Step();

        Assert.Equal(0, PlayerPrefs.GetInt("GiftIndex"));
        Assert.True(menu.giftIcon.activeSelf);
        Assert.False(menu.giftCanvas.activeSelf);
        menu.OpenDailyPanel();
        Slot(0).onClick.Invoke();
        Assert.Equal((3, 3, 2), Counts());
        Assert.Equal(1, PlayerPrefs.GetInt("GiftIndex"));
    }

    [Fact]
    public void J06_PlayResumeJumpToRecord()
    {
        Returning(0);
        PlayerPrefs.SetInt("LevelCount", 6);
        OpenMenu();
        // Without the Reset key, OpenScene loads Level2 straight away for level index 3 of 6.
        Assert.Equal("Level2", Press(menu.OpenScene));

        // With the Reset key and a record ahead, the player chooses.
        PlayerPrefs.SetInt("Reset", 1);
        PlayerPrefs.SetInt("LastSubmittedRecord", 5);
        PlayerPrefs.SetInt("LastSubmittedSet", 1);
        OpenMenu();
        // With Reset at 1 and record 5, which is ahead of level 3 and within LevelCount 6,
        // OpenScene loads nothing and shows the choice instead.
        Assert.Null(Press(menu.OpenScene));
        Assert.True(menu.resumeButton.activeSelf && menu.toNewRecordButton.activeSelf && menu.restartDesc.activeSelf);
        Assert.True(menu.storePanelMask.raycastTarget);
        Assert.Equal("Level2", Press(menu.Resume));
        // Resume keeps the saved level 3.
        Assert.Equal(3, PlayerPrefs.GetInt("LastSubmittedLevel"));

        OpenMenu();
        Assert.Equal("Level2", Press(menu.ToNewRecord));
        // ToNewRecord moves the level to the record, 5, and resets the set to 0.
        Assert.Equal((5, 0), (PlayerPrefs.GetInt("LastSubmittedLevel"), PlayerPrefs.GetInt("LastSubmittedSet")));
    }

    [Fact]
    public void J06_EndScenePastLevelCount()
    {
        Returning(0);
        PlayerPrefs.SetInt("LevelCount", 6);
        PlayerPrefs.SetInt("Reset", 1);
        // No record: it defaults to 565, past LevelCount, so no choice is offered.
        OpenMenu();
        Assert.Equal("Level2", Press(menu.OpenScene));
        Assert.Equal(565, PlayerPrefs.GetInt("LastSubmittedRecord"));
        Assert.False(menu.resumeButton.activeSelf);

        OpenMenu();
        // With record 565 past LevelCount 6, ToNewRecord goes to EndScene and stores 565 as the
        // level. After that, OpenScene and Resume also lead to EndScene.
        Assert.Equal("EndScene", Press(menu.ToNewRecord));
        Assert.Equal(565, PlayerPrefs.GetInt("LastSubmittedLevel"));
        OpenMenu();
        Assert.Equal("EndScene", Press(menu.OpenScene));
        OpenMenu();
        Assert.Equal("EndScene", Press(menu.Resume));
    }

    [Fact]
    public void J07_MusicAndSoundSettings()
    {
        OpenMenu();
        Host.Run(1.1f);
        var music = GameObject.Find("S&M/Music").GetComponent<AudioSource>();
        var sounds = GameObject.Find("S&M/Sounds").GetComponent<SoundManager>();
        var soundSource = sounds.GetComponent<AudioSource>();
        var other = GameObject.Find("S&M/OtherSounds").GetComponent<OtherSounds>();
        Assert.True(SoundManager.isActive && OtherSounds.isActive);

        menu.ChangeMusicSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(menu.musicPassiveObject.activeSelf);
        Assert.False(music.isPlaying);
        menu.ChangeMusicSetting();
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.False(menu.musicPassiveObject.activeSelf);
        Assert.True(music.isPlaying);

        menu.ChangeSoundSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(menu.soundPassiveObject.activeSelf);
        Assert.False(SoundManager.isActive || OtherSounds.isActive);
        // With sound off, neither manager starts playing, whichever clip is asked for.
        sounds.PlaySound(2);
        other.PlaySound(2);
        Assert.False(soundSource.isPlaying || other.GetComponent<AudioSource>().isPlaying);

        menu.ChangeSoundSetting();
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.False(menu.soundPassiveObject.activeSelf);
        sounds.PlaySound(1);
        Assert.True(soundSource.isPlaying);
        // Volume depends on the clip: Clip1 plays at .3 and Clip2 at 1.
        Assert.Equal(("Clip1", .3f), (soundSource.clip.name, soundSource.volume));
        sounds.PlaySound(2);
        Assert.Equal(("Clip2", 1f), (soundSource.clip.name, soundSource.volume));
        other.PlaySound(0);
        Assert.Equal("Clip0", other.GetComponent<AudioSource>().clip.name);
        Assert.True(other.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void J07_LevelSettings()
    {
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        // Level2 is loaded directly; its toggles live on InputManager, not MenuController, but
        // change the same Music and Sound keys.
        Load("Level2");
        Host.Step();
        var music = GameObject.Find("S&M/Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        var level = Camera.main.GetComponent<InputManager>();

        level.ChangeMusicSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(level.musicPassiveObject.activeSelf);
        Assert.False(music.isPlaying);
        level.ChangeSoundSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(level.soundPassiveObject.activeSelf);
        Assert.False(SoundManager.isActive || OtherSounds.isActive);

        // Toggling both settings again turns music and both sound managers back on, so each
        // setting is a plain on/off switch.
        level.ChangeMusicSetting();
        level.ChangeSoundSetting();
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
        Assert.False(level.musicPassiveObject.activeSelf || level.soundPassiveObject.activeSelf);
        Assert.True(music.isPlaying);
        Assert.True(SoundManager.isActive && OtherSounds.isActive);
    }
}
