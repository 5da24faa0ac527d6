using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J04-J07: the menu's start, daily gift, play buttons and the music and sound settings.</summary>
public class MenuTests : GameTest
{
    // What each day's reward shows: hint, mixer and skip counts (0 = that item is hidden).
    static readonly string[] RewardItems = { "110", "120", "201", "320", "021", "111", "222" };

    MenuController menu;
    readonly List<string> loads = new List<string>();

    /// <summary>"S&M": MusicManager (+AudioSource, NotificationExample) at child 0, SoundManager 1, OtherSounds 2.</summary>
    static void BuildSoundAndMusic()
    {
        var sm = Make("S&M", null, typeof(SoundAndMusic));
        Make("Music", sm.transform, typeof(AudioSource), typeof(MusicManager), typeof(NotificationExample));
        var clips = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "Clip" + i }).ToArray();
        Make("Sounds", sm.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>().sounds = clips;
        Make("OtherSounds", sm.transform, typeof(AudioSource), typeof(OtherSounds)).GetComponent<OtherSounds>().sounds = clips;
    }

    /// <summary>The Menu scene: S&M, AdManager, the panels and gift objects; the main camera with MenuController wakes last.</summary>
    void BuildMenu()
    {
        BuildSoundAndMusic();
        var ads = new GameObject("AdManager");
        ads.SetActive(false);
        ads.AddComponent<UnityAdsInitializer>().gameId = "1234";
        ads.AddComponent<AdManager>();
        ads.SetActive(true);

        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        menu = cam.AddComponent<MenuController>();
        Make("LevelText", null, typeof(Text));
        Transform Marker(string name, float y) { var t = Make(name).transform; t.position = new Vector3(0, y, 0); return t; }
        menu.storePanelUpPos = menu.leaderPanelUpPos = Marker("UpPos", 10);
        menu.storePanelDownPos = menu.leaderPanelDownPos = Marker("DownPos", 0);
        menu.storePanel = Marker("StorePanel", 10);
        menu.messagePanel = Marker("MessagePanel", 10);
        menu.leaderboardPanel = Marker("LeaderboardPanel", 10);
        menu.storePanelMask = Make("StoreMask", null, typeof(Image)).GetComponent<Image>();
        menu.storePanelMask.raycastTarget = false;
        menu.forceUpdatePanel = Inactive(Make("ForceUpdatePanel")).transform;
        menu.musicPassiveObject = Make("MusicPassive");
        menu.soundPassiveObject = Make("SoundPassive");
        menu.resumeButton = Inactive(Make("Resume", null, typeof(Button)));
        menu.toNewRecordButton = Inactive(Make("ToNewRecord", null, typeof(Button)));
        menu.restartDesc = Inactive(Make("RestartDesc", null, typeof(Text)));
        menu.packageIcon = Make("PackageIcon", null, typeof(Image));
        menu.packageButton = Make("PackageButton", null, typeof(Button));
        menu.packagePassiveImage = new Sprite { name = "PackagePassive" };
        menu.giftIcon = Inactive(Make("GiftIcon", null, typeof(Button)));
        menu.mask = Inactive(Make("Mask"));

        menu.giftCanvas = Make("DailyCanvas");
        Make("Close", menu.giftCanvas.transform);
        Make("x2", menu.giftCanvas.transform, typeof(Button));
        menu.giftPanel = Make("GiftPanel", menu.giftCanvas.transform);
        for (int day = 0; day < 7; day++)
        {
            var slot = Make("Day" + day, menu.giftPanel.transform, typeof(Image), typeof(Button));
            int index = day;
            slot.GetComponent<Button>().onClick.AddListener(() => menu.CollectGift(index));
            for (int k = 0; k < 4; k++) Make(k == 3 ? "Claimed" : "Part" + k, slot.transform);
        }
        Inactive(menu.giftCanvas);

        menu.giftPackage = Make("GiftPackage", null, typeof(SpriteRenderer), typeof(Animator));
        var inner = Make("InnerGift", menu.giftPackage.transform);
        foreach (var items in RewardItems)
        {
            var reward = Make("Reward", inner.transform);
            for (int k = 0; k < 3; k++)
            {
                var item = Make(new[] { "Hint", "Mixer", "Skip" }[k], reward.transform);
                Make("Value", item.transform, typeof(Text)).GetComponent<Text>().text = items[k].ToString();
                item.SetActive(items[k] != '0');
            }
            reward.SetActive(false);
        }
        Make("Flash", menu.giftPackage.transform, typeof(SpriteRenderer));
        Inactive(menu.giftPackage);

        cam.SetActive(true);
        SceneManager.sceneLoaded = (scene, mode) => loads.Add(scene.name);
    }

    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    /// <summary>Runs a button's method and the frame after it; the scene it loaded, or null.</summary>
    string Press(Action button)
    {
        loads.Clear();
        button();
        Host.Step();
        return loads.SingleOrDefault();
    }

    static void Escape()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.4f);
    }

    static (int, int, int) Counts()
    {
        return (PlayerPrefs.GetInt("HintCount"), PlayerPrefs.GetInt("MixerCount"), PlayerPrefs.GetInt("SkipCount"));
    }

    static double DaysSince(string key) { return (DateTime.Now - Convert.ToDateTime(PlayerPrefs.GetString(key))).TotalDays; }

    /// <summary>A player who has launched before, on level index 3, with two of each power-up.</summary>
    static void Returning(int daysSincePlay, int giftIndex = 0)
    {
        PlayerPrefs.SetInt("First2", 1);
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.SetInt("LastSubmittedLevel", 3);
        PlayerPrefs.SetInt("GiftIndex", giftIndex);
        PlayerPrefs.SetString("PlayDate", DateTime.Now.AddDays(-daysSincePlay).ToString());
        foreach (var key in new[] { "HintCount", "MixerCount", "SkipCount" }) PlayerPrefs.SetInt(key, 2);
    }

    Button Slot(int day) { return menu.giftPanel.transform.GetChild(day).GetComponent<Button>(); }

    [Fact]
    public void J04_MenuStart()
    {
        BuildMenu();

        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
        Assert.Equal((10, 5, 5), Counts());
        Assert.Equal(0, PlayerPrefs.GetInt("LastSubmittedLevel"));
        Assert.Contains("Seed: " + PlayerPrefs.GetInt("Seed"), Host.Log);
        Assert.InRange(DaysSince("PlayDate"), 1, 1.001);
        Assert.InRange(DaysSince("RewardDate"), 1, 1.001);
        Assert.Equal("Level 1", GameObject.Find("LevelText").GetComponent<Text>().text);
        // The day-0 gift is due, but the first launch does not open the panel.
        Assert.True(menu.giftIcon.activeSelf);
        Assert.False(menu.giftCanvas.activeSelf);
        Assert.False(menu.forceUpdatePanel.gameObject.activeSelf);

        Host.Step();
        Assert.False(menu.musicPassiveObject.activeSelf);
        Assert.False(menu.soundPassiveObject.activeSelf);
        Assert.True(GameObject.Find("S&M/Music").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void J04_LaterLaunchKeepsStateAndShowsForceUpdate()
    {
        Returning(0);
        PlayerPrefs.SetInt("Music", 0);
        MenuController.forceUpdate = true;
        BuildMenu();
        Host.Run(0.1f);

        Assert.Equal((2, 2, 2), Counts());
        Assert.Equal("Level 4", GameObject.Find("LevelText").GetComponent<Text>().text);
        Assert.True(menu.forceUpdatePanel.gameObject.activeSelf);
        Assert.True(menu.storePanelMask.raycastTarget);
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
        BuildMenu();
        menu.StorePanelActivation(true);
        menu.MessagePanelActivation(true);
        menu.LeaderboardPanelActivation(true);
        menu.OpenDailyPanel();
        Host.Run(0.6f);

        var panels = new[] { menu.leaderboardPanel, menu.messagePanel, menu.storePanel };
        for (int closed = 0; closed < 3; closed++)
        {
            Escape();
            for (int i = 0; i < 3; i++) Assert.Equal(i <= closed ? 10f : 0f, panels[i].position.y, 3);
            Assert.True(menu.giftCanvas.activeSelf);
        }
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
        BuildMenu();
        Host.Step();
        // A whole day since the last claim: the panel opens with day 0 claimable.
        Assert.True(menu.giftCanvas.activeSelf && menu.mask.activeSelf && menu.giftPackage.activeSelf);
        Assert.True(Slot(0).interactable);
        Assert.False(Slot(1).interactable);

        Slot(0).onClick.Invoke();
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

        Host.Run(3f);
        Assert.True(menu.giftCanvas.transform.Find("Close").gameObject.activeSelf);
        menu.CloseDailyPanel();
        Assert.False(menu.giftCanvas.activeSelf || menu.mask.activeSelf || menu.giftPackage.activeSelf);
    }

    [Fact]
    public void J05_SecondClaimSameDayGrantsNothing()
    {
        Returning(1);
        BuildMenu();
        Host.Step();
        Slot(0).onClick.Invoke();
        // The panel offers no slot for a second claim today.
        Assert.DoesNotContain(Enumerable.Range(0, 7), day => Slot(day).interactable);

        // CollectGift itself refuses it too. It then still reveals reward child rewardIndex - 1 = -1,
        // which throws (the engine logs a click handler's exception); nothing is granted.
        Record.Exception(() => menu.CollectGift(1));
        Assert.Equal((3, 3, 2), Counts());
        Assert.Equal(1, PlayerPrefs.GetInt("GiftIndex"));
    }

    [Fact]
    public void J05_TwoDayLapseRestartsAtDayZero()
    {
        Returning(2, giftIndex: 4);
        BuildMenu();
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
        PlayerPrefs.SetInt("LevelCount", 10);
        BuildMenu();
        Assert.Equal("Level2", Press(menu.OpenScene));

        // With the Reset key and a record ahead, the player chooses.
        PlayerPrefs.SetInt("Reset", 1);
        PlayerPrefs.SetInt("LastSubmittedRecord", 7);
        PlayerPrefs.SetInt("LastSubmittedSet", 2);
        BuildMenu();
        Assert.Null(Press(menu.OpenScene));
        Assert.True(menu.resumeButton.activeSelf && menu.toNewRecordButton.activeSelf && menu.restartDesc.activeSelf);
        Assert.True(menu.storePanelMask.raycastTarget);
        Assert.Equal("Level2", Press(menu.Resume));
        Assert.Equal(3, PlayerPrefs.GetInt("LastSubmittedLevel"));

        BuildMenu();
        Assert.Equal("Level2", Press(menu.ToNewRecord));
        Assert.Equal((7, 0), (PlayerPrefs.GetInt("LastSubmittedLevel"), PlayerPrefs.GetInt("LastSubmittedSet")));
    }

    [Fact]
    public void J06_EndScenePastLevelCount()
    {
        Returning(0);
        PlayerPrefs.SetInt("LevelCount", 10);
        PlayerPrefs.SetInt("Reset", 1);
        // No record: it defaults to 565, past LevelCount, so no choice is offered.
        BuildMenu();
        Assert.Equal("Level2", Press(menu.OpenScene));
        Assert.Equal(565, PlayerPrefs.GetInt("LastSubmittedRecord"));
        Assert.False(menu.resumeButton.activeSelf);

        BuildMenu();
        Assert.Equal("EndScene", Press(menu.ToNewRecord));
        Assert.Equal(565, PlayerPrefs.GetInt("LastSubmittedLevel"));
        BuildMenu();
        Assert.Equal("EndScene", Press(menu.OpenScene));
        BuildMenu();
        Assert.Equal("EndScene", Press(menu.Resume));
    }

    [Fact]
    public void J07_MusicAndSoundSettings()
    {
        BuildMenu();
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
        sounds.PlaySound(2);
        other.PlaySound(2);
        Assert.False(soundSource.isPlaying || other.GetComponent<AudioSource>().isPlaying);

        menu.ChangeSoundSetting();
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.False(menu.soundPassiveObject.activeSelf);
        sounds.PlaySound(1);
        Assert.True(soundSource.isPlaying);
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
        BuildSoundAndMusic();
        var music = GameObject.Find("S&M/Music").GetComponent<AudioSource>();
        music.Play();
        // InputManager's Awake builds a level; the settings buttons need only the two icons.
        var level = Inactive(new GameObject("Main Camera")).AddComponent<InputManager>();
        level.musicPassiveObject = Make("MusicPassive");
        level.soundPassiveObject = Make("SoundPassive");

        level.ChangeMusicSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(level.musicPassiveObject.activeSelf);
        Assert.False(music.isPlaying);
        level.ChangeSoundSetting();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.True(level.soundPassiveObject.activeSelf);
        Assert.False(SoundManager.isActive || OtherSounds.isActive);

        level.ChangeMusicSetting();
        level.ChangeSoundSetting();
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Sound")));
        Assert.False(level.musicPassiveObject.activeSelf || level.soundPassiveObject.activeSelf);
        Assert.True(music.isPlaying);
        Assert.True(SoundManager.isActive && OtherSounds.isActive);
    }
}
