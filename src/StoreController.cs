/*
 * Slides the store, rate-us and Facebook panels between two anchor transforms with DOTween. A
 * half-transparent mask fades in behind an open panel and fades out when it closes. It also wires
 * the FacebookShare button to the share call on the AdManager object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour
{
    public Transform storePanelUpPos;
    public Transform storePanelDownPos;

    public Transform storePanel;
    public Image storePanelMask;

    public Transform facebookPanel;
    public Image facebookPanelMask;
    public bool facebookActivation;

    public Transform rateUsPanel;
    public bool storePanelState;

    private void Start()
    {
        // The listener is attached after a 1.5s delay, so the FacebookShare button must exist by
        // then.
        Invoke("FacebookShareInitDelay", 1.5f);
        if(!storePanel)
            storePanel = GameObject.Find("StorePanel").transform;
    }

    private void FacebookShareInitDelay()
    {
        GameObject.Find("FacebookShare").GetComponent<Button>().onClick.AddListener(delegate ()
        {
           GameObject.Find("AdManager").GetComponent<FacebookShare>().Share();
        });
    }

    public void RateUsActivation(bool isActive)
    {
        if (isActive)
        {
            // The rate-us panel uses the store's anchors and the store's mask, so opening it dims
            // the screen the same way the store does.
            rateUsPanel.DOMove(storePanelDownPos.position, 0.5f).SetEase(Ease.OutBack);
            // The mask catches raycasts only while a panel is open, which blocks clicks on the UI
            // behind it.
            storePanelMask.raycastTarget = true;
            storePanelMask.DOFade(0.35f, 0.3f);
        }
        else
        {
            rateUsPanel.DOMove(storePanelUpPos.position, 0.3f).SetEase(Ease.Linear);
            storePanelMask.raycastTarget = false;
            storePanelMask.DOFade(0, 0.3f);
        }
    }

    public void StorePanelActivation(bool isActive)
    {
        storePanelState = isActive;
        if (isActive)
        {
            // The panel may start inactive, so it is enabled before it moves. Closing moves it up
            // but does not deactivate it.
            if (!storePanel.gameObject.activeSelf)
                storePanel.gameObject.SetActive(true);
            storePanel.DOMove(storePanelDownPos.position, 0.5f).SetEase(Ease.OutBack);
            storePanelMask.raycastTarget = true;
            storePanelMask.DOFade(0.45f, 0.3f);
        }
        else
        {
            storePanel.DOMove(storePanelUpPos.position, 0.3f).SetEase(Ease.Linear);
            storePanelMask.raycastTarget = false;
            storePanelMask.DOFade(0, 0.3f);
        }
    }

    /// <summary>
    /// Closes the Facebook panel like FacebookPanelActivation(false), but does not call
    /// AdManager.FacebookClose.
    /// </summary>
    public void ShareEvent()
    {
        facebookActivation = false;
        facebookPanel.DOMove(storePanelUpPos.position, 0.3f).SetEase(Ease.Linear);
        facebookPanelMask.raycastTarget = false;
        facebookPanelMask.DOFade(0, 0.3f);
    }

    public void FacebookPanelActivation(bool isActive)
    {
        if (isActive)
        {
            facebookActivation = true;
            facebookPanel.DOMove(storePanelDownPos.position, 0.5f).SetEase(Ease.OutBack);
            facebookPanelMask.raycastTarget = true;
            facebookPanelMask.DOFade(0.35f, 0.3f);
        }
        else
        {
            // The AdManager object is optional here. If it is absent, the panel still closes.
            if(GameObject.Find("AdManager"))
                GameObject.Find("AdManager").GetComponent<AdManager>().FacebookClose();
            facebookActivation = false;
            facebookPanel.DOMove(storePanelUpPos.position, 0.3f).SetEase(Ease.Linear);
            facebookPanelMask.raycastTarget = false;
            facebookPanelMask.DOFade(0, 0.3f);
        }
    }
}
