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

public class InputManager : MonoBehaviour
{
	public GameObject storePanel;

	private Color levelTextColor;

	public LevelNumbersGenerator levelNumberGenerator;

	private float distanceParam;

	public static int backFlagCount = 0;

	public string hardnessText;

	public int playerScore;

	public static int seedIndex;

	public GameObject passiveArrows;

	public GameObject activeArrows;

	public bool isFinished;

	public Sprite cellSprite;

	public RuntimeAnimatorController[] cellAnimators;

	public Color[] cellColors;

	public Text currentText;

	public Image currentTextBG;

	public WordGameCreator fullWordList;

	public WordGame currentWordGame;

	public GameObject wordCanvas;

	public GroupController groupController;

	public bool isActive;

	public List<GameObject> dots;

	public WordCanvas[] groups;

	public int wordIndex;

	public bool activation;

	public int levelIndex;

	public int groupCount;

	private int packageIndex;

	private AdManager adManager;

	public static int lastSubmittedSet;

	public GameObject flag;

	public GameObject settingsButton;

	private bool musicIsActive;

	private bool soundIsActive;

	public GameObject musicPassiveObject;

	public GameObject soundPassiveObject;

	public bool guideFlag;

	public bool touchFlag;

	public GoogleAnalyticsV3 googleAnalytics;

	private GameObject flameEffect;

	public float levelTimer;

	private bool dragMode;

	public bool touchDown;

	private GameObject settingsMask;

	public static bool fullFree = false;

	public static bool isEdited = false;

	public bool isSliding;

	public GameObject skipButton;

	public GameObject mixerButton;

	public GameObject hintMask;

	private int giftShakeCounter;

