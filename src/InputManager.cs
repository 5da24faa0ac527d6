/*
 * Runs one level of a word-tile game: it reads saved progress from PlayerPrefs, builds one canvas
 * per unfinished word set with a grid prefab chosen by a seeded or score-based rule, and reveals
 * the canvases in a coroutine. During play, Update tracks the pointer state, TouchDot grows or
 * trims the ordered chain of touched tiles in dots, and FixedUpdate and ArrowCheck mirror that
 * chain as a spelled word and a row of pooled arrows. Free ends a selection: it checks the word
 * through the shared groupController, flies the tiles into the bottom canvas and scores them, or
 * shakes or rolls them back. Finishing a set saves progress, and finishing the level reloads the
 * scene after a gift or an interstitial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using Fabric;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Opened by RateUsEvent to show the advantage package panel.
	/// </summary>
	public GameObject storePanel;

	private Color levelTextColor;

	public LevelNumbersGenerator levelNumberGenerator;

	/// <summary>
	/// Set by IphoneXCheck to 2, 1.9 or 1.6 depending on the screen's aspect ratio.
	/// </summary>
	private float distanceParam;

	/// <summary>
	/// Counts rejected words in this level and is reset in Start; CheckDirection uses its parity to
	/// decide when to show the back tutorial again.
	/// </summary>
	public static int backFlagCount = 0;

	/// <summary>
	/// Written by CalculatePlayerLevel as "reverseScale/highestIndex", for example "2.8/4".
	/// </summary>
	public string hardnessText;

	/// <summary>
	/// Copy of the saved PlayerLevelScore, refreshed on each CalculatePlayerLevel call.
	/// </summary>
	public int playerScore;

	/// <summary>
	/// Reset to 1 in AwakeEvents and raised after each random grid pick, so each set in a level
	/// feeds a different factor into the seed.
	/// </summary>
	public static int seedIndex;

	/// <summary>
	/// Pool of idle arrows; ArrowCheck and Free reparent arrows between this object and
	/// activeArrows.
	/// </summary>
	public GameObject passiveArrows;

	/// <summary>
	/// Child j of this object is the arrow from dots[j] to dots[j + 1], so its child count must
	/// stay at dots.Count - 1.
	/// </summary>
	public GameObject activeArrows;

	public bool isFinished;

	public Sprite cellSprite;

	public RuntimeAnimatorController[] cellAnimators;

	public Color[] cellColors;

	/// <summary>
	/// FixedUpdate writes the letters of the current chain here, and currentTextBG is sized to fit
	/// them.
	/// </summary>
	public Text currentText;

	public Image currentTextBG;

	public WordGameCreator fullWordList;

	/// <summary>
	/// The level's word game, taken from LevelServiceEvents at index levelIndex; it holds one word
	/// object per set.
	/// </summary>
	public WordGame currentWordGame;

	public GameObject wordCanvas;

	public GroupController groupController;

	public bool isActive;

	/// <summary>
	/// Ordered chain of selected tiles, from the first touched to the last; emptied by Free and
	/// ForceFree.
	/// </summary>
	public List<GameObject> dots;

	/// <summary>
	/// Sized to every word object in the level, but AwakeEvents fills entries only from
	/// lastSubmittedSet on, so finished sets leave null slots.
	/// </summary>
	public WordCanvas[] groups;

	/// <summary>
	/// Index in groups of the set being played; it starts at lastSubmittedSet and Up raises it.
	/// </summary>
	public int wordIndex;

	/// <summary>
	/// Gates ChangeSortingType, SolveCurrentGroup and the level timer; it is cleared during the
	/// hint tutorial and while a word rolls back.
	/// </summary>
	public bool activation;

	public int levelIndex;

	/// <summary>
	/// Number of sets left; Free lowers it on each completed set and ends the level at zero.
	/// </summary>
	public int groupCount;

	/// <summary>
	/// Numbers the bottom packages so their names line up with the canvas numbers.
	/// </summary>
	private int packageIndex;

	private AdManager adManager;

	/// <summary>
	/// Shared copy of the saved LastSubmittedSet, the index of the first unfinished set.
	/// </summary>
	public static int lastSubmittedSet;

	public GameObject flag;

	public GameObject settingsButton;

	private bool musicIsActive;

	private bool soundIsActive;

	public GameObject musicPassiveObject;

	public GameObject soundPassiveObject;

	/// <summary>
	/// True until the GuideFlag pref reads 1; while it is true TouchDot ignores all touches.
	/// </summary>
	public bool guideFlag;

	/// <summary>
	/// Off until CreateDelay has revealed every set, and off again from a set's completion until
	/// SlideSound runs.
	/// </summary>
	public bool touchFlag;

	public GoogleAnalyticsV3 googleAnalytics;

	private GameObject flameEffect;

	public float levelTimer;

	/// <summary>
	/// Set when a further tile is reached during the same press; a dragged chain is submitted on
	/// release instead of on each touch.
	/// </summary>
	private bool dragMode;

	public bool touchDown;

	private GameObject settingsMask;

	public static bool fullFree = false;

	/// <summary>
	/// Set when a word lands in a set that is still unfinished; cleared when Up finishes sliding
	/// the next set in.
	/// </summary>
	public static bool isEdited = false;

	/// <summary>
	/// Set while a completed set slides away; it blocks sorting changes and solving until Up's
	/// slide ends.
	/// </summary>
	public bool isSliding;

	public GameObject skipButton;

	public GameObject mixerButton;

	public GameObject hintMask;

	/// <summary>
	/// Counts the shakes that found the gift icon; the description fades in on even counts.
	/// </summary>
	private int giftShakeCounter;

	/// <summary>
	/// A stored 1 means on, and any other value, including a missing key read as 0, means off; the
	/// icons are then synced to the flags.
	/// </summary>
	private void FirstCheck()
	{
		if (PlayerPrefs.GetInt("Music") == 1)
		{
			musicIsActive = true;
		}
		else
		{
			musicIsActive = false;
		}
		if (PlayerPrefs.GetInt("Sound") == 1)
		{
			soundIsActive = true;
		}
		else
		{
			soundIsActive = false;
		}
		CheckMusic();
		CheckSound();
	}

	public void Restart()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Opening hides the settings button, grows the flag with a bounce, and dims the mask to 0.4
	/// alpha; the mask also catches raycasts, so touches behind it are blocked. Closing reverses
	/// this with a quicker flag collapse. Both paths play sound 2 from the second child of S&amp;M.
	/// </summary>
	public void SettingsEvent(bool _isActive)
	{
		if (_isActive)
		{
			settingsButton.SetActive(false);
			flag.transform.DOScaleY(1f, 0.5f).SetEase(Ease.OutBack);
			settingsMask.GetComponent<Image>().DOFade(0.4f, 0.5f);
			settingsMask.GetComponent<Image>().raycastTarget = true;
		}
		else
		{
			settingsButton.SetActive(true);
			flag.transform.DOScaleY(0f, 0.1f).SetEase(Ease.Linear);
			settingsMask.GetComponent<Image>().DOFade(0f, 0.5f);
			settingsMask.GetComponent<Image>().raycastTarget = false;
		}
		GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>()
			.PlaySound(2);
	}

	/// <summary>
	/// The passive object is the "off" overlay, so it is shown only while music is off.
	/// </summary>
	private void CheckMusic()
	{
		if (musicIsActive)
		{
			musicPassiveObject.gameObject.SetActive(false);
		}
		else
		{
			musicPassiveObject.gameObject.SetActive(true);
		}
	}

	private void CheckSound()
	{
		if (soundIsActive)
		{
			soundPassiveObject.gameObject.SetActive(false);
		}
		else
		{
			soundPassiveObject.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Flips the saved Music value; a missing key reads as 0, so the first toggle turns music on.
	/// The music manager is asked to re-check its state only when S&amp;M exists.
	/// </summary>
	public void ChangeMusicSetting()
	{
		if (GameObject.Find("S&M"))
		{
		}
		if (PlayerPrefs.GetInt("Music") == 1)
		{
			PlayerPrefs.SetInt("Music", 0);
			musicIsActive = false;
		}
		else
		{
			PlayerPrefs.SetInt("Music", 1);
			musicIsActive = true;
		}
		CheckMusic();
		if (GameObject.Find("S&M"))
		{
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckMusicState();
		}
	}

	/// <summary>
	/// Besides the pref, the static isActive flags on OtherSounds and SoundManager are flipped, so
	/// code that reads those statics sees the change at once.
	/// </summary>
	public void ChangeSoundSetting()
	{
		if (GameObject.Find("S&M"))
		{
		}
		if (PlayerPrefs.GetInt("Sound") == 1)
		{
			PlayerPrefs.SetInt("Sound", 0);
			soundIsActive = false;
			OtherSounds.isActive = false;
			SoundManager.isActive = false;
		}
		else
		{
			PlayerPrefs.SetInt("Sound", 1);
			soundIsActive = true;
			OtherSounds.isActive = true;
			SoundManager.isActive = true;
		}
		CheckSound();
	}

	/// <summary>
	/// Reschedules itself 4.5 to 10 seconds later only while HintCount is positive, so the chain
	/// stops once hints run out. The button moves 0.3 left and back twice, because 4 yoyo loops
	/// make two round trips.
	/// </summary>
	private void HintShake()
	{
		if (PlayerPrefs.GetInt("HintCount") > 0)
		{
			Invoke("HintShake", Random.Range(4.5f, 10f));
			if (GameObject.Find("HintIcon"))
			{
				iTween.ShakeRotation(GameObject.Find("HintIcon"), iTween.Hash("amount", Vector3.forward * 10f, "time", 1f));
				GameObject.Find("HintButton").transform.DOMoveX(-0.3f, 0.1f).SetRelative().SetEase(Ease.Linear)
					.SetLoops(4, LoopType.Yoyo);
			}
		}
	}

	/// <summary>
	/// The next call is scheduled before the lookup, so the chain keeps running even while GiftIcon
	/// is absent. With the counter check, the description fades in and out on the first, third,
	/// fifth found shake, and so on.
	/// </summary>
	private void GiftShake()
	{
		Invoke("GiftShake", Random.Range(3.5f, 9.5f));
		if (GameObject.Find("GiftIcon"))
		{
			iTween.ShakeRotation(GameObject.Find("GiftIcon"), iTween.Hash("amount", Vector3.forward * 20f, "time", 1f));
			if (giftShakeCounter % 2 == 0)
			{
				GameObject.Find("GiftDesc").GetComponent<Text>().DOFade(1f, 1.5f).SetLoops(2, LoopType.Yoyo);
			}
			giftShakeCounter++;
		}
	}

	/// <summary>
	/// The order matters: the settings, timers and ad setup come first, then levelIndex is read,
	/// and only then are the set canvases built from that level's word game.
	/// </summary>
	private void AwakeEvents()
	{
		if (GameObject.Find("FlameImage"))
		{
			// The flame fades to 0.2 alpha and back without end (-1 loops), with a period picked
			// at random between 2 and 4 seconds.
			GameObject.Find("FlameImage").GetComponent<SpriteRenderer>().DOFade(0.2f, Random.Range(2f, 4f)).SetLoops(-1, LoopType.Yoyo)
				.SetEase(Ease.Linear);
		}
		isEdited = false;
		isSliding = false;
		settingsMask = GameObject.Find("SettingsMask");
		seedIndex = 1;
		// Play resumes at the first unfinished set, not at zero.
		wordIndex = lastSubmittedSet;
		Invoke("GiftShake", Random.Range(3.5f, 7f));
		Invoke("HintShake", Random.Range(5.5f, 7f));
		if (PlayerPrefs.GetInt("GuideFlag") == 1)
		{
			guideFlag = false;
		}
		else
		{
			guideFlag = true;
		}
		FirstCheck();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		flameEffect = GameObject.Find("Flame");
		flameEffect.SetActive(false);
		adManager = GameObject.Find("AdManager").GetComponent<AdManager>();
		adManager.RequestAds();
		adManager.GetComponent<InAppPurchaseController>().SetStoreValues();
		// Tapping the gift icon shows a rewarded video through the ad manager.
		GameObject.Find("GiftIcon").GetComponent<Button>().onClick.AddListener(delegate
		{
			adManager.ShowVideoAd();
		});
		GameObject.Find("AdManager").GetComponent<AdManager>().inputManager = GetComponent<InputManager>();
		isFinished = false;
		packageIndex = 1;
		// levelIndex is zero-based, so the level number generator is given levelIndex + 1.
		levelIndex = PlayerPrefs.GetInt("LastSubmittedLevel");
		googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
		levelNumberGenerator.SetAwakeEvents(levelIndex + 1);
		activation = false;
		// No set canvases are built in the hexagonal scene.
		if (Application.loadedLevelName != "hexagonal")
		{
			currentWordGame = GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames.wordGames[levelIndex];
			groups = new WordCanvas[currentWordGame.wordObjects.Count];
			groupCount = currentWordGame.wordObjects.Count;
			// Example: with 4 word objects and lastSubmittedSet 2, canvases are made for indexes 2
			// and 3 and their names end in 3 and 4, while groups[0] and groups[1] stay null.
			for (int i = lastSubmittedSet; i < currentWordGame.wordObjects.Count; i++)
			{
				GameObject layerCanvas = Instantiate(wordCanvas);
				wordCanvas.transform.position = Vector2.zero;
				layerCanvas.name = layerCanvas.name.Replace("(Clone)", string.Empty);
				layerCanvas.name += (i + 1).ToString();
				IphoneXCheck(layerCanvas.transform);
				groups[i] = layerCanvas.GetComponent<WordCanvas>();
				CreateInnerSet(currentWordGame.wordObjects[i], layerCanvas.transform);
			}
			// On the first level the reveal waits 4 seconds, which leaves time for the category
			// tutorial that Awake starts.
			if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
			{
				StartCoroutine(CreateDelay(4f));
			}
			else
			{
				StartCoroutine(CreateDelay(0f));
			}
		}
		hintMask = GameObject.Find("HintMask");
	}

	private bool IsIphoneX()
	{
		float width = Screen.width;
		float height = Screen.height;
		float aspectRatio = width / height;
		if (aspectRatio < 0.47f)
		{
		}
		return false;
	}

	/// <summary>
	/// Shrinks a canvas on tall screens by aspect ratio, width over height. Example: 1080x2340
	/// gives 0.46, so the scale becomes 0.8 and distanceParam 1.6; 1080x1920 gives 0.5625, so the
	/// scale becomes 0.9 and distanceParam 1.9; 0.57 and wider leave the scale alone with
	/// distanceParam 2. The scale is multiplied, so each canvas should pass through only once.
	/// </summary>
	private void IphoneXCheck(Transform targetCanvas)
	{
		float width = Screen.width;
		float height = Screen.height;
		float aspectRatio = width / height;
		distanceParam = 2f;
		if (aspectRatio < 0.57f)
		{
			if (aspectRatio < 0.5f)
			{
				distanceParam = 1.6f;
				targetCanvas.localScale *= 0.8f;
			}
			else
			{
				distanceParam = 1.9f;
				targetCanvas.localScale *= 0.9f;
			}
			Debug.Log("IPHONEX");
		}
		else
		{
			Debug.Log("IPHONEX Değil");
		}
	}

	private void CalculatePlayerLevelIndex(WordObject _wordObject)
	{
		int playerLevelScore = PlayerPrefs.GetInt("PlayerLevelScore");
		List<string> copies = _wordObject.Copies;
		float scoreSteps = (float)playerLevelScore * copies.Count / 100f;
		float reverseScale = copies.Count - scoreSteps;
		Mathf.Round(reverseScale);
	}

	/// <summary>
	/// lastSubmittedSet is loaded before AwakeEvents because the canvas loop starts from it. On the
	/// first level the category tutorial runs: the category grows by 0.2 at once at the tutorial
	/// spot, the stickers fade in and out after 2.5 seconds, and at 3.2 seconds the category moves
	/// to its final spot and shrinks by the same 0.2.
	/// </summary>
	private void Awake()
	{
		if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			PlayerPrefs.GetInt("LastSubmittedSet", 0);
		}
		lastSubmittedSet = PlayerPrefs.GetInt("LastSubmittedSet");
		if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			GameObject category = GameObject.Find("Category");
			GameObject categoryFinalPos = GameObject.Find("CategoryFinalPos");
			if (IsIphoneX())
			{
				categoryFinalPos = GameObject.Find("CategoryFinalPos");
				CopyComponent.GetCopyOf<RectTransform>(categoryFinalPos.GetComponent<RectTransform>(), GameObject.Find("CategoryX").GetComponent<RectTransform>());
			}
			GameObject categoryTutorialPos = GameObject.Find("CategoryTutorialPos");
			GameObject categoryTutorialText = GameObject.Find("CategoryTutorialText");
			GameObject categoryTutorialStar1 = GameObject.Find("Sticker1");
			GameObject categoryTutorialStar2 = GameObject.Find("Sticker1_1");
			category.transform.DOScale(0.2f, 0.01f).SetRelative();
			category.transform.position = categoryTutorialPos.transform.position;
			categoryTutorialText.GetComponent<Text>().DOFade(1f, 0.5f);
			categoryTutorialStar1.GetComponent<Image>().DOFade(1f, 0.5f);
			categoryTutorialStar2.GetComponent<Image>().DOFade(1f, 0.5f);
			categoryTutorialText.GetComponent<Text>().DOFade(0f, 0.5f).SetDelay(2.5f);
			categoryTutorialStar1.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(2.5f);
			categoryTutorialStar2.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(2.5f);
			category.transform.DOMove(categoryFinalPos.transform.position, 1f).SetEase(Ease.Linear).SetDelay(3.2f);
			category.transform.DOScale(-0.2f, 1f).SetRelative().SetDelay(3.2f);
			AwakeEvents();
		}
		else
		{
			AwakeEvents();
		}
	}

	public void RewardDayCheck()
	{
		string rewardDate = PlayerPrefs.GetString("RewardDate");
		DateTime dateTime = PlayerPrefsController.ParseDate(rewardDate);
		DateTime now = DateTime.Now;
		TimeSpan timeSpan = now.Subtract(dateTime);
	}

	/// <summary>
	/// Loads "BottomPackages/Packages_&lt;wordCount&gt;", so the bottom layout matches the number
	/// of words in the set. Local position and scale are reset after parenting. Example:
	/// packageIndex 1 and lastSubmittedSet 2 name the first package "Packages3" and the next one
	/// "Packages4".
	/// </summary>
	private void CreateBottomCanvas(int wordCount)
	{
		GameObject bottomCanvas = GameObject.Find("BottomCanvas");
		GameObject bottomPackages = Instantiate(Resources.Load<GameObject>("BottomPackages/Packages_" + wordCount));
		bottomPackages.transform.SetParent(bottomCanvas.transform);
		bottomPackages.transform.localPosition = Vector3.zero;
		bottomPackages.transform.localScale = Vector3.one;
		bottomPackages.name = "Packages" + (packageIndex + lastSubmittedSet);
		packageIndex++;
	}

	private void SetGridWithLevelScore(WordObject wordObject)
	{
	}

	/// <summary>
	/// Joins every word of the set into one string, uppercased with Turkish casing so i becomes İ,
	/// which matches the comparisons in CheckDirection and IsPossible. GridType is built as
	/// "&lt;charCount&gt;_&lt;type&gt;" by one of three paths: a fixed "5_1" on the first level, a
	/// seeded random grid when no copy fits, or the grid part of a score-picked copy. The grid
	/// prefab at "Packages/&lt;count&gt;/&lt;type&gt;" then gets a GroupController that holds this
	/// word object.
	/// </summary>
	private void CreateInnerSet(WordObject wordObject, Transform activeCanvas)
	{
		int totalCharCount = 0;
		string chars = string.Empty;
		for (int i = 0; i < wordObject.WordList.Count; i++)
		{
			Debug.Log("Word  : " + wordObject.WordList[i]);
			totalCharCount += wordObject.WordList[i].Length;
			chars += wordObject.WordList[i];
		}
		Debug.Log("Char Count : " + totalCharCount);
		wordObject.Chars = chars.ToUpper(new CultureInfo("tr-TR", false));
		if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			// Seed 45 fixes Unity's random sequence for the tutorial level.
			Random.InitState(45);
			wordObject.GridType = "5_1";
		}
		else if (CalculatePlayerLevel(wordObject) == "Random")
		{
			// A grid in GridList qualifies only when its CharCount equals the set's total letters,
			// and at least one must match for the pick below.
			MySingleGridObject mySingleGridObject = Resources.Load<MySingleGridObject>("GridList");
			List<SingleGrid> matchingGrids = new List<SingleGrid>();
			for (int j = 0; j < mySingleGridObject.singleGridList.Count; j++)
			{
				if (totalCharCount == int.Parse(mySingleGridObject.singleGridList[j].CharCount))
				{
					matchingGrids.Add(mySingleGridObject.singleGridList[j]);
				}
			}
			if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
			{
				Random.InitState(45);
			}
			else
			{
				// Example: a saved Seed of 7, level index 4 and seedIndex 1 give 7 * 5 * 2 = 70.
				// The same saved Seed and level reproduce the same grids on reload.
				Random.InitState(PlayerPrefs.GetInt("Seed") * (PlayerPrefs.GetInt("LastSubmittedLevel") + 1) * (seedIndex + 1));
			}
			seedIndex++;
			SingleGrid singleGrid = matchingGrids[Random.Range(0, matchingGrids.Count)];
			// Example: 9 letters and a grid whose GridType is "a-3" give "9_3"; only the part
			// after the dash is used.
			wordObject.GridType = totalCharCount + "_" + singleGrid.GridType.Split('-')[1];
		}
		else
		{
			// Copies are read as "<chars>_<type>-<sortingIndex>-<targetTime>". Example: "9_2-1-40"
			// gives GridType "9_2", then sorting index 1 and target time 40 below.
			wordObject.GridType = CalculatePlayerLevel(wordObject).Split('-')[0];
		}
		string gridCharCount = wordObject.GridType.Split('_')[0];
		string gridTypeNumber = wordObject.GridType.Split('_')[1];
		CreateBottomCanvas(wordObject.WordList.Count);
		GameObject gridPrefab = Resources.Load<GameObject>("Packages/" + gridCharCount + "/" + gridTypeNumber);
		Transform grid = Instantiate(gridPrefab).transform;
		grid.SetParent(activeCanvas);
		grid.localScale = gridPrefab.transform.localScale;
		grid.localPosition = gridPrefab.transform.localPosition;
		// Raises the grid 15 local units above the prefab's own position.
		grid.localPosition += new Vector3(0f, 15f, 0f);
		grid.gameObject.AddComponent<GroupController>().currentWordObject = wordObject;
		grid.gameObject.GetComponent<GroupController>().type = int.Parse(gridTypeNumber);
		if (CalculatePlayerLevel(wordObject) != "Random")
		{
			grid.gameObject.GetComponent<GroupController>().targetTime = int.Parse(CalculatePlayerLevel(wordObject).Split('-')[2]);
			grid.gameObject.GetComponent<GroupController>().targetSortingTypeIndex = int.Parse(CalculatePlayerLevel(wordObject).Split('-')[1]);
		}
		else
		{
			// -1 marks a grid that has no target sorting type from a copy.
			grid.gameObject.GetComponent<GroupController>().targetSortingTypeIndex = -1;
		}
	}

	/// <summary>
	/// Picks a copy whose letter count equals Chars.Length, so Chars must be set first, as
	/// CreateInnerSet does. The score is treated as a percentage: index = round((n - 1) - score *
	/// (n - 1) / 100), so higher scores pick lower indexes. Example: n = 5 and score 30 give 4 -
	/// 1.2 = 2.8, which picks index 3; score 0 picks 4 and score 100 picks 0. Mathf.Round sends .5
	/// to the even neighbour. A score outside 0 to 100 would move the index out of the list.
	/// </summary>
	private string CalculatePlayerLevel(WordObject _wordObject)
	{
		int playerLevelScore = PlayerPrefs.GetInt("PlayerLevelScore");
		playerScore = playerLevelScore;
		List<string> matchingCopies = new List<string>();
		if (_wordObject.Copies == null || _wordObject.Copies.Count == 0)
		{
			return "Random";
		}
		for (int i = 0; i < _wordObject.Copies.Count; i++)
		{
			if (int.Parse(_wordObject.Copies[i].Split('_')[0]) == _wordObject.Chars.Length)
			{
				matchingCopies.Add(_wordObject.Copies[i]);
			}
		}
		Debug.Log("Referance List Count: " + matchingCopies.Count);
		if (matchingCopies.Count == 0)
		{
			return "Random";
		}
		float scoreSteps = (float)playerLevelScore * (matchingCopies.Count - 1f) / 100f;
		float reverseScale = matchingCopies.Count - 1f - scoreSteps;
		int index = (int)Mathf.Round(reverseScale);
		hardnessText = matchingCopies.Count - 1f - scoreSteps + "/" + (matchingCopies.Count - 1f);
		Debug.Log(string.Concat("Level : ", PlayerPrefs.GetInt("LastSubmittedLevel"), "  Selected ReverseScale : ", reverseScale));
		Debug.Log("Level With Player Score : " + matchingCopies[index]);
		return matchingCopies[index];
	}

	public void Message()
	{
		Debug.Log("Change");
	}

	/// <summary>
	/// The advantage pack is offered once, after level 50, when PackageTimer has run out, the pack
	/// has not been shown, and there is no ExpireDate. Otherwise, until the player has rated, the
	/// rate prompt comes at levels above 45 that divide by 30: 60, 90, 120 and so on.
	/// </summary>
	public void RateUsEvent()
	{
		if (PlayerPrefs.GetInt("LastSubmittedLevel") > 50 && PlayerPrefs.GetFloat("PackageTimer") <= 0f && PlayerPrefs.GetInt("AdvantagePack") == 0 && !PlayerPrefs.HasKey("ExpireDate"))
		{
			storePanel.GetComponent<StorePanelinitializer>().AdvantagePackagePanelActivation(true);
			PlayerPrefs.SetInt("AdvantagePack", 1);
		}
		else if (PlayerPrefs.GetInt("RateUs") == 0)
		{
			int lastSubmittedLevel = PlayerPrefs.GetInt("LastSubmittedLevel");
			if (lastSubmittedLevel > 45 && lastSubmittedLevel % 30 == 0 && GameObject.Find("RateUs"))
			{
				GameObject.Find("RateUs").GetComponent<RateUsController>().RateUsEvent();
			}
		}
	}

	/// <summary>
	/// Reveals the set canvases from the highest index down. For the current set (lower entries are
	/// null) it waits tutorialDelay, turns input on, bounces the category, grows the buttons and
	/// logs an analytics screen. Every set waits for its GroupController's Delay_CR plus 0.25
	/// seconds, and later sets are lowered and disabled until Up raises them. Touch opens only at
	/// the end, followed by the guide and the level-two hint tutorial.
	/// </summary>
	private IEnumerator CreateDelay(float tutorialDelay)
	{
		for (int i = groups.Length - 1; i >= 0; i--)
		{
			if (groups[i] != null)
			{
				groups[i].gameObject.SetActive(true);
				if (i <= lastSubmittedSet)
				{
					groups[i].transform.GetChild(0).GetComponent<GroupController>().AddHintClickEvet();
					GameObject giftButton = GameObject.Find("GiftButton");
					GameObject hintButton = GameObject.Find("HintButton");
					// A zero delay leaves the buttons visible, so they hide only during the first
					// level's tutorial wait.
					if (tutorialDelay > 0f)
					{
						giftButton.SetActive(false);
						hintButton.SetActive(false);
					}
					yield return new WaitForSeconds(tutorialDelay);
					giftButton.SetActive(true);
					hintButton.SetActive(true);
					groups[i].transform.GetChild(0).GetComponent<GroupController>().SetBottomCanvas();
					activation = true;
					GameObject.Find("Category").transform.DOMoveX(-0.4f, 0.1f).SetRelative().SetEase(Ease.Linear)
						.SetLoops(4, LoopType.Yoyo)
						.SetDelay(1.2f);
					GameObject.Find("HintButton").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
					GameObject.Find("GiftButton").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
					GameObject.Find("SkipButton").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
					GameObject.Find("MixButton").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
					flameEffect.SetActive(true);
					WordObject activeWordObject = groups[i].transform.GetChild(0).GetComponent<GroupController>().currentWordObject;
					int sortingIndex = groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().sortingIndex;
					// Example screen name: "Seviye-5/Layer : 3/GridType : 9_2/SortingType : 1".
					string activeSceneName = "Seviye-" + (levelIndex + 1) + "/Layer : " + (PlayerPrefs.GetInt("LastSubmittedSet") + 1) + "/GridType : " + activeWordObject.GridType + "/SortingType : " + sortingIndex;
					googleAnalytics.LogScreen(activeSceneName);
					Debug.Log("Scene Name : " + activeSceneName);
				}
				yield return StartCoroutine(groups[i].transform.GetChild(0).GetComponent<GroupController>().Delay_CR());
				yield return new WaitForSeconds(0.25f);
				if (i <= lastSubmittedSet)
				{
					continue;
				}
				for (int j = 0; j <= i; j++)
				{
					groups[i].transform.DOMoveY(-0.3f, 1f).SetRelative().SetEase(Ease.Linear);
					groups[i].SetState(false);
				}
			}
		}
		touchFlag = true;
		if (guideFlag)
		{
			yield return new WaitForSeconds(0.5f);
			GetComponent<GuideController>().Activate();
		}
		// The hint tutorial covers level index 1 until the tutorial index reaches 2. It turns
		// activation off and lets the mask catch raycasts, so only HintSkip reopens play.
		if (PlayerPrefs.GetInt("LastSubmittedLevel") == 1 && PlayerPrefsController.GetTutorialIndex() != 2)
		{
			activation = false;
			hintMask.GetComponent<Image>().raycastTarget = true;
			hintMask.GetComponent<Image>().DOFade(0.45f, 0.5f);
			GameObject hintTutorialText = GameObject.Find("HintTutorialText");
			GameObject hintTutorialStar1 = GameObject.Find("Sticker3");
			GameObject hintTutorialStar2 = GameObject.Find("Sticker3_1");
			hintTutorialText.GetComponent<Text>().DOFade(1f, 0.5f);
			hintTutorialStar1.GetComponent<Image>().DOFade(1f, 0.5f);
			hintTutorialStar2.GetComponent<Image>().DOFade(1f, 0.5f);
			GameObject.Find("HintText").GetComponent<Text>().enabled = false;
			GameObject.Find("HintTextFrame").GetComponent<Image>().enabled = false;
		}
	}

	/// <summary>
	/// Taps in the first 3 seconds after load are ignored. Setting tutorial index 2 keeps
	/// CreateDelay from showing this tutorial again.
	/// </summary>
	public void HintSkip()
	{
		if (Time.timeSinceLevelLoad > 3f)
		{
			PlayerPrefsController.SetTutorialIndex(2);
			hintMask.GetComponent<Image>().raycastTarget = false;
			hintMask.GetComponent<Image>().DOFade(0f, 0.2f);
			Camera.main.GetComponent<InputManager>().activation = true;
			GameObject hintTutorialText = GameObject.Find("HintTutorialText");
			GameObject hintTutorialStar1 = GameObject.Find("Sticker3");
			GameObject hintTutorialStar2 = GameObject.Find("Sticker3_1");
			hintTutorialText.GetComponent<Text>().DOFade(0f, 0.2f);
			hintTutorialStar1.GetComponent<Image>().DOFade(0f, 0.2f);
			hintTutorialStar2.GetComponent<Image>().DOFade(0f, 0.2f);
			GameObject.Find("HintText").GetComponent<Text>().enabled = true;
			GameObject.Find("HintTextFrame").GetComponent<Image>().enabled = true;
			PlayerPrefs.SetInt("HintTutorial", 1);
		}
	}

	private IEnumerator SetGroupState(WordCanvas currentGroup, float delay, bool state)
	{
		yield return new WaitForSeconds(delay);
		currentGroup.SetState(currentGroup);
	}

	/// <summary>
	/// Runs after Awake has built groups. The saved set is clamped to the last canvas, for example
	/// 3 groups and lastSubmittedSet 5 give 2. If SetGroup throws, the saved set is reset to 0 and
	/// tried again; if that also throws, the level is skipped by raising LastSubmittedLevel and
	/// loading EndScene or reloading. Notifications start once, from level 10 on, guarded by
	/// NotifFlag.
	/// </summary>
	private void Start()
	{
		if (GameObject.Find("S&M"))
		{
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckFadeFlag();
		}
		if (PlayerPrefs.GetInt("LastSubmittedLevel") >= 10 && PlayerPrefs.GetInt("NotifFlag") == 0 && GameObject.Find("S&M"))
		{
			PlayerPrefs.SetInt("NotifFlag", 1);
			Debug.Log("NOTIFICATION");
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>()
				.FirebaseStart();
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>()
				.StartNotif();
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<NotificationExample>()
				.StartNotif();
		}
		backFlagCount = 0;
		Answers.LogLevelStart("Level: " + (levelIndex + 1));
		if (groups.Length <= lastSubmittedSet)
		{
			lastSubmittedSet = groups.Length - 1;
		}
		bool setupFailed = false;
		try
		{
			groups[lastSubmittedSet].transform.GetChild(0).GetComponent<GroupController>().SetGroup();
		}
		catch (Exception ex)
		{
			setupFailed = true;
			Fabric.Crashlytics.Crashlytics.RecordCustomException("Bölümden kat silinmiş olabilir? : " + PlayerPrefs.GetInt("LastSubmittedLevel"), "thrown exception", ex.Message);
		}
		if (!setupFailed)
		{
			return;
		}
		PlayerPrefs.SetInt("LastSubmittedSet", 0);
		lastSubmittedSet = 0;
		try
		{
			groups[0].transform.GetChild(0).GetComponent<GroupController>().SetGroup();
		}
		catch (Exception ex)
		{
			Fabric.Crashlytics.Crashlytics.RecordCustomException("Bölüm de hiç kat yok! : " + PlayerPrefs.GetInt("LastSubmittedLevel"), "thrown exception", ex.Message);
			PlayerPrefs.SetInt("LastSubmittedLevel", PlayerPrefs.GetInt("LastSubmittedLevel") + 1);
			if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
			{
				Application.LoadLevel("EndScene");
			}
			else
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

	/// <summary>
	/// The 1 second wait matches the 1 second slide that Up starts.
	/// </summary>
	private IEnumerator SetBottomCanvasWithDelay(GroupController currentGroup)
	{
		yield return new WaitForSeconds(1f);
		currentGroup.SetBottomCanvas();
	}

	/// <summary>
	/// Example: 4 groups and wordIndex 3 give true, because no set comes after it.
	/// </summary>
	public bool FinishCheck()
	{
		if (wordIndex + 1 < groups.Length)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves to the next set; past the last one it does nothing. The new set slides up by 0.3 over
	/// 1 second, and the slide's end clears isEdited and isSliding so sorting and solving open
	/// again.
	/// </summary>
	public void Up(WordObject lastSubmittedWordObject)
	{
		Debug.Log("UP");
		wordIndex++;
		if (wordIndex < groups.Length)
		{
			StartCoroutine(SetBottomCanvasWithDelay(groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>()));
			groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().SetGroup();
			groups[wordIndex].transform.DOMoveY(0.3f, 1f).SetRelative().SetEase(Ease.Linear)
				.OnComplete(delegate
				{
					isEdited = false;
					isSliding = false;
				});
			groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().AddHintClickEvet();
			StartCoroutine(SetGroupState(groups[wordIndex], 0.2f, true));
			WordObject wordObject = groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().currentWordObject;
			int sortingIndex = groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().sortingIndex;
			string screenName = "Seviye-" + (levelIndex + 1) + "/Layer : " + (PlayerPrefs.GetInt("LastSubmittedSet") + 1) + "/GridType : " + wordObject.GridType + "/SortingType : " + sortingIndex;
			googleAnalytics.LogScreen(screenName);
			Debug.Log("Scene Name : " + screenName);
		}
	}

	public void Back()
	{
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Counts the tiles after currentDot from the end, then drops that many, turning each one off.
	/// Example: chain A B C D and a touch on B give removeCount 2, leaving A B. A tile not in the
	/// chain would empty it, but TouchDot calls this only for contained tiles.
	/// </summary>
	public void RollBack(GameObject currentDot)
	{
		int removeCount = 0;
		for (int i = dots.Count - 1; i >= 0; i--)
		{
			if (dots[i] != currentDot)
			{
				removeCount++;
				continue;
			}
			Debug.Log("Break: " + i);
			break;
		}
		Debug.Log(removeCount);
		for (int j = 0; j < removeCount; j++)
		{
			dots[dots.Count - 1].GetComponent<CheckPosition>().Activate(false, 0.01f);
			dots.RemoveAt(dots.Count - 1);
		}
	}

	/// <summary>
	/// Allowed only with a group controller set, activation on, and neither this manager nor the
	/// group sliding.
	/// </summary>
	public void ChangeSortingType()
	{
		if (groupController && activation && !groupController.isSliding && !isSliding)
		{
			Debug.Log("Success! " + isEdited);
			groupController.ChangeSortingType(false);
		}
		else
		{
			Debug.Log("Fail! " + isEdited);
		}
	}

	public void SolveCurrentGroup()
	{
		if (groupController && activation && !groupController.isSliding && !isSliding)
		{
			groupController.Solve(false);
		}
	}

	/// <summary>
	/// The level number is hidden while a chain exists and the score controller is idle, or
	/// whenever the score text has any alpha. It is shown again only when the score controller is
	/// idle. The level timer runs only while activation is on.
	/// </summary>
	private void FixedUpdate()
	{
		if (dots.Count > 0 && !GetComponent<ScoreController>().isActive || GetComponent<ScoreController>().playerScoreText.color.a != 0f)
		{
			levelNumberGenerator.ChangeState(false);
		}
		else if (!GetComponent<ScoreController>().isActive)
		{
			levelNumberGenerator.ChangeState(true);
		}
		if (activation)
		{
			levelTimer += Time.deltaTime;
		}
		if (dots.Count > 0 && !GetComponent<ScoreController>().isActive)
		{
			string spelledText = string.Empty;
			for (int i = 0; i < dots.Count; i++)
			{
				spelledText += dots[i].transform.GetChild(0).GetComponent<Text>().text;
			}
			currentTextBG.gameObject.SetActive(true);
			// The bubble grows by 55 per letter, for example 4 letters give 100 + 220 = 320 by
			// 225.
			currentTextBG.GetComponent<RectTransform>().sizeDelta = new Vector2(100f + spelledText.Length * 55f, 225f);
			currentText.text = spelledText;
		}
		else
		{
			currentText.text = string.Empty;
			currentTextBG.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 225f);
			currentTextBG.gameObject.SetActive(false);
		}
		if (dots.Count > 1)
		{
			for (int j = 0; j < dots.Count - 1; j++)
			{
				// Needs at least dots.Count - 1 active arrows, which ArrowCheck provides each time
				// TouchDot changes the chain.
				SetArrowPos(activeArrows.transform.GetChild(j), dots[j].transform.position, dots[j + 1].transform.position);
			}
		}
	}

	/// <summary>
	/// Subtracting 90 turns the arrow's local up axis toward pos2.
	/// </summary>
	public void SetArrowPos(Transform thisArrow, Vector3 pos1, Vector3 pos2)
	{
		thisArrow.position = (pos1 + pos2) / 2f;
		Vector3 direction = pos2 - pos1;
		direction.Normalize();
		// Example: a direction of (0, 1) gives 90 degrees, so the arrow ends up with no rotation.
		float z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		thisArrow.rotation = Quaternion.Euler(0f, 0f, z - 90f);
	}

	/// <summary>
	/// Keeps exactly dots.Count - 1 arrows under activeArrows by moving them to and from the pool,
	/// then lays each one between its pair. With fewer than two dots every arrow goes back.
	/// </summary>
	public void ArrowCheck()
	{
		if (dots.Count > 1)
		{
			if (activeArrows.transform.childCount > dots.Count - 1)
			{
				while (activeArrows.transform.childCount > dots.Count - 1)
				{
					// Taking the last child keeps the remaining arrows at indexes that match their
					// dot pairs.
					GameObject arrow = activeArrows.transform.GetChild(activeArrows.transform.childCount - 1).gameObject;
					arrow.transform.SetParent(passiveArrows.transform);
					arrow.transform.localPosition = Vector3.zero;
				}
			}
			else
			{
				while (activeArrows.transform.childCount < dots.Count - 1)
				{
					// Relies on the pool holding enough idle arrows for the chain.
					GameObject arrow = passiveArrows.transform.GetChild(0).gameObject;
					arrow.transform.SetParent(activeArrows.transform);
					arrow.transform.localPosition = Vector3.zero;
				}
			}
			for (int i = 0; i < dots.Count - 1; i++)
			{
				SetArrowPos(activeArrows.transform.GetChild(i), dots[i].transform.position, dots[i + 1].transform.position);
			}
		}
		else if (activeArrows.transform.childCount > 0)
		{
			// The count is read first because reparenting shrinks childCount, and child 0 is taken
			// each time because the indexes shift down.
			int childCount = activeArrows.transform.childCount;
			for (int j = 0; j < childCount; j++)
			{
				GameObject arrow = activeArrows.transform.GetChild(0).gameObject;
				arrow.transform.SetParent(passiveArrows.transform);
				arrow.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Acts only while the pointer is held, the guide is off and touch is open. The first tile
	/// starts the chain, and touching the last tile again does nothing. In a longer chain, a tile
	/// already in it trims the chain back to it, and a new tile next to the last one is appended.
	/// Any other tile ends a click-mode selection through Free. In click mode each append also
	/// calls FreeCheck, so a valid word is sent as soon as it is spelled. Arrows are resynced after
	/// every touch.
	/// </summary>
	public void TouchDot(int index, GameObject currentDot)
	{
		if (isActive && !guideFlag && touchFlag)
		{
			if (dots.Count == 0)
			{
				dots.Add(currentDot);
				if (GameObject.Find("S&M"))
				{
					GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>()
						.PlaySound(2);
				}
				currentDot.GetComponent<CheckPosition>().Activate(true, 0.01f);
			}
			else
			{
				// touchDown is still set from this press, so reaching a further tile without
				// lifting counts as a drag.
				if (dots.Count > 0 && touchDown)
				{
					Debug.Log("Drag");
					dragMode = true;
				}
				else
				{
					Debug.Log("Click");
				}
				if (!(dots[dots.Count - 1] == currentDot))
				{
					if (dots.Count > 1)
					{
						if (dots.Contains(currentDot))
						{
							RollBack(currentDot);
						}
						else if (!dots.Contains(currentDot) && currentDot.GetComponent<CheckPosition>().IsNearObject(dots[dots.Count - 1].transform))
						{
							Debug.Log("Distance: " + Vector3.Distance(dots[dots.Count - 1].transform.position, currentDot.transform.position));
							dots.Add(currentDot);
							currentDot.GetComponent<CheckPosition>().Activate(true, 0.01f);
							if (GameObject.Find("S&M"))
							{
								GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>()
									.PlaySound(2);
							}
							if (!dragMode)
							{
								FreeCheck();
							}
						}
						else if (!dragMode)
						{
							Free();
						}
					}
					else if (currentDot.GetComponent<CheckPosition>().IsNearObject(dots[dots.Count - 1].transform))
					{
						dots.Add(currentDot);
						currentDot.GetComponent<CheckPosition>().Activate(true, 0.01f);
						if (GameObject.Find("S&M"))
						{
							GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>()
								.PlaySound(2);
						}
						if (!dragMode)
						{
							FreeCheck();
						}
					}
					else if (!dragMode)
					{
						Free();
					}
				}
			}
		}
		ArrowCheck();
	}

	/// <summary>
	/// Waits 0.5 seconds plus 0.15 per tile, for example 1.25 seconds for 5 tiles, so the tiles and
	/// stars can land first. LastSubmittedLevel has already been raised by Free, so the logged
	/// number is the finished level counted from 1. Every 50th level shows the gift instead of an
	/// interstitial, and the scene then reloads or moves to EndScene once all levels are done.
	/// </summary>
	private IEnumerator RestartWithDelay(int dotsLenght)
	{
		Answers.LogLevelEnd("Level: " + PlayerPrefs.GetInt("LastSubmittedLevel"), Time.timeSinceLevelLoad, true, new Dictionary<string, object> { { "Süre: ", Time.timeSinceLevelLoad } });
		yield return new WaitForSeconds(0.5f + dotsLenght * 0.15f);
		PlayerPrefs.SetFloat("GameplayTimer", PlayerPrefs.GetFloat("GameplayTimer") + Time.timeSinceLevelLoad);
		if (CollectGiftCheck())
		{
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			adManager.ShowInterstitial(Time.timeSinceLevelLoad);
		}
		yield return new WaitForSeconds(1f);
		if (PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("LevelCount"))
		{
			Application.LoadLevel("EndScene");
		}
		else
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	/// <summary>
	/// Invoked about when the finished set slides away; it plays the slide sound and opens touch
	/// again.
	/// </summary>
	private void SlideSound()
	{
		if (GameObject.Find("S&M"))
		{
			GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>()
				.PlaySound(3);
		}
		touchFlag = true;
	}

	private void ListBulk(List<GameObject> _targetList, List<GameObject> mainList)
	{
		_targetList.Clear();
		for (int i = 0; i < mainList.Count; i++)
		{
			_targetList.Add(mainList[i]);
		}
	}

	/// <summary>
	/// True when every next pair of tiles is adjacent. A single tile passes (0 pairs needed), and
	/// an empty list fails because it needs -1 pairs.
	/// </summary>
	private bool WriteWordWithGameobjects(List<GameObject> charGameObjects)
	{
		int adjacentPairs = 0;
		for (int i = 0; i < charGameObjects.Count - 1; i++)
		{
			if (charGameObjects[i].GetComponent<CheckPosition>().IsNearObject(charGameObjects[i + 1].transform))
			{
				adjacentPairs++;
			}
		}
		if (adjacentPairs == charGameObjects.Count - 1)
		{
			Debug.Log("2. Kelime Yazılabilir.");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes up to 50 random tries. Each try takes, letter by letter, a random free tile that shows
	/// that letter, then checks that the chosen tiles form an adjacent chain. Every letter of
	/// targetWord must have a free tile, because the inner loop keeps drawing until one matches.
	/// Reseeding from the low 32 bits of the clock changes Unity's shared random state for any
	/// later calls.
	/// </summary>
	private bool WriteWord(string targetWord, List<GameObject> otherCharObjects)
	{
		List<GameObject> freeTiles = new List<GameObject>();
		int charIndex = 0;
		List<GameObject> chosenTiles = new List<GameObject>();
		Random.InitState((int)DateTime.Now.Ticks);
		for (int i = 0; i < 50; i++)
		{
			ListBulk(freeTiles, otherCharObjects);
			chosenTiles = new List<GameObject>();
			while (charIndex < targetWord.Length)
			{
				GameObject tile = freeTiles[Random.Range(0, freeTiles.Count)].gameObject;
				if (tile.transform.GetChild(0).GetComponent<Text>().text == targetWord.Substring(charIndex, 1))
				{
					chosenTiles.Add(tile);
					freeTiles.Remove(tile);
					charIndex++;
				}
			}
			charIndex = 0;
			if (WriteWordWithGameobjects(chosenTiles))
			{
				Debug.Log("Yazılabilir");
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Used when a chain mixes tiles from two words. It takes the first current word that differs
	/// from the spelled text and asks WriteWord whether that word can still be spelled from the
	/// tiles under the same parent that are not in the chain. If every word matches the spelled
	/// text, the other word stays empty and the result is false.
	/// </summary>
	private bool IsPossible(List<string> directionWordList)
	{
		string spelledText = string.Empty;
		for (int i = 0; i < dots.Count; i++)
		{
			spelledText += dots[i].transform.GetChild(0).GetComponent<Text>().text;
		}
		List<GameObject> freeTiles = new List<GameObject>();
		Transform parent = dots[0].transform.parent;
		for (int j = 0; j < parent.childCount; j++)
		{
			if (!dots.Contains(parent.GetChild(j).gameObject))
			{
				freeTiles.Add(parent.GetChild(j).gameObject);
			}
		}
		string otherWord = string.Empty;
		for (int k = 0; k < groupController.currentWords.Count; k++)
		{
			Debug.Log(spelledText + " ??? " + groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false)));
			if (spelledText != groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false)))
			{
				otherWord = groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false));
				break;
			}
		}
		Debug.Log("Diğer Doğru Kelime : " + otherWord + " Liste : " + freeTiles.Count);
		return WriteWord(otherWord, freeTiles);
	}

	/// <summary>
	/// Tile names are read as "&lt;position&gt;-&lt;wordIndex&gt;". Tiles from one word pass only
	/// when the spelled text equals that word in Turkish uppercase. Mixed tiles pass with two words
	/// and one already solved, or with none solved if IsPossible finds the other word still
	/// spellable. Any other mix fails.
	/// </summary>
	private bool CheckDirection()
	{
		List<int> positions = new List<int>();
		List<string> wordIndexes = new List<string>();
		string spelledText = string.Empty;
		for (int i = 0; i < dots.Count; i++)
		{
			spelledText += dots[i].transform.GetChild(0).GetComponent<Text>().text;
		}
		for (int j = 0; j < dots.Count; j++)
		{
			positions.Add(int.Parse(dots[j].transform.name.Split('-')[0]));
			if (!wordIndexes.Contains(dots[j].transform.name.Split('-')[1]))
			{
				wordIndexes.Add(dots[j].transform.name.Split('-')[1]);
			}
		}
		// After sorting, positions must step by exactly 1. For example, 3,4,5 passes while 3,5,6
		// rejects the word.
		positions.Sort();
		bool isRejected = false;
		for (int k = 0; k < positions.Count - 1; k++)
		{
			if (positions[k] - positions[k + 1] != -1)
			{
				isRejected = true;
				break;
			}
		}
		if (wordIndexes.Count > 1)
		{
			if (groupController.currentWords.Count == 2 && groupController.correctWordCount == 0)
			{
				if (IsPossible(wordIndexes))
				{
					isRejected = false;
				}
				else
				{
					isRejected = true;
				}
			}
			else if (groupController.currentWords.Count == 2 && groupController.correctWordCount == 1)
			{
				isRejected = false;
			}
			else
			{
				isRejected = true;
			}
		}
		else
		{
			Debug.Log("Direction Check : " + groupController.currentWords[int.Parse(wordIndexes[0])].ToUpper(new CultureInfo("tr-TR", false)) + " ___ " + spelledText);
			if (groupController.currentWords[int.Parse(wordIndexes[0])].ToUpper(new CultureInfo("tr-TR", false)) == spelledText)
			{
				isRejected = false;
			}
			else
			{
				isRejected = true;
			}
		}
		if (isRejected)
		{
			backFlagCount++;
		}
		// The back tutorial shows on the first rejection ever, then on every even rejection in a
		// level. Example: with BackFlag already 1, rejections 2 and 4 show it, while 1 and 3 do
		// not. Kill with complete set to true finishes tweens on these objects before new fades
		// start.
		if (isRejected && (PlayerPrefs.GetInt("BackFlag") == 0 || backFlagCount % 2 == 0))
		{
			GameObject backTutorialText = GameObject.Find("BackTutorialText");
			GameObject backTutorialStar1 = GameObject.Find("Sticker2");
			GameObject backTutorialStar2 = GameObject.Find("Sticker2_1");
			DOTween.Kill(backTutorialText, true);
			DOTween.Kill(backTutorialStar1, true);
			DOTween.Kill(backTutorialStar2, true);
			backTutorialText.GetComponent<Text>().DOFade(1f, 0.5f);
			backTutorialStar1.GetComponent<Image>().DOFade(1f, 0.5f);
			backTutorialStar2.GetComponent<Image>().DOFade(1f, 0.5f);
			backTutorialText.GetComponent<Text>().DOFade(0f, 0.5f).SetDelay(5.5f);
			backTutorialStar1.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(5.5f);
			backTutorialStar2.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(5.5f);
			PlayerPrefs.SetInt("BackFlag", 1);
		}
		if (isRejected)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Triggers only when the text is fully transparent, so repeat calls while it shows do not
	/// restart it. It stays up for 3.5 seconds, then fades.
	/// </summary>
	public void FrozenTutorialTrigger()
	{
		GameObject frozenTutorialText = GameObject.Find("IceTutorialText");
		GameObject frozenTutorialStar1 = GameObject.Find("Sticker_Ice");
		GameObject frozenTutorialStar2 = GameObject.Find("Sticker_Ice2");
		if (frozenTutorialText.GetComponent<Text>().color.a == 0f)
		{
			frozenTutorialText.GetComponent<Text>().DOFade(1f, 0.2f);
			frozenTutorialStar1.GetComponent<Image>().DOFade(1f, 0.2f);
			frozenTutorialStar2.GetComponent<Image>().DOFade(1f, 0.2f);
			frozenTutorialText.GetComponent<Text>().DOFade(0f, 0.2f).SetDelay(3.5f);
			frozenTutorialStar1.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(3.5f);
			frozenTutorialStar2.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(3.5f);
		}
	}

	/// <summary>
	/// Used for a valid word with a wrong tile order. Input turns off, each tile flies to its slot
	/// in bottom row currentWordIndex with a 0.1 second stagger and shrinks to 0.27, then returns
	/// to its saved position and scale. Example: 4 tiles give returnDelay 0.95, so the last tile
	/// starts back at 1.25 seconds and ends at 1.65.
	/// </summary>
	private void WordRollBack(int currentWordIndex)
	{
		activation = false;
		for (int i = 0; i < dots.Count; i++)
		{
			dots[i].transform.GetChild(0).GetComponent<Text>().raycastTarget = false;
			dots[i].gameObject.GetComponent<CheckPosition>().enabled = false;
			Vector3 position = dots[i].transform.position;
			Vector3 localScale = dots[i].transform.localScale;
			dots[i].transform.DOMove(groupController.bottomCanvas.GetChild(currentWordIndex).GetChild(i).transform.position, 0.4f)
				.SetDelay(i * 0.1f);
			iTween.ScaleTo(dots[i].gameObject, iTween.Hash("delay", i * 0.05f, "scale", Vector3.one * 0.27f, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc));
			// A fresh local for each tile keeps each callback on its own tile, and Free clears
			// dots before these callbacks run.
			GameObject refObject = dots[i];
			float returnDelay = 0.65f + (dots.Count - 1) * 0.1f;
			// Only the last tile's callback turns activation back on.
			if (i == dots.Count - 1)
			{
				dots[i].transform.DOMove(position, 0.4f).SetDelay(returnDelay + i * 0.1f).OnComplete(delegate
				{
					RollBackSingleObject(refObject, true);
				});
			}
			else
			{
				dots[i].transform.DOMove(position, 0.4f).SetDelay(returnDelay + i * 0.1f).OnComplete(delegate
				{
					RollBackSingleObject(refObject);
				});
			}
			iTween.ScaleTo(dots[i].gameObject, iTween.Hash("delay", returnDelay + i * 0.05f, "scale", localScale, "time", 0.55f, "easetype", iTween.EaseType.easeInSine));
		}
	}

	/// <summary>
	/// Re-enables the tile. It runs once for each tile; input turns back on when the last tile
	/// lands.
	/// </summary>
	public void RollBackSingleObject(GameObject singleDot, bool isLast = false)
	{
		if (isLast)
		{
			activation = true;
		}
		singleDot.gameObject.GetComponent<CheckPosition>().enabled = true;
		singleDot.transform.GetChild(0).GetComponent<Text>().raycastTarget = true;
		singleDot.gameObject.GetComponent<CheckPosition>().Activate(false, 0.01f);
	}

	private IEnumerator WordRollBackDelay()
	{
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Sends the chain early once DoubleCheckWords matches it.
	/// </summary>
	private void FreeCheck()
	{
		if (dots.Count <= 0)
		{
			return;
		}
		string wordCheck = string.Empty;
		for (int i = 0; i < dots.Count; i++)
		{
			wordCheck += dots[i].transform.GetChild(0).GetComponent<Text>().text;
		}
		if (groupController.DoubleCheckWords(wordCheck) > -1)
		{
			Free();
		}
	}

	/// <summary>
	/// Drops the selection with no word check: arrows go back to the pool, tiles turn off at once,
	/// their tweens are killed, and they snap back to currentPos.
	/// </summary>
	public void ForceFree()
	{
		int childCount = activeArrows.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject arrow = activeArrows.transform.GetChild(0).gameObject;
			arrow.transform.SetParent(passiveArrows.transform);
			arrow.transform.localPosition = Vector3.zero;
		}
		for (int j = 0; j < dots.Count; j++)
		{
			dots[j].GetComponent<CheckPosition>().Activate(false, 0.0f);
			DOTween.Kill(dots[j].transform);
			dots[j].transform.localPosition = dots[j].GetComponent<CheckPosition>().currentPos;
		}
		dots.Clear();
	}

	/// <summary>
	/// Submits the chain. A matched word in a valid order goes into its row of the bottom canvas
	/// and is scored, a matched word in a wrong order rolls back, and any other chain shakes and
	/// turns off after 0.25 seconds. A completed set then updates the saved progress, and the chain
	/// is cleared at the end.
	/// </summary>
	public void Free()
	{
		bool isCompleted = false;
		int childCount = activeArrows.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject arrow = activeArrows.transform.GetChild(0).gameObject;
			arrow.transform.SetParent(passiveArrows.transform);
			arrow.transform.localPosition = Vector3.zero;
		}
		if (dots.Count > 0)
		{
			string wordCheck = string.Empty;
			for (int j = 0; j < dots.Count; j++)
			{
				wordCheck += dots[j].transform.GetChild(0).GetComponent<Text>().text;
			}
			if (groupController.DoubleCheckWords(wordCheck) > -1)
			{
				int matchedWordIndex = groupController.DoubleCheckWords(wordCheck);
				if (CheckDirection())
				{
					int targetIndex = groupController.CheckWords(wordCheck);
					// One golden tile gives the whole word a 100 point bonus per star, with one
					// star bomb at the first golden tile. Words without any gold have golden state
					// removed from every tile.
					int goldenBonus = 0;
					for (int m = 0; m < dots.Count; m++)
					{
						if (dots[m].CompareTag("Golden"))
						{
							goldenBonus = 100;
							GameObject starBomb = Instantiate(Resources.Load<GameObject>("StarBomb"));
							starBomb.transform.position = dots[m].transform.position;
							break;
						}
					}
					for (int k = 0; k < dots.Count; k++)
					{
						if (goldenBonus == 0)
						{
							dots[k].GetComponent<CheckPosition>().DeactiveGolden();
						}
						dots[k].transform.GetChild(0).GetComponent<Text>().raycastTarget = false;
						dots[k].gameObject.GetComponent<CheckPosition>().enabled = false;
						dots[k].GetComponent<CheckPosition>().Burn();
						// Tile k goes into slot k of the matched row, so each slot's index follows
						// the letter order.
						dots[k].transform.SetParent(groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform);
						// When every current word is correct, touch closes and the row slides 10
						// units left after 1.5 seconds, or 3.5 if the group is sliding. The sound
						// plays 0.2 seconds after the slide starts.
						if (groupController.correctWordCount == groupController.currentWords.Count)
						{
							touchFlag = false;
							float extraDelay = 0f;
							if (groupController.isSliding)
							{
								extraDelay = 2f;
							}
							Invoke("SlideSound", 1.7f + extraDelay);
							groupController.bottomCanvas.transform.DOMoveX(-10f, 1f).SetRelative().SetEase(Ease.InOutBack)
								.SetDelay(1.5f + extraDelay);
							isCompleted = true;
							isSliding = true;
						}
						else
						{
							isEdited = true;
						}
						// A per-tile local, so each callback shakes its own tile.
						Transform tempCell = dots[k].transform;
						if (k == 0)
						{
							// The first tile triggers EarnScore(0); the real points arrive later
							// with each star.
							GetComponent<ScoreController>().EarnScore(0);
						}
						dots[k].transform.DOKill();
						// Only the last tile marks the end of the word and, when the set is done,
						// the set score.
						if (k == dots.Count - 1)
						{
							dots[k].transform.DOLocalMove(Vector3.zero, 0.4f).OnComplete(delegate
							{
								BlockShake(tempCell, true, isCompleted, goldenBonus);
							}).SetDelay(k * 0.1f);
						}
						else
						{
							dots[k].transform.DOLocalMove(Vector3.zero, 0.4f).OnComplete(delegate
							{
								BlockShake(tempCell, false, false, goldenBonus);
							}).SetDelay(k * 0.1f);
						}
						// The slot's placeholder is collapsed and hidden so the arriving tile
						// takes its place.
						groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform.GetChild(0).transform.localScale = new Vector3(1f, 0f, 0f);
						groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform.GetChild(0).gameObject.SetActive(false);
						iTween.ScaleTo(dots[k].gameObject, iTween.Hash("delay", k * 0.05f, "scale", Vector3.one * 0.23f, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc));
					}
				}
				else
				{
					WordRollBack(matchedWordIndex);
				}
			}
			else
			{
				for (int l = 0; l < dots.Count; l++)
				{
					iTween.ShakePosition(dots[l], iTween.Hash("x", 0.15f, "time", 0.25f));
					dots[l].GetComponent<CheckPosition>().Activate(false, 0.25f);
				}
			}
		}
		else
		{
			for (int n = 0; n < dots.Count; n++)
			{
				dots[n].GetComponent<CheckPosition>().Activate(false, 0.01f);
			}
		}
		if (isCompleted)
		{
			groupCount--;
			lastSubmittedSet++;
			// The level ends when no sets remain or every word object is submitted. Progress then
			// moves to the next level, the record is raised if passed, and the saved set resets to
			// 0; otherwise the next set index is saved.
			if (groupCount <= 0 || lastSubmittedSet == currentWordGame.wordObjects.Count)
			{
				if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
				{
					PlayerPrefsController.SetTutorialIndex(1);
				}
				isFinished = true;
				lastSubmittedSet = 0;
				PlayerPrefs.SetInt("LastSubmittedLevel", PlayerPrefs.GetInt("LastSubmittedLevel") + 1);
				if (PlayerPrefs.GetInt("LastSubmittedRecord") < PlayerPrefs.GetInt("LastSubmittedLevel"))
				{
					PlayerPrefs.SetInt("LastSubmittedRecord", PlayerPrefs.GetInt("LastSubmittedLevel"));
				}
				GameObject.Find("HintButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("HintIcon").transform.GetChild(0).gameObject.SetActive(false);
				GameObject.Find("GiftButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("MixButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("SkipButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				// dots is not yet cleared here, so the restart delay uses this word's tile count.
				StartCoroutine(RestartWithDelay(dots.Count));
			}
			PlayerPrefs.SetInt("LastSubmittedSet", lastSubmittedSet);
		}
		dots.Clear();
	}

	/// <summary>
	/// Uses the level count already raised, so gifts come after levels 50, 100, 150 and so on.
	/// </summary>
	public bool CollectGiftCheck()
	{
		int lastSubmittedLevel = PlayerPrefs.GetInt("LastSubmittedLevel");
		if (lastSubmittedLevel > 0 && lastSubmittedLevel % 50 == 0)
		{
			CollectGift();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds one hint, then pops the sticker and text in and hides them again after about 2 seconds.
	/// </summary>
	public void CollectGift()
	{
		PlayerPrefs.SetInt("HintCount", PlayerPrefs.GetInt("HintCount") + 1);
		GameObject giftImageSticker = GameObject.Find("GiftImageSticker");
		GameObject giftImageText = GameObject.Find("GiftImageText");
		giftImageSticker.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).SetDelay(0.15f);
		giftImageText.transform.DOScale(Vector3.one * 0.5f, 0.8f).SetEase(Ease.OutBack).SetDelay(0.25f);
		giftImageSticker.transform.DOScale(Vector3.zero, 0.3f).SetDelay(2f);
		giftImageText.transform.DOScale(Vector3.zero, 0.4f).SetDelay(2.15f);
	}

	/// <summary>
	/// Sends a star from the tile to PlayerScore in 0.7 seconds along a Catmull-Rom curve. The
	/// curve dips to a point 1 unit below the tile and 0.1 to 0.3 right of it, and its two middle
	/// points sway 0.2 left and right. The scoring flags go to StarDestroy when the flight ends.
	/// </summary>
	public void ScoreStarEffect(Transform target, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		GameObject createdStarEffect = Instantiate(Resources.Load<GameObject>("ScoreEffect"));
		createdStarEffect.transform.position = target.transform.position;
		Vector3 starPosition = createdStarEffect.transform.position;
		Vector3 targetPosition = target.transform.position;
		Vector3 lowPoint = new Vector3(starPosition.x + Random.Range(0.1f, 0.3f), targetPosition.y - 1f, 0f);
		Vector3 playerScorePosition = GameObject.Find("PlayerScore").transform.position;
		Vector3[] path = new Vector3[5]
		{
			createdStarEffect.transform.position,
			(lowPoint + createdStarEffect.transform.position) / 2f + Vector3.left * 0.2f,
			lowPoint,
			(lowPoint + playerScorePosition) / 2f + Vector3.right * 0.2f,
			playerScorePosition
		};
		createdStarEffect.transform.DOPath(path, 0.7f, PathType.CatmullRom, PathMode.Ignore, 10).SetEase(Ease.InSine).OnComplete(delegate
		{
			StarDestroy(createdStarEffect, isLast, submitSet, goldenBonus);
		});
	}

	/// <summary>
	/// Each star gives 20 + goldenBonus, for example 4 stars from a golden word give 480. The last
	/// star closes the word, and a finished set also adds the set score.
	/// </summary>
	private void StarDestroy(GameObject createdStarEffect, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		GetComponent<ScoreController>().EarnScore(20 + goldenBonus);
		Debug.Log("Earn > " + (20 + goldenBonus));
		if (isLast)
		{
			GetComponent<ScoreController>().EarnScore(0, true);
		}
		Destroy(createdStarEffect);
		createdStarEffect = null;
		if (submitSet)
		{
			GetComponent<ScoreController>().EarnSetScore();
		}
	}

	public void BlockShake(Transform target, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		ScoreStarEffect(target, isLast, submitSet, goldenBonus);
		// The punch adds 0.05 to the scale for 0.5 seconds with 10 vibrations and 0.1 elasticity.
		target.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 0.1f).SetRelative();
	}

	/// <summary>
	/// Escape closes an open store, or else returns to the menu. A new press needs a group
	/// controller that is not sliding; it clears dragMode and marks the pointer active. On release,
	/// a drag is submitted through Free and both pointer flags clear.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (GetComponent<StoreController>() && GetComponent<StoreController>().storePanelState)
			{
				GetComponent<StoreController>().StorePanelActivation(false);
			}
			else
			{
				Back();
			}
		}
		if (Input.GetMouseButtonDown(0) && groupController && !groupController.isSliding)
		{
			// An empty chain is replaced with a new list; a non-empty one is kept so a chain can
			// grow across presses in click mode.
			if (dots.Count == 0)
			{
				dots = new List<GameObject>();
			}
			touchDown = true;
			dragMode = false;
			isActive = true;
		}
		else if (Input.GetMouseButton(0))
		{
			isActive = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (dragMode)
			{
				Free();
			}
			touchDown = false;
			isActive = false;
		}
	}
}
