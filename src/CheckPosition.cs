/*
 * Drives one letter cell of a grid. It sets sorting orders and a highlight sprite, raises and
 * recolours itself when selected, reports pointer entry to the InputManager on the main camera,
 * and clears frozen, honey and golden states across its sibling cells. In the hexagonal scene it
 * instead caches the parent SlotManager and takes part in a random walk, CheckNearObjects, that
 * spreads the letters of the slot's current word over free neighbouring cells and resets the slot
 * when the walk gets stuck. Many lookups rely on fixed child positions and names: a Text on child
 * 0, and CellSprite, mask, Honey and NearObjects found by name.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class CheckPosition : MonoBehaviour
{
    /// <summary>
    /// Local position that the selection tween rises from and returns to; it is captured in Awake
    /// and refreshed only by Reposition.
    /// </summary>
    public Vector3 currentPos;
    SlotManager slotManager;
    public Color activeColor;
    /// <summary>
    /// Set in Awake to 1000 plus the anchored y and subtracted from the canvas sorting order, so
    /// cells higher on screen draw further back.
    /// </summary>
    public int value;
    public bool isSelected;
    public Transform innerDots;
    public Transform target;
    public bool scaleFlag;
    public GameObject innerEffect;
    /// <summary>
    /// Text colour for a selected cell; CheckFreeze keeps reapplying it while isSelected is true.
    /// </summary>
    public Color refColor;
    /// <summary>
    /// Does the same work as LayerDelays, but as a coroutine that waits 0.1 seconds first.
    /// </summary>
    IEnumerator LayerDelay()
    {
        yield return new WaitForSeconds(0.1f);
        if(Application.loadedLevelName != "hexagonal")
        {
            var orderCellMaster = transform.parent.parent.GetComponent<Canvas>().sortingOrder;
            transform.GetChild(2).GetComponent<SpriteRenderer>().sortingOrder = orderCellMaster - value;
            transform.GetChild(3).GetComponent<SpriteRenderer>().sortingOrder = orderCellMaster + 1;
        }
        else
        {
            slotManager = transform.parent.GetComponent<SlotManager>();
        }
    }

    void LayerDelays()
    {
        if (Application.loadedLevelName != "hexagonal")
        {
            var orderCellMaster = transform.parent.parent.GetComponent<Canvas>().sortingOrder;
            // With canvas order 10, a cell at anchored y -200 has value 800, so child 2 gets order
            // -790, while a cell at y 100 gets -1090. Child 3 always sits one above the canvas.
            transform.GetChild(2).GetComponent<SpriteRenderer>().sortingOrder = orderCellMaster - value;
            transform.GetChild(3).GetComponent<SpriteRenderer>().sortingOrder = orderCellMaster + 1;
        }
        else
        {
            slotManager = transform.parent.GetComponent<SlotManager>();
        }
    }

    /// <summary>
    /// Runs every 0.001 seconds from Awake, so in practice every frame. It keeps the frozen overlay
    /// (the last child, tagged Frozen) one order above CellSprite and the highlight one below. It
    /// also keeps a selected cell's text pinned to refColor even when something else changes it.
    /// </summary>
    public void CheckFreeze()
    {
        if (transform.GetChild(transform.childCount - 1).CompareTag("Frozen") == true)
        {
            transform.GetChild(transform.childCount - 1).GetComponent<SpriteRenderer>().sortingOrder = transform.Find("CellSprite").GetComponent<SpriteRenderer>().sortingOrder + 1;
        }

        if(innerEffect)
        {
            innerEffect.GetComponent<SpriteRenderer>().sortingOrder = transform.Find("CellSprite").GetComponent<SpriteRenderer>().sortingOrder - 1;
        }

        // Exceptions from a missing Text child are swallowed, so the repeating call keeps running.
        try
        {
            if(isSelected)
            {
                transform.Find("Text").GetComponent<Text>().color = refColor;
            }
        }
        catch(Exception e) { }
    }

    public void FreezeDelay()
    {
        Invoke("SetFreezeAnim", 0.01f);
    }

    /// <summary>
    /// Acts only if the last child is the Frozen overlay. After 0.5 s it grows the overlay to scale
    /// 26.2 over 0.3 s, just over the CellSprite scale of 26, and after 0.6 s it fades the text to
    /// 0.15 alpha over 1.2 s.
    /// </summary>
    void SetFreezeAnim()
    {
        if (transform.GetChild(transform.childCount - 1).CompareTag("Frozen") == true)
        {
            transform.GetChild(transform.childCount - 1).transform.DOScale(Vector3.one * 26.2f, 0.3f).SetDelay(0.5f);
            transform.GetChild(0).GetComponent<Text>().DOFade(.15f,1.2f).SetDelay(.6f);
        }
    }

    /// <summary>
    /// Must be called after layout moves the cell; otherwise selection tweens return it to its old
    /// height.
    /// </summary>
    public void Reposition()
    {
        currentPos = transform.localPosition;
    }

    void Awake()
    {     
        transform.GetChild(0).GetComponent<Text>().resizeTextMaxSize = 70;

        refColor = Color.red;
        ColorUtility.TryParseHtmlString("#941691FF", out refColor);

        InvokeRepeating("CheckFreeze", 0.001f, 0.001f);

        currentPos = transform.localPosition;

        // An anchored y of -150 gives value 850. The sorting orders are not applied here but by
        // LayerDelays 0.2 seconds later.
        value = 1000 + (int)GetComponent<RectTransform>().anchoredPosition.y;
        Invoke("LayerDelays", 0.2f);

        if (Application.loadedLevelName != "hexagonal")
        {
            transform.Find("CellSprite").GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<InputManager>().cellSprite;
            transform.Find("mask").GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<InputManager>().cellSprite;

            transform.Find("CellSprite").localScale = Vector3.one * 26;
            transform.Find("mask").localScale = Vector3.one * 26;

            // The highlight is a hidden child sprite loaded from the Resources path "white",
            // scaled like CellSprite, placed 8.5 units below it and one sorting step behind.
            // Activate shows and hides it.
            innerEffect = new GameObject();
            innerEffect.gameObject.SetActive(false);
            innerEffect.transform.SetParent(transform);
            innerEffect.AddComponent<SpriteRenderer>().sortingOrder = transform.Find("CellSprite").GetComponent<SpriteRenderer>().sortingOrder - 1;
            innerEffect.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("white");
            innerEffect.transform.localPosition = new Vector2(transform.Find("CellSprite").localPosition.x, transform.Find("CellSprite").localPosition.y - 8.5f);
            innerEffect.transform.localScale = Vector3.one * 26;
        }
        else
        {
            slotManager = transform.parent.GetComponent<SlotManager>();
        }

        if (target)
        {
            Debug.Log(Vector3.Distance(transform.position, target.position));
        }

        // The NearObjects children serve as probe points for CheckDot and are hidden here.
        innerDots = transform.Find("NearObjects");
        for (int i = 0; i < innerDots.childCount; i++)
        {
            innerDots.GetChild(i).gameObject.SetActive(false);
        }

        // Pointer events are attached to child 0, the text object, so entering that area is what
        // triggers selection.
        EventTrigger trigger = transform.GetChild(0).gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry enterEntry = new EventTrigger.Entry();
        enterEntry.eventID = EventTriggerType.PointerEnter;
        enterEntry.callback.AddListener((data) => { PointerEntered();});
        trigger.triggers.Add(enterEntry);

        EventTrigger.Entry exitEntry = new EventTrigger.Entry();
        exitEntry.eventID = EventTriggerType.PointerExit;
        exitEntry.callback.AddListener((data) => { PointerExit(); });
        trigger.triggers.Add(exitEntry);
    }

    void PointerEntered()
    {
        // A cell whose name contains "Frozen" never reaches TouchDot; it fires the frozen tutorial
        // instead, whether or not activation is on. Other cells report their sibling index only
        // while activation is on.
        if (Camera.main.GetComponent<InputManager>().activation && !transform.name.Contains("Frozen"))
        {
            Camera.main.GetComponent<InputManager>().isActive = true;
            Camera.main.GetComponent<InputManager>().TouchDot(transform.GetSiblingIndex(), this.gameObject);
        }
        else if(transform.name.Contains("Frozen"))
        {
            Camera.main.GetComponent<InputManager>().FrozenTutorialTrigger();
        }
    }

    /// <summary>
    /// Moves the cell first, then sets isSelected, the text colour, the background and the
    /// highlight. Deselecting restores the CellColorController's active text colour, so that
    /// component must be on the same object. Both branches use innerEffect, which Awake creates
    /// only outside the hexagonal scene.
    /// </summary>
    public void Activate(bool _isActive, float duration = 0.01f)
    {
        SetIsSelected(_isActive,duration);

        if (_isActive)
        {
            isSelected = true;
            transform.Find("Text").GetComponent<Text>().color = refColor;

            GetComponent<Image>().color = activeColor;
            innerEffect.gameObject.SetActive(true);
        }
        else
        {
            isSelected = false;
            transform.Find("Text").GetComponent<Text>().color = GetComponent<CellColorController>().textMainColor;
            GetComponent<Image>().color = Color.white;
            innerEffect.gameObject.SetActive(false);
        }
    }

    void PointerExit()
    {

    }

    /// <summary>
    /// Undoes a stuck walk. Children are renamed 1, 2, 3 and so on, so their names no longer start
    /// with full_, their texts become "-", and SlotManager.ResetSet starts over.
    /// </summary>
    void ResetCells()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            transform.parent.GetChild(i).name = (i + 1).ToString();
            transform.parent.GetChild(i).GetChild(0).GetComponent<Text>().text = "-";
        }

        slotManager.ResetSet();
    }

    /// <summary>
    /// Recursive random walk that fills this cell and then one random free neighbour.
    /// slotManager.value counts the letters still to place and is decremented first. The letter
    /// written is at index childCount minus value: with 7 cells and value going from 5 to 4, letter
    /// index 3 is written and the cell is renamed full_3. Cells already named full_ are skipped, so
    /// the walk never revisits a cell.
    /// </summary>
    public void CheckNearObjects()
    {
        if (gameObject.name.Split('_')[0] != "full")
        {
            slotManager.value -= 1;
            if (slotManager.value > 0)
            {
                transform.GetChild(0).GetComponent<Text>().text = slotManager.currentWord.Substring((transform.parent.childCount) - slotManager.value, 1);
            }
            else
            {
                slotManager.dotFlag = true;
            }
            gameObject.name = "full_" + (transform.parent.childCount - slotManager.value);

            // Neighbours are found by physics probes at each NearObjects marker, so the result
            // depends on the colliders and positions at the moment of the call.
            List<GameObject> nearObjects = new List<GameObject>();
            for (int i = 0; i < innerDots.childCount; i++)
            {
                CheckDot(innerDots.GetChild(i).gameObject, nearObjects);
            }
            if (nearObjects.Count > 0 && slotManager.value > 0)
            {
                if(slotManager.value == 0)
                {
                    Debug.Log("Finish!");
                    slotManager.dotFlag = true;
                }
                else
                {
                    // One free neighbour is picked at random, and the walk continues from it.
                    int randomIndex = UnityEngine.Random.Range(0, nearObjects.Count);
                    nearObjects[randomIndex].GetComponent<CheckPosition>().CheckNearObjects();
                    Debug.Log("Slot Value : " + slotManager.value);
                }
            }
            else
            {
                // If no neighbour is free and at least two letters are left, the slot is reset
                // after 0.02 s. In every other case (one letter left, or value already at zero)
                // the walk is treated as done and SlotManager.FinishPos runs.
                if (nearObjects.Count == 0 && slotManager.value > 1)
                {
                    Debug.Log("Error");
                    StartCoroutine(ResetDelay());
                }
                else
                {
                    slotManager.dotFlag = true;
                    slotManager.FinishPos();
                }
            }
        }
    }

    public void Burn()
    {
        BurnAll();
    }

    /// <summary>
    /// Works like BurnAll, but kills running text tweens first and uses shorter fades: 0.5 s for
    /// honey and 0.02 s for text. Matching is by a capital F anywhere in the name, which full_
    /// names do not contain, and each matched cell must have a Honey child.
    /// </summary>
    public void ForceBurn()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).name.Contains("F"))
            {
                transform.parent.GetChild(i).GetChild(0).GetComponent<Text>().DOKill();
                transform.parent.GetChild(i).GetChild(0).GetComponent<Text>().DOFade(1f, 0.02f);
                transform.parent.GetChild(i).Find("Honey").GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
                transform.parent.GetChild(i).name = transform.parent.GetChild(i).name.Replace("Frozen", string.Empty);
            }
        }

    }

    /// <summary>
    /// Turns every sibling tagged Golden back to a white sprite and switches off its shiny
    /// reflection when that component is present. Clearing the tag makes a second call skip those
    /// cells.
    /// </summary>
    public void DeactiveGolden()
    {
        Transform slot = transform.parent;
        for (int i = 0; i < slot.childCount; i++)
        {
            if(slot.GetChild(i).CompareTag("Golden"))
            {
                slot.GetChild(i).Find("CellSprite").GetComponent<SpriteRenderer>().DOColor(Color.white, 1f);

                if (slot.GetChild(i).Find("CellSprite").GetComponent<_2dxFX_Shiny_Reflect>())
                {
                    slot.GetChild(i).Find("CellSprite").GetComponent<_2dxFX_Shiny_Reflect>().Intensity = 0;
                    slot.GetChild(i).Find("CellSprite").GetComponent<_2dxFX_Shiny_Reflect>().UseShinyCurve = false;
                }

                slot.GetChild(i).tag = "Untagged";
            }
        }
    }

    /// <summary>
    /// On every sibling whose name contains "F", fades the honey overlay out over 1 s and the text
    /// to full alpha over 0.2 s. It also strips "Frozen" from the name, so PointerEntered treats
    /// the cell as selectable again.
    /// </summary>
    public void BurnAll()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).name.Contains("F"))
            {
                transform.parent.GetChild(i).Find("Honey").GetComponent<SpriteRenderer>().DOFade(0, 1f);
                transform.parent.GetChild(i).name = transform.parent.GetChild(i).name.Replace("Frozen", string.Empty);
                transform.parent.GetChild(i).GetChild(0).GetComponent<Text>().DOFade(1f, 0.2f); 

            }
        }
    }

    void CheckDot(GameObject currentDot, List<GameObject> nearObjects)
    {
        // A circle of radius 0.1 at the marker returns a single collider, and anything there not
        // named full_ counts as a free neighbour.
        Collider2D col = Physics2D.OverlapCircle(currentDot.transform.position, 0.1f);

        if (col)
        {
            if (col.gameObject.name.Split('_')[0] != "full")
            {
                nearObjects.Add(col.gameObject);
            }
        }
    }

    IEnumerator ResetDelay()
    {
        yield return new WaitForSeconds(0.02f);
        ResetCells();
    }

    /// <summary>
    /// Kills the tweens on the transform first, so a new move does not compete with one still
    /// running. Only cells with scaleFlag set move: selecting lifts them 10 local units above
    /// currentPos in 0.2 s, and deselecting lowers them back after the given delay with an
    /// InOutSine ease.
    /// </summary>
    public void SetIsSelected(bool _isSelected, float duration = 0.01f)
    {
        transform.DOKill();
        if (scaleFlag)
        {
            if (_isSelected)
            {
                transform.DOLocalMoveY(currentPos.y + 10, 0.2f);
            }
            else
            {
                transform.DOLocalMoveY(currentPos.y, 0.2f).SetDelay(duration).SetEase(Ease.InOutSine);
            }
        }
    }

    /// <summary>
    /// Returns true only when targetObject is a sibling of this cell and its collider lies within
    /// 60 times the parent's world x scale. For example, a parent scale of 0.01 gives a radius of
    /// 0.6 world units.
    /// </summary>
    public bool IsNearObject(Transform targetObject)
    {
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, transform.parent.lossyScale.x * 60f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.parent == transform.parent && hitColliders[i].transform == targetObject )
            {
                return true;
            }
        }
        return false;
    }
}
