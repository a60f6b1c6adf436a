/*
 * Spends coins stored in PlayerPrefs to unlock a stage or a big-map area. OnClick charges 1 coin
 * for a stage or 5 for a big map, saves key + "_Unlock" and the new balance, and updates the coin
 * view. It then either starts the stage through StageBtn after half a second or plays the big-map
 * reveal. With too few coins it opens the in-app shop instead. Start shows the matching price
 * sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UnLockBtn : MonoBehaviour
{
    public RectTransform coinObj;

    public Image numImg;
    public Sprite[] num;
    public string key;
    public int coinNum;

	public bool bigMapObj;
	public StageBtn stageBtn;
	public Image bigMapAniImg;
	public Sprite[] bigMapAniImgSet;

    IEnumerator Start()
    {
        if (DataBase.GetInstance == null)
        {
            yield return null;
        }
		if (!bigMapObj)
		{
			// num[1] and num[5] match the 1- and 5-coin costs charged in OnClick.
			numImg.sprite = num[1];
		}
		else
		{
			bigMapAniImg = this.gameObject.GetComponent<Image>();
			numImg.sprite = num[5];
		}
    }

    public void OnClick()
    {
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		int _costCoin;
		if (!bigMapObj)
		{
			_costCoin = 1;
		}
		else
		{
			_costCoin = 5;
		}
        // For example, with 3 coins on a big map, remainCoin is -2, so nothing is saved and the
        // shop opens.
        var remainCoin = PlayerPrefs.GetInt("Coin") - _costCoin;
        if (remainCoin >= 0)
        {
            string tempStr = key + "_Unlock";
            PlayerPrefs.SetInt(tempStr, 1);
            PlayerPrefs.SetInt("Coin", remainCoin);
            // Save writes the unlock flag and the new balance before any animation or scene
            // change.
            PlayerPrefs.Save();
            DataBase.GetInstance.coinView.NumChage(remainCoin);
            coinObj.DOJumpAnchorPos(coinObj.anchoredPosition, 30, 1, 0.5f);
			if (!bigMapObj)
			{
				StartCoroutine(StartGame());
			}
			else
			{
				StartCoroutine(BigMapUnlockAniPlay());
			}

		}
        else
        {
            DataBase.GetInstance.coinView.InAppShopOn();
        }
    }
	/// <summary>
	/// Fades out every child image and turns off its raycasts, disables the button, and steps
	/// bigMapAniImg through four sprites 0.3 to 0.5 seconds apart, so bigMapAniImgSet needs at
	/// least four entries. It then recentres this object, turns on the big map held by the parent
	/// BigMapStageSetting, fades this image, and saves to the cloud only when a network is
	/// reachable.
	/// </summary>
	IEnumerator BigMapUnlockAniPlay()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_BigMapOpen);

		for (int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			this.gameObject.transform.GetChild(i).GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 0.5f);
			this.gameObject.transform.GetChild(i).GetComponent<Image>().raycastTarget = false;
		}

		this.gameObject.GetComponent<Button>().interactable = false;
		bigMapAniImg.sprite = bigMapAniImgSet[0];
		bigMapAniImg.transform.DOScale(1f, 1f).SetEase(Ease.OutBack);
		bigMapAniImg.DOColor(new Color(1, 1, 1, 1), 0.5f);
		yield return new WaitForSeconds(0.5f);
		bigMapAniImg.sprite = bigMapAniImgSet[1];
		bigMapAniImg.SetNativeSize();

		yield return new WaitForSeconds(0.3f);
		bigMapAniImg.sprite = bigMapAniImgSet[2];
		bigMapAniImg.SetNativeSize();

		yield return new WaitForSeconds(0.3f);
		bigMapAniImg.sprite = bigMapAniImgSet[3];
		this.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		bigMapAniImg.SetNativeSize();
		this.gameObject.transform.GetComponentInParent<BigMapStageSetting>().bigMapObj.SetActive(true);

		yield return new WaitForSeconds(0.3f);
		this.gameObject.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1f);
		this.gameObject.GetComponent<Image>().raycastTarget = false;

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GPGSMng.GetInstance.SaveToCloud();
		}
	}
	IEnumerator StartGame()
    {
        // The wait matches the 0.5-second coin jump started in OnClick.
        yield return new WaitForSeconds(0.5f);
        Singleton<GPGSMng>.GetInstance.SaveToCloud();
        if (stageBtn != null)
        {
            stageBtn.UnlockStage();
        }
    }
}
