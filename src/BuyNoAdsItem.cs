using UnityEngine;

/// <summary>
/// The remove-ads button: it buys "noads" and hides itself once AdOff is 1.
/// </summary>
public class BuyNoAdsItem : MonoBehaviour {

	void Update () {
		NoAdsCheck ();
	}

	public void NoAdsCheck () {
		if (PlayerPrefs.GetInt ("AdOff") == 1) {
			gameObject.SetActive (false);
		}
	}

	public void OnClick () {
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);
		Singleton<Purchaser>.GetInstance.NoAdsBuy ();
	}
}
