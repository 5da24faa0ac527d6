/*
 * Switches a word canvas between an active and an inactive look. Awake reads the index from the
 * segment after the first underscore in the GameObject name; for example, "Canvas_3" gives 3. If
 * that segment is missing or not a number, the field keeps its previous value. SetState nudges the
 * scale, moves the canvas and each cell's sprites by 2000 in sort order, toggles text raycasts,
 * and passes the state to each cell's CellColorController.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WordCanvas : MonoBehaviour {
    public int wordCanvasIndex = 0;
    public Transform wordSet;

    void Awake() {
        try {
            wordCanvasIndex = Int32.Parse(gameObject.name.Split('_')[1]);
        } catch (Exception) {}
    }

    public void SetState(bool isActive) {
        // Each child of the first child is a cell. It needs a Text at child 0, a highlight sprite
        // at child 2, a cell sprite at child 3 and a CellColorController, or this loop throws.
        wordSet = transform.GetChild(0).transform;
        if (!isActive) {
            // SetRelative adds the value to the current scale, so each call shrinks it by 0.003
            // per axis over one second rather than setting an absolute size.
            transform.DOScale(Vector3.one * -0.003f, 1f).SetRelative().SetEase(Ease.Linear);
            // Subtracting 2000 sends the inactive canvas behind the others; the active branch adds
            // it back.
            GetComponent<Canvas>().sortingOrder -= 2000;
            for (int i = 0; i < wordSet.childCount; i++) {
                wordSet.GetChild(i).GetChild(0).GetComponent<Text>().raycastTarget = false;
                SpriteRenderer highLight = wordSet.GetChild(i).GetChild(2).GetComponent<SpriteRenderer>();
                highLight.sortingOrder -= 2000;
                SpriteRenderer cell = wordSet.GetChild(i).GetChild(3).GetComponent<SpriteRenderer>();
                cell.sortingOrder -= 2000;
                for (int j = 0; j < wordSet.GetChild(i).childCount; j++) {
                    if (wordSet.GetChild(i).GetChild(j).CompareTag("Frozen")) {
                        SpriteRenderer frozen = wordSet.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>();
                        // Frozen overlays are placed one above the highlight's already shifted
                        // order, so they keep drawing over it.
                        frozen.sortingOrder = (wordSet.GetChild(i).GetChild(2).GetComponent<SpriteRenderer>().sortingOrder + 1);
                    }
                }
                wordSet.GetChild(i).GetComponent<CellColorController>().Activate(false);
            }
        } else {
            transform.DOScale(Vector3.one * 0.003f, 1f).SetRelative().SetEase(Ease.Linear);
            // Clamped at 0. For example, an order of -2500 becomes 0 rather than -500, so two
            // deactivations followed by one activation do not return to the first order.
            GetComponent<Canvas>().sortingOrder = Mathf.Max(0, GetComponent<Canvas>().sortingOrder + 2000);
            for (int i = 0; i < wordSet.childCount; i++) {
                wordSet.GetChild(i).GetChild(0).GetComponent<Text>().raycastTarget = true;
                SpriteRenderer highLight = wordSet.GetChild(i).GetChild(2).GetComponent<SpriteRenderer>();
                highLight.sortingOrder += 2000;
                SpriteRenderer cell = wordSet.GetChild(i).GetChild(3).GetComponent<SpriteRenderer>();
                cell.sortingOrder += 2000;
                for (int j = 0; j < wordSet.GetChild(i).childCount; j++) {
                    if (wordSet.GetChild(i).GetChild(j).CompareTag("Frozen")) {
                        SpriteRenderer frozen = wordSet.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>();
                        frozen.sortingOrder = (wordSet.GetChild(i).GetChild(2).GetComponent<SpriteRenderer>().sortingOrder + 1);
                    }
                }
                wordSet.GetChild(i).GetComponent<CellColorController>().Activate(true);
            }
        }
    }
}
