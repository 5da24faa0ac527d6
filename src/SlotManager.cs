/*
 * Manages a row of letter children. At start it either picks a random child as the dot, which
 * checks for nearby objects, or, when dotFlag is set, hides all letters and pops them back one at
 * a time in random order. FinishPos writes the letters in child order into the current word
 * object. ResetSet spends one of counter's resets to pick a new dot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DoozyUI;

public class SlotManager : MonoBehaviour {
    public string category;
 
    public string currentWord;

    public bool dotFlag;
    public Transform bottomCanvas;
    public List<string> currentWords;
    public int value; 
    // Keeps reset counter
    public int counter;
    // Controls if object is active in the frame
    public bool isActive;

    void init()
    {
    }

    public void FinishPos() {
        string _tempChars = string.Empty;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child's first child holds its Text, so children showing C, A and T give "CAT".
            _tempChars += transform.GetChild(i).GetChild(0).GetComponent<Text>().text;
        }
        Camera.main.GetComponent<WordsController>().currentWordObject.Chars = _tempChars;
    }
    void SetBottomCanvas()
    {
    }
    IEnumerator ScaleDelay(float delay, GameObject targetChar) {
        yield return new WaitForSeconds(delay);
        targetChar.transform.localScale = Vector3.one;
        targetChar.GetComponent<CheckPosition>().scaleFlag = true;
    }
    /// <summary>
    /// Returns the index of the first exact, case-sensitive match, or -1 when there is none.
    /// </summary>
    public int CheckWords(string targetWord) {
        for (int i = 0; i < currentWords.Count; i++)
        {
            if (targetWord == currentWords[i])
            {
                return i;
            }
        }
        return -1;
    }
    public void ResetSet()
    {
        // isActive stays false through the 0.05-second wait, so calls made meanwhile start no
        // second reset and counter drops once.
        if (counter > 0 && isActive)
        {
            isActive = false;
            StartCoroutine(ResetDelay());
        }
    }
    IEnumerator ResetDelay()
    {
        yield return new WaitForSeconds(0.05f);
        isActive = true;
        counter--;
        value = transform.childCount + 1;
        SelectDot();
    }
    void Delay() {
        List<GameObject> jumpingObjects = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<CheckPosition>().scaleFlag = false;
            jumpingObjects.Add(transform.GetChild(i).gameObject);
            // Letters are hidden and marked unscaled first, so none shows before its turn.
            transform.GetChild(i).localScale = Vector3.zero;
        }
        for (int i = 0, letterCount = jumpingObjects.Count; i < letterCount; i++)
        {
            // Each pass takes a random remaining letter and removes it, so every letter is
            // scheduled once; the i-th waits i × 0.1 seconds, and with four letters the last
            // appears after 0.3.
            GameObject _tempChar = jumpingObjects[Random.Range(0,jumpingObjects.Count)];
            StartCoroutine(ScaleDelay(i * 0.1f, _tempChar));               
            jumpingObjects.Remove(_tempChar);          
        }
    }
    void Start() {
        Debug.Log("Start : " + gameObject.name);
        StartEvents();
    }
    IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(0.1f);
        StartEvents();
    }
    void StartEvents() {
        init();

        value = transform.childCount + 1;
        if (!dotFlag)
        {
            // search objects which are nearby to use as a dot
            SelectDot();
        }

        iTween.ShakePosition(GameObject.Find("Category"), iTween.Hash("delay", 2f, "amount", Vector3.left * 0.1f, "speed", 0.02f));
        if (dotFlag)
        {
            // Invoke finds Delay by name after 0.01 seconds, so renaming Delay stops the pop-in
            // without an error.
            Invoke("Delay", 0.01f);
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<CheckPosition>().scaleFlag = true;
            }
        }
    }

    public void SelectDot() {
        int dotIndex = Random.Range(0, transform.childCount);
        transform.GetChild(dotIndex).GetComponent<CheckPosition>().CheckNearObjects();
    }

   
    void Update()
    {
        Debug.Log(value);
    }
}
