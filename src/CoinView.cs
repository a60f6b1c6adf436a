using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter of the scene that shows it. It registers itself as DataBase.coinView and
/// opens the coin shop.
/// </summary>
public class CoinView : MonoBehaviour {
	public Text coinText;
	public Text plusCoinText;
	public RectTransform coinPos;
	public GameObject inAppShop;

	void Awake () {
		Singleton<DataBase>.GetInstance.coinView = this;
	}

	void Start () {
		NumChage (PlayerPrefs.GetInt ("Coin"));
	}

	public void NumChage (int num) {
		coinText.text = num.ToString ();
	}

	/// <summary>
	/// Shows "+num" beside the counter and fades it out.
	/// </summary>
	public void PlusCoinAni (int num) {
		plusCoinText.text = "+" + num.ToString ();
		plusCoinText.DOKill ();
		plusCoinText.color = new Color (1, 1, 1, 1);
		plusCoinText.DOFade (0, 1).SetDelay (1);
	}

	public void InAppShopOn () {
		inAppShop.SetActive (true);
	}
}
