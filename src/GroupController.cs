/*
 * Runs one word puzzle board: the children of this object are letter tiles that Awake fills from a
 * grid layout loaded from Resources, and a panel found by name holds one row of answer slots per
 * word, which hints reveal. Awake's call order matters: tile names and letters come first, then
 * the answer slot lists, and only then the seeded copy, frozen and golden markers that refer to
 * both. Player actions arrive through Copy, which reveals the next answer letter;
 * ChangeSortingType, which slides the tiles into the next layout; and Solve, which touches every
 * tile in answer order through InputManager. Outside tutorials each of these spends a stored
 * power-up, and each opens the store when its count is zero. CheckWords counts found words and, on
 * the last one, logs the round, adjusts the stored score and hands the word object back to
 * InputManager after a delay, while PlayerPrefsController's tutorial index chains the hint, mixer,
 * skip, ice and golden tutorial steps.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System;
using Random = UnityEngine.Random;

public class GroupController : MonoBehaviour {
    /// <summary>
    /// Time limit in the same units as InputManager.levelTimer; CalculatePlayerScore adds 5 when
    /// the timer is at or below it and takes 5 otherwise.
    /// </summary>
    public int targetTime;

    /// <summary>
    /// Compared as text with the part after the first '-' of each GridList entry's GridType, so
    /// only entries of the matching type are used for this board.
    /// </summary>
    [Header("0:Stil;1:R-B;2:R-P;3:B-P")]
    public int type;

    /// <summary>
    /// Set in Awake to the stored LastSubmittedLevel.
    /// </summary>
    public int index;

    /// <summary>
    /// Incremented by CheckWords on each matching word; when it reaches the number of words, the
    /// round ends.
    /// </summary>
    public int correctWordCount;

    public WordObject currentWordObject;

    /// <summary>
    /// Same list as currentWordObject.WordList, assigned in Awake; words are compared after
    /// Turkish-culture upper-casing.
    /// </summary>
    public List<string> currentWords;

    /// <summary>
    /// Entries have the form "restraint_tile_char": copy colour 1 to 3, child index of the tile,
    /// and index of the letter across the words. SetRandomCopies writes at most one entry and
    /// SetCopies reads them.
    /// </summary>
    public List<string> localCopies;

    /// <summary>
    /// Holds one row per word and one slot per letter in each row, with the slot's child 0 holding
    /// the letter Text; found by name from the part of the parent's name after '_'.
    /// </summary>
    public Transform bottomCanvas;

    /// <summary>
    /// Answer slots in column order: the first letter of every word, then the second letter of
    /// every word, and so on. Copy reveals them from front to back.
    /// </summary>
    public List<GameObject> copyObjectList;

    /// <summary>
    /// Answer slots in reading order, word by word, so an index into this list counts letters
    /// across all the words; SetCopyBottom indexes it that way.
    /// </summary>
    public List<GameObject> copyObjectListLinear;

    /// <summary>
    /// Number of column-ordered slots revealed by hints; the slots before this index are shown at
    /// startup, and Copy moves it past slots that are already visible.
    /// </summary>
    public int copyIndex;

    public int copyCount;

    public int mixerCount;

    public int skipCount;

    public int giftCount;

    /// <summary>
    /// Letters in the same order as copyObjectList, so its length is the upper bound on copyIndex
    /// in Copy.
    /// </summary>
    private string copyCharSet = string.Empty;

    /// <summary>
    /// Set when RestartDelay starts.
    /// </summary>
    public bool isFinished;

    private Text hintText;

    private Text mixerText;

    private Text skipText;

    /// <summary>
    /// Index of the layout picked at random in SetCharsFromResources; SendScreenLog reports it when
    /// targetSortingTypeIndex is -1.
    /// </summary>
    public int sortingIndex;

    /// <summary>
    /// A value of -1 makes SetCharsFromResources pick a seeded random layout and keeps CheckWords
    /// from calling CalculatePlayerScore; any other value selects that layout directly.
    /// </summary>
    public int targetSortingTypeIndex;

    /// <summary>
    /// Current layout as '-' separated character indices, one per tile slot: slot k shows the
    /// character of Chars at the k-th number.
    /// </summary>
    private string targetSortingType;

    /// <summary>
    /// Every layout of the matching GridList entry; ChangeSortingType steps through them cyclically
    /// through modeListIndex.
    /// </summary>
    public List<string> allActiveList;

    public int modeListIndex;

    /// <summary>
    /// Sorting orders of each slot's CellSprite, captured before a mixer slide and applied again by
    /// slot afterwards, so the layering belongs to the position and not to the tile.
    /// </summary>
    private List<int> layerList;

    /// <summary>
    /// While set, ChangeSortingType is refused. Start, Solve and a mixer slide set it, and
    /// SlideDeactive and ResetRaycast clear it. CheckWords also adds 2 seconds to the end of the
    /// round while it is set.
    /// </summary>
    public bool isSliding;

    /// <summary>
    /// Tiles sorted by character index in SortChildObjects; Solve touches them in that order.
    /// </summary>
    public List<GameObject> linearCellList;

    /// <summary>
    /// Tile chosen by SetRandomFrozen; SetRandomGolden rejects candidates in the same word.
    /// </summary>
    private GameObject frozenGameObject;

    /// <summary>
    /// Tutorial flags, each set when its step starts and cleared when it ends; while the mixer or
    /// skip flag is set, the matching button runs the tutorial hand-off instead of the power-up.
    /// </summary>
    private bool isMixerTutorialInProgress;

    private bool isSkipTutorialInProgress;

    private bool isIceTutorialInProgress;

    private bool isGoldenTutorialInProgress;

    /// <summary>
    /// Invoked 1.2 s after a mixer slide starts, just after RepositionDelay, so the board takes
    /// input again.
    /// </summary>
    private void ResetRaycast()
    {
        transform.parent.gameObject.GetComponent<GraphicRaycaster>().enabled = true;
        isSliding = false;
    }

    /// <summary>
    /// Mixer power-up: each tile moves to its slot in the next layout of allActiveList with a 1 s
    /// tween, and the siblings are then reordered to match. Outside tutorials one mixer is spent
    /// and an Answers event is logged.
    /// </summary>
    public void ChangeSortingType(bool isTutorial = false)
    {
        // Refused while InputManager is editing or a slide is running; in that case only the
        // zero-count store check at the end runs.
        if (!InputManager.isEdited && !isSliding)
        {
            // Tutorial index 2 lets the mixer work with no stored mixers, so the free call from
            // the tutorial reaches the slide.
            if (mixerCount > 0 || PlayerPrefsController.GetTutorialIndex() == 2)
            {
                // The first press during the mixer tutorial only plays the hand-off, which calls
                // back here with isTutorial true once the flag is cleared.
                if (PlayerPrefsController.GetTutorialIndex() == 2 && isMixerTutorialInProgress)
                {
                    OnMixerTutorialButtonClicked();
                }
                else
                {
                    GameObject.Find("MixerImage").GetComponent<Animator>().SetTrigger("Anim");
                    isSliding = true;
                    // Both this board's raycaster and the Canvas raycaster are turned off so
                    // nothing is hit mid-slide; ResetRaycast turns the board's raycaster back on.
                    transform.parent.gameObject.GetComponent<GraphicRaycaster>().enabled = false;

                    Camera.main.GetComponent<InputManager>().ForceFree();
                    GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
                    // An empty layout list skips the slide, and the method still returns without
                    // reaching the store check.
                    if (allActiveList.Count > 0)
                    {
                        layerList = new List<int>();
                        Random.seed = Environment.TickCount;
                        // Example: with three layouts and modeListIndex 2, the next index is 0, so
                        // the mixer cycles through every layout and starts over.
                        modeListIndex = (modeListIndex + 1) % allActiveList.Count;
                        targetSortingType = allActiveList[modeListIndex];
                        var targetList = targetSortingType.Split('-');
                        Debug.Log("Sorting Type: " + targetSortingType);
                        // For each current slot, the tile there is paired with the slot j whose
                        // layout number equals the tile's character index, and is tagged "*j" so
                        // the reorder pass below can find it.
                        for (var index = 0; index < targetList.Length; index++)
                        {
                            var counter = 0;
                            var currentString = string.Empty;
                            // Orders are read by slot before any tile moves, so layerList[k] is
                            // the order slot k had before the slide.
                            layerList.Add(transform.GetChild(index).Find("CellSprite").GetComponent<SpriteRenderer>().sortingOrder);
                            for (var i = 0; i < currentWordObject.WordList.Count; i++)
                            {
                                currentString += currentWordObject.WordList[i];
                                if (int.Parse(targetList[index]) > currentString.Length - 1)
                                {
                                    counter++;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            for (var j = 0; j < targetList.Length; j++)
                            {
                                if (transform.GetChild(index).name.Split('-')[0] == targetList[j])
                                {
                                    Debug.Log("Cell : " + transform.GetChild(index).name + " ___ SortingIndex : " + targetList[j]);
                                    var t = transform.GetChild(index);
                                    t.name = t.name + "*" + j;
                                    // The destination slot's text fades out and returns to its
                                    // earlier alpha one second later, when the moving tile lands.
                                    var a = transform.GetChild(j).GetChild(0).GetComponent<Text>().color.a;
                                    transform.GetChild(j).GetChild(0).GetComponent<Text>().DOFade(0f, 0.3f);
                                    transform.GetChild(j).GetChild(0).GetComponent<Text>().DOFade(a, 0.2f).SetDelay(1);
                                    // Destinations are read from children that have not been
                                    // reordered yet, so each tile flies to where slot j stood
                                    // before the slide.
                                    transform.GetChild(index).DOMove(transform.GetChild(j).position, 1);
                                    break;
                                }
                            }
                        }

                        // After the 1 s tweens, RepositionDelay calls each tile's
                        // CheckPosition.Reposition, and ResetRaycast follows 0.2 s later.
                        Invoke("RepositionDelay", 1);
                        Invoke("ResetRaycast", 1.2f);
                        int nextSlot = 0;
                        // The outer loop repeats the scan once per child, so nextSlot can climb
                        // 0,1,2,... even when the target of the next slot sits earlier in the
                        // child list than the one just placed.
                        for (var i = 0; i < transform.childCount; i++)
                        {
                            for (var j = 0; j < transform.childCount; j++)
                            {
                                if (transform.GetChild(j).name.Contains("*"))
                                {
                                    // Example: with tags *1, *2, *0 in child order, the first scan
                                    // skips *1 and *2 and places *0 at index 0; the second scan
                                    // then places *1 and *2.
                                    if (int.Parse(transform.GetChild(j).name.Split('*')[1]) == nextSlot)
                                    {
                                        transform.GetChild(j).SetSiblingIndex(int.Parse(transform.GetChild(j).name.Split('*')[1]));
                                        nextSlot++;
                                    }
                                }
                            }
                        }

                        // After reordering, slot k gets back the sorting order that slot k had,
                        // and the "*j" tag is cut so the names are "char-word" again.
                        for (var i = 0; i < transform.childCount; i++)
                        {
                            transform.GetChild(i).Find("CellSprite").GetComponent<SpriteRenderer>().sortingOrder = layerList[i];
                            transform.GetChild(i).name = transform.GetChild(i).name.Split('*')[0];
                        }

                        // Tutorial slides are free and are not logged.
                        if (!isTutorial)
                        {
                            PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.MIXER, -1);
                            string eventName = "Karıştır Kullanıldı";
                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters.Add("Level: " + PlayerPrefs.GetInt("LastSubmittedLevel").ToString(), "Karıştır Sayısı: " + PlayerPrefsController.GetPowerUpCount(PowerUps.MIXER).ToString());
                            Answers.LogCustom(eventName, parameters);
                        }
                    }
                }

                return;
            }
        }

        // Reached when the guard refused or the index and count check failed; with no mixers the
        // store opens on tab 1.
        if (mixerCount == 0)
        {
            Camera.main.GetComponent<StoreController>().StorePanelActivation(true);
            GameObject.Find("StorePanel").GetComponent<StorePanelinitializer>().SetStorePanelTabIndex(1);
        }
    }

    /// <summary>
    /// Runs 1 s after a slide starts, when the DOMove tweens end, and calls Reposition on every
    /// tile's CheckPosition.
    /// </summary>
    private void RepositionDelay()
    {
        for (int i = 0; i < transform.childCount; i ++)
        {
            transform.GetChild(i).GetComponent<CheckPosition>().Reposition();
        }
    }

    /// <summary>
    /// Loads the GridList asset, takes the first entry whose CharCount equals the tile count and
    /// whose type matches, picks one layout from it, and writes each tile's name and letter.
    /// gridList[0] is read unconditionally, so if no entry matches, the read throws.
    /// </summary>
    private void SetCharsFromResources()
    {
        var currentChildren = transform.childCount;
        allActiveList = new List<string>();
        var targetGrid = Resources.Load<MySingleGridObject>("GridList");
        var gridList = new List<SingleGrid>();
        targetSortingType = string.Empty;
        for (int i = 0; i < targetGrid.singleGridList.Count; i++)
        {
            if (currentChildren == int.Parse(targetGrid.singleGridList[i].CharCount) && type.ToString() == targetGrid.singleGridList[i].GridType.Split('-')[1])
            {
                gridList.Add(targetGrid.singleGridList[i]);
                Debug.Log("Cell Count : " + currentChildren + " Sorting : " + targetGrid.singleGridList[i].GridType);
                // The break keeps at most one entry, so gridList.Count is 1 and the Random.Range
                // over it below yields 0, though the draw still advances the generator.
                break;
            }
        }
        for (int i = 0; i < gridList[0].SortingIndexes.Count; i++)
        {
            allActiveList.Add(gridList[0].SortingIndexes[i]);
        }

        // Level 0 uses a fixed seed, so the first level gets the same layout every time for a
        // given grid entry.
        if (PlayerPrefs.GetInt("LastSubmittedLevel") == 0)
        {
            Random.InitState(45);
            var tempGrid = gridList[Random.Range(0, gridList.Count)];
            sortingIndex = Random.Range(0, tempGrid.SortingIndexes.Count);
            modeListIndex = sortingIndex;
            targetSortingType = tempGrid.SortingIndexes[sortingIndex];
        }
        else if (targetSortingTypeIndex == -1)
        {
            // The seed combines the stored Seed, the level and InputManager.seedIndex, and the +1s
            // keep a zero level or index from zeroing the product. Example: Seed 7, level 3 and
            // seedIndex 0 give 7*4*1 = 28.
            Random.InitState(PlayerPrefs.GetInt("Seed") * (PlayerPrefs.GetInt("LastSubmittedLevel") + 1) * (InputManager.seedIndex + 1));
            var tempGrid = gridList[Random.Range(0, gridList.Count)];
            sortingIndex = Random.Range(0, tempGrid.SortingIndexes.Count);
            modeListIndex = sortingIndex;
            targetSortingType = tempGrid.SortingIndexes[sortingIndex];
        }
        else
        {
            Debug.Log("Target Sorting Index : " + targetSortingTypeIndex);
            Debug.Log("Target Grid List Index : " + int.Parse(currentWordObject.GridType.Split('_')[1]));
            // A fixed layout index also becomes the mixer's starting point.
            modeListIndex = targetSortingTypeIndex;
            targetSortingType = gridList[0].SortingIndexes[targetSortingTypeIndex];
        }

        var targetList = targetSortingType.Split('-');
        Debug.Log("Sorting Type: " + targetSortingType);
        // Tile index maps to a position in Chars through the layout. For words "CAT","DOG" and a
        // layout entry of 4: "CAT" ends at index 2, so wordIndex is 1 and the tile is named
        // "4-1" with the letter O.
        for (var index = 0; index < targetList.Length; index++)
        {
            var wordIndex = 0;
            var currentString = string.Empty;
            for (var i = 0; i < currentWordObject.WordList.Count; i++)
            {
                currentString += currentWordObject.WordList[i];
                if (int.Parse(targetList[index]) > currentString.Length - 1)
                {
                    wordIndex++;
                }
                else
                {
                    break;
                }
            }

            transform.GetChild(index).name = targetList[index] + "-" + wordIndex;
            // The letter is the character of Chars at the layout number, so Chars must be longer
            // than the largest number in the layout.
            transform.GetChild(index).GetChild(0).GetComponent<Text>().text = currentWordObject.Chars.Substring(
                int.Parse(targetList[index]), 1);
        }
    }

    /// <summary>
    /// Always shows the real category, whereas Awake shows "Hidden Category" for hidden games or
    /// categories containing '*'.
    /// </summary>
    public void ShowCategory()
    {
        GameObject.Find("Category").GetComponent<Text>().text = currentWordObject.Category;
    }

    /// <summary>
    /// Skip power-up: plays the answer by touching every tile in character order through
    /// InputManager, 0.2 s apart. Outside tutorials one skip is spent, and the Answers event is
    /// logged in both cases.
    /// </summary>
    public void Solve(bool isTutorial = false)
    {
        // Tutorial index 2 or isTutorial lets it run with no skips; otherwise, with zero skips,
        // the store opens on tab 1.
        if (skipCount > 0 || isTutorial || PlayerPrefsController.GetTutorialIndex() == 2)
        {
            // During the skip tutorial the first press only runs the hand-off, which clears the
            // flag and sets tutorial index 3 before it calls Solve(true).
            if (PlayerPrefsController.GetTutorialIndex() == 2 && isSkipTutorialInProgress)
            {
                OnSkipTutorialComplete();
            }
            else
            {
                // Nothing on this path clears isSliding, so if the last word completes while it is
                // still set, CheckWords waits 2 s longer before ending the round.
                isSliding = true;
                transform.parent.gameObject.GetComponent<GraphicRaycaster>().enabled = false;
                Camera.main.GetComponent<InputManager>().ForceFree();
                SortChildObjects();
                // FreeMask stops catching raycasts until the last SolveDelay turns it back on.
                GameObject.Find("FreeMask").GetComponent<Image>().raycastTarget = false;
                var isLastItem = false;
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (i == transform.childCount - 1)
                        isLastItem = true;
                    // Example with four tiles: the touches fire at 0.2, 0.4, 0.6 and 0.8 s, each
                    // with the tile's current sibling index, and only the fourth restores
                    // FreeMask.
                    StartCoroutine(SolveDelay(linearCellList[i].transform.GetSiblingIndex(),
                        linearCellList[i].gameObject, i + 1, isLastItem));
                }

                if (!isTutorial)
                {
                    PlayerPrefsController.IncrementPowerUpCountBy(PowerUps.SKIP, -1);
                }

                string eventName = "Skip Kullanıldı";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Level: " + PlayerPrefs.GetInt("LastSubmittedLevel").ToString(), "Skip Sayısı: " + PlayerPrefsController.GetPowerUpCount(PowerUps.SKIP).ToString());
                Answers.LogCustom(eventName, parameters);
            }
        }
        else if (skipCount == 0)
        {
            Camera.main.GetComponent<StoreController>().StorePanelActivation(true);
            GameObject.Find("StorePanel").GetComponent<StorePanelinitializer>().SetStorePanelTabIndex(1);
        }
    }

    /// <summary>
    /// Burns the tile at once, launches a star toward it, waits delay × 0.2 s, then turns
    /// InputManager input on and sends a touch on the tile.
    /// </summary>
    private IEnumerator SolveDelay(int index, GameObject targetGameObject, int delay, bool isLastItem = false)
    {
        targetGameObject.GetComponent<CheckPosition>().ForceBurn();
        var delayTime = 0.2f * delay;
        CreateSolveStar(targetGameObject.transform.position, delayTime);
        yield return new WaitForSeconds(delayTime);
        Camera.main.GetComponent<InputManager>().isActive = true;

        Debug.Log(index + " **** " + targetGameObject.name);
        Camera.main.GetComponent<InputManager>().TouchDot(index, targetGameObject);
        if (isLastItem)
        {
            GameObject.Find("FreeMask").GetComponent<Image>().raycastTarget = true;
        }
    }

    /// <summary>
    /// Cached on first use, with Vector3.zero meaning unset; the Vector2 cast drops the button's z.
    /// </summary>
    private Vector3 skipButtonPos;
    /// <summary>
    /// Flies a trail star from the skip button to a tile. After delayTime it follows a Catmull-Rom
    /// curve through a midpoint pushed 1.2 to 2 units to the right, shrinking to zero over the same
    /// 0.5 s, and is destroyed when the shrink ends.
    /// </summary>
    private void CreateSolveStar(Vector3 targetPosition, float delayTime)
    {
        if (skipButtonPos == Vector3.zero)
        {
            skipButtonPos = (Vector2)GameObject.Find("SkipButton").transform.position;
        }
        var targetPos = new Vector3(targetPosition.x, targetPosition.y, 0.0f);
        var createdStar = Instantiate(Resources.Load<GameObject>("StarBackUp"));
        createdStar.transform.position = skipButtonPos;

        // The trail is added at runtime and filled from the Star prefab's TrailRenderer, and its
        // shared material is set separately.
        createdStar.AddComponent<TrailRenderer>().GetCopyOf(Resources.Load<GameObject>("Star").GetComponent<TrailRenderer>());
        createdStar.GetComponent<TrailRenderer>().sharedMaterial = Resources.Load<GameObject>("Star").GetComponent<TrailRenderer>().sharedMaterial;

        createdStar.AddComponent<OrderTrail>();
        var pos1 = createdStar.transform.position;

        var pos2 = (targetPos + createdStar.transform.position) / 2;
        pos2 = new Vector3(pos2.x + Random.Range(1.2f, 2f), pos2.y, pos2.z);
        var path = new[] { pos1, pos2, targetPos };

        createdStar.transform.DOScale(Vector3.zero, 0.5f).SetDelay(delayTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(createdStar);
        });
        createdStar.transform.DOPath(path, 0.5f, PathType.CatmullRom).SetDelay(delayTime);
    }

    /// <summary>
    /// Appends every tile to linearCellList and sorts by the number before '-'; numeric parsing
    /// puts "10-2" after "9-1", where string order would put it after "1-0".
    /// </summary>
    private void SortChildObjects()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            linearCellList.Add(transform.GetChild(i).gameObject);
        }
        linearCellList.Sort((GameObject a, GameObject b) =>
        {
            return int.Parse(a.name.Split('-')[0]).CompareTo(int.Parse(b.name.Split('-')[0]));
        });
    }
    
    /// <summary>
    /// Order matters here: SetCharsFromResources names and fills the tiles, SetCopyCharacters fills
    /// the slot lists, and only then can the seeded copy, frozen and golden markers refer to tiles
    /// by name and to slots by index.
    /// </summary>
    private void Awake()
    {
        isFinished = false;
        copyCount = PlayerPrefsController.GetPowerUpCount(PowerUps.HINT);
        mixerCount = PlayerPrefsController.GetPowerUpCount(PowerUps.MIXER);
        skipCount = PlayerPrefsController.GetPowerUpCount(PowerUps.SKIP);

        hintText = GameObject.Find("HintText").GetComponent<Text>();
        mixerText = GameObject.Find("MixerText").GetComponent<Text>();
        skipText = GameObject.Find("SkipText").GetComponent<Text>();
        copyObjectList = new List<GameObject>();
        copyObjectListLinear = new List<GameObject>();
        linearCellList = new List<GameObject>();
        index = PlayerPrefs.GetInt("LastSubmittedLevel");
        correctWordCount = 0;
        Camera.main.GetComponent<InputManager>().groupController = GetComponent<GroupController>();
        currentWords = currentWordObject.WordList;
        SetCharsFromResources();
        // Example: a parent named "Group_2" selects the object "Packages2".
        bottomCanvas = GameObject.Find("Packages" + gameObject.transform.parent.gameObject.name.Split('_')[1])
            .transform;
        // The category is hidden when the current game is marked hidden or the category text
        // contains '*'.
        if (Camera.main.GetComponent<InputManager>().currentWordGame.hidden || currentWordObject.Category.Contains("*"))
        {
            GameObject.Find("Category").GetComponent<Text>().text = "Hidden Category";
        }
        else
        {
            GameObject.Find("Category").GetComponent<Text>().text = currentWordObject.Category;
        }

        SetCopyCharacters();
        Invoke("Delay", 0.05f);
        // Counters are refreshed from storage every 0.1 s for as long as the board exists.
        InvokeRepeating("HintCounter", 0.1f, 0.1f);

        var allowRandomFrozen = true;
        var allowRandomGolden = true;
        if (PlayerPrefsController.IsAllTutorialsCompleted())
        {
        }

        var tutorialIndex = PlayerPrefsController.GetTutorialIndex();
        Debug.Log("TUTORIAL INDEX = " + tutorialIndex);
        // Tutorial indices 0 and 1 hide the mixer and skip icons and turn off random frozen and
        // golden tiles; index 2 hides the icons too and, past level 1, starts the mixer tutorial.
        if (tutorialIndex == 0 || tutorialIndex == 1)
        {
            Camera.main.transform.GetComponent<InputManager>().mixerButton.transform.GetChild(0).localScale = Vector3.zero;
            Camera.main.transform.GetComponent<InputManager>().skipButton.transform.GetChild(0).localScale = Vector3.zero;
            allowRandomFrozen = allowRandomGolden = false;
        }
        else if (tutorialIndex == 2)
        {
            if (PlayerPrefs.GetInt("LastSubmittedLevel") > 1)
            {
                isMixerTutorialInProgress = true;
                allowRandomFrozen = allowRandomGolden = false;
                ShowMixerTutorial(true);
            }
            Camera.main.transform.GetComponent<InputManager>().mixerButton.transform.GetChild(0).localScale = Vector3.zero;
            Camera.main.transform.GetComponent<InputManager>().skipButton.transform.GetChild(0).localScale = Vector3.zero;
        }
        else if (tutorialIndex == 3)
        {
            allowRandomGolden = false;
            isIceTutorialInProgress = true;
        }
        else if (tutorialIndex == 4)
        {
            isGoldenTutorialInProgress = true;
        }
        
        // The rate prompt event is sent only when no tutorial overlay is starting.
        if (!isMixerTutorialInProgress && !isGoldenTutorialInProgress && !isIceTutorialInProgress)
        {
            Camera.main.GetComponent<InputManager>().RateUsEvent();
        }
        
        localCopies = new List<string>();
        currentWordObject.FrozenList = new List<int>();
        var isRandomApplied = false;
        // Random markers are tried only on boards with more than one word or more than six
        // letters.
        if (currentWordObject.WordList.Count > 1 || currentWordObject.Chars.Length > 6)
        {
            // SetRandomCopies and SetRandomFrozen reseed with the same value, so their first rolls
            // are the same number: a roll of 30 passes both the 45% and the 65% checks, and a roll
            // of 50 passes only the frozen one.
            SetRandomCopies();
            if (allowRandomFrozen)
            {
                SetRandomFrozen();
            }

            isRandomApplied = true;
        }

        // SetCopies applies localCopies and SetFrozen applies FrozenList, which was cleared above,
        // so boards without random markers get none.
        SetCopies();
        SetFrozen();

        if (isRandomApplied)
        {
            // A golden tile needs more than two words and a further 50% roll, drawn from the
            // generator in the state the frozen step left it.
            if (currentWordObject.WordList.Count > 2 && Random.Range(0, 100) < 50)
            {
                if (allowRandomGolden)
                {
                    SetRandomGolden(frozenGameObject);
                }
            }
        }
    }

    /// <summary>
    /// With a 45% chance, picks one letter that occurs only once across the words and records it as
    /// a copy of colour 1 to 3, unless its tile holds character 0.
    /// </summary>
    public void SetRandomCopies()
    {
        var boxIndex = int.Parse(currentWordObject.GridType.Split('_')[0]);
        var targetGridType = int.Parse(currentWordObject.GridType.Split('_')[1]);
        // Example: level 4 with GridType "2_3" seeds (4+1)*2*3 = 30, so the same board always
        // draws the same copy.
        Random.InitState((PlayerPrefs.GetInt("LastSubmittedLevel") + 1) * boxIndex * targetGridType);
        if (Random.Range(0, 100) < 45)
        {
            localCopies = new List<string>();
            // Range(1, 4) yields 1, 2 or 3, the copy colour.
            var restraintIndex = Random.Range(1, 4);
            var targetList = targetSortingType.Split('-');
            var uniqueCharList = GetUniqueCharList();
            if (uniqueCharList.Count > 0)
            {
                for (int i = 0; i < uniqueCharList.Count; i++)
                {
                    Debug.Log("Unique Char : " + uniqueCharList[i]);
                }

                var targetUniqueChar = uniqueCharList[Random.Range(0, uniqueCharList.Count)].ToUpper(new System.Globalization.CultureInfo("tr-TR", false));
                Debug.Log("SELECTED UNIQUE CHARS: " + targetUniqueChar);
                var targetIndex = 0;
                // targetIndex stays 0 when no tile shows the letter.
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).GetChild(0).GetComponent<Text>().text == targetUniqueChar.ToUpper(new System.Globalization.CultureInfo("tr-TR", false)))
                    {
                        targetIndex = i;
                        Debug.Log("Child Index : " + targetIndex);
                        break;
                    }
                }

                // charIndex is the first position in Chars that holds the letter.
                var charIndex = 0;
                for (int i = 0; i < currentWordObject.Chars.Length; i++)
                {
                    if (currentWordObject.Chars.Substring(i, 1) == targetUniqueChar.ToUpper(new System.Globalization.CultureInfo("tr-TR", false)))
                    {
                        charIndex = i;
                        break;
                    }
                }

                // A tile holding character 0 never becomes a copy.
                if (targetList[targetIndex] != "0")
                {
                    localCopies.Add(restraintIndex + "_" + targetIndex + "_" + charIndex);
                }
            }
        }
    }

    /// <summary>
    /// Joins the words, upper-cases them with the Turkish culture, and keeps each letter that
    /// occurs exactly once, using the letter as a one-character regex pattern. Example: "BOOK"
    /// alone gives B and K.
    /// </summary>
    private List<string> GetUniqueCharList()
    {
        List<string> uniqueChars = new List<string>();
        string mergedWords = string.Empty;
        for (int i = 0; i < currentWordObject.WordList.Count; i++)
        {
            mergedWords += currentWordObject.WordList[i];
        }

        mergedWords = mergedWords.ToUpper(new System.Globalization.CultureInfo("tr-TR", false));

        for (int i = 0; i < mergedWords.Length; i++)
        {
            if (Regex.Matches(mergedWords, mergedWords.Substring(i, 1)).Count == 1)
            {
                uniqueChars.Add(mergedWords.Substring(i, 1));
            }
        }

        return uniqueChars;
    }

    /// <summary>
    /// Example: "4-1Frozen" gives "1"; the Frozen suffix that SetFrozen adds is removed first.
    /// </summary>
    private string GetWordIndex(string tileName)
    {
        tileName = tileName.Replace("Frozen", string.Empty);
        return tileName.Split('-')[1];
    }

    /// <summary>
    /// Collects tile letters that appear in more than one word. Each tile text is one character and
    /// the texts are joined in sibling order, so each match index is also the child index of the
    /// matching tile, whose name gives its word. A letter is added once per tile that shows it, so
    /// letters on more tiles are likelier to be picked.
    /// </summary>
    private List<string> GetMultiCharList()
    {
        List<string> multiChars = new List<string>();
        string mergedTileText = string.Empty;
        for (int i = 0; i < transform.childCount; i++)
        {
            mergedTileText += transform.GetChild(i).GetChild(0).GetComponent<Text>().text;
        }

        Debug.Log("********************* MİXED WORDS = " + mergedTileText);
        for (int i = 0; i < transform.childCount; i++)
        {
            var currentChar = transform.GetChild(i).GetChild(0).GetComponent<Text>().text;
            List<string> matchIndexes = new List<string>();
            foreach (Match char_match in Regex.Matches(mergedTileText, currentChar))
            {
                var currentWordIndex = GetWordIndex(transform.GetChild(char_match.Index).name);
                if (!matchIndexes.Contains(currentWordIndex))
                {
                    matchIndexes.Add(currentWordIndex);
                }

            }

            if (matchIndexes.Count > 1)
            {
                multiChars.Add(currentChar);
                Debug.Log("********************* Birden fazla eşleşme : " + currentChar);
            }
        }

        return multiChars;
    }

    /// <summary>
    /// With more than one word and a 65% roll, freezes the second tile in sibling order that shows
    /// a letter shared by several words, records its index in FrozenList and keeps the tile in
    /// frozenGameObject.
    /// </summary>
    public void SetRandomFrozen()
    {
        if (currentWordObject.WordList.Count > 1)
        {
            var boxIndex = int.Parse(currentWordObject.GridType.Split('_')[0]);
            var targetGridType = int.Parse(currentWordObject.GridType.Split('_')[1]);
            Random.InitState((PlayerPrefs.GetInt("LastSubmittedLevel") + 1) * boxIndex * targetGridType);
            var targetList = targetSortingType.Split('-');
            var multiCharList = GetMultiCharList();
            if (multiCharList.Count > 0 && Random.Range(0, 100) < 65)
            {
                var targetLetter = multiCharList[Random.Range(0, multiCharList.Count)];
                int targetIndex = 0;
                var matchCount = 0;
                // A listed letter sits on tiles in at least two words, so a second matching tile
                // exists; the targetIndex of 0 is only a fallback.
                for (int i = 0; i < targetList.Length; i++)
                {
                    if (transform.GetChild(i).GetChild(0).GetComponent<Text>().text == targetLetter)
                    {
                        matchCount ++;
                    }
                    
                    if (transform.GetChild(i).GetChild(0).GetComponent<Text>().text == targetLetter && matchCount > 1)
                    {
                        targetIndex = i;
                        frozenGameObject = transform.GetChild(i).gameObject;
                        break;
                    }
                }

                // FrozenList holds child indices, which SetFrozen reads next.
                currentWordObject.FrozenList = new List<int>();
                currentWordObject.FrozenList.Add(targetIndex);
            }
        }
    }

    /// <summary>
    /// Tries one random tile, which must not share a word with the frozen tile and must not carry a
    /// copy animator (cellAnimators 1 to 3). There is no retry, so a rejected pick leaves the board
    /// without a golden tile.
    /// </summary>
    public void SetRandomGolden(GameObject frozenGameObject)
    {
        var candidateTile = transform.GetChild(Random.Range(0, transform.childCount)).gameObject;
        if (frozenGameObject == null || GetWordIndex(frozenGameObject.name) != GetWordIndex(candidateTile.name))
        {
            var canBeGolden = true;
            // The check depends on SetCopies having already added the copy animators; ScaleDelay
            // destroys those animators later, so this must run before the intro coroutine.
            for (int i = 1; i < 4; i++)
            {
                if (candidateTile.transform.Find("CellSprite").gameObject.GetComponent<Animator>())
                {
                    if (candidateTile.transform.Find("CellSprite").gameObject.GetComponent<Animator>().runtimeAnimatorController == Camera.main.GetComponent<InputManager>().cellAnimators[i])
                    {
                        canBeGolden = false;
                        break;
                    }
                }
            }

            if (canBeGolden)
            {
                candidateTile.gameObject.tag = "Golden";
                candidateTile.transform.Find("CellSprite").GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 0.4f, 1.0f);
                candidateTile.transform.Find("CellSprite").gameObject.AddComponent<_2dxFX_Shiny_Reflect>().GetCopyOf(Resources.Load<GameObject>("GoldenSprite").GetComponent<_2dxFX_Shiny_Reflect>());    
            }
            
            // The golden tutorial is shown once a candidate passes the word check, even if the
            // copy check then rejected it.
            if (isGoldenTutorialInProgress)
            {
                isGoldenTutorialInProgress = false;
                ShowGoldenTutorial();
            }
        }
    }

    /// <summary>
    /// Parses each "restraint_tile_char" entry, gives the tile at that child index the copy
    /// animator and text colour of that restraint, and marks the matching answer slot through
    /// SetCopyBottom.
    /// </summary>
    public void SetCopies()
    {
        for (int i = 0; i < localCopies.Count; i++)
        {
            var restraintIndex = int.Parse(localCopies[i].Split('_')[0]);
            var tileIndex = int.Parse(localCopies[i].Split('_')[1]);
            var charIndex = int.Parse(localCopies[i].Split('_')[2]);
            switch (restraintIndex)
            {
                case 1:
                    transform.GetChild(tileIndex).Find("CellSprite").gameObject.AddComponent<Animator>().runtimeAnimatorController = Camera.main.GetComponent<InputManager>().cellAnimators[1];
                    transform.GetChild(tileIndex).Find("Text").GetComponent<Text>().color = Camera.main.GetComponent<InputManager>().cellColors[1];
                    break;
                case 2:
                    transform.GetChild(tileIndex).Find("CellSprite").gameObject.AddComponent<Animator>().runtimeAnimatorController = Camera.main.GetComponent<InputManager>().cellAnimators[2];
                    transform.GetChild(tileIndex).Find("Text").GetComponent<Text>().color = Camera.main.GetComponent<InputManager>().cellColors[2];
                    break;
                case 3:
                    transform.GetChild(tileIndex).Find("CellSprite").gameObject.AddComponent<Animator>().runtimeAnimatorController = Camera.main.GetComponent<InputManager>().cellAnimators[3];
                    transform.GetChild(tileIndex).Find("Text").GetComponent<Text>().color = Camera.main.GetComponent<InputManager>().cellColors[3];
                    break;
            }

            SetCopyBottom(restraintIndex, charIndex);
        }
    }

    /// <summary>
    /// Sets the block sprite beside answer slot charIndex to the colour of copyType and pops the
    /// slot letter to 0.4 scale, which also makes Copy treat that slot as already revealed.
    /// </summary>
    public void SetCopyBottom(int copyType, int charIndex)
    {
        switch (copyType)
        {
            case 1:
                copyObjectListLinear[charIndex].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<GameObject>("Block/Green").GetComponent<SpriteRenderer>().sprite;
                break;
            case 2:
                copyObjectListLinear[charIndex].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<GameObject>("Block/Blue").GetComponent<SpriteRenderer>().sprite;
                break;
            case 3:
                copyObjectListLinear[charIndex].transform.parent.GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<GameObject>("Block/Pink").GetComponent<SpriteRenderer>().sprite;
                break;
        }

        iTween.ScaleTo(copyObjectListLinear[charIndex], iTween.Hash("scale", Vector3.one * 0.4f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// Puts a "Honey" sprite tagged Frozen on each tile in FrozenList, one sorting order above its
    /// CellSprite, and appends "Frozen" to the tile name, which GetWordIndex strips again.
    /// </summary>
    public void SetFrozen()
    {
        // The ice tutorial appears only on the first board that actually has a frozen tile.
        if (currentWordObject.FrozenList.Count > 0 && isIceTutorialInProgress)
        {
            isIceTutorialInProgress = false;
            ShowFrozenTutorial();
        }
        for (int i = 0; i < currentWordObject.FrozenList.Count; i++)
        {
            GameObject frozenObject = new GameObject();
            frozenObject.tag = "Frozen";
            frozenObject.name = "Honey";
            GameObject frozenTile = transform.GetChild(currentWordObject.FrozenList[i]).gameObject;
            frozenObject.transform.SetParent(frozenTile.transform);

            GameObject cellSpriteObject = frozenTile.transform.Find("CellSprite").gameObject;
            frozenObject.AddComponent<SpriteRenderer>();
            frozenObject.GetComponent<SpriteRenderer>().sortingOrder = cellSpriteObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
            frozenObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("honey");

            frozenObject.transform.localPosition = Vector3.zero;
            frozenTile.name = frozenTile.name + "Frozen";
            frozenObject.transform.localScale = (Vector3.zero * 26.2f);
        }
    }

    /// <summary>
    /// Makes this board the target of InputManager's input, as Awake also does.
    /// </summary>
    public void SetGroup()
    {
        Camera.main.GetComponent<InputManager>().groupController = GetComponent<GroupController>();
    }

    /// <summary>
    /// Invoked every 0.1 s from Awake: it reloads all three counts from storage and rewrites the
    /// counter texts, so any other text that Copy writes lasts at most one tick.
    /// </summary>
    private void HintCounter()
    {
        copyCount = PlayerPrefsController.GetPowerUpCount(PowerUps.HINT);
        mixerCount = PlayerPrefsController.GetPowerUpCount(PowerUps.MIXER);
        skipCount = PlayerPrefsController.GetPowerUpCount(PowerUps.SKIP);

        hintText.text = copyCount.ToString();
        mixerText.text = mixerCount.ToString();
        skipText.text = skipCount.ToString();
    }
    
    /// <summary>
    /// Removes all HintIcon listeners first, so repeated calls leave a single Copy listener.
    /// </summary>
    public void AddHintClickEvet()
    {
        GameObject.Find("HintIcon").GetComponent<Button>().onClick.RemoveAllListeners();
        GameObject.Find("HintIcon").GetComponent<Button>().onClick.AddListener(() => { Copy(); });
    }

    /// <summary>
    /// Same star effect as CreateSolveStar, but from HintIcon, with no start delay and a midpoint
    /// bent left or right at random; the star shrinks from 0.3 s to 0.5 s, ending with the path.
    /// </summary>
    private void CreateCopyStar(Vector3 targetPosition)
    {
        var createdStar = Instantiate(Resources.Load<GameObject>("StarBackUp"));
        createdStar.transform.position = GameObject.Find("HintIcon").transform.position;
        Debug.Log("Pos : " + createdStar.transform.position);
        createdStar.AddComponent<TrailRenderer>().GetCopyOf(Resources.Load<GameObject>("Star").GetComponent<TrailRenderer>());
        createdStar.GetComponent<TrailRenderer>().sharedMaterial = Resources.Load<GameObject>("Star").GetComponent<TrailRenderer>().sharedMaterial;
        createdStar.AddComponent<OrderTrail>();
        var pos1 = createdStar.transform.position;

        var pos2 = (targetPosition + createdStar.transform.position) / 2;
        if (Random.Range(0, 100) < 50)
        {
            pos2 = new Vector3(pos2.x + Random.Range(1.2f, 2f), pos2.y, pos2.z);
        }
        else
        {
            pos2 = new Vector3(pos2.x - Random.Range(1.2f, 2f), pos2.y, pos2.z);
        }

        var path = new[] { pos1, pos2, targetPosition };

        createdStar.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.3f).OnComplete(() =>
        {
            Destroy(createdStar);
        });
        createdStar.transform.DOPath(path, 0.5f, PathType.CatmullRom);
        createdStar.GetComponent<TrailRenderer>().enabled = true;
    }

    /// <summary>
    /// Hint power-up: reveals the next hidden answer slot in column order and saves the lowered
    /// count. When every slot is visible or no hint can be used, only the zero-count store check
    /// runs.
    /// </summary>
    public void Copy()
    {
        bool allSlotsRevealed = true;

        for (int i = 0; i < copyObjectList.Count; i++)
        {
            if (copyObjectList[i].transform.localScale.x == 0.0f)
            {
                allSlotsRevealed = false;
            }
        }

        if (!allSlotsRevealed)
        {
            // && binds tighter than ||, so this runs either with hints left and copyIndex inside
            // copyCharSet, or on level 1 while HintTutorial is 0.
            if (copyCount > 0 && copyIndex < copyCharSet.Length || PlayerPrefs.GetInt("LastSubmittedLevel") == 1 && PlayerPrefs.GetInt("HintTutorial") == 0)
            {
                // First hint in the tutorial: copyCount is raised here and lowered below, so the
                // stored count ends unchanged; the mask and stickers fade, and HintTutorial is set
                // so this runs once.
                if (!Camera.main.GetComponent<InputManager>().activation && PlayerPrefs.GetInt("HintTutorial") == 0)
                {
                    PlayerPrefsController.SetTutorialIndex(2);
                    copyCount++;
                    var hintMask = GameObject.Find("HintMask");
                    hintMask.GetComponent<Image>().raycastTarget = false;
                    hintMask.GetComponent<Image>().DOFade(0f, 0.2f);
                    Camera.main.GetComponent<InputManager>().activation = true;
                    var hintTutorialText = GameObject.Find("HintTutorialText");
                    var hintTutorialStar1 = GameObject.Find("Sticker3");
                    var hintTutorialStar2 = GameObject.Find("Sticker3_1");
                    hintTutorialText.GetComponent<Text>().DOFade(0f, 0.2f);
                    hintTutorialStar1.GetComponent<Image>().DOFade(0f, 0.2f);
                    hintTutorialStar2.GetComponent<Image>().DOFade(0f, 0.2f);
                    hintText.enabled = true;
                    GameObject.Find("HintTextFrame").GetComponent<Image>().enabled = true;
                    PlayerPrefs.SetInt("HintTutorial", 1);
                }

                string eventName = "İpucu Kullanıldı";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Level: " + PlayerPrefs.GetInt("LastSubmittedLevel").ToString(), "İpucu Sayısı: " + copyCount.ToString());
                Answers.LogCustom(eventName, parameters);
                copyCount--;
                PlayerPrefsController.SetPowerUpCount(PowerUps.HINT, copyCount);
                hintText.text = copyCount + "\nHint";
                // Example with "CAT","DOG" and C already visible: copyIndex goes from 0 to 1, slot
                // C is visible so it moves on to 2, and slot D is revealed.
                copyIndex++;
                while (copyObjectList[copyIndex - 1].transform.localScale.x > 0.0f)
                {
                    copyIndex++;
                }

                GameObject.Find("HintButton").transform.DOKill();
                GameObject.Find("HintButton").transform.localScale = Vector2.one;
                GameObject.Find("HintButton").transform.DOPunchScale(Vector3.one * 0.5f, 0.3f, 10, 1);
                CreateCopyStar(copyObjectList[copyIndex - 1].transform.position);
                // All slots up to copyIndex are tweened again after 0.3 s, so they finish at 0.5
                // s, when the star path ends.
                for (int i = 0; i < copyIndex; i++)
                {
                    iTween.ScaleTo(copyObjectList[i], iTween.Hash("delay", 0.3f, "scale", Vector3.one * 0.4f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
                }
                if (GameObject.Find("S&M"))
                {
                    GameObject.Find("S&M").transform.GetChild(3).GetComponent<OtherSounds>().PlaySound(6);
                }

                return;
            }
        }

        // The store opens on tab 0 here, while mixer and skip open tab 1.
        if (copyCount == 0)
        {
            Camera.main.GetComponent<StoreController>().StorePanelActivation(true);
            GameObject.Find("StorePanel").GetComponent<StorePanelinitializer>().SetStorePanelTabIndex(0);
        }
    }

    /// <summary>
    /// Fills both slot lists from the words and writes the upper-cased letters into the slots.
    /// </summary>
    private void SetCopyCharacters()
    {
        //Setting bottom letter components (lowpoly)
        for (int i = 0; i < currentWords.Count; i++)
        {
            for (int j = 0; j < currentWords[i].Length; j++)
            {
                copyObjectListLinear.Add(bottomCanvas.GetChild(i).GetChild(j).GetChild(0).gameObject);
                bottomCanvas.GetChild(i).GetChild(j).GetChild(0).GetComponent<Text>().color = Color.white;
            }
        }

        //Setting bottom letter components (lowpoly sorted for copy)
        for (int i = 0; i < currentWords[currentWords.Count - 1].Length; i++)
        {
            for (int j = 0; j < currentWords.Count; j++)
            {
                if (i < currentWords[j].Length)
                {
                    bottomCanvas.GetChild(j).GetChild(i).GetChild(0).GetComponent<Text>().text = currentWords[j]
                        .Substring(i, 1).ToUpper(new System.Globalization.CultureInfo("tr-TR", false));

                    copyObjectList.Add(bottomCanvas.GetChild(j).GetChild(i).GetChild(0).gameObject);
                    copyCharSet += currentWords[j].Substring(i, 1);
                }
            }
        }

        // Reveals the first copyIndex slots at startup; with copyIndex 0, nothing is shown.
        for (int i = 0; i < copyIndex; i++)
        {
            iTween.ScaleTo(copyObjectList[i], iTween.Hash("scale", Vector3.one * 0.4f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
    }

    /// <summary>
    /// Blocks the mixer until SlideDeactive, invoked at the end of Delay_CR, clears the flag.
    /// </summary>
    void Start()
    {
        isSliding = true;
    }

    /// <summary>
    /// Scales one answer row after 0.2 s by screen shape: width/height below 0.5 gives 0.65;
    /// otherwise more than three rows give 0.72 and three or fewer give 0.82. Example: 1080×1920 is
    /// 0.5625, so a two-row board uses 0.82.
    /// </summary>
    private void IphoneXCheck(Transform wordRow)
    {
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;
        if (ratio < 0.5f) //x_ratio = 0.46154
        {
            iTween.ScaleTo(wordRow.gameObject,
                iTween.Hash("delay", 0.2f, "scale", Vector3.one * 0.65f, "time", 1.5f, "easetype",
                    iTween.EaseType.easeOutBack, "islocal", true));
            // On narrow screens with three rows, the first two rows are placed side by side at x
            // -53 and 53, both on row 1's y.
            if (wordRow.parent.childCount == 3)
            {
                wordRow.parent.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(-53, wordRow.parent.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y);
                wordRow.parent.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(53, wordRow.parent.GetChild(1).GetComponent<RectTransform>().anchoredPosition.y);
            }
            Debug.Log("IPHONEX");
        }
        else if (wordRow.transform.parent.childCount > 3)
        {
            iTween.ScaleTo(wordRow.gameObject,
                iTween.Hash("delay", 0.2f, "scale", Vector3.one * 0.72f, "time", 1.5f, "easetype",
                    iTween.EaseType.easeOutBack, "islocal", true));
        }
        else
        {
            iTween.ScaleTo(wordRow.gameObject,
                iTween.Hash("delay", 0.2f, "scale", Vector3.one * 0.82f, "time", 1.5f, "easetype",
                    iTween.EaseType.easeOutBack, "islocal", true));
        }
    }

    /// <summary>
    /// Shows one row per word and one slot per letter; each row starts at zero scale and
    /// IphoneXCheck tweens it up.
    /// </summary>
    public void SetBottomCanvas()
    {
        for (int i = 0; i < currentWords.Count; i++)
        {
            bottomCanvas.GetChild(i).gameObject.SetActive(true);
            bottomCanvas.GetChild(i).localScale = Vector3.zero;
            IphoneXCheck(bottomCanvas.GetChild(i).transform);
            for (int j = 0; j < currentWords[i].Length; j++)
            {
                bottomCanvas.GetChild(i).GetChild(j).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Board intro: hides every tile, plays the intro sound, pops the tiles in random order one at
    /// a time, and clears isSliding 0.8 s after the last one.
    /// </summary>
    public IEnumerator Delay_CR()
    {
        var innerChars = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<CheckPosition>().scaleFlag = false;
            innerChars.Add(transform.GetChild(i).gameObject);
            transform.GetChild(i).localScale = Vector3.zero;
        }

        var count = innerChars.Count;
        // The intro sound goes to the first of S&M's children 2 and 3 that is not already playing,
        // and otherwise to child 4.
        if (GameObject.Find("S&M"))
        {
            if (GameObject.Find("S&M").transform.GetChild(2).GetComponent<AudioSource>().isPlaying)
            {
                if (GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().isPlaying)
                {
                    GameObject.Find("S&M").transform.GetChild(4).GetComponent<OtherSounds>().PlaySound(1);
                }
                else
                {
                    GameObject.Find("S&M").transform.GetChild(3).GetComponent<OtherSounds>().PlaySound(1);
                }
            }
            else
            {
                GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(1);
            }
        }

        float delayScaler = 0.15f;
        if (count > 6)
        {
            delayScaler = 0.1f;
        }

        // Each pop waits i*(delayScaler/count), and the next pop waits for it. Example: 5 tiles
        // give a step of 0.15/5 = 0.03 s and waits of 0, 0.03, 0.06, 0.09 and 0.12, 0.3 s in all;
        // 8 tiles give 0.1/8 = 0.0125 s, 0.35 s in all.
        for (int i = 0; i < count; i++)
        {
            var randomChar = innerChars[Random.Range(0, innerChars.Count)];
            yield return StartCoroutine(ScaleDelay(i * (delayScaler / count), randomChar));
            innerChars.Remove(randomChar);
        }

        Invoke("SlideDeactive", 0.8f);
    }

    private void SlideDeactive()
    {
        isSliding = false;
    }

    public void Delay()
    {
    }

    /// <summary>
    /// Pops one tile: the cell animation runs, the text fades back in after 0.6 s, and the Animator
    /// is then destroyed, so copy tiles lose theirs too.
    /// </summary>
    private IEnumerator ScaleDelay(float delay, GameObject targetChar)
    {
        yield return new WaitForSeconds(delay);

        targetChar.transform.Find("Text").GetComponent<Text>().DOFade(0, 0.001f);
        if (targetChar.transform.Find("CellSprite").gameObject.GetComponent<Animator>() == null)
        {
            // Tiles given an animator by SetCopies keep their copy colours; all others get the
            // default animator and colour.
            targetChar.transform.Find("CellSprite").gameObject.AddComponent<Animator>().runtimeAnimatorController = Camera.main.GetComponent<InputManager>().cellAnimators[0];
            targetChar.transform.Find("Text").GetComponent<Text>().color = Camera.main.GetComponent<InputManager>().cellColors[0];
        }

        targetChar.AddComponent<CellColorController>();
        targetChar.transform.Find("CellSprite").gameObject.GetComponent<Animator>().SetTrigger("anim");
        targetChar.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.3f).SetDelay(0.6f).OnComplete(() =>
        {
            Destroy(targetChar.transform.Find("CellSprite").gameObject.GetComponent<Animator>());
        });
        targetChar.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack, 5);
        // scaleFlag stays false from Delay_CR until the pop starts here.
        targetChar.GetComponent<CheckPosition>().scaleFlag = true;
        targetChar.GetComponent<CheckPosition>().FreezeDelay();
    }

    /// <summary>
    /// Returns the index of the word equal to targetWord after Turkish upper-casing, or -1, without
    /// changing any state.
    /// </summary>
    public int DoubleCheckWords(string targetWord)
    {
        for (var i = 0; i < currentWords.Count; i++)
        {
            if (targetWord == currentWords[i].ToUpper(new System.Globalization.CultureInfo("tr-TR", false)))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same match as DoubleCheckWords, but counted: correctWordCount rises on every matching call,
    /// with no record of which words were already found. The last word logs the round, scores it
    /// for fixed layouts and starts RestartDelay; earlier words show Refresh.
    /// </summary>
    public int CheckWords(string targetWord)
    {
        for (var i = 0; i < currentWords.Count; i++)
        {
            if (targetWord == currentWords[i].ToUpper(new System.Globalization.CultureInfo("tr-TR", false)))
            {
                correctWordCount++;

                if (correctWordCount == currentWords.Count)
                {
                    SendScreenLog();
                    if (targetSortingTypeIndex != -1)
                    {
                        CalculatePlayerScore();
                    }

                    if (isSliding)
                    {
                        StartCoroutine(RestartDelay(2.0f));
                    }
                    else
                    {
                        StartCoroutine(RestartDelay());
                    }

                    GameObject.Find("Refresh").transform.DOScale(Vector2.zero, 0.1f);
                }
                else
                {
                    GameObject.Find("Refresh").transform.DOScale(Vector2.one, 0.2f);
                }

                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Sends level+1, set+1, "GridType-layout" and the timer cut to a whole number to
    /// LevelServiceEvents, if that object exists.
    /// </summary>
    public void SendScreenLog()
    {
        string groupType = string.Empty;
        if (targetSortingTypeIndex == -1)
        {
            groupType = sortingIndex.ToString();
        }
        else
        {
            groupType = targetSortingTypeIndex.ToString();
        }


        var levelIndex = PlayerPrefs.GetInt("LastSubmittedLevel");
        if (GameObject.Find("LevelServiceEvents"))
        {
            GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().LogScreen(levelIndex + 1, PlayerPrefs.GetInt("LastSubmittedSet") + 1, currentWordObject.GridType + "-" + groupType, (int)Camera.main.GetComponent<InputManager>().levelTimer);
        }
    }

    /// <summary>
    /// Moves the stored score 5 toward 100 when levelTimer is within targetTime, and 5 toward 0
    /// otherwise. Example: 98 within time becomes 100, and 3 over time becomes 0.
    /// </summary>
    public void CalculatePlayerScore()
    {
        var currentScore = PlayerPrefs.GetInt("PlayerLevelScore");
        if (Camera.main.GetComponent<InputManager>().levelTimer <= targetTime)
        {
            currentScore = Mathf.Min(100, currentScore + 5);
        }
        else if (Camera.main.GetComponent<InputManager>().levelTimer > targetTime)
        {
            currentScore = Mathf.Max(0, currentScore - 5);
        }

        // The timer is reset here, after CheckWords has sent the round's time with SendScreenLog.
        Camera.main.GetComponent<InputManager>().levelTimer = 0.0f;
        PlayerPrefs.SetInt("PlayerLevelScore", currentScore);
    }

    /// <summary>
    /// Ends the round: sets isFinished, plays the sound and particles, animates FinalText when
    /// FinishCheck is true, and after 1 s plus extraDelay hands currentWordObject to
    /// InputManager.Up.
    /// </summary>
    private IEnumerator RestartDelay(float extraDelay = 0.0f)
    {
        isFinished = true;
        if (GameObject.Find("S&M"))
        {
            GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(0);
        }

        var finalText = GameObject.Find("FinalText");
        GameObject.Find("Effect").GetComponent<ParticleSystem>().Play();
        if (Camera.main.GetComponent<InputManager>().FinishCheck())
        {
            // FinalText settles over 1 s and shrinks away between 1.5 s and 1.8 s, so with no
            // extra delay Up runs while it is still shown.
            iTween.RotateTo(finalText,
                iTween.Hash("rotation", Vector3.zero, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
            iTween.ScaleTo(finalText,
                iTween.Hash("scale", Vector3.one * 0.25f, "time", 1f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(finalText,
                iTween.Hash("delay", 1.5f, "scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.linear));
            iTween.RotateTo(finalText,
                iTween.Hash("delay", 1.5f, "rotation", Vector3.forward * 20f, "time", 0.3f, "easetype",
                    iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(1 + extraDelay);
        Camera.main.GetComponent<InputManager>().Up(currentWordObject);
    }

  private void Update()
    {
    }

    /// <summary>
    /// Fades the ice stickers in, fades them out again after 4.5 s, and moves the tutorial to index
    /// 4, the golden step.
    /// </summary>
    public void ShowFrozenTutorial()
    {
        var frozenTutorialText = GameObject.Find("IceTutorialText");
        var frozenTutorialStar1 = GameObject.Find("Sticker_Ice");
        var frozenTutorialStar2 = GameObject.Find("Sticker_Ice2");
        frozenTutorialText.GetComponent<Text>().DOFade(1f, 0.2f);
        frozenTutorialStar1.GetComponent<Image>().DOFade(1f, 0.2f);
        frozenTutorialStar2.GetComponent<Image>().DOFade(1f, 0.2f);
        frozenTutorialText.GetComponent<Text>().DOFade(0f, 0.2f).SetDelay(4.5f);
        frozenTutorialStar1.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(4.5f);
        frozenTutorialStar2.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(4.5f);
        PlayerPrefsController.SetTutorialIndex(4);
    }
    
    /// <summary>
    /// Raises the dim mask over the UI, makes it catch clicks while its EventTrigger is off, brings
    /// Sticker_Mixer to the top, enables clicks on its child 4, and fades in every child but the
    /// last, together with their children.
    /// </summary>
    public void ShowMixerTutorial(bool state)
    {
        if (state)
        {
            Camera.main.transform.GetComponent<InputManager>().hintMask.transform.SetSiblingIndex(Camera.main.transform.GetComponent<InputManager>().hintMask.transform.parent.childCount - 1);
            Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().raycastTarget = true;
            Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().DOFade(0.45f, 0.5f);
            Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<EventTrigger>().enabled = false;
        
            var tutorialObject = GameObject.Find("Sticker_Mixer");
            tutorialObject.transform.SetSiblingIndex(tutorialObject.transform.parent.childCount - 1);
            tutorialObject.transform.GetChild(4).GetComponent<Image>().raycastTarget = true;
            for (int i = 0; i < tutorialObject.transform.childCount - 1; i++)
            {
                var targetObject = tutorialObject.transform.GetChild(i).gameObject;
                if (targetObject.GetComponent<Text>())
                {
                    targetObject.GetComponent<Text>().DOFade(1f, 0.2f);
                }
                else if (targetObject.GetComponent<Image>())
                {
                    targetObject.GetComponent<Image>().DOFade(1f, 0.2f);
                }
                else if (targetObject.GetComponent<SpriteRenderer>())
                {
                    targetObject.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
                }

                if (targetObject.transform.childCount > 0)
                {
                    for (int j = 0; j < targetObject.transform.childCount; j++)
                    {
                        if (targetObject.transform.GetChild(j).GetComponent<Text>())
                        {
                            targetObject.transform.GetChild(j).GetComponent<Text>().DOFade(1f, 0.2f);
                        }
                        else if (targetObject.transform.GetChild(j).GetComponent<Image>())
                        {
                            targetObject.transform.GetChild(j).GetComponent<Image>().DOFade(1f, 0.2f);
                        }
                        else if (targetObject.transform.GetChild(j).GetComponent<SpriteRenderer>())
                        {
                            targetObject.transform.GetChild(j).GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
                        }
                    }
                }
            }

            tutorialObject.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Anim");
        }
    }

    /// <summary>
    /// Same fade sequence for the golden stickers; it also stores HandTutorial as 1 and moves the
    /// tutorial to index 5.
    /// </summary>
    public void ShowGoldenTutorial()
    {
        var goldenTutorialText = GameObject.Find("GoldenTutorialText");
        var goldenTutorialStar1 = GameObject.Find("Sticker_Golden");
        var goldenTutorialStar2 = GameObject.Find("Sticker_Golden2");
        goldenTutorialText.GetComponent<Text>().DOFade(1f, 0.2f);
        goldenTutorialStar1.GetComponent<Image>().DOFade(1f, 0.2f);
        goldenTutorialStar2.GetComponent<Image>().DOFade(1f, 0.2f);
        goldenTutorialText.GetComponent<Text>().DOFade(0f, 0.2f).SetDelay(4.5f);
        goldenTutorialStar1.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(4.5f);
        goldenTutorialStar2.GetComponent<Image>().DOFade(0f, 0.2f).SetDelay(4.5f);
        PlayerPrefs.SetInt("HandTutorial", 1);
        PlayerPrefsController.SetTutorialIndex(5);
    }

    /// <summary>
    /// Same dimming as ShowMixerTutorial, for Sticker_Skip; the flag makes the next Solve call run
    /// OnSkipTutorialComplete. Invoked 2 s after the mixer step ends.
    /// </summary>
    public void ShowSkipTutorial()
    {
        isSkipTutorialInProgress = true;
        Camera.main.transform.GetComponent<InputManager>().hintMask.transform.SetSiblingIndex(Camera.main.transform.GetComponent<InputManager>().hintMask.transform.parent.childCount - 1);
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().raycastTarget = true;
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().DOFade(0.45f, 0.5f);
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<EventTrigger>().enabled = false;

        var tutorialObject = GameObject.Find("Sticker_Skip");
        tutorialObject.transform.SetSiblingIndex(tutorialObject.transform.parent.childCount - 1);
        tutorialObject.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
        tutorialObject.transform.GetChild(4).GetComponent<Image>().raycastTarget = true;
        // Child 0 is faded in separately above and the last child is skipped; inside each child,
        // the last grandchild is skipped as well.
        for (int i = 1; i < tutorialObject.transform.childCount - 1; i++)
        {
            var targetObject = tutorialObject.transform.GetChild(i).gameObject;
            if (targetObject.GetComponent<Text>())
            {
                targetObject.GetComponent<Text>().DOFade(1f, 0.2f);
            }
            else if (targetObject.GetComponent<Image>())
            {
                targetObject.GetComponent<Image>().DOFade(1f, 0.2f);
            }
            else if (targetObject.GetComponent<SpriteRenderer>())
            {
                targetObject.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
            }

            if (targetObject.transform.childCount > 0)
            {
                for (int j = 0; j < targetObject.transform.childCount - 1; j++)
                {
                    if (targetObject.transform.GetChild(j).GetComponent<Text>())
                    {
                        targetObject.transform.GetChild(j).GetComponent<Text>().DOFade(1f, 0.2f);
                    }
                    else if (targetObject.transform.GetChild(j).GetComponent<Image>())
                    {
                        targetObject.transform.GetChild(j).GetComponent<Image>().DOFade(1f, 0.2f);
                    }
                    else if (targetObject.transform.GetChild(j).GetComponent<SpriteRenderer>())
                    {
                        targetObject.transform.GetChild(j).GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the skip step: lifts the mask, fades the sticker parts, moves child 0 to the skip
    /// button over 1 s, and then calls Solve(true), which spends nothing. The flag is already
    /// cleared by then, so that call does not come back here.
    /// </summary>
    public void OnSkipTutorialComplete()
    {
        isSkipTutorialInProgress = false;
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().raycastTarget = false;
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().DOFade(0f, 0.5f);

        var tutorialObject = GameObject.Find("Sticker_Skip");
        tutorialObject.transform.GetChild(4).GetComponent<Image>().raycastTarget = false;
        tutorialObject.transform.SetSiblingIndex(tutorialObject.transform.parent.childCount - 1);
        for (int i = 1; i < tutorialObject.transform.childCount - 1; i++)
        {
            var targetObject = tutorialObject.transform.GetChild(i).gameObject;
            if (targetObject.GetComponent<Text>())
            {
                targetObject.GetComponent<Text>().DOFade(0f, 0.2f);
            }
            else if (targetObject.GetComponent<Image>())
            {
                targetObject.GetComponent<Image>().DOFade(0f, 0.2f);
            }
            else if (targetObject.GetComponent<SpriteRenderer>())
            {
                targetObject.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
            }
        }

        tutorialObject.transform.GetChild(0).DOMove(Camera.main.transform.GetComponent<InputManager>().skipButton.transform.position, 1.0f).OnComplete(() =>
        {
            Solve(true);
        });
        tutorialObject.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
        // The skip icon, set to zero scale in Awake for tutorial indices 0 to 2, grows to 1.15
        // here.
        Camera.main.transform.GetComponent<InputManager>().skipButton.transform.GetChild(0).DOScale(Vector3.one * 1.15f, 1f);
        for (int i = 0; i < tutorialObject.transform.GetChild(0).childCount; i++)
        {
            tutorialObject.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        PlayerPrefsController.SetTutorialIndex(3);
    }

    /// <summary>
    /// Ends the mixer step the same way: once child 0 reaches the mixer button,
    /// ChangeSortingType(true) runs a free slide, allowed with no mixers because the index is still
    /// 2; the skip tutorial follows 2 s later.
    /// </summary>
    public void OnMixerTutorialButtonClicked()
    {
        isMixerTutorialInProgress = false;
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().raycastTarget = true;
        Camera.main.transform.GetComponent<InputManager>().hintMask.GetComponent<Image>().DOFade(0f, 0.5f);

        var tutorialObject = GameObject.Find("Sticker_Mixer");
        tutorialObject.transform.GetChild(4).GetComponent<Image>().raycastTarget = false;
        tutorialObject.transform.SetSiblingIndex(tutorialObject.transform.parent.childCount - 1);
        for (int i = 1; i < tutorialObject.transform.childCount; i++)
        {
            var targetObject = tutorialObject.transform.GetChild(i).gameObject;
            if (targetObject.GetComponent<Text>())
            {
                targetObject.GetComponent<Text>().DOFade(0f, 0.2f);
            }
            else if (targetObject.GetComponent<Image>())
            {
                targetObject.GetComponent<Image>().DOFade(0f, 0.2f);
            }
            else if (targetObject.GetComponent<SpriteRenderer>())
            {
                targetObject.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
            }
        }

        tutorialObject.transform.GetChild(0).DOMove(Camera.main.transform.GetComponent<InputManager>().mixerButton.transform.position, 1.0f).OnComplete(() =>
        {
            ChangeSortingType(true);
        });
        tutorialObject.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
        tutorialObject.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 2.0f);
        Camera.main.transform.GetComponent<InputManager>().mixerButton.transform.GetChild(0).DOScale(Vector3.one * 1.15f, 1f);
        Invoke("ShowSkipTutorial", 2.0f);
    }
}
