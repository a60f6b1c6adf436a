/*
 * Plays the reward animation after a coin purchase. The character image fades in and slides, and
 * the bought coin object, or a staggered set of coins for the 350 pack, flies to the coin counter.
 * Then the counter is refreshed, the shop is hidden and this object destroys itself. Start
 * launches it on its own, and EventExit cuts it short with the same finishing steps. The amount
 * shown is picked by which of the three coin objects aniObj refers to.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InAppEventAni : MonoBehaviour {
	public Image humanAniImg;
	public GameObject aniObj, Get40CoinObj, Get120CoinObj, Get350CoinObj;
	public GameObject[] Get350CoinObjSet;
	public RectTransform targetPos;
	/// <summary>
	/// Stays 0 when aniObj matches none of the three coin objects; read by the completion callbacks
	/// and by EventExit.
	/// </summary>
	int plusCoin;

	void Start ()
	{
		StartInAppEvent();
	}

	public void StartInAppEvent()
	{
		StartCoroutine(InAppEventStart());	
	}

	IEnumerator InAppEventStart()
	{
		yield return null;
		humanAniImg.DOFade(1f,0.5f);
		if(aniObj == Get40CoinObj)
		{
			plusCoin = 40;
		}
		else if(aniObj == Get120CoinObj)
		{
			plusCoin = 120;
		}
		else if(aniObj == Get350CoinObj)
		{
			plusCoin = 350;
		}

		humanAniImg.rectTransform.DOAnchorPosY(-40f, 1f, false);
		// The counter's world position is read once here, so the fly-in legs aim where it sits at
		// this moment.
		targetPos = Singleton<DataBase>.GetInstance.coinView.coinPos;
		if (aniObj != Get350CoinObj) {
			RectTransform rt = aniObj.GetComponent<RectTransform> ();
			Sequence job = DOTween.Sequence ();
			job.Append (rt.DOAnchorPos (new Vector2 (0, 200), 1.0f).SetEase (Ease.OutQuad));
			job.Append (rt.DOAnchorPos (new Vector2 (0, 150), 0.5f).SetEase (Ease.Linear));
			job.Append (rt.DOAnchorPos (new Vector2 (0, 200), 0.5f).SetEase (Ease.Linear));
			job.Append (rt.DOMoveY (targetPos.position.y, 1.0f).SetEase (Ease.OutBack));
			// Inserted at 2.0 s, the end of the three appended bounces (1 + 0.5 + 0.5 s), so the X
			// move and the shrink to zero run alongside the 1 s Y move and the coin reaches the
			// counter invisible at 3 s.
			job.Insert (2.0f, rt.DOMoveX (targetPos.position.x, 1.0f).SetEase (Ease.OutSine));
			job.Insert (2.0f, rt.DOScale (new Vector2 (0, 0), 1.0f));
			job.OnComplete (() => {
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_GetCoin1);
				Singleton<DataBase>.GetInstance.coinView.NumChage (PlayerPrefs.GetInt ("Coin"));
				Singleton<DataBase>.GetInstance.coinView.PlusCoinAni (plusCoin);
				Singleton<DataBase>.GetInstance.coinView.inAppShop.SetActive (false);

				humanAniImg.rectTransform.DOAnchorPosY (-700f, 1.0f, false).OnComplete (() => {
					//UI는 활성 비활성화 해서는 안된다 (좌표가 망가짐 ,Ui생성 후 처리해주고 알아서 부모에게 전해져 사라짐 )
					Destroy (gameObject);
				} );
			} );

		} 
		//복수의 ui가 있는 경우 
		else {
			for (int i = 0; i < Get350CoinObjSet.Length; i++) {
				RectTransform rt = Get350CoinObjSet [i].GetComponent<RectTransform> ();
				Sequence job = DOTween.Sequence ();
				// Offsets come from each coin's own anchored position when its sequence is built,
				// so the set keeps its horizontal spread while rising.
				job.Append (rt.DOAnchorPos (new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y + 1100), 1.0f).SetEase (Ease.OutQuad));
				job.Append (rt.DOAnchorPos (new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y + 1050), 0.5f).SetEase (Ease.Linear));
				job.Append (rt.DOAnchorPos (new Vector2 (rt.anchoredPosition.x, rt.anchoredPosition.y + 1100), 0.5f).SetEase (Ease.Linear));
				job.Append (rt.DOMoveY (targetPos.position.y, 1.0f).SetEase (Ease.OutBack));
				job.Insert (2.0f, rt.DOMoveX (targetPos.position.x, 1.0f).SetEase (Ease.OutSine));
				job.Insert (2.0f, rt.DOScale (new Vector2 (0, 0), 1.0f));

				// Staggers the coins: with five of them the last starts 0.8 s late and ends at
				// about 3.8 s.
				job.SetDelay (i * 0.2f);
				//마지막 오브젝트의 실행이 완료되면
				if (i + 1 == Get350CoinObjSet.Length) {

					// Only the last coin, the one with the largest delay, gets the finishing
					// callback; with an empty array no callback is set and the object is never
					// destroyed.
					job.OnComplete (() => {
						Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_GetCoin1);
						Singleton<DataBase>.GetInstance.coinView.NumChage (PlayerPrefs.GetInt ("Coin"));
						Singleton<DataBase>.GetInstance.coinView.PlusCoinAni (plusCoin);
						Singleton<DataBase>.GetInstance.coinView.inAppShop.SetActive (false);

						humanAniImg.rectTransform.DOAnchorPosY (-700f, 1.0f, false).OnComplete (() => {
							Destroy (gameObject);
						} );
					} );
				}
			}
		}
	}

	public void EventExit()
	{
		StopAllCoroutines();
		Singleton<DataBase>.GetInstance.coinView.NumChage(PlayerPrefs.GetInt("Coin"));
		Singleton<DataBase>.GetInstance.coinView.PlusCoinAni(plusCoin);
		Singleton<DataBase>.GetInstance.coinView.inAppShop.SetActive(false);

		humanAniImg.rectTransform.DOAnchorPosY(-700f, 1.0f, false).OnComplete(() => {
			Destroy(gameObject);
		});
	}
}
