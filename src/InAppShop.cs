/*
 * Opens and closes the shop popup with scale tweens and forwards the three coin-pack buttons to
 * the purchaser. OnEnable registers ClosePanel as the DataBase popup delegate and grows the
 * background from zero; ClosePanel shrinks it, clears the delegate and deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InAppShop : MonoBehaviour {
	public RectTransform shopBgImg;
	public RectTransform[] myObj;
	public Vector2 shopBgSize = Vector2.zero;

	void Awake ()
	{
		// Captured before any OnEnable zeroes the scale, so the open tween has its full size to
		// grow back to.
		shopBgSize = shopBgImg.localScale;
	}
	void OnEnable()
	{
		Singleton<DataBase>.GetInstance.pupUpDelegate = new DataBase.popupOnDelegate(ClosePanel);
		
		for(int i=0; i<myObj.Length; i++)
		{
			myObj[i].localScale = new Vector3(1,1,1);
		}
		// Stops a close tween still running, whose callback would otherwise deactivate the panel
		// just reopened.
		shopBgImg.DOKill();
		shopBgImg.localScale = Vector3.zero;
		shopBgImg.DOScale(shopBgSize, 0.5f).SetEase(Ease.OutBack);
	}
	public void myObjSetActiveFalse()
	{
		for(int i=0;i<myObj.Length;i++)
		{
			myObj[i].DOScale(0f, 0.5f).SetEase(Ease.InBack);
		}
	}

	public void ClosePanel()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		shopBgImg.DOKill();
		shopBgImg.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate(){
			Singleton<DataBase>.GetInstance.pupUpDelegate = null;
			gameObject.SetActive(false);
		});
	}

	public void RewardAdOn()
	{
		ClosePanel();
	}

	public void Coin40Get()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		Singleton<Purchaser>.GetInstance.Coin1Buy();
	}

	public void Coin120Get()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		Singleton<Purchaser>.GetInstance.Coin2Buy();
	}

	public void Coin350Get()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		Singleton<Purchaser>.GetInstance.Coin3Buy();
	}
}