	/// <summary>
	/// Syncs the mute icons with the saved settings; 1 means on.
	/// </summary>
	private void FirstCheck()
	{
		if (global::UnityEngine.PlayerPrefs.GetInt("Music") == 1)
		{
			musicIsActive = true;
		}
		else
		{
			musicIsActive = false;
		}
		if (global::UnityEngine.PlayerPrefs.GetInt("Sound") == 1)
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

	public void ChangeMusicSetting()
	{
		if ((bool)GameObject.Find("S&M"))
		{
		}
		if (global::UnityEngine.PlayerPrefs.GetInt("Music") == 1)
		{
			global::UnityEngine.PlayerPrefs.SetInt("Music", 0);
			musicIsActive = false;
		}
		else
		{
			global::UnityEngine.PlayerPrefs.SetInt("Music", 1);
			musicIsActive = true;
		}
		CheckMusic();
		if ((bool)GameObject.Find("S&M"))
		{
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckMusicState();
		}
	}

	public void ChangeSoundSetting()
	{
		if ((bool)GameObject.Find("S&M"))
		{
		}
		if (global::UnityEngine.PlayerPrefs.GetInt("Sound") == 1)
		{
			global::UnityEngine.PlayerPrefs.SetInt("Sound", 0);
			soundIsActive = false;
			// The static flags apply the sound setting to every sound player at once.
			OtherSounds.isActive = false;
			SoundManager.isActive = false;
		}
		else
		{
			global::UnityEngine.PlayerPrefs.SetInt("Sound", 1);
			soundIsActive = true;
			OtherSounds.isActive = true;
			SoundManager.isActive = true;
		}
		CheckSound();
	}

	/// <summary>
	/// Reschedules itself only while hints remain, so the shaking stops once HintCount reaches 0.
	/// </summary>
	private void HintShake()
	{
		if (global::UnityEngine.PlayerPrefs.GetInt("HintCount") > 0)
		{
			Invoke("HintShake", global::UnityEngine.Random.Range(4.5f, 10f));
			if ((bool)GameObject.Find("HintIcon"))
			{
				iTween.ShakeRotation(GameObject.Find("HintIcon"), iTween.Hash("amount", Vector3.forward * 10f, "time", 1f));
				GameObject.Find("HintButton").transform.DOMoveX(-0.3f, 0.1f).SetRelative().SetEase(Ease.Linear)
					.SetLoops(4, LoopType.Yoyo);
			}
		}
	}

	private void GiftShake()
	{
		Invoke("GiftShake", global::UnityEngine.Random.Range(3.5f, 9.5f));
		if ((bool)GameObject.Find("GiftIcon"))
		{
			iTween.ShakeRotation(GameObject.Find("GiftIcon"), iTween.Hash("amount", Vector3.forward * 20f, "time", 1f));
			// The gift description pulses on every other shake.
			if (giftShakeCounter % 2 == 0)
			{
				GameObject.Find("GiftDesc").GetComponent<Text>().DOFade(1f, 1.5f).SetLoops(2, LoopType.Yoyo);
			}
			giftShakeCounter++;
		}
	}

	private void AwakeEvents()
	{
		if ((bool)GameObject.Find("FlameImage"))
		{
			GameObject.Find("FlameImage").GetComponent<SpriteRenderer>().DOFade(0.2f, global::UnityEngine.Random.Range(2f, 4f)).SetLoops(-1, LoopType.Yoyo)
				.SetEase(Ease.Linear);
		}
		isEdited = false;
		isSliding = false;
		settingsMask = GameObject.Find("SettingsMask");
		seedIndex = 1;
		wordIndex = lastSubmittedSet;
		Invoke("GiftShake", global::UnityEngine.Random.Range(3.5f, 7f));
		Invoke("HintShake", global::UnityEngine.Random.Range(5.5f, 7f));
		if (global::UnityEngine.PlayerPrefs.GetInt("GuideFlag") == 1)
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
		GameObject.Find("GiftIcon").GetComponent<Button>().onClick.AddListener(delegate
		{
			adManager.ShowVideoAd();
		});
		GameObject.Find("AdManager").GetComponent<AdManager>().inputManager = GetComponent<InputManager>();
		isFinished = false;
		packageIndex = 1;
		levelIndex = global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel");
		googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
		levelNumberGenerator.SetAwakeEvents(levelIndex + 1);
		activation = false;
		// Boards are built only outside the hexagonal scene. The groups array covers every layer,
		// but only layers from lastSubmittedSet on are created, so earlier entries stay null.
		if (Application.loadedLevelName != "hexagonal")
		{
			currentWordGame = GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames.wordGames[levelIndex];
			groups = new WordCanvas[currentWordGame.wordObjects.Count];
			groupCount = currentWordGame.wordObjects.Count;
			for (int i = lastSubmittedSet; i < currentWordGame.wordObjects.Count; i++)
			{
				GameObject gameObject = global::UnityEngine.Object.Instantiate(wordCanvas);
				wordCanvas.transform.position = Vector2.zero;
				gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
				gameObject.name += (i + 1).ToString();
				IphoneXCheck(gameObject.transform);
				groups[i] = gameObject.GetComponent<WordCanvas>();
				CreateInnerSet(currentWordGame.wordObjects[i], gameObject.transform);
			}
			// The first level waits four seconds so the category tutorial in Awake can finish.
			if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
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

	/// <summary>
	/// Always returns false, so the CategoryX layout branch in Awake is never taken.
	/// </summary>
	private bool IsIphoneX()
	{
		float num = Screen.width;
		float num2 = Screen.height;
		float num3 = num / num2;
		if (num3 < 0.47f)
		{
		}
		return false;
	}

	/// <summary>
	/// Shrinks tall screens. An aspect below 0.5 gives 0.8 scale and distance 1.6, 0.5 up to 0.57
	/// gives 0.9 and 1.9, and wider screens keep 2. For example, 1125/2436 ≈ 0.46 uses 0.8.
	/// </summary>
	private void IphoneXCheck(Transform targetCanvas)
	{
		float num = Screen.width;
		float num2 = Screen.height;
		float num3 = num / num2;
		distanceParam = 2f;
		if (num3 < 0.57f)
		{
			if (num3 < 0.5f)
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
		int @int = global::UnityEngine.PlayerPrefs.GetInt("PlayerLevelScore");
		List<string> copies = _wordObject.Copies;
		float num = (float)@int * (float)copies.Count / 100f;
		float f = (float)copies.Count - num;
		global::UnityEngine.Mathf.Round(f);
	}

	private void Awake()
	{
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedSet", 0);
		}
		// The saved layer is read before AwakeEvents, which uses it to pick the first board to
		// build.
		lastSubmittedSet = global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedSet");
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			GameObject gameObject = GameObject.Find("Category");
			GameObject gameObject2 = GameObject.Find("CategoryFinalPos");
			if (IsIphoneX())
			{
				gameObject2 = GameObject.Find("CategoryFinalPos");
				CopyComponent.GetCopyOf<RectTransform>(gameObject2.GetComponent<RectTransform>(), GameObject.Find("CategoryX").GetComponent<RectTransform>());
			}
			GameObject gameObject3 = GameObject.Find("CategoryTutorialPos");
			GameObject gameObject4 = GameObject.Find("CategoryTutorialText");
			GameObject gameObject5 = GameObject.Find("Sticker1");
			GameObject gameObject6 = GameObject.Find("Sticker1_1");
			// The category label starts enlarged at the tutorial spot and shrinks back while
			// moving to its final place after 3.2 s.
			gameObject.transform.DOScale(0.2f, 0.01f).SetRelative();
			gameObject.transform.position = gameObject3.transform.position;
			gameObject4.GetComponent<Text>().DOFade(1f, 0.5f);
			gameObject5.GetComponent<Image>().DOFade(1f, 0.5f);
			gameObject6.GetComponent<Image>().DOFade(1f, 0.5f);
			gameObject4.GetComponent<Text>().DOFade(0f, 0.5f).SetDelay(2.5f);
			gameObject5.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(2.5f);
			gameObject6.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(2.5f);
			gameObject.transform.DOMove(gameObject2.transform.position, 1f).SetEase(Ease.Linear).SetDelay(3.2f);
			gameObject.transform.DOScale(-0.2f, 1f).SetRelative().SetDelay(3.2f);
			AwakeEvents();
		}
		else
		{
			AwakeEvents();
		}
	}

	public void RewardDayCheck()
	{
		string @string = global::UnityEngine.PlayerPrefs.GetString("RewardDate");
		DateTime dateTime = PlayerPrefsController.ParseDate(@string);
		DateTime now = DateTime.Now;
		TimeSpan timeSpan = now.Subtract(dateTime);
	}

	private void CreateBottomCanvas(int wordCount)
	{
		GameObject gameObject = GameObject.Find("BottomCanvas");
		GameObject gameObject2 = global::UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BottomPackages/Packages_" + wordCount));
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localPosition = Vector3.zero;
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.name = "Packages" + (packageIndex + lastSubmittedSet);
		packageIndex++;
	}

	private void SetGridWithLevelScore(WordObject wordObject)
	{
	}

	private void CreateInnerSet(WordObject wordObject, Transform activeCanvas)
	{
		int num = 0;
		string text = string.Empty;
		for (int i = 0; i < wordObject.WordList.Count; i++)
		{
			Debug.Log("Word  : " + wordObject.WordList[i]);
			num += wordObject.WordList[i].Length;
			text += wordObject.WordList[i];
		}
		Debug.Log("Char Count : " + num);
		// Turkish culture casing keeps dotted and dotless i as distinct letters. Every later
		// comparison against tile text uses the same culture, so a change here has to be made
		// there too.
		wordObject.Chars = text.ToUpper(new CultureInfo("tr-TR", false));
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
		{
			// The first level always uses a fixed seed and grid "5_1", so the opening tutorial
			// board is the same on every install.
			global::UnityEngine.Random.InitState(45);
			wordObject.GridType = "5_1";
		}
		else if (CalculatePlayerLevel(wordObject) == "Random")
		{
			// Random branch: collects every grid whose CharCount equals this layer's letter total
			// and picks one of them.
			MySingleGridObject mySingleGridObject = Resources.Load<MySingleGridObject>("GridList");
			List<SingleGrid> list = new List<SingleGrid>();
			for (int j = 0; j < mySingleGridObject.singleGridList.Count; j++)
			{
				if (num == int.Parse(mySingleGridObject.singleGridList[j].CharCount))
				{
					list.Add(mySingleGridObject.singleGridList[j]);
				}
			}
			if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
			{
				global::UnityEngine.Random.InitState(45);
			}
			else
			{
				// The seed is derived from the saved Seed, the level and the layer counter, so
				// reloading a level rebuilds the same grids. For example, Seed 7, level index 2
				// and seedIndex 1 give 7*3*2 = 42.
				global::UnityEngine.Random.InitState(global::UnityEngine.PlayerPrefs.GetInt("Seed") * (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") + 1) * (seedIndex + 1));
			}
			// Advanced per layer so each layer of the level draws from a different seed.
			seedIndex++;
			SingleGrid singleGrid = list[global::UnityEngine.Random.Range(0, list.Count)];
			// GridType is always "charCount_type". The two halves below name the prefab folder and
			// file under Resources/Packages.
			wordObject.GridType = num + "_" + singleGrid.GridType.Split('-')[1];
		}
		else
		{
			wordObject.GridType = CalculatePlayerLevel(wordObject).Split('-')[0];
		}
		string text2 = wordObject.GridType.Split('_')[0];
		string text3 = wordObject.GridType.Split('_')[1];
		CreateBottomCanvas(wordObject.WordList.Count);
		GameObject gameObject = Resources.Load<GameObject>("Packages/" + text2 + "/" + text3);
		Transform transform = global::UnityEngine.Object.Instantiate(gameObject).transform;
		transform.transform.SetParent(activeCanvas);
		transform.transform.localScale = gameObject.transform.localScale;
		transform.transform.localPosition = gameObject.transform.localPosition;
		// Raised 15 units above the prefab's own position.
		transform.transform.localPosition += new Vector3(0f, 15f, 0f);
		transform.gameObject.AddComponent<GroupController>().currentWordObject = wordObject;
		transform.gameObject.GetComponent<GroupController>().type = int.Parse(text3);
		if (CalculatePlayerLevel(wordObject) != "Random")
		{
			transform.gameObject.GetComponent<GroupController>().targetTime = int.Parse(CalculatePlayerLevel(wordObject).Split('-')[2]);
			transform.gameObject.GetComponent<GroupController>().targetSortingTypeIndex = int.Parse(CalculatePlayerLevel(wordObject).Split('-')[1]);
		}
		else
		{
			// -1 marks a layer built without a premade sorting order.
			transform.gameObject.GetComponent<GroupController>().targetSortingTypeIndex = -1;
		}
	}

	/// <summary>
	/// Chooses a premade layout for this layer from the word object's Copies, scaled by the saved
	/// player score. Returns "Random" when there are no copies or none match the character count.
	/// Entries are read as "chars_type-sortIndex-targetTime": the part before '_' must equal
	/// Chars.Length, and the '-' parts are read back by CreateInnerSet.
	/// </summary>
	private string CalculatePlayerLevel(WordObject _wordObject)
	{
		int @int = global::UnityEngine.PlayerPrefs.GetInt("PlayerLevelScore");
		playerScore = @int;
		List<string> list = new List<string>();
		if (_wordObject.Copies == null || _wordObject.Copies.Count == 0)
		{
			return "Random";
		}
		for (int i = 0; i < _wordObject.Copies.Count; i++)
		{
			if (int.Parse(_wordObject.Copies[i].Split('_')[0]) == _wordObject.Chars.Length)
			{
				list.Add(_wordObject.Copies[i]);
			}
		}
		Debug.Log("Referance List Count: " + list.Count);
		if (list.Count == 0)
		{
			return "Random";
		}
		// The score picks a position from the end of the matching list: index = round((n-1) -
		// score*(n-1)/100). For example, 5 matches and score 50 give 4 - 2 = 2, so index 2. Score
		// 0 picks the last entry and score 100 picks the first.
		float num = (float)@int * ((float)list.Count - 1f) / 100f;
		float f = (float)list.Count - 1f - num;
		int index = (int)global::UnityEngine.Mathf.Round(f);
		// Stored only as display text, in the form "2/4".
		hardnessText = (float)list.Count - 1f - num + "/" + ((float)list.Count - 1f);
		Debug.Log(string.Concat("Level : ", global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"), "  Selected ReverseScale : ", f));
		Debug.Log("Level With Player Score : " + list[index]);
		return list[index];
	}

	public void Message()
	{
		Debug.Log("Change");
	}

	public void RateUsEvent()
	{
		// The advantage pack is offered once after level 50 if no package timer or expiry is
		// stored. Otherwise the rate prompt comes on levels past 45 that are multiples of 30, such
		// as 60 and 90.
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") > 50 && global::UnityEngine.PlayerPrefs.GetFloat("PackageTimer") <= 0f && global::UnityEngine.PlayerPrefs.GetInt("AdvantagePack") == 0 && !global::UnityEngine.PlayerPrefs.HasKey("ExpireDate"))
		{
			storePanel.GetComponent<StorePanelinitializer>().AdvantagePackagePanelActivation(true);
			global::UnityEngine.PlayerPrefs.SetInt("AdvantagePack", 1);
		}
		else if (global::UnityEngine.PlayerPrefs.GetInt("RateUs") == 0)
		{
			int @int = global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel");
			if (@int > 45 && @int % 30 == 0 && (bool)GameObject.Find("RateUs"))
			{
				GameObject.Find("RateUs").GetComponent<RateUsController>().RateUsEvent();
			}
		}
	}

	/// <summary>
	/// Walks layers from top to bottom. Layers up to lastSubmittedSet are made playable; later ones
	/// are lowered 0.3 and disabled, and Up raises them again by the same amount.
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
					if (tutorialDelay > 0f)
					{
						giftButton.SetActive(false);
						hintButton.SetActive(false);
					}
					// The gift and hint buttons stay hidden during the tutorial wait.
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
					string activeSceneName = "Seviye-" + (levelIndex + 1) + "/Layer : " + (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedSet") + 1) + "/GridType : " + activeWordObject.GridType + "/SortingType : " + sortingIndex;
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
		// The hint tutorial is shown on level 1 until it is dismissed. Input stays off until
		// HintSkip.
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 1 && PlayerPrefsController.GetTutorialIndex() != 2)
		{
			activation = false;
			hintMask.GetComponent<Image>().raycastTarget = true;
			hintMask.GetComponent<Image>().DOFade(0.45f, 0.5f);
			GameObject gameObject = GameObject.Find("HintTutorialText");
			GameObject gameObject2 = GameObject.Find("Sticker3");
			GameObject gameObject3 = GameObject.Find("Sticker3_1");
			gameObject.GetComponent<Text>().DOFade(1f, 0.5f);
			gameObject2.GetComponent<Image>().DOFade(1f, 0.5f);
			gameObject3.GetComponent<Image>().DOFade(1f, 0.5f);
			GameObject.Find("HintText").GetComponent<Text>().enabled = false;
			GameObject.Find("HintTextFrame").GetComponent<Image>().enabled = false;
		}
	}

	public void HintSkip()
	{
		// Ignored during the first three seconds so the tutorial's own touch cannot close it.
		if (Time.timeSinceLevelLoad > 3f)
		{
			PlayerPrefsController.SetTutorialIndex(2);
			hintMask.GetComponent<Image>().raycastTarget = false;
			hintMask.GetComponent<Image>().DOFade(0f, 0.2f);
			Camera.main.GetComponent<InputManager>().activation = true;
			GameObject gameObject = GameObject.Find("HintTutorialText");
			GameObject gameObject2 = GameObject.Find("Sticker3");
			GameObject gameObject3 = GameObject.Find("Sticker3_1");
			gameObject.GetComponent<Text>().DOFade(0f, 0.2f);
			gameObject2.GetComponent<Image>().DOFade(0f, 0.2f);
			gameObject3.GetComponent<Image>().DOFade(0f, 0.2f);
			GameObject.Find("HintText").GetComponent<Text>().enabled = true;
			GameObject.Find("HintTextFrame").GetComponent<Image>().enabled = true;
			global::UnityEngine.PlayerPrefs.SetInt("HintTutorial", 1);
		}
	}

	private IEnumerator SetGroupState(WordCanvas currentGroup, float delay, bool state)
	{
		yield return new WaitForSeconds(delay);
		currentGroup.SetState(currentGroup);
	}

	private void Start()
	{
		if ((bool)GameObject.Find("S&M"))
		{
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>().CheckFadeFlag();
		}
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") >= 10 && global::UnityEngine.PlayerPrefs.GetInt("NotifFlag") == 0 && (bool)GameObject.Find("S&M"))
		{
			global::UnityEngine.PlayerPrefs.SetInt("NotifFlag", 1);
			Debug.Log("NOTIFICATION");
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>()
				.FirebaseStart();
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<MusicManager>()
				.StartNotif();
			GameObject.Find("S&M").transform.GetChild(0).GetComponent<NotificationExample>()
				.StartNotif();
		}
		// The wrong-direction counter restarts with each level load.
		backFlagCount = 0;
		Answers.LogLevelStart("Level: " + (levelIndex + 1));
		// A saved layer index beyond this level's layers is clamped to the last layer.
		if (groups.Length <= lastSubmittedSet)
		{
			lastSubmittedSet = groups.Length - 1;
		}
		bool flag = false;
		// If the saved layer cannot be set up, progress falls back to layer 0. If that also fails,
		// the level is skipped by advancing LastSubmittedLevel and reloading, or by going to
		// EndScene after the last level.
		try
		{
			groups[lastSubmittedSet].transform.GetChild(0).GetComponent<GroupController>().SetGroup();
		}
		catch (Exception ex)
		{
			flag = true;
			Fabric.Crashlytics.Crashlytics.RecordCustomException("Bölümden kat silinmiş olabilir? : " + global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"), "thrown exception", ex.Message);
		}
		if (!flag)
		{
			return;
		}
		global::UnityEngine.PlayerPrefs.SetInt("LastSubmittedSet", 0);
		lastSubmittedSet = 0;
		try
		{
			groups[0].transform.GetChild(0).GetComponent<GroupController>().SetGroup();
		}
		catch (Exception ex2)
		{
			Fabric.Crashlytics.Crashlytics.RecordCustomException("Bölüm de hiç kat yok! : " + global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"), "thrown exception", ex2.Message);
			global::UnityEngine.PlayerPrefs.SetInt("LastSubmittedLevel", global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") + 1);
			if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") >= global::UnityEngine.PlayerPrefs.GetInt("LevelCount"))
			{
				Application.LoadLevel("EndScene");
			}
			else
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

	private IEnumerator SetBottomCanvasWithDelay(GroupController currentGroup)
	{
		yield return new WaitForSeconds(1f);
		currentGroup.SetBottomCanvas();
	}

	/// <summary>
	/// True when the current layer is the last one.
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
	/// Moves to the next layer: sets up the group, slides it up 0.3 and logs it. isEdited and
	/// isSliding clear only when the slide finishes.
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
			int num = groups[wordIndex].transform.GetChild(0).GetComponent<GroupController>().sortingIndex;
			string screenName = "Seviye-" + (levelIndex + 1) + "/Layer : " + (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedSet") + 1) + "/GridType : " + wordObject.GridType + "/SortingType : " + num;
			googleAnalytics.LogScreen(screenName);
			Debug.Log("Scene Name : " + screenName);
		}
	}

	public void Back()
	{
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Removes every dot selected after currentDot, so dragging back onto an earlier tile shortens
	/// the chain to end at it.
	/// </summary>
	public void RollBack(GameObject currentDot)
	{
		int num = 0;
		for (int num2 = dots.Count - 1; num2 >= 0; num2--)
		{
			if (dots[num2] != currentDot)
			{
				num++;
				continue;
			}
			Debug.Log("Break: " + num2);
			break;
		}
		Debug.Log(num);
		for (int num3 = 0; num3 < num; num3++)
		{
			dots[dots.Count - 1].GetComponent<CheckPosition>().Activate(false, 0.01f);
			dots.RemoveAt(dots.Count - 1);
		}
	}

	public void ChangeSortingType()
	{
		if ((bool)groupController && activation && !groupController.isSliding && !isSliding)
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
		if ((bool)groupController && activation && !groupController.isSliding && !isSliding)
		{
			groupController.Solve(false);
		}
	}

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
			string text = string.Empty;
			for (int i = 0; i < dots.Count; i++)
			{
				text += dots[i].transform.GetChild(0).GetComponent<Text>().text;
			}
			currentTextBG.gameObject.SetActive(true);
			// Background width grows 55 per letter over a base of 100. For example, 5 letters give
			// 375.
			currentTextBG.GetComponent<RectTransform>().sizeDelta = new Vector2(100f + (float)text.Length * 55f, 225f);
			currentText.text = text;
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
				SetArrowPos(activeArrows.transform.GetChild(j), dots[j].transform.position, dots[j + 1].transform.position);
			}
		}
	}

	/// <summary>
	/// 57.29578 converts radians to degrees. Subtracting 90 turns the arrow's local up axis toward
	/// pos2.
	/// </summary>
	public void SetArrowPos(Transform thisArrow, Vector3 pos1, Vector3 pos2)
	{
		thisArrow.position = (pos1 + pos2) / 2f;
		Vector3 vector = pos2 - pos1;
		vector.Normalize();
		float z = global::UnityEngine.Mathf.Atan2(vector.y, vector.x) * 57.29578f;
		thisArrow.rotation = Quaternion.Euler(0f, 0f, z - 90f);
	}

	/// <summary>
	/// Arrows are pooled between the passive and active parents. The active count is always kept at
	/// dots.Count - 1, one arrow between each pair.
	/// </summary>
	public void ArrowCheck()
	{
		if (dots.Count > 1)
		{
			if (activeArrows.transform.childCount > dots.Count - 1)
			{
				while (activeArrows.transform.childCount > dots.Count - 1)
				{
					GameObject gameObject = activeArrows.transform.GetChild(activeArrows.transform.childCount - 1).gameObject;
					gameObject.transform.SetParent(passiveArrows.transform);
					gameObject.transform.localPosition = Vector3.zero;
				}
			}
			else
			{
				while (activeArrows.transform.childCount < dots.Count - 1)
				{
					GameObject gameObject2 = passiveArrows.transform.GetChild(0).gameObject;
					gameObject2.transform.SetParent(activeArrows.transform);
					gameObject2.transform.localPosition = Vector3.zero;
				}
			}
			for (int i = 0; i < dots.Count - 1; i++)
			{
				SetArrowPos(activeArrows.transform.GetChild(i), dots[i].transform.position, dots[i + 1].transform.position);
			}
		}
		else if (activeArrows.transform.childCount > 0)
		{
			int childCount = activeArrows.transform.childCount;
			for (int j = 0; j < childCount; j++)
			{
				GameObject gameObject3 = activeArrows.transform.GetChild(0).gameObject;
				gameObject3.transform.SetParent(passiveArrows.transform);
				gameObject3.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// A tile is accepted only if it is next to the last selected one. Touching an already chosen
	/// tile rolls back to it. In click mode, a far tile ends the selection, and a new tile that
	/// completes a word ends it at once.
	/// </summary>
	public void TouchDot(int index, GameObject currentDot)
	{
		if (isActive && !guideFlag && touchFlag)
		{
			if (dots.Count == 0)
			{
				dots.Add(currentDot);
				if ((bool)GameObject.Find("S&M"))
				{
					GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>()
						.PlaySound(2);
				}
				currentDot.GetComponent<CheckPosition>().Activate(true, 0.01f);
			}
			else
			{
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
							if ((bool)GameObject.Find("S&M"))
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
						if ((bool)GameObject.Find("S&M"))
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
	/// Waits 0.5 s plus 0.15 s per tile so the score animation ends first. For example, 4 tiles
	/// give 1.1 s. Either the gift is shown or an interstitial, never both.
	/// </summary>
	private IEnumerator RestartWithDelay(int dotsLenght)
	{
		Answers.LogLevelEnd("Level: " + global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"), Time.timeSinceLevelLoad, true, new Dictionary<string, object> { { "Süre: ", Time.timeSinceLevelLoad } });
		yield return new WaitForSeconds(0.5f + (float)dotsLenght * 0.15f);
		global::UnityEngine.PlayerPrefs.SetFloat("GameplayTimer", global::UnityEngine.PlayerPrefs.GetFloat("GameplayTimer") + Time.timeSinceLevelLoad);
		if (CollectGiftCheck())
		{
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			adManager.ShowInterstitial(Time.timeSinceLevelLoad);
		}
		yield return new WaitForSeconds(1f);
		if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") >= global::UnityEngine.PlayerPrefs.GetInt("LevelCount"))
		{
			Application.LoadLevel("EndScene");
		}
		else
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	private void SlideSound()
	{
		if ((bool)GameObject.Find("S&M"))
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
	/// True only when every consecutive pair in the list is adjacent. Zero or one tile counts as
	/// true.
	/// </summary>
	private bool WriteWordWithGameobjects(List<GameObject> charGameObjects)
	{
		int num = 0;
		for (int i = 0; i < charGameObjects.Count - 1; i++)
		{
			if (charGameObjects[i].GetComponent<CheckPosition>().IsNearObject(charGameObjects[i + 1].transform))
			{
				num++;
			}
		}
		if (num == charGameObjects.Count - 1)
		{
			Debug.Log("2. Kelime Yazılabilir.");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes up to 50 random attempts to pick, from the free tiles, one tile per letter of
	/// targetWord in order, then tests whether that chain is adjacent. Reseeding from the clock
	/// here replaces the level seed set earlier in this session.
	/// </summary>
	private bool WriteWord(string targetWord, List<GameObject> otherCharObjects)
	{
		List<GameObject> list = new List<GameObject>();
		int num = 0;
		List<GameObject> list2 = new List<GameObject>();
		global::UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
		for (int i = 0; i < 50; i++)
		{
			ListBulk(list, otherCharObjects);
			list2 = new List<GameObject>();
			while (num < targetWord.Length)
			{
				GameObject gameObject = list[global::UnityEngine.Random.Range(0, list.Count)].gameObject;
				if (gameObject.transform.GetChild(0).GetComponent<Text>().text == targetWord.Substring(num, 1))
				{
					list2.Add(gameObject);
					list.Remove(gameObject);
					num++;
				}
			}
			num = 0;
			if (WriteWordWithGameobjects(list2))
			{
				Debug.Log("Yazılabilir");
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the first current word that differs from the spelled text and asks whether it can
	/// still be formed from the tiles not in dots.
	/// </summary>
	private bool IsPossible(List<string> directionWordList)
	{
		string text = string.Empty;
		for (int i = 0; i < dots.Count; i++)
		{
			text += dots[i].transform.GetChild(0).GetComponent<Text>().text;
		}
		List<GameObject> list = new List<GameObject>();
		Transform parent = dots[0].transform.parent;
		GameObject item = null;
		for (int j = 0; j < parent.childCount; j++)
		{
			if (!dots.Contains(parent.GetChild(j).gameObject))
			{
				list.Add(parent.GetChild(j).gameObject);
			}
		}
		string text2 = string.Empty;
		for (int k = 0; k < groupController.currentWords.Count; k++)
		{
			Debug.Log(text + " ??? " + groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false)));
			if (text != groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false)))
			{
				text2 = groupController.currentWords[k].ToUpper(new CultureInfo("tr-TR", false));
				break;
			}
		}
		Debug.Log("Diğer Doğru Kelime : " + text2 + " Liste : " + list.Count);
		return WriteWord(text2, list);
	}

	/// <summary>
	/// Accepts a spelled word only if the chosen tiles are consecutive and, where possible, belong
	/// to one word. Tile names are read as "position-wordIndex", so renaming the tile prefabs
	/// breaks this check.
	/// </summary>
	private bool CheckDirection()
	{
		List<int> list = new List<int>();
		List<string> list2 = new List<string>();
		string text = string.Empty;
		for (int i = 0; i < dots.Count; i++)
		{
			text += dots[i].transform.GetChild(0).GetComponent<Text>().text;
		}
		for (int j = 0; j < dots.Count; j++)
		{
			list.Add(int.Parse(dots[j].transform.name.Split('-')[0]));
			if (!list2.Contains(dots[j].transform.name.Split('-')[1]))
			{
				list2.Add(dots[j].transform.name.Split('-')[1]);
			}
		}
		// After sorting, positions must step by exactly 1. For example, 3,4,5 passes while 3,5,6
		// sets the flag.
		list.Sort();
		bool flag = false;
		for (int k = 0; k < list.Count - 1; k++)
		{
			if (list[k] - list[k + 1] != -1)
			{
				flag = true;
				break;
			}
		}
		// The tiles come from more than one word. This is only allowed in a two-word layer, either
		// when the other word can still be traced through the untouched tiles or once one word is
		// already solved.
		if (list2.Count > 1)
		{
			if (groupController.currentWords.Count == 2 && groupController.correctWordCount == 0)
			{
				if (IsPossible(list2))
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
			}
			else if (groupController.currentWords.Count == 2 && groupController.correctWordCount == 1)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
		}
		else
		{
			// The tiles come from a single word: the spelled text must equal that word in the same
			// Turkish casing, so a word traced backwards is rejected.
			Debug.Log("Direction Check : " + groupController.currentWords[int.Parse(list2[0])].ToUpper(new CultureInfo("tr-TR", false)) + " ___ " + text);
			if (groupController.currentWords[int.Parse(list2[0])].ToUpper(new CultureInfo("tr-TR", false)) == text)
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
		}
		if (flag)
		{
			backFlagCount++;
		}
		// The back-direction hint is shown the first time ever, then on every second wrong attempt
		// in the session, because backFlagCount is reset in Start.
		if (flag && (global::UnityEngine.PlayerPrefs.GetInt("BackFlag") == 0 || backFlagCount % 2 == 0))
		{
			GameObject gameObject = GameObject.Find("BackTutorialText");
			GameObject gameObject2 = GameObject.Find("Sticker2");
			GameObject gameObject3 = GameObject.Find("Sticker2_1");
			// Completes any running fades first so repeated triggers restart the hint from a clean
			// state.
			DOTween.Kill(gameObject, true);
			DOTween.Kill(gameObject2, true);
			DOTween.Kill(gameObject3, true);
			gameObject.GetComponent<Text>().DOFade(1f, 0.5f);
			gameObject2.GetComponent<Image>().DOFade(1f, 0.5f);
			gameObject3.GetComponent<Image>().DOFade(1f, 0.5f);
			gameObject.GetComponent<Text>().DOFade(0f, 0.5f).SetDelay(5.5f);
			gameObject2.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(5.5f);
			gameObject3.GetComponent<Image>().DOFade(0f, 0.5f).SetDelay(5.5f);
			global::UnityEngine.PlayerPrefs.SetInt("BackFlag", 1);
		}
		if (flag)
		{
			return false;
		}
		return true;
	}

	public void FrozenTutorialTrigger()
	{
		GameObject gameObject = GameObject.Find("IceTutorialText");
		GameObject gameObject2 = GameObject.Find("Sticker_Ice");
		GameObject gameObject3 = GameObject.Find("Sticker_Ice2");
		if (gameObject.GetComponent<Text>().color.a == 0f)
		{
			gameObject.GetComponent<Text>().DOFade(1f, 0.2f);
			gameObject2.GetComponent<Image>().DOFade(1f, 0.2f);
			gameObject3.GetComponent<Image>().DOFade(1f, 0.2f);
			gameObject.GetComponent<Text>().DOFade(0f, 0.2f).SetDelay(3.5f);
			gameObject2.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(3.5f);
			gameObject3.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(3.5f);
		}
	}

	/// <summary>
	/// Animates a wrong-direction word into its bottom slots and back. Input stays off until the
	/// tiles return. Return delay = 0.65 + (count-1)*0.1; for example, 4 tiles give 0.95 s, plus
	/// 0.1 s per tile.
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
				.SetDelay((float)i * 0.1f);
			iTween.ScaleTo(dots[i].gameObject, iTween.Hash("delay", (float)i * 0.05f, "scale", Vector3.one * 0.27f, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc));
			GameObject refObject = dots[i];
			float num = 0.65f + (float)(dots.Count - 1) * 0.1f;
			if (i == dots.Count - 1)
			{
				dots[i].transform.DOMove(position, 0.4f).SetDelay(num + (float)i * 0.1f).OnComplete(delegate
				{
					RollBackSingleObject(refObject, true);
				});
			}
			else
			{
				dots[i].transform.DOMove(position, 0.4f).SetDelay(num + (float)i * 0.1f).OnComplete(delegate
				{
					RollBackSingleObject(refObject);
				});
			}
			iTween.ScaleTo(dots[i].gameObject, iTween.Hash("delay", num + (float)i * 0.05f, "scale", localScale, "time", 0.55f, "easetype", iTween.EaseType.easeInSine));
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
	/// Ends the selection early as soon as the chosen tiles spell a word, without waiting for
	/// release.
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
			int index = groupController.DoubleCheckWords(wordCheck);
			Free();
		}
	}

	/// <summary>
	/// Clears a selection without any scoring and snaps the tiles back to their stored positions.
	/// </summary>
	public void ForceFree()
	{
		bool isCompleted = false;
		int childCount = activeArrows.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject gameObject = activeArrows.transform.GetChild(0).gameObject;
			gameObject.transform.SetParent(passiveArrows.transform);
			gameObject.transform.localPosition = Vector3.zero;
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
	/// Ends a selection. The arrows always return to the pool; the dots are scored, rolled back or
	/// shaken depending on the checks; and dots is always cleared at the end.
	/// </summary>
	public void Free()
	{
		bool isCompleted = false;
		int childCount = activeArrows.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject gameObject = activeArrows.transform.GetChild(0).gameObject;
			gameObject.transform.SetParent(passiveArrows.transform);
			gameObject.transform.localPosition = Vector3.zero;
		}
		if (dots.Count > 0)
		{
			string wordCheck = string.Empty;
			for (int j = 0; j < dots.Count; j++)
			{
				wordCheck += dots[j].transform.GetChild(0).GetComponent<Text>().text;
			}
			// DoubleCheckWords > -1 means the text matches a word of the layer. The direction is
			// checked only after that.
			if (groupController.DoubleCheckWords(wordCheck) > -1)
			{
				int num = groupController.DoubleCheckWords(wordCheck);
				if (CheckDirection())
				{
					int targetIndex = groupController.CheckWords(wordCheck);
					int goldenBonus = 0;
					for (int m = 0; m < dots.Count; m++)
					{
						if (dots[m].CompareTag("Golden"))
						{
							// A single golden tile is enough for a 100 bonus on every tile of the
							// word. Without one, golden styling is removed from all the tiles.
							goldenBonus = 100;
							GameObject gameObject2 = global::UnityEngine.Object.Instantiate(Resources.Load<GameObject>("StarBomb"));
							gameObject2.transform.position = dots[m].transform.position;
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
						// Reparenting into the bottom slot lets the DOLocalMove to zero below fly
						// each tile into its slot.
						dots[k].transform.SetParent(groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform);
						// The layer is complete when every word is found. The bottom canvas slides
						// away after a delay, two seconds longer while the group is still sliding.
						if (groupController.correctWordCount == groupController.currentWords.Count)
						{
							touchFlag = false;
							float num2 = 0f;
							if (groupController.isSliding)
							{
								num2 = 2f;
							}
							Invoke("SlideSound", 1.7f + num2);
							groupController.bottomCanvas.transform.DOMoveX(-10f, 1f).SetRelative().SetEase(Ease.InOutBack)
								.SetDelay(1.5f + num2);
							isCompleted = true;
							isSliding = true;
						}
						else
						{
							isEdited = true;
						}
						Transform tempCell = dots[k].transform;
						if (k == 0)
						{
							GetComponent<ScoreController>().EarnScore(0);
						}
						dots[k].transform.DOKill();
						// Only the last tile carries isLast and the completion flag, so the set
						// bonus is awarded once per word.
						if (k == dots.Count - 1)
						{
							dots[k].transform.DOLocalMove(Vector3.zero, 0.4f).OnComplete(delegate
							{
								BlockShake(tempCell, true, isCompleted, goldenBonus);
							}).SetDelay((float)k * 0.1f);
						}
						else
						{
							dots[k].transform.DOLocalMove(Vector3.zero, 0.4f).OnComplete(delegate
							{
								BlockShake(tempCell, false, false, goldenBonus);
							}).SetDelay((float)k * 0.1f);
						}
						groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform.GetChild(0).transform.localScale = new Vector3(1f, 0f, 0f);
						groupController.bottomCanvas.GetChild(targetIndex).GetChild(k).transform.GetChild(0).gameObject.SetActive(false);
						iTween.ScaleTo(dots[k].gameObject, iTween.Hash("delay", (float)k * 0.05f, "scale", Vector3.one * 0.23f, "time", 0.15f, "easetype", iTween.EaseType.easeOutCirc));
					}
				}
				else
				{
					WordRollBack(num);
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
		// On completion, progress is saved. Finishing the last layer advances LastSubmittedLevel,
		// raises the record if needed and schedules the reload. LastSubmittedSet is written either
		// way, so a restart resumes at the right layer.
		if (isCompleted)
		{
			groupCount--;
			lastSubmittedSet++;
			if (groupCount <= 0 || lastSubmittedSet == currentWordGame.wordObjects.Count)
			{
				if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
				{
					PlayerPrefsController.SetTutorialIndex(1);
				}
				isFinished = true;
				lastSubmittedSet = 0;
				global::UnityEngine.PlayerPrefs.SetInt("LastSubmittedLevel", global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel") + 1);
				if (global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedRecord") < global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"))
				{
					global::UnityEngine.PlayerPrefs.SetInt("LastSubmittedRecord", global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel"));
				}
				GameObject.Find("HintButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("HintIcon").transform.GetChild(0).gameObject.SetActive(false);
				GameObject.Find("GiftButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("MixButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				GameObject.Find("SkipButton").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
				StartCoroutine(RestartWithDelay(dots.Count));
			}
			global::UnityEngine.PlayerPrefs.SetInt("LastSubmittedSet", lastSubmittedSet);
		}
		dots.Clear();
	}

	/// <summary>
	/// A gift is given on every 50th level (50, 100, …), never at 0.
	/// </summary>
	public bool CollectGiftCheck()
	{
		int @int = global::UnityEngine.PlayerPrefs.GetInt("LastSubmittedLevel");
		if (@int > 0 && @int % 50 == 0)
		{
			CollectGift();
			return true;
		}
		return false;
	}

	public void CollectGift()
	{
		global::UnityEngine.PlayerPrefs.SetInt("HintCount", global::UnityEngine.PlayerPrefs.GetInt("HintCount") + 1);
		GameObject gameObject = GameObject.Find("GiftImageSticker");
		GameObject gameObject2 = GameObject.Find("GiftImageText");
		gameObject.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).SetDelay(0.15f);
		gameObject2.transform.DOScale(Vector3.one * 0.5f, 0.8f).SetEase(Ease.OutBack).SetDelay(0.25f);
		gameObject.transform.DOScale(Vector3.zero, 0.3f).SetDelay(2f);
		gameObject2.transform.DOScale(Vector3.zero, 0.4f).SetDelay(2.15f);
	}

	public void ScoreStarEffect(Transform target, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		GameObject createdStarEffect = global::UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ScoreEffect"));
		createdStarEffect.transform.position = target.transform.position;
		Vector3 position = createdStarEffect.transform.position;
		Vector3 position2 = target.transform.position;
		Vector3 vector = new Vector3(position.x + global::UnityEngine.Random.Range(0.1f, 0.3f), position2.y - 1f, 0f);
		Vector3 position3 = GameObject.Find("PlayerScore").transform.position;
		Vector3[] path = new Vector3[5]
		{
			createdStarEffect.transform.position,
			(vector + createdStarEffect.transform.position) / 2f + Vector3.left * 0.2f,
			vector,
			(vector + position3) / 2f + Vector3.right * 0.2f,
			position3
		};
		createdStarEffect.transform.DOPath(path, 0.7f, PathType.CatmullRom, PathMode.Ignore, 10).SetEase(Ease.InSine).OnComplete(delegate
		{
			StarDestroy(createdStarEffect, isLast, submitSet, goldenBonus);
		});
	}

	/// <summary>
	/// Each tile earns 20 plus the golden bonus. The last tile also closes the word, and the set
	/// score is added once the layer is complete.
	/// </summary>
	private void StarDestroy(GameObject createdStarEffect, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		GetComponent<ScoreController>().EarnScore(20 + goldenBonus);
		Debug.Log("Earn > " + (20 + goldenBonus));
		if (isLast)
		{
			GetComponent<ScoreController>().EarnScore(0, true);
		}
		global::UnityEngine.Object.Destroy(createdStarEffect);
		createdStarEffect = null;
		if (submitSet)
		{
			GetComponent<ScoreController>().EarnSetScore();
		}
	}

	public void BlockShake(Transform target, bool isLast = false, bool submitSet = false, int goldenBonus = 0)
	{
		ScoreStarEffect(target, isLast, submitSet, goldenBonus);
		target.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 0.1f).SetRelative();
	}

	/// <summary>
	/// Escape closes the store if it is open; otherwise it returns to the menu. A drag is scored
	/// only on release.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if ((bool)GetComponent<StoreController>() && GetComponent<StoreController>().storePanelState)
			{
				GetComponent<StoreController>().StorePanelActivation(false);
			}
			else
			{
				Back();
			}
		}
		if (Input.GetMouseButtonDown(0) && (bool)groupController && !groupController.isSliding)
		{
			if (dots.Count == 0)
			{
				// A new list is created only when nothing is selected.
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
