/*
 * Sets up a store panel: Start hides a restore tab, finds the dimming mask and enables the no-ads
 * labels, and a tenth of a second later purchase buttons are wired to product indices 0–7 and
 * priced from the in-app purchase controller's product list. Tab buttons switch the visible scroll
 * page. A timed offer popup saves an expiry three days ahead in PlayerPrefs, turns it into
 * remaining seconds under "PackageTimer", and attaches a PackageTimer component; when no time
 * remains the offer's container is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class StorePanelinitializer : MonoBehaviour {
	public GameObject packageItems;
	public Transform advantagePopUp;
	public Transform packageTimerText;
	public Image panelMask;
	public static bool timeSync;
	public Transform scrollList;
	public Transform tabButtonList;
	public GameObject restore;
	public GameObject hint10;
	public GameObject hint35;
	public GameObject hint100;
	public GameObject pack1;
	public GameObject pack2;
	public GameObject pack3;
	public GameObject advantagePack;
	public GameObject restoreButton;
	public Text[] noAdsButtons;
	
	// Use this for initialization
	void Start () {
		PlatformCheck();
		NoAdsCheck();
		// Invoke runs SetButtonEvents 0.1 s later, after this frame's Start calls have finished,
		// so name lookups and the controller's product list are read then rather than now.
		Invoke("SetButtonEvents", 0.1f);
		
	}
	
	void NoAdsCheck()
	{
		for (int i = 0; i < noAdsButtons.Length; i++)
		{
            noAdsButtons[i].enabled = true;

        }
	}
	
	//Set Store Panel Tab index 
	public void SetStorePanelTabIndex(int tabIndex)
	{
		// The loop runs over the tab buttons and uses the same index into scrollList, so
		// scrollList needs at least as many children; e.g. tabIndex 1 with three tabs shows page 1
		// only and leaves buttons 0 and 2 clickable.
		for (int i = 0; i < tabButtonList.childCount; i++)
		{

			if (i == tabIndex)
			{
				scrollList.GetChild(i).gameObject.SetActive(true);
				tabButtonList.GetChild(i).GetComponent<Button>().interactable = false;
			}
			else
			{
				scrollList.GetChild(i).gameObject.SetActive(false);
				tabButtonList.GetChild(i).GetComponent<Button>().interactable = true;
			}
		}
	}
	
	void PlatformCheck()
	{

		// GameObject.Find only returns active objects, so an already hidden RestoreTab is skipped;
		// the second Find repeats the search to deactivate it.
		if (GameObject.Find("RestoreTab"))
		{
			GameObject.Find("RestoreTab").SetActive(false);
		}

		if (GameObject.Find("StoreMask"))
		{
			panelMask = GameObject.Find("StoreMask").GetComponent<Image>();
		}
	}
	
	#region Advantage Package
	/// <summary>
	/// Avantaj Paketi Popupı açılınca arka plan ayarlanır. Bitiş tarihi üç gün sonrası olarak kaydedilir, Sayaç başlar.
	/// </summary>
	public void AdvantagePackagePanelActivation (bool isActive)
	{
		// Falls back to a name lookup when the mask is still unset, e.g. if the popup opens before
		// Start has run PlatformCheck.
		if(panelMask == null && GameObject.Find("StoreMask"))
		{
			panelMask = GameObject.Find("StoreMask").GetComponent<Image>();
		}

		if (isActive)//Popup Açılır
		{
			// Each opening overwrites the expiry with now plus three days, so reopening restarts
			// the window.
			PlayerPrefs.SetString("ExpireDate",DateTime.Now.AddDays(3).ToString());
			// Comes after the save so "PackageTimer" holds the fresh remainder, about 259200
			// seconds, when the component below is added.
			DateToSeconds();
			// AddComponent attaches a new PackageTimer on every opening rather than reusing an
			// earlier one.
			advantagePopUp.Find("AdvantageTime").gameObject.AddComponent<PackageTimer>();
			advantagePopUp.DOScale(Vector2.one,0.8f).SetEase(Ease.OutBack);
			// With raycastTarget on, the mask catches clicks behind the popup while it fades to
			// 35% opacity.
			panelMask.raycastTarget = true;
			panelMask.DOFade(0.35f,0.3f);
		}
		else//Popup Kapanır
		{
			// Closing shrinks the popup to zero and fades the mask out, letting clicks pass
			// through again.
			advantagePopUp.DOScale(Vector2.zero,0.2f).SetEase(Ease.Linear);
			panelMask.raycastTarget = false;
			panelMask.DOFade(0,0.2f).SetEase(Ease.Linear);
		}
	}
	
	/// <summary>
	/// Paketin bittiği tarihin şimdiki zamana olan farkı saniye olarak PlayerPrefsye aktarılır.
	/// </summary>
	void DateToSeconds()
	{
		if (PlayerPrefs.HasKey("ExpireDate"))
		{
			string _saveFileDate = PlayerPrefs.GetString("ExpireDate");
			Debug.Log("PlayDate : " + _saveFileDate);
			DateTime _nowTime = DateTime.Now;
			DateTime _savedTime = Convert.ToDateTime(_saveFileDate);
			// Expiry minus now: positive while time remains, negative once past; e.g. an expiry 3
			// days ahead gives about 259200 s.
			TimeSpan _difference = _savedTime.Subtract(_nowTime);
			PlayerPrefs.SetFloat("PackageTimer",(float)_difference.TotalSeconds);
		}
	}
	
	/// <summary>
	/// Avantaj Paketi alındığında store ayarlamaları yapılır. Eğer Paket sayaçlı ise sayacı başlatır.
	/// </summary>
	public void SetAdvantagePack()
	{
		// Refreshes the remaining seconds first so the check below sees the current time, not a
		// value saved earlier.
		DateToSeconds();
		float t = PlayerPrefs.GetFloat("PackageTimer");
		// PlayerPrefs.GetFloat returns 0 for a missing key, so with no saved value the offer is
		// hidden; a positive remainder adds a PackageTimer, zero or less hides the text's
		// grandparent container.
		if (t > 0)
		{
            packageTimerText.gameObject.AddComponent<PackageTimer>();
		}
		else
		{
			packageTimerText.parent.parent.gameObject.SetActive(false);
		}
	}
	
	#endregion
	
	#region Button Events
	/// <summary>
	/// Storedaki Ürünlerin Event durumlarını atayan metoda durumları set ettirildi.Buy metodları çağırılır
	/// </summary>
	void SetButtonEvents()
	{

		// Each button field left empty in the inspector is looked up by object name, which finds
		// only active objects; the index each listener passes is a position in the controller's
		// product list.
		if(!restore)
		{
			restore = GameObject.Find("BuyPack0");
		}
		restore.GetComponent<Button>().onClick.AddListener(
				() => {
					InAppPurchaseController.instance.BuyInAppProduct(0);
				}
			);
		if(!hint10)
		{
			hint10 = GameObject.Find("BuyPack1");
		}
		hint10.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(1);
			}
		);
		if(!hint35)
		{
			hint35 = GameObject.Find("BuyPack2");
		}
		hint35.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(2);
			}
		);
		if(!hint100)
		{
			hint100 = GameObject.Find("BuyPack3");
		}
		hint100.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(3);
			}
		);
		if(!pack1)
		{
			pack1 = GameObject.Find("BuyPackage1");
		}
		pack1.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(4);
			}
		);
		if(!pack2)
		{
			pack2 = GameObject.Find("BuyPackage2");
		}
		pack2.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(5);
			}
		);
		if(!pack3)
		{
			pack3 = GameObject.Find("BuyPackage3");
		}
		pack3.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(6);
			}
		);
		if(!advantagePack)
		{
			advantagePack = GameObject.Find("BuyAdvantage");
		}
		advantagePack.GetComponent<Button>().onClick.AddListener(
			() => {
				InAppPurchaseController.instance.BuyInAppProduct(7);
			}
		);
		// The popup's own buy button buys the same product index 7 as the advantage pack button.
		if(advantagePopUp)
		{
			advantagePopUp.Find("AdvantageBuy").GetComponent<Button>().onClick.AddListener(
				() => {
					InAppPurchaseController.instance.BuyInAppProduct(7);
				}
			);
		}
        // Any exception, such as a product list shorter than eight entries or a missing Text
        // child, is caught and only logged; labels after the failing one keep their old text.
        try
        { /// Fiyatlar, product listesine çekilen verilerden yazdırılıyor/
            List<Product> prductArr = InAppPurchaseController.instance.productList;
            // Prices are written only once the controller reports it is initialized.
            if (InAppPurchaseController.instance.isInitialized)
            {
                #region Down Percent And Percent ID Values
                Debug.Log("PAKET SAYISI: " + InAppPurchaseController.instance.productList.Count);
                // Each label reads localized price, a space and the ISO currency code, e.g. "0.99
                // USD".
                restore.transform.GetChild(0).GetComponent<Text>().text = prductArr[0].metadata.localizedPrice + " " + prductArr[0].metadata.isoCurrencyCode;
                hint10.transform.GetChild(0).GetComponent<Text>().text = prductArr[1].metadata.localizedPrice + " " + prductArr[1].metadata.isoCurrencyCode;
                hint35.transform.GetChild(0).GetComponent<Text>().text = prductArr[2].metadata.localizedPrice + " " + prductArr[2].metadata.isoCurrencyCode;
                hint100.transform.GetChild(0).GetComponent<Text>().text = prductArr[3].metadata.localizedPrice + " " + prductArr[3].metadata.isoCurrencyCode;
                pack1.transform.GetChild(0).GetComponent<Text>().text = prductArr[4].metadata.localizedPrice + " " + prductArr[4].metadata.isoCurrencyCode;
                pack2.transform.GetChild(0).GetComponent<Text>().text = prductArr[5].metadata.localizedPrice + " " + prductArr[5].metadata.isoCurrencyCode;
                pack3.transform.GetChild(0).GetComponent<Text>().text = prductArr[6].metadata.localizedPrice + " " + prductArr[6].metadata.isoCurrencyCode;
                advantagePack.transform.GetChild(0).GetComponent<Text>().text = prductArr[7].metadata.localizedPrice + " " + prductArr[7].metadata.isoCurrencyCode;
                #endregion
                if (advantagePopUp)
                {
                    advantagePopUp.Find("AdvantageBuy").GetChild(0).GetComponent<Text>().text = prductArr[7].metadata.localizedPrice + " " + prductArr[7].metadata.isoCurrencyCode;
                }
                Debug.Log("SUCCESS");
            }
            else
            {
                Debug.Log("YÜKLENEMEDİ");
            }
        }
        catch (Exception)
        {

            Debug.Log("PAKET YÜKLEME HATASI");
        }

        // Runs after the price block, so the offer timer or hiding happens even when price loading
        // failed.
        SetAdvantagePack();

        // When packageItems is not assigned, the active object named PackageItems is found and
        // hidden.
        if (!packageItems)
        {
            GameObject.Find("PackageItems").SetActive(false);
        }
    }
	#endregion
	#region Init
	/// <summary>
	/// Repeats the price fill from SetButtonEvents so prices can be written again, e.g. once the
	/// purchase controller finishes initializing later; the button fields must already be set,
	/// otherwise the exception is caught and logged.
	/// </summary>
	public void SetStorePanelValues()
	{
		try
		{ /// Fiyatlar, product listesine çekilen verilerden yazdırılıyor/
			List<Product> prductArr = InAppPurchaseController.instance.productList;
			if ( InAppPurchaseController.instance.isInitialized	 )
			{
				#region Down Percent And Percent ID Values
				Debug.Log("PAKET SAYISI INIT : " + InAppPurchaseController.instance.productList.Count);
				restore.transform.GetChild(0).GetComponent<Text>().text = prductArr[0].metadata.localizedPrice + " " + prductArr[0].metadata.isoCurrencyCode;
				hint10.transform.GetChild(0).GetComponent<Text>().text = prductArr[1].metadata.localizedPrice + " " + prductArr[1].metadata.isoCurrencyCode;
				hint35.transform.GetChild(0).GetComponent<Text>().text = prductArr[2].metadata.localizedPrice + " " + prductArr[2].metadata.isoCurrencyCode;
				hint100.transform.GetChild(0).GetComponent<Text>().text = prductArr[3].metadata.localizedPrice + " " + prductArr[3].metadata.isoCurrencyCode;
				pack1.transform.GetChild(0).GetComponent<Text>().text = prductArr[4].metadata.localizedPrice + " " + prductArr[4].metadata.isoCurrencyCode;
				pack2.transform.GetChild(0).GetComponent<Text>().text = prductArr[5].metadata.localizedPrice + " " + prductArr[5].metadata.isoCurrencyCode;
				pack3.transform.GetChild(0).GetComponent<Text>().text = prductArr[6].metadata.localizedPrice + " " + prductArr[6].metadata.isoCurrencyCode;
				advantagePack.transform.GetChild(0).GetComponent<Text>().text = prductArr[7].metadata.localizedPrice + " " + prductArr[7].metadata.isoCurrencyCode;
				#endregion
				if(advantagePopUp)
				{
					advantagePopUp.Find("AdvantageBuy").GetChild(0).GetComponent<Text>().text = prductArr[7].metadata.localizedPrice + " " + prductArr[7].metadata.isoCurrencyCode;
				}
				Debug.Log("SUCCESS");
			}
			else
			{
				Debug.Log("YÜKLENEMEDİ");
			}
		}
		catch ( Exception )
		{
			Debug.Log("PAKET YÜKLEME HATASI INIT" );
		}
	}
	#endregion
}
