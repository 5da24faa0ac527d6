/*
 * Loads the word-game level data at startup and then opens the Menu scene. A server request can
 * replace the levels and store them in a binary file under the persistent data path; otherwise the
 * saved file or a bundled resource is read. The PlayerPrefs key CurrentVersion records which
 * iteration is stored locally and steers GetSavedLevels between the file and the resource, while
 * the static isCompleted keeps its value across scene loads. A timer in FixedUpdate falls back to
 * saved levels if nothing has finished after about 10.5 seconds, and ScheduleFirstLevel keeps only
 * one menu load pending. The file also holds the level data types, a WordsController that builds
 * screens from grid prefabs and saves them into a WordGameCreator asset, and an AdManager
 * singleton that decides when interstitial and rewarded ads are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Text;
using DG.Tweening;

public class DataController : MonoBehaviour
{
    //WWW for parse all words
    public JSONItem jsonItem;
    /// <summary>
    /// Static, so it keeps its value across scene loads; Start only resets the data when it is
    /// still false.
    /// </summary>
    public static bool isCompleted;
    public string getAllWordsUri;
    public AllWordGames allWordGames;

    //Timeout 
    public float timeOutTimer;
    /// <summary>
    /// Set once data has been handed over or the timeout has fired; while it is set,
    /// StartGetAllUsers starts no request and FixedUpdate stops checking.
    /// </summary>
    public bool timeOutFlag;

    void Awake()
    {
        // Runs only on the very first launch: Random.Range(0, 100) returns 0 to 99, so values 76
        // to 99 (24 in 100) store 0 and the rest store 4.
        if (!PlayerPrefs.HasKey("CurrentVersion"))
        {
            if (UnityEngine.Random.Range(0, 100) > 75)
            {
                PlayerPrefs.SetInt("CurrentVersion", 0);
            }
            else
            {
                PlayerPrefs.SetInt("CurrentVersion", 4);
            }
        }
    }

    void FixedUpdate()
    {
        // Accumulates time since this component started; inside FixedUpdate, Time.deltaTime is the
        // fixed step.
        timeOutTimer += Time.deltaTime;
        if (timeOutTimer > 10.5f && !timeOutFlag)
        {
            // Stops any running request coroutine so a late reply cannot also load data after the
            // fallback below has run.
            StopAllCoroutines();
            timeOutFlag = true;
            GetSavedLevels();
        }
    }

    private void FillAllWordGames()
    {
    }

    public void GetAllWordsFromXML()
    {
        GetComponent<PuzzleLevelParser>().Parse();
    }

    /// <summary>
    /// Reads the level data saved by SaveAllWordGames. A missing or unreadable file falls back to
    /// the bundled resource.
    /// </summary>
    private void GetAllWordsLocal()
    {
        if (File.Exists(Application.persistentDataPath + "/AllWordGames.dat"))
        {

            Debug.Log("Load All Word Games");
            try
            {
                using (Stream filestream = File.Open(Application.persistentDataPath + "/AllWordGames.dat", FileMode.Open))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    allWordGames = (AllWordGames)formatter.Deserialize(filestream);

                    // LevelCount is refreshed from whatever source was loaded last.
                    PlayerPrefs.SetInt("LevelCount", allWordGames.wordGames.Count);
                    isCompleted = true;
                    CheckIsCompleted();
                }
            }
            catch
            {
                GetAllWordsResources();
                Debug.Log("UserObject: save problem AllWordGames.dat");
            }
        }
        else
        {
            GetAllWordsResources();
            CheckIsCompleted();
            Debug.Log("AllWordGames Not Exist");
        }
    }

    void Start()
    {
        // On a later scene load, isCompleted is already true, so the loaded data is left
        // untouched.
        if (!isCompleted)
        {
            Debug.Log(Application.persistentDataPath);
            // If the saved file is gone but CurrentVersion still claims a stored iteration, the
            // value is reset to 0 so GetSavedLevels reads the bundled resource instead of the
            // missing file.
            if (!File.Exists(Application.persistentDataPath + "/AllWordGames.dat") && PlayerPrefs.GetInt("CurrentVersion") > 0)
            {
                PlayerPrefs.SetInt("CurrentVersion", 0);
            }
            isCompleted = false;
            allWordGames = new AllWordGames();
        }
    }

    public void StartGetAllUsers(bool status)
    {
        // Once the timeout or a finished load has set timeOutFlag, no new request is started here;
        // TryAgain skips this check.
        if (!timeOutFlag)
        {
            StartCoroutine(CR_GetAllUsers(status));
        }
    }

    public void TryAgain()
    {
        isCompleted = false;
        StartCoroutine(CR_GetAllUsers(true));
    }

    /// <summary>
    /// With data loaded, it passes allWordGames to the LevelServiceEvents object, blocks the
    /// timeout fallback, and queues the menu. Without data, it tries saved levels first and still
    /// queues the menu, so the scene always moves on.
    /// </summary>
    private void CheckIsCompleted()
    {
        if (isCompleted)
        {
            GameObject.Find("LevelServiceEvents").GetComponent<LevelServiceEvents>().allWordGames = allWordGames;
            timeOutFlag = true;
            ScheduleFirstLevel(5.5f);
        }
        else
        {
            GetSavedLevels();
            ScheduleFirstLevel(5.5f);
        }
    }

    public void XMLParseResponse()
    {
        // Uses an earlier target time than the 5.5 used elsewhere; because ScheduleFirstLevel
        // cancels any pending load, the most recent call decides when the menu opens.
        ScheduleFirstLevel(1.5f);
    }

    // One menu load at a time: a later schedule replaces an earlier one.
    private void ScheduleFirstLevel(float at)
    {
        CancelInvoke("LoadFirstLevel");
        // The argument is an absolute time since startup, not a delay. With at = 5.5 and Time.time
        // = 2, the menu loads 3.5 seconds from now; if Time.time is already past 5.5, the delay is
        // clamped to 0 and the load happens on the next possible frame.
        Invoke("LoadFirstLevel", Mathf.Max(0, at - Time.time));
    }

    private void LoadFirstLevel()
    {
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Overwrites the saved file (FileMode.Create) with allWordGames. Only after the write succeeds
    /// does it record the iteration as CurrentVersion and mark loading complete; on failure it
    /// falls back to the bundled resource. CheckIsCompleted runs in both cases.
    /// </summary>
    public void SaveAllWordGames(int iteration)
    {
        Debug.Log("Try Save All Word Games ... Iteration : " + iteration);
        try
        {
            using FileStream filestream = new FileStream(Application.persistentDataPath + "/AllWordGames.dat", FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(filestream, allWordGames);
            filestream.Close();

            PlayerPrefs.SetInt("CurrentVersion", iteration);
            PlayerPrefs.SetInt("LevelCount", allWordGames.wordGames.Count);
            isCompleted = true;
        }
        catch
        {
            Debug.Log("AllWordGames: save problem    AllWordGames.dat");
            GetAllWordsResources();
        }
        Debug.Log("Save");
        CheckIsCompleted();
    }

    public void GetSavedLevels()
    {
        // A value below 1 (0 after a reset, or -1 after a failed resource load) means no usable
        // local file is recorded.
        if (PlayerPrefs.GetInt("CurrentVersion") < 1)
        {
            GetAllWordsResources();
        }
        else
        {
            GetAllWordsLocal();
        }
    }

    /// <summary>
    /// With status false, no network request is made and saved levels are loaded directly. The
    /// final yielded string "true" or "false" is the outcome value of this coroutine.
    /// </summary>
    IEnumerator CR_GetAllUsers(bool status = false)
    {
        if (status)
        {
            CreateFormField form = new CreateFormField(PlayerPrefs.GetString("TOKEN"));
            string jsonStr = form.GetAllLevels().ToString();
            CoroutineWithData sessionControl = new CoroutineWithData(this, GetAllUsers(jsonStr));
            yield return sessionControl.coroutine;
            // GetAllUsers finishes by yielding "true" or "false", and that last value is what
            // result is compared against here.
            if ((sessionControl.result as string) == "true")
            {
                Debug.Log("Get All Words başarılı.");
                CheckIsCompleted();
                yield return "true";
            }
            else
            {
                GetSavedLevels();
                yield return "false";
            }
        }
        else
        {
            GetSavedLevels();
            yield return "false";
        }
    }

    /// <summary>
    /// Parses the string into a JSONObject local to this coroutine, then waits 0.1 seconds before
    /// finishing.
    /// </summary>
    IEnumerator ToJSON(string jsonStr)
    {
        JSONObject json = new JSONObject(jsonStr, -2, false, false);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Writes the string with BinaryFormatter to a separate clone file. Any exception is swallowed,
    /// and isCompleted is set only when the write completed.
    /// </summary>
    private void SaveLocalString(string jsonStr)
    {
        try
        {
            FileStream filestream = new FileStream(Application.persistentDataPath + "/AllWordGamesClone.txt", FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();
            byte[] byteString = Encoding.Default.GetBytes(jsonStr);
            string jsonString = Encoding.UTF8.GetString(byteString);
            formatter.Serialize(filestream, jsonString);
            filestream.Close();
            isCompleted = true;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Turns a dotted version into one integer, with parts weighted 1000000, 10000, 100 and 1 from
    /// the left. Example: "1.2.3" gives 1*1000000 + 2*10000 + 3*100 = 1020300. Any part that is not
    /// an integer makes it return -1.
    /// </summary>
    private int CalculateVersionValue(string versionStr)
    {
        try
        {
            string[] numbers = versionStr.Split(new char[] { '.' });
            int result = 0;

            for (int i = 0; i < numbers.Length; i++)
            {
                float power = 1000000 / Mathf.Pow(100, i);
                result = result + (int)power * int.Parse(numbers[i]);
            }

            Debug.Log("Calculated version number: " + result);
            return result;
        }
        catch (Exception e)
        {
            return -1;
        }
    }

    void VersionCheck(string lastPublishedVersion)
    {
        Debug.Log("Last Force Update Version : " + lastPublishedVersion);
        int currentVersion = CalculateVersionValue(Application.version);
        int lastVersion = CalculateVersionValue(lastPublishedVersion);

        // An unparsable version on either side never forces an update. Example: app "1.2.3"
        // (1020300) against published "1.3" (1030000) sets forceUpdate.
        if (currentVersion != -1 && lastVersion != -1)
        {
            if (lastVersion > currentVersion)
            {
                MenuController.forceUpdate = true;
            }
        }
    }

    /// <summary>
    /// Posts jsonStr as a raw JSON body. It then reports "true" only when the reply parses with
    /// success set and data.changed true, so an unchanged server set counts as a failure and the
    /// caller falls back to saved levels.
    /// </summary>
    IEnumerator GetAllUsers(string jsonStr)
    {
        Debug.Log("http://api.wordservice.example/v1/" + getAllWordsUri + "  ____  " + jsonStr);
        byte[] postData = Encoding.UTF8.GetBytes(jsonStr);


        WWWForm form = new WWWForm();
        // Starts from the headers WWWForm supplies and forces Content-Type to application/json,
        // adding the key if it is absent.
        Dictionary<string, string> postHeader = form.headers;

        if (postHeader.ContainsKey("Content-Type"))
            postHeader["Content-Type"] = "application/json";
        else
            postHeader.Add("Content-Type", "application/json");

        WWW www = new WWW("http://api.wordservice.example/v1/" + getAllWordsUri, postData, postHeader);
        yield return www;

        bool success = false;
        string response = string.Empty;

        if (www.error != null)
        {
            Debug.Log(Regex.Unescape(www.error));
        }
        else
        {
            response = www.text;

            Debug.Log("Get All Words " + response);

            jsonItem = new JSONItem();
            jsonItem = JsonUtility.FromJson<JSONItem>(response);
            Debug.Log("JSONItem Success: " + jsonItem.success);
            success = jsonItem.success;

            // The version check runs on every parsed reply, before the success and changed flags
            // are looked at.
            VersionCheck(jsonItem.data.android_ver);

            if (jsonItem.success && jsonItem.data.changed)
            {
                // Replaces the level list and iteration in memory; nothing is written to disk
                // until the comparison below.
                allWordGames.wordGames = jsonItem.data.wordGames;
                allWordGames.iteration = jsonItem.data.iteration;
            }
            else
            {
                success = false;
            }

        }
        if (success)
        {
            //Save if downloaded data has a new version
            if (PlayerPrefs.GetInt("CurrentVersion") < allWordGames.iteration)
            {
                SaveAllWordGames(allWordGames.iteration);
            }
            else
            {
                GetSavedLevels();
            }

            yield return "true";
            Debug.Log("Get All Words gönderildi");
        }
        else
        {
            yield return "false";
            Debug.Log("Get All Words gönderilemedi!!!");
        }

    }

    /// <summary>
    /// Last source of level data: a TextAsset named AllWordGames under Resources, read with
    /// BinaryFormatter.
    /// </summary>
    private void GetAllWordsResources()
    {
        try
        {
            TextAsset bindata = Resources.Load("AllWordGames") as TextAsset;
            Stream stream = new MemoryStream(bindata.bytes);
            var formatter = new BinaryFormatter();
            this.allWordGames = formatter.Deserialize(stream) as AllWordGames;

            PlayerPrefs.SetInt("LevelCount", allWordGames.wordGames.Count);
            isCompleted = true;
            CheckIsCompleted();
        }
        catch (Exception e)
        {
            // Nothing is left to load from, so the menu follows without levels.
            PlayerPrefs.SetInt("CurrentVersion", -1);
            ScheduleFirstLevel(5.5f);
        }
    }

    /// <summary>
    /// Builds levels from a parsed JSON tree (levels, then screens, then words and variations) and
    /// saves them with the given iteration, but only when it is newer than CurrentVersion. New
    /// levels are appended to allWordGames.wordGames, which is not cleared first.
    /// </summary>
    private void GetAllWordsResult(JSONObject allWordsResult)
    {
        Debug.Log("Start : " + Time.time);

        int iteration = (int)allWordsResult.GetField("iteration").f;
        if (PlayerPrefs.GetInt("CurrentVersion") < iteration)
        {
            JSONObject levelsObject = allWordsResult.GetField("levels");

            foreach (JSONObject currentLevelObject in levelsObject.list)
            {
                WordGame currentLevel = new WordGame();
                JSONObject screensObject = currentLevelObject.GetField("screens");
                foreach (JSONObject currentScreenObject in screensObject.list)
                {
                    WordObject currentScreen = new WordObject();
                    List<string> currentWordsList = new List<string>();
                    JSONObject wordsObject = currentScreenObject.GetField("words");
                    foreach (JSONObject currentWordObject in wordsObject.list)
                    {
                        currentWordsList.Add(currentWordObject.str);
                    }
                    currentScreen.WordList = currentWordsList;

                    // The hidden flag is read from the level, not the screen, so every screen of a
                    // hidden level gets a category starting with an asterisk.
                    if (currentLevelObject.GetField("hidden").b)
                    {
                        currentScreen.Category = "*" + currentScreenObject.GetField("title").str;
                    }
                    else
                    {
                        currentScreen.Category = currentScreenObject.GetField("title").str;
                    }

                    JSONObject variationsObject = currentScreenObject.GetField("variations");
                    foreach (JSONObject currentVariationObject in variationsObject.list)
                    {
                        // Each variation becomes a copy entry "title-avg", with avg truncated
                        // toward zero: title "A" with avg 3.7 gives "A-3".
                        currentScreen.AddCopy((currentVariationObject.GetField("title").str + "-" + ((int)currentVariationObject.GetField("avg").f).ToString()));
                    }
                    currentLevel.wordObjects.Add(currentScreen);
                }
                allWordGames.wordGames.Add(currentLevel);
            }

            Debug.Log("End : " + Time.time);
            SaveAllWordGames(iteration);
        }
        else
        {
            GetSavedLevels();
        }

    }
}

[Serializable]
public class WordGame
{
    public int number;
    public string category;
    public bool hidden;
    public List<WordObject> wordObjects;

    /// <summary>
    /// The parameterless constructor always starts with an empty list; the other one stores the
    /// given list instance itself.
    /// </summary>
    public WordGame()
    {
        wordObjects = new List<WordObject>();
    }

    public WordGame(List<WordObject> wordObjects)
    {
        this.wordObjects = wordObjects;
    }

    public List<WordObject> WordObjects
    {
        get { return wordObjects; }
        set { wordObjects = value; }
    }

    public void AddWordObject(WordObject currentWordObject)
    {
        this.wordObjects.Add(currentWordObject);
    }

    /// <summary>
    /// WordObject does not override Equals, so this removes the first entry that is the same
    /// instance. Passing null or an object not in the list leaves it unchanged.
    /// </summary>
    public void RemoveWordObject(WordObject currentWordObject)
    {
        this.wordObjects.Remove(currentWordObject);
    }
}

/// <summary>
/// Asset that collects finished WordGame entries; WordsController.SaveData appends to it.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "Word Game", order = 1)]
public class WordGameCreator : ScriptableObject
{
    public List<WordGame> wordGameList;

}

public class WordGameObject : MonoBehaviour
{
    // Use this for initialization


    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Fields are private but marked SerializeField, so Unity serializes them. The parameterless
/// constructor creates wordList and copies only; frozenList and indexList stay null until AddFrozen
/// or AddIndex first runs.
/// </summary>
[Serializable]
public class WordObject
{
    public int order;
    [SerializeField]
    private List<string> wordList;
    [SerializeField]
    private string chars;
    [SerializeField]
    private string category;
    [SerializeField]
    private string gridType;
    [SerializeField]
    private List<string> copies;
    [SerializeField]
    private List<int> frozenList;
    [SerializeField]
    private List<int> indexList;


    public WordObject()
    {
        wordList = new List<string>();
        copies = new List<string>();
    }

    /// <summary>
    /// The lists passed in are stored as given, not copied.
    /// </summary>
    public WordObject(List<string> wordList, string chars, string category, string gridType, List<string> copies)
    {
        this.wordList = wordList;
        this.chars = chars;
        this.category = category;
        this.gridType = gridType;
        this.copies = copies;
    }

    public List<string> WordList
    {
        get { return wordList; }
        set { wordList = value; }
    }

    public string Chars
    {
        get { return chars; }
        set { chars = value; }
    }

    public string GridType
    {
        get { return gridType; }
        set { gridType = value; }
    }

    public string Category
    {
        get { return category; }
        set { category = value; }
    }

    public void AddCopy(string copy)
    {
        if (copies == null)
        {
            copies = new List<string>();
        }
        copies.Add(copy);
    }
    public List<string> Copies
    {
        get { return copies; }
        set { copies = value; }
    }

    public void AddFrozen(int frozenIndex)
    {
        if (frozenList == null)
        {
            frozenList = new List<int>();
        }
        frozenList.Add(frozenIndex);
    }
    public List<int> FrozenList
    {
        get { return frozenList; }
        set { frozenList = value; }
    }

    public void AddIndex(int _index)
    {
        if (indexList == null)
        {
            indexList = new List<int>();
        }
        indexList.Add(_index);
    }
    public List<int> IndexList
    {
        get { return indexList; }
        set { indexList = value; }
    }
}

[CreateAssetMenu(fileName = "Data", menuName = "Words", order = 1)]
public class Words : ScriptableObject
{
    public List<WordObject> wordList;
}

/// <summary>
/// Authoring tool. A grid prefab is picked from dropdowns, clicks mark copy or frozen cells, Space
/// stores the current screen into wordGame, and SaveData appends that game to the WordGameCreator
/// asset.
/// </summary>
public class WordsController : MonoBehaviour
{
    private GameObject createdGrid;

    public Color[] colorSet;

    public int index;

    public WordGame wordGame;

    public WordGameCreator wordGameList;

    public WordObject currentWordObject;

    public Transform dropDownSet;

    public InputField inputField;

    public InputField catergoryInputField;

    public int savedIndex;

    public int copyIndex;

    public Transform copyPanel;

    public List<string> copyList;

    public List<int> frozenList;

    /// <summary>
    /// Disabling the button at the selected position makes it look chosen; every other button in
    /// the panel is re-enabled.
    /// </summary>
    public void SetCopyIndex(int index)
    {
        copyIndex = index;
        for (int i = 0; i < copyPanel.childCount; i++)
        {
            if (i == copyIndex)
            {
                copyPanel.GetChild(i).GetComponent<Button>().interactable = false;
            }
            else
            {
                copyPanel.GetChild(i).GetComponent<Button>().interactable = true;
            }

        }
    }
    /// <summary>
    /// index selects both the dropdown child and the word count (index + 3). A dropdown value of 0
    /// does nothing. Example: index 2 with value 1 loads "Packages/5/1".
    /// </summary>
    public void CreateSet(int index)
    {
        if (dropDownSet.transform.GetChild(index).GetComponent<Dropdown>().value > 0)
        {
            Transform parentTransform = GameObject.Find("WordCanvas_1").transform;
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                // Removes the previous grid. Destroy takes effect at the end of the frame, so the
                // old children still exist while the new grid is added.
                Destroy(parentTransform.GetChild(i).gameObject);
            }
            int wordCount = index + 3;
            int set = dropDownSet.transform.GetChild(index).GetComponent<Dropdown>().value;
            Debug.Log(wordCount + "_" + set);
            GameObject gridPrefab = Resources.Load<GameObject>("Packages/" + (wordCount) + "/" + set);
            // The word and category are written onto the prefab asset before Instantiate, so the
            // clone starts with them.
            gridPrefab.GetComponent<SlotManager>().currentWord = inputField.text;
            gridPrefab.GetComponent<SlotManager>().category = catergoryInputField.text;
            createdGrid = Instantiate(gridPrefab);

            String gridName = createdGrid.name;
            // Drops the suffix Instantiate adds, leaving the prefab's own name.
            gridName = gridName.Replace("(Clone)", String.Empty);
            createdGrid.name = gridName;

            createdGrid.transform.SetParent(GameObject.Find("WordCanvas_1").transform);

            // SetParent keeps the world transform by default, so local scale and position are
            // copied back from the prefab afterwards.
            createdGrid.transform.localScale = gridPrefab.transform.localScale;
            createdGrid.transform.localPosition = gridPrefab.transform.localPosition;
        }
    }

    void Awake()
    {
        copyList = new List<string>();
        frozenList = new List<int>();
        savedIndex = 0;
        wordGame = new WordGame();
        // When index is greater than -1, currentWordObject keeps whatever value it already had.
        if (index > -1)
        {
        }

        else
        {
            currentWordObject = new WordObject();
        }
    }


    /// <summary>
    /// Mode comes from copyIndex. Above 0, the clicked cell is tinted with colorSet[copyIndex] and
    /// recorded as a copy; -1 tints it with colorSet[4] and records it as frozen; 0 ignores the
    /// click. A ray with zero direction returns the 2D collider under the point.
    /// </summary>
    void CheckCell(Vector3 clickPos)
    {
        if (copyIndex > 0)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(clickPos), Vector2.zero);
            if (hit.collider != null)
            {
                Debug.Log("Target Position: " + hit.collider.gameObject.name);
                Debug.Log("Type: " + copyIndex + " Index : " + hit.collider.transform.GetSiblingIndex());
                // Copy entries look like "type_sibling_n", where n is the text after the first
                // underscore in the cell name. Cell "Cell_14" at sibling 5 with copyIndex 2 gives
                // "2_5_14"; a name without an underscore throws.
                copyList.Add(copyIndex + "_" + hit.collider.transform.GetSiblingIndex() + "_" + hit.collider.gameObject.name.Split('_')[1]);
                hit.collider.transform.Find("CellSprite").GetComponent<SpriteRenderer>().color = colorSet[copyIndex];
            }
        }

        else if (copyIndex == -1)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(clickPos), Vector2.zero);
            if (hit.collider != null)
            {
                Debug.Log("Target Position: " + hit.collider.gameObject.name);
                Debug.Log("Type: " + copyIndex + " Index : " + hit.collider.transform.GetSiblingIndex());
                hit.collider.transform.Find("CellSprite").GetComponent<SpriteRenderer>().color = colorSet[4];
                frozenList.Add(hit.collider.transform.GetSiblingIndex());
            }
        }
    }


    /// <summary>
    /// Disables each cell's collider so the stored grid no longer reacts to clicks, and records the
    /// number after the first underscore of every child name. Names must hold an integer there, or
    /// int.Parse throws.
    /// </summary>
    void AddIndexList(WordObject _wordObject)
    {
        for (int i = 0; i < createdGrid.transform.childCount; i++)
        {
            if (createdGrid.transform.GetChild(i).GetComponent<BoxCollider2D>())
            {
                createdGrid.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            }
            _wordObject.AddIndex(int.Parse(createdGrid.transform.GetChild(i).name.Split('_')[1]));
        }
    }

    void AddCopyChars(WordObject _wordObject)
    {
        for (int i = 0; i < copyList.Count; i++)
        {
            _wordObject.AddCopy(copyList[i]);
        }
    }

    void AddFrozenChars(WordObject _wordObject)
    {
        for (int i = 0; i < frozenList.Count; i++)
        {
            _wordObject.AddFrozen(frozenList[i]);
        }
    }


    /// <summary>
    /// Needs a grid created by CreateSet first. Copies, frozen cells and indices are added to the
    /// current object before it is stored. The working lists and object are then replaced, so the
    /// next screen starts empty while the stored one keeps its own copies of the values.
    /// </summary>
    public void Push()
    {

        AddCopyChars(currentWordObject);

        AddFrozenChars(currentWordObject);

        AddIndexList(currentWordObject);

        wordGame.AddWordObject(currentWordObject);
        copyList = new List<string>();
        frozenList = new List<int>();
        currentWordObject = new WordObject();
        // Takes the first child of WordCanvas_1, which is the grid just stored, and moves it under
        // SavedCanvas.
        Transform target = GameObject.Find("WordCanvas_1").transform.GetChild(0).transform;
        Transform parent = GameObject.Find("SavedCanvas").transform;
        target.SetParent(parent);
        // Over one second, DOTween moves the grid to slot savedIndex of SavedCanvas's first child
        // and shrinks it to 0.2. Incrementing savedIndex sends the next stored grid to the next
        // slot.
        target.transform.DOMove(parent.transform.GetChild(0).GetChild(savedIndex).position, 1);
        target.transform.DOScale(Vector3.one * 0.2f, 1);
        savedIndex++;
    }

    public void Remove()
    {
        // Drops the most recently pushed screen. On an empty list LastOrDefault gives null and
        // nothing is removed.
        wordGame.RemoveWordObject(wordGame.wordObjects.LastOrDefault());
    }

    public void SaveData()
    {
        if (index > -1)
        {
        }
        else
        {
            wordGameList.wordGameList.Add(wordGame);
            currentWordObject = new WordObject();
        }

        // Reloading the scene runs Awake again, which resets every working list, the current game
        // and savedIndex.
        Application.LoadLevel(Application.loadedLevel);

    }

    public void Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CheckCell(Input.mousePosition);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Push();
        }

        if (Input.GetKeyDown(KeyCode.Backspace))
        {
        }
    }
}

/// <summary>
/// Singleton through AdSingleton; every ad call goes through the UnityAdsInitializer component on
/// the same GameObject.
/// </summary>
public class AdManager : AdSingleton<AdManager>
{
    public InputManager inputManager;

    public int giftIndex;

    bool rewardBasedEventHandlersSet = false;

    void Start()
    {
        // Refreshes the gift button every 2 seconds, starting 0.5 seconds after Start.
        InvokeRepeating("CheckAd", 0.5f, 2);
    }

    public void ShowInterstitial(float currentTime)
    {
        if (PlayerPrefs.GetInt("NoAds") == 0)
        {
            // Exactly at levels 16 and 30, an interstitial is shown if one is ready. GameplayTimer
            // is reset either way. Level 31 matches neither branch.
            if (PlayerPrefs.GetInt("LastSubmittedLevel") < 31 && (PlayerPrefs.GetInt("LastSubmittedLevel") == 16 || PlayerPrefs.GetInt("LastSubmittedLevel") == 30))
            {
                if (GetComponent<UnityAdsInitializer>().isReady(false))
                {
                    GetComponent<UnityAdsInitializer>().ShowAd();
                    PlayerPrefs.SetInt("LastWatchedAd", PlayerPrefs.GetInt("LastSubmittedLevel"));
                    Debug.Log("Show Interstitial Ad");
                }
                PlayerPrefs.SetFloat("GameplayTimer", 0);
            }
            else if (PlayerPrefs.GetInt("LastSubmittedLevel") > 31)
            {
                float gameplayTimer = PlayerPrefs.GetFloat("GameplayTimer");
                // Because && binds tighter than ||, this reads (timer over 240 seconds and more
                // than two levels since the last ad) or level at or past MagicLevelNumber.
                // Example: level 40, last ad at 36, timer 250 shows an ad and sets the next magic
                // level to 50.
                if (gameplayTimer > 240f && (PlayerPrefs.GetInt("LastSubmittedLevel") - PlayerPrefs.GetInt("LastWatchedAd") > 2)
                    || PlayerPrefs.GetInt("LastSubmittedLevel") >= PlayerPrefs.GetInt("MagicLevelNumber"))
                {
                    if (GetComponent<UnityAdsInitializer>().isReady(false))
                    {
                        GetComponent<UnityAdsInitializer>().ShowAd();
                        PlayerPrefs.SetInt("LastWatchedAd", PlayerPrefs.GetInt("LastSubmittedLevel"));
                        PlayerPrefs.SetInt("MagicLevelNumber", PlayerPrefs.GetInt("LastSubmittedLevel") + 10);
                        PlayerPrefs.SetFloat("GameplayTimer", 0);
                        Debug.Log("Show Interstitial Ad");
                    }
                }
            }
        }
    }

    public void RequestAds()
    {
    }

    void RequestRewardBasedVideo()
    {
    }

    void CheckAd()
    {
        // The button's interactable state follows the readiness check; if no GiftIcon object
        // exists, nothing changes.
        if (!GetComponent<UnityAdsInitializer>().isReady(true))
        {
            if (GameObject.Find("GiftIcon"))
            {
                GameObject.Find("GiftIcon").GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            if (GameObject.Find("GiftIcon"))
            {
                GameObject.Find("GiftIcon").GetComponent<Button>().interactable = true;
            }
        }
    }

    public void FacebookClose()
    {
        if (GetComponent<UnityAdsInitializer>().isReady(true) && inputManager && !inputManager.isFinished)
        {
            PlayerPrefs.SetInt("WatchedVideoCount", PlayerPrefs.GetInt("WatchedVideoCount") + 1);
            GetComponent<UnityAdsInitializer>().ShowAdRewarded();
        }
    }

    public void Showx2VideoAd()
    {
        if (GetComponent<UnityAdsInitializer>().isReady(true))
        {
            GetComponent<UnityAdsInitializer>().ShowAdRewarded();
        }
        else
        {
            Debug.Log(GetComponent<UnityAdsInitializer>().isReady(true));
        }
    }

    public void ShowVideoAd()
    {

        if (GetComponent<UnityAdsInitializer>().isReady(true) && inputManager && !inputManager.isFinished)
        {
            if (PlayerPrefs.GetInt("FacebookShare") == 0)
            {
                // && binds tighter than ||, so the Facebook panel opens at a count of exactly 3 or
                // at any multiple of 7 above 3 (7, 14, 21). On that path no ad is shown and the
                // count is not increased, so it stays at that value.
                if (PlayerPrefs.GetInt("WatchedVideoCount") == 3 || PlayerPrefs.GetInt("WatchedVideoCount") > 3 && (PlayerPrefs.GetInt("WatchedVideoCount") % 7) == 0)
                {
                    if (Camera.main.GetComponent<StoreController>())
                    {
                        Camera.main.GetComponent<StoreController>().FacebookPanelActivation(true);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("WatchedVideoCount", PlayerPrefs.GetInt("WatchedVideoCount") + 1);
                    GetComponent<UnityAdsInitializer>().ShowAdRewarded();
                }
            }
            else
            {
                PlayerPrefs.SetInt("WatchedVideoCount", PlayerPrefs.GetInt("WatchedVideoCount") + 1);
                GetComponent<UnityAdsInitializer>().ShowAdRewarded();
            }
        }
        else
        {
            Debug.Log(GetComponent<UnityAdsInitializer>().isReady(true));
            Debug.Log("Activation : " + inputManager.activation);
            Debug.Log(!inputManager.isFinished);
            Debug.Log("ad not loaded");
        }
    }
}
