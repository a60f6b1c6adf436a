/*
 * Shows a popup that asks the player to rate the app. It scales in after half a second, with
 * sprites chosen by system language: Korean, Japanese or otherwise English. Start registers
 * NextTimeBtn as DataBase.pupUpDelegate, so the Android back key acts like the "next time" button.
 * Start also increments "ClearCount". The rate button stores RatePopupOn = 1 and opens the app's
 * store page; "next time" stores 0. Both shrink the popup before deactivating rateObj.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatePopUP : MonoBehaviour {
	/// <summary>
	/// The values are indices into the three sprite arrays, so each array holds English, Japanese
	/// and Korean at 0, 1 and 2.
	/// </summary>
	private enum CountryCode : int{ EN = 0, JA = 1, KR = 2 }
	
	public GameObject rateObj;					// this gameobject
	private RectTransform myTransform;

	public Button rateBtn, nextTimeBtn;
	public Image textImg;
	public Sprite[] rateBtnSprSet, nextTimeBtnSprSet, textImgSprSet;
	
	void Start(){
		Singleton<DataBase>.GetInstance.pupUpDelegate = NextTimeBtn;
		if( Application.systemLanguage == SystemLanguage.Korean ){
			rateBtn.image.sprite = rateBtnSprSet[ (int)CountryCode.KR ];
			nextTimeBtn.image.sprite = nextTimeBtnSprSet[ (int)CountryCode.KR ];
			textImg.sprite = textImgSprSet[ (int)CountryCode.KR ];
		}else if( Application.systemLanguage == SystemLanguage.Japanese ){
			rateBtn.image.sprite = rateBtnSprSet[ (int)CountryCode.JA ];
			nextTimeBtn.image.sprite = nextTimeBtnSprSet[ (int)CountryCode.JA ];
			textImg.sprite = textImgSprSet[ (int)CountryCode.JA ];
		}else{
			rateBtn.image.sprite = rateBtnSprSet[ (int)CountryCode.EN ];
			nextTimeBtn.image.sprite = nextTimeBtnSprSet[ (int)CountryCode.EN ];
			textImg.sprite = textImgSprSet[ (int)CountryCode.EN ];
		}
		
		rateBtn.image.SetNativeSize();
		nextTimeBtn.image.SetNativeSize();
		textImg.SetNativeSize();
		
		if( nextTimeBtn != null ){
			nextTimeBtn.onClick.AddListener(()=>{ NextTimeBtn(); });
		}
		
		if( rateBtn != null ){
			rateBtn.onClick.AddListener(()=>{ GoRateBtn(); });
		}
		
		myTransform = gameObject.GetComponent<RectTransform>();
		myTransform.localScale = new Vector2( 0, 0 );
		myTransform.DOScale( 1, 0.5f ).SetDelay(0.5f).SetEase(Ease.OutBack);
		
		int clearCount = PlayerPrefs.GetInt("ClearCount");
		clearCount++;
		// ListManager shows the popup at ClearCount 13; the increment here makes it 14, so the
		// popup does not show again until 151.
		PlayerPrefs.SetInt( "ClearCount", clearCount );
	}

	public void GoRateBtn(){
		PlayerPrefs.SetInt( "RatePopupOn", 1 );
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.jaldaza.picrossfriends");
		myTransform.DOScale( 0, 0.5f ).SetEase(Ease.InBack).OnComplete( ()=>{ rateObj.SetActive(false); } );
	}

	public void NextTimeBtn(){
		PlayerPrefs.SetInt( "RatePopupOn", 0 );
		myTransform.DOScale( 0, 0.5f ).SetEase(Ease.InBack).OnComplete( ()=>{ 
			// The back-key handler is cleared only after the shrink finishes.
			Singleton<DataBase>.GetInstance.pupUpDelegate = null;
			rateObj.SetActive(false); 
		} );
	}
}
