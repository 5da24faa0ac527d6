/*
 * Plays a one-time hand gesture along a path of scene points. Awake caches the point positions,
 * Activate runs a timed tween sequence, and Deactive records in PlayerPrefs that the guide has
 * been shown.
 */
using DG.Tweening;
using UnityEngine;

public class GuideController : MonoBehaviour
{
    public GameObject hand;
    private GameObject points;
    private Vector3[] pointVectors;

    private void Awake()
    {
        points = GameObject.Find("Points").gameObject;
        // Positions are read once, in child order, so the path follows the order of the children
        // of "Points".
        pointVectors = new Vector3[points.transform.childCount];
        for (int i = 0; i < pointVectors.Length; i++)
            pointVectors[i] = points.transform.GetChild(i).position;
    }

    public void Activate()
    {
        hand.transform.position = pointVectors[0];
        hand.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
        // Relative scale: the hand shrinks by 0.05 at 0.6s and grows back by the same amount at
        // 2.2s, so it ends at its original size.
        hand.transform.DOScale(Vector3.one * -0.05f, 0.3f).SetDelay(0.6f).SetRelative();
        // The path starts at 0.7s and lasts 2s, ending at 2.7s. The 0.5s fade-out starts at 2.5s.
        hand.transform.DOPath(pointVectors, 2f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(0.7f).SetEase(Ease.Linear);
        hand.transform.DOScale(Vector3.one * 0.05f, 0.3f).SetDelay(2.2f).SetRelative();
        hand.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).SetDelay(2.5f).OnComplete(() =>
        {Deactive();});
        // Deactive runs at 1.5s and again when the fade-out completes at about 3.0s.
        Invoke("Deactive", 1.5f);
    }

    private void Deactive()
    {
        PlayerPrefs.SetInt("GuideFlag", 1);
        GetComponent<InputManager>().guideFlag = false;
    }
}
