/*
 * Runs the in-game interface. On Start it picks layout offsets from the screen's aspect ratio,
 * reapplies every stored option, then slides the board, button sets and life panel into place.
 * Most options are an int key in PlayerPrefs flipped between 0 and 1, where 0 shows the "on"
 * sprite, and the setting is pushed to GameManager or SoundManager. Layout depends on two keys:
 * UIMode (1 or 2, which side the button set occupies) and ControlMode (0, 1 or 2). Each moving
 * part is animated by a coroutine kept in a field, so a new request stops the running one first.
 * The class also counts play seconds for interstitial ads, handles the Android back key and plays
 * the fail and success sequences.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class GameUImanager : MonoBehaviour {

	public GameManager gameManager;
	public GameObject gameBoardObj;
	public Transform cameraPos;

	public RectTransform selectBtnSet;
	public RectTransform selectBtn;
	public RectTransform checkBtn;
	public RectTransform dragBtn;
	public RectTransform padControllerSet;
	public RectTransform penControllerSet;
	public RectTransform lifePanel;
	public RectTransform coinPanel;
	public Image padUpBtnImg;
	public Image padDownBtnImg;
	public Image padRightBtnImg;
	public Image padLeftBtnImg;

	public RectTransform noTouchZone;
	public GameObject bigJoystick;

	/// <summary>
	/// True while the option bar is open. OptionBarOn flips it and OptionBarOff forces it false,
	/// and both keep the option button sprite and the coin panel scale in step with it.
	/// </summary>
	public bool optionOn;

	public Image selectBtnImg;
	public Image checkBtnImg;
	public Sprite selectBtnSelectSpr;
	public Sprite selectBtnUnselectSpr;
	public Sprite checkBtnSelectSpr;
	public Sprite checkBtnUnselectSpr;

	public OptionOnOffAni optionOnOffAni;
	public GameObject optionBar;
	public GameObject optionBarBackBoard;
	public GameObject backBtn;
	public Image optionBtnImg;
	public Sprite optionOnSpr;
	public Sprite optionOffSpr;
	public Image bgmBtnImg;
	public Image soundBtnImg;
	public Image controlPadBtnImg;
	public Image penPadBtnImg;
	public Image lifeBtnImg;
	public Image autoCheckBtnImg;
	public Image autoFillBtnImg;
	public Image uiChangeBtnImg;
	public Sprite bgmOnSpr;
	public Sprite bgmOffSpr;
	public Sprite soundOnSpr;
	public Sprite soundOffSpr;
	public Sprite controlPadOnSpr;
	public Sprite controlPadOffSpr;
	public Sprite penPadOnSpr;
	public Sprite penPadOffSpr;
	public Sprite lifeOnSpr;
	public Sprite lifeOffSpr;
	public Sprite autoCheckOnSpr;
	public Sprite autoCheckOffSpr;
	public Sprite autoFillOnSpr;
	public Sprite autoFillOffSpr;

	public Sprite leftUISpr;
	public Sprite CenterUISpr;
	public Sprite rightUISpr;

	public GameObject LifePanelObj;
	public Sprite[] lifeNum;
	public Image lifeImg;
	public Image lifeNumImg;
	/// <summary>
	/// Handle of the running LifeAniStart coroutine, kept so LifeAniPlay can stop a punch in
	/// progress before starting the next one.
	/// </summary>
	Coroutine lifeAni;

	public GameObject padSpeedController;
	public Transform[] padSpeedBtnSet;
	public Transform speedSelectObj;

	public Image padDragObj;
	public Sprite padDragOnSpr;
	public Sprite padDragOffSpr;

	/// <summary>
	/// These layout offsets and the board positions below are all overwritten by ViewSizeCheck on
	/// Start, so values set on the component do not carry into play.
	/// </summary>
	public float leftBtnSetPosX;
	public float rightBtnSetPosX;
	public float centerBtnSetPosX;
	public float padBtnPosX;
	public float padbtnSize;

	/// <summary>
	/// Camera x positions handed to MapMoveStart. Left is used for UIMode 1 with ControlMode 0,
	/// right for UIMode 2 with ControlMode 0, and center for the pad and pen modes.
	/// </summary>
	public float boardLeftPos;
	public float boardRightPos;
	public float boardCenterPos;

	public GameObject backGroundObj;

	/// <summary>
	/// Handles for the camera slide, the button-set layout, the pen-mode transition and the
	/// life-panel move. Each is stopped before its replacement starts, so only one of each kind
	/// drives its objects at a time.
	/// </summary>
	Coroutine GameBoardMove;
	Coroutine UIBtnMove;
	Coroutine PenStart;
	Coroutine lifePanelMove;

	public GameObject selectNumViewObj;
	public Image selectNumViewImg;
	public Text selectNumText;

	public GameObject noTouchPanel;
	public GameObject failObj;
	public GameObject SuccessObj;

	public Text clueText;
	public Image clueImage;

	public GameObject cancelTipObj;

	public RectTransform btnSetPos;

	/// <summary>
	/// True once BtnSetFadeFunc has faded the select, check and drag images to 0.3 alpha. It stops
	/// the fade tweens from being restarted on every call.
	/// </summary>
	bool fadeOn;

	/// <summary>
	/// Stays false until AllOptionSetting has applied the stored control mode. That first
	/// ControlModeSetting call therefore does not rerun the layout StartUIModeSetting is already
	/// animating.
	/// </summary>
	bool gameStart;

	/// <summary>
	/// Handle of the one-second ad timer. AdViewCount replaces it each tick and ShowAd stops it.
	/// </summary>
	Coroutine AdCountFunc;

	public GameObject SuccessBtn;

	/// <summary>
	/// ViewSizeCheck must run first. AllOptionSetting starts StartUIModeSetting, which reads the
	/// layout offsets before its first yield, in this same frame.
	/// </summary>
	void Start () {
		ViewSizeCheck ();
		StartCoroutine (AllOptionSetting());
		AdCountFunc = StartCoroutine (AdViewCount ());
	}

	/// <summary>
	/// Only the Android back key is handled. It is ignored while noTouchPanel is up, which the fail
	/// and success sequences switch on.
	/// </summary>
	void Update () {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape) && !noTouchPanel.activeSelf) {
					
			// A popup that registered a close delegate in DataBase gets it called once and then
			// cleared, so one press closes one popup. With none registered, the press toggles the
			// option bar.
			if (Singleton<DataBase>.GetInstance.pupUpDelegate != null) {
				Singleton<DataBase>.GetInstance.pupUpDelegate ();
				Singleton<DataBase>.GetInstance.pupUpDelegate = null;
			} else {
				OptionBarOn ();
			}
		}
	}

	/// <summary>
	/// Chooses one of four layout tiers from height divided by width. A 1920 by 1080 screen gives
	/// 0.5625, under 0.615, so the first tier; 1280 by 800 gives 0.625 and the second tier. 1024 by
	/// 768 gives 0.75 and the last tier, where the button sets sit furthest from their anchors and
	/// the pad is not enlarged.
	/// </summary>
	void ViewSizeCheck(){
		float w = Screen.width;
		float h = Screen.height;

		if (h / w < 0.615f) {
			boardLeftPos = 1.15f;
			boardRightPos = -2.6f;

			leftBtnSetPosX = -50.0f;
			rightBtnSetPosX = 50.0f;
			centerBtnSetPosX = 119.0f;

			padBtnPosX = 145f;

			padbtnSize = 1.2f;
		} else if (h / w < 0.656666666f) {
			boardLeftPos = 0.65f;
			boardRightPos = -2.4f;

			leftBtnSetPosX = -50.0f;
			rightBtnSetPosX = 50.0f;
			centerBtnSetPosX = 119.0f;

			padBtnPosX = 125f;

			padbtnSize = 1.2f;
		} else if (h / w < 0.74f) {
			boardLeftPos = 0.3f;
			boardRightPos = -1.9f;

			leftBtnSetPosX = -80.0f;
			rightBtnSetPosX = 80.0f;
			centerBtnSetPosX = 119.0f;

			padBtnPosX = 118f;

			padbtnSize = 1.1f;
		} else {
			boardLeftPos = 0.0f;
			boardRightPos = -1.75f;

			leftBtnSetPosX = -119.0f;
			rightBtnSetPosX = 119.0f;
			centerBtnSetPosX = 130.0f;

			padBtnPosX = 95f;

			padbtnSize = 1.0f;
		}

		// The centered board position is the same for every ratio.
		boardCenterPos = -0.5f;
	}

	/// <summary>
	/// Counts elapsed seconds into DataBase.adTimeCount by waiting a second, adding one and
	/// starting a fresh copy of itself. Once the count reaches 600, no new copy is started and
	/// counting stops. _ShowAd compares this count against 60 and 600.
	/// </summary>
	IEnumerator AdViewCount(){
		yield return new WaitForSeconds (1);

		if (Singleton<DataBase>.GetInstance.adTimeCount < 600) {
			Singleton<DataBase>.GetInstance.adTimeCount++;

			AdCountFunc = null;
			AdCountFunc = StartCoroutine (AdViewCount ());
		}
	}

	/// <summary>
	/// Every setting here is applied with change false, so nothing is toggled and no click sound
	/// plays; each one only reapplies what PlayerPrefs holds. Layout starts first so its slide-in
	/// overlaps the rest, and the last three settings wait two frames.
	/// </summary>
	IEnumerator AllOptionSetting(){
		BgmModeSetting (false);
		SoundModeSetting (false);
		AutoFillModeSetting (false);
		UIBtnMove = StartCoroutine (StartUIModeSetting ());

		// A first run stores speed 1, which StartPadSpeedChange turns into a pad speed of 0.2.
		if (!PlayerPrefs.HasKey ("PadSpeed")) {
			PlayerPrefs.SetInt ("PadSpeed", 1);
		}
		StartPadSpeedChange (PlayerPrefs.GetInt ("PadSpeed"));

		yield return null;
		yield return null;
		AutoCheckModeSetting (false);
		LifeModeSetting (false);
		// A missing ControlMode key reads as 0. gameStart is still false here, so this call sets
		// the controller sprites and GameManager's controller type without rerunning the layout.
		ControlModeSetting (false, PlayerPrefs.GetInt ("ControlMode"));

		gameStart = true;
		Singleton<DataBase>.GetInstance.curUiObj = gameObject;

		Singleton<SoundManager>.GetInstance.playBGM (Singleton<SoundManager>.GetInstance.bgm_Game);

		yield return new WaitForSeconds (1.5f);
		FirstTutorialOn ();
	}

	/// <summary>
	/// Intro animation. The board is placed ten units below and, after half a second, rises to y 0
	/// over 0.7 seconds, while the background and each direct child tint to grey 204/255 over two
	/// seconds. Every direct child of backGroundObj needs a SpriteRenderer. _SuccessPanelOn later
	/// drops the board back to y -10.
	/// </summary>
	IEnumerator BgAniPlay(){
		Color changeColor = new Color(204f / 255f, 204f / 255f, 204f / 255f, 1);

		gameBoardObj.transform.position = new Vector3 (0, -10, 0);
		yield return new WaitForSeconds (0.5f);
		gameBoardObj.transform.DOMoveY (0, 0.7f);
		backGroundObj.GetComponent<SpriteRenderer> ().DOColor (changeColor, 2f);

		for (int f = 0; f < backGroundObj.transform.childCount; f++) {
			backGroundObj.transform.GetChild (f).GetComponent<SpriteRenderer> ().DOColor (changeColor, 2f);
		}
	}

	/// <summary>
	/// Sets the opening layout without the slide-out step of SelectBtnSetMoveStart. Elements are
	/// snapped to their anchors 800 units off screen and the camera is snapped with change false.
	/// After 0.5 seconds they slide in over 1.5 seconds.
	/// </summary>
	IEnumerator StartUIModeSetting(){
		// A missing UIMode key reads as 0 and is stored as 1, so a first run takes the UIMode 1
		// branch.
		if (PlayerPrefs.GetInt ("UIMode") == 0) {
			PlayerPrefs.SetInt ("UIMode", 1);
		}

		StartCoroutine (BgAniPlay ());

		float delayTime = 0.5f;
		float aniPlayTime = 1.5f;

		// Pen mode hides the pad and select sets at once, centers the board and starts
		// PenModeStart. It then grows the pen controller from zero over 1.5 seconds, after DOKill
		// drops any scale tween ControlModeSetting left on it; no other layout applies.
		if (PlayerPrefs.GetInt ("ControlMode") == 2) {
			penControllerSet.gameObject.SetActive (false);
			selectBtnSet.gameObject.SetActive (false);
			padControllerSet.gameObject.SetActive (false);
			
			if (GameBoardMove != null) {
				StopCoroutine (GameBoardMove);
				GameBoardMove = null;
			}
			GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, false));

			yield return new WaitForSeconds (delayTime);

			if (PenStart != null) {
				StopCoroutine (PenStart);
				PenStart = null;
			}
			PenStart = StartCoroutine (PenModeStart ());

			penControllerSet.gameObject.SetActive (true);
			penControllerSet.DOKill ();
			penControllerSet.localScale = Vector3.zero;
			penControllerSet.DOScale (new Vector3 (1, 1, 1), aniPlayTime);
			yield break;
		}

		// UIMode 1 anchors the select set at 75% of the width and the pad at the left edge, so a
		// positive pad offset moves it inward. The life panel goes to the bottom-right corner,
		// starting 200 units below its resting height.
		if (PlayerPrefs.GetInt ("UIMode") == 1) {
			uiChangeBtnImg.sprite = rightUISpr;

			Vector2 uiSetAnchor = new Vector2 (0.75f, 0.5f);

			selectBtnSet.anchorMax = uiSetAnchor;
			selectBtnSet.anchorMin = uiSetAnchor;

			Vector2 padSetAnchor = new Vector2 (0.0f, 0.5f);

			padControllerSet.anchorMax = padSetAnchor;
			padControllerSet.anchorMin = padSetAnchor;

			Vector2 lifePanelAnchor = new Vector2 (1, 0.0f);
			lifePanel.anchorMax = lifePanelAnchor;
			lifePanel.anchorMin = lifePanelAnchor;

			lifePanel.anchoredPosition = new Vector3 (-57, -200);

			// ControlMode 0 has no pad. The board shifts to boardLeftPos, the drag button is
			// shrunk to zero and the pad stays parked at y -800, while only the select set slides
			// in. In the first tier it moves from x 850 to 50.
			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				if (GameBoardMove != null) {
					StopCoroutine (GameBoardMove);
					GameBoardMove = null;
				}
				GameBoardMove = StartCoroutine (MapMoveStart (boardLeftPos, false));
				padDragObj.rectTransform.localScale = Vector3.zero;

				selectBtnSet.anchoredPosition = new Vector3 (rightBtnSetPosX + 800, -100, 0);
				checkBtn.anchoredPosition = new Vector3 (0, 0, 0);
				padControllerSet.anchoredPosition = new Vector3 (rightBtnSetPosX, -800, 0);

				Color myColor = new Color (1, 1, 1, 1);
				selectBtnImg.color = myColor;
				checkBtnImg.color = myColor;
				padDragObj.color = myColor;

				yield return new WaitForSeconds (delayTime);

				selectBtnSet.DOAnchorPosX (rightBtnSetPosX, aniPlayTime, true);
				lifePanel.DOAnchorPosY (30, aniPlayTime);
			} else {
				if (GameBoardMove != null) {
					StopCoroutine (GameBoardMove);
					GameBoardMove = null;
				}
				GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, false));

				padDragObj.rectTransform.localScale = new Vector3 (1, 1, 1);

				selectBtnSet.anchoredPosition = new Vector3 (centerBtnSetPosX + 800, -100, 0);
				checkBtn.anchoredPosition = new Vector3 (0, 50, 0);
				padControllerSet.anchoredPosition = new Vector3 (padBtnPosX, -800, 0);

				padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, 1);
				// Whenever the pad is used, the touch-blocking zone is enlarged by 1.25 and the
				// big joystick is shown.
				noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
				bigJoystick.SetActive (true);

				padUpBtnImg.color = new Color (1, 1, 1, 0.4f);
				padDownBtnImg.color = new Color (1, 1, 1, 0.4f);
				padRightBtnImg.color = new Color (1, 1, 1, 0.4f);
				padLeftBtnImg.color = new Color (1, 1, 1, 0.4f);

				Color myColor = new Color (1, 1, 1, 1);
				selectBtnImg.color = myColor;
				checkBtnImg.color = myColor;
				padDragObj.color = myColor;

				yield return new WaitForSeconds (delayTime);

				selectBtnSet.DOAnchorPosX (centerBtnSetPosX, aniPlayTime, true);
				padControllerSet.DOAnchorPosY (-112, aniPlayTime, true);
				lifePanel.DOAnchorPosY (30, aniPlayTime);
			}
		} else if (PlayerPrefs.GetInt ("UIMode") == 2) {
			uiChangeBtnImg.sprite = leftUISpr;

			Vector2 uiSetAnchor = new Vector2 (0.25f, 0.5f);

			selectBtnSet.anchorMax = uiSetAnchor;
			selectBtnSet.anchorMin = uiSetAnchor;

			Vector2 padSetAnchor = new Vector2 (1, 0.5f);
			padControllerSet.anchorMax = padSetAnchor;
			padControllerSet.anchorMin = padSetAnchor;

			// With ControlMode 0, the board moves to boardRightPos and the life panel switches to
			// the bottom-left corner, matching where LifeMoveAni places it for this combination.
			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				if (GameBoardMove != null) {
					StopCoroutine (GameBoardMove);
					GameBoardMove = null;
				}
				GameBoardMove = StartCoroutine (MapMoveStart (boardRightPos, false));
				padDragObj.rectTransform.localScale = Vector3.zero;

				selectBtnSet.anchoredPosition = new Vector3 (leftBtnSetPosX - 800, -100, 0);
				checkBtn.anchoredPosition = new Vector3 (0, 0, 0);
				padControllerSet.anchoredPosition = new Vector3 (leftBtnSetPosX, -800, 0);

				Color myColor = new Color (1, 1, 1, 1);
				selectBtnImg.color = myColor;
				checkBtnImg.color = myColor;
				padDragObj.color = myColor;

				Vector2 lifePanelAnchor = new Vector2 (0, 0.0f);
				lifePanel.anchorMax = lifePanelAnchor;
				lifePanel.anchorMin = lifePanelAnchor;

				lifePanel.anchoredPosition = new Vector3 (57f, -200f);

				yield return new WaitForSeconds (delayTime);

				selectBtnSet.DOAnchorPosX (leftBtnSetPosX, aniPlayTime, true);
				lifePanel.DOAnchorPosY (30, aniPlayTime);
			} else {
				// Pad control on this side keeps the life panel bottom-right and swaps the alphas
				// used in UIMode 1: arrows opaque, and select, check and drag at 0.4.
				if (GameBoardMove != null) {
					StopCoroutine (GameBoardMove);
					GameBoardMove = null;
				}
				GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, false));

				padDragObj.rectTransform.localScale = new Vector3 (1, 1, 1);

				selectBtnSet.anchoredPosition = new Vector3 (-centerBtnSetPosX - 800, -100, 0);
				checkBtn.anchoredPosition = new Vector3 (0, 50, 0);
				padControllerSet.anchoredPosition = new Vector3 (-padBtnPosX, -800, 0);

				padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, 1);
				noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
				bigJoystick.SetActive (true);

				padUpBtnImg.color = new Color (1, 1, 1, 1);
				padDownBtnImg.color = new Color (1, 1, 1, 1);
				padRightBtnImg.color = new Color (1, 1, 1, 1);
				padLeftBtnImg.color = new Color (1, 1, 1, 1);

				Color myColor = new Color (1, 1, 1, 0.4f);
				selectBtnImg.color = myColor;
				checkBtnImg.color = myColor;
				padDragObj.color = myColor;

				Vector2 lifePanelAnchor = new Vector2 (1, 0.0f);
				lifePanel.anchorMax = lifePanelAnchor;
				lifePanel.anchorMin = lifePanelAnchor;

				lifePanel.anchoredPosition = new Vector3 (-57f, -200f);

				yield return new WaitForSeconds (delayTime);

				selectBtnSet.DOAnchorPosX (-centerBtnSetPosX, aniPlayTime, true);
				padControllerSet.DOAnchorPosY (-112, aniPlayTime, true);
				lifePanel.DOAnchorPosY (30, aniPlayTime);
			}
		}

		yield return null;
	}

	/// <summary>
	/// Toggles the option bar; the coin panel scales in and out with it. optionBtnImg may be null,
	/// in which case only its sprite swap is skipped.
	/// </summary>
	public void OptionBarOn(){
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

		optionOn = !optionOn;
		optionBarBackBoard.SetActive (optionOn);

		if(optionBtnImg!=null){
			if(optionOn){
				optionBtnImg.sprite = optionOnSpr;
			} else {
				optionBtnImg.sprite = optionOffSpr;
			}
		}

		if (optionOn) {
			coinPanel.DOScale (new Vector3 (1, 1, 1), 0.3f);
			optionOnOffAni.OptionOn ();
		} else {
			coinPanel.DOScale (new Vector3 (0, 0, 0), 0.3f);
			optionOnOffAni.OptionOff ();
		}
	}

	/// <summary>
	/// Closes the option bar unconditionally, playing OptionOff even if the bar was already closed.
	/// </summary>
	public void OptionBarOff(){
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

		optionOn = false;
		optionOnOffAni.OptionOff ();
		coinPanel.DOScale (new Vector3 (0, 0, 0), 0.3f);
		optionBarBackBoard.SetActive (false);

		if(optionBtnImg!=null){
			optionBtnImg.sprite = optionOffSpr;	
		}
	}

	/// <summary>
	/// Shared shape of the five toggle methods. With change true, the stored mode flips, and any
	/// value other than 0 becomes 0. Then the sprite and side effect are applied from the stored
	/// value; with change false, only that apply step runs. Here mode 0 means music on, written as
	/// BgmVolume 1 before SoundManager.bgmVolumeSetting is called.
	/// </summary>
	public void BgmModeSetting(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

			if (PlayerPrefs.GetInt ("BgmMode") == 0) {
				PlayerPrefs.SetInt ("BgmMode", 1);
			} else {
				PlayerPrefs.SetInt ("BgmMode", 0);
			}
		}

		if (PlayerPrefs.GetInt ("BgmMode") == 0) {
			bgmBtnImg.sprite = bgmOnSpr;
			PlayerPrefs.SetInt ("BgmVolume", 1);
		} else {
			bgmBtnImg.sprite = bgmOffSpr;
			PlayerPrefs.SetInt ("BgmVolume", 0);
		}

		Singleton<SoundManager>.GetInstance.bgmVolumeSetting ();
	}

	/// <summary>
	/// Same pattern for sound effects: SoundMode 0 stores EftVolume 1 before eftVolumeSetting is
	/// called.
	/// </summary>
	public void SoundModeSetting(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

			if (PlayerPrefs.GetInt ("SoundMode") == 0) {
				PlayerPrefs.SetInt ("SoundMode", 1);
			} else {
				PlayerPrefs.SetInt ("SoundMode", 0);
			}
		}

		if (PlayerPrefs.GetInt ("SoundMode") == 0) {
			soundBtnImg.sprite = soundOnSpr;
			PlayerPrefs.SetInt ("EftVolume", 1);
		} else {
			soundBtnImg.sprite = soundOffSpr;
			PlayerPrefs.SetInt ("EftVolume", 0);
		}

		Singleton<SoundManager>.GetInstance.eftVolumeSetting ();
	}

	/// <summary>
	/// LifeMode 0 fades every child Image of LifePanelObj to white over a second and enables
	/// GameManager's HP bar. Otherwise they fade to fully transparent while staying active. Each
	/// child needs an Image component.
	/// </summary>
	public void LifeModeSetting(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

			if (PlayerPrefs.GetInt ("LifeMode") == 0) {
				PlayerPrefs.SetInt ("LifeMode", 1);
			} else {
				PlayerPrefs.SetInt ("LifeMode", 0);
			}
		}

		if (PlayerPrefs.GetInt ("LifeMode") == 0) {
			lifeBtnImg.sprite = lifeOnSpr;

			for (int i = 0; i < LifePanelObj.transform.childCount; i++) {
				LifePanelObj.transform.GetChild (i).GetComponent<Image> ().DOColor (Color.white, 1);
			}
			gameManager.hpBarOnMode (true);
		} else {
			lifeBtnImg.sprite = lifeOffSpr;

			for (int i = 0; i < LifePanelObj.transform.childCount; i++) {
				LifePanelObj.transform.GetChild (i).GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0), 1);
			}
			gameManager.hpBarOnMode (false);
		}
	}

	/// <summary>
	/// AutoCheckMode 0 turns GameManager's number marking on; any other stored value turns it off.
	/// </summary>
	public void AutoCheckModeSetting(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

			if (PlayerPrefs.GetInt ("AutoCheckMode") == 0) {
				PlayerPrefs.SetInt ("AutoCheckMode", 1);
			} else {
				PlayerPrefs.SetInt ("AutoCheckMode", 0);
			}
		}

		if (PlayerPrefs.GetInt ("AutoCheckMode") == 0) {
			autoCheckBtnImg.sprite = autoCheckOnSpr;
			gameManager.ChangeNumMark (true);
		} else {
			autoCheckBtnImg.sprite = autoCheckOffSpr;
			gameManager.ChangeNumMark (false);
		}
	}

	/// <summary>
	/// AutoFillMode 0 turns GameManager's AutoFillClossMode on; any other stored value turns it
	/// off.
	/// </summary>
	public void AutoFillModeSetting(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

			if (PlayerPrefs.GetInt ("AutoFillMode") == 0) {
				PlayerPrefs.SetInt ("AutoFillMode", 1);
			} else {
				PlayerPrefs.SetInt ("AutoFillMode", 0);
			}
		}

		if (PlayerPrefs.GetInt ("AutoFillMode") == 0) {
			autoFillBtnImg.sprite = autoFillOnSpr;
			gameManager.AutoFillClossMode (true);
		} else {
			autoFillBtnImg.sprite = autoFillOffSpr;
			gameManager.AutoFillClossMode (false);
		}
	}

	/// <summary>
	/// Restarts the layout coroutine, stopping a half-finished one first. change true moves the
	/// buttons to the other side. change false replays the current side, as ControlModeSetting does
	/// after a mode switch.
	/// </summary>
	public void UIModeSetting(bool change){
		if (UIBtnMove != null) {
			StopCoroutine (UIBtnMove);
			UIBtnMove = null;
		}
		UIBtnMove = StartCoroutine (SelectBtnSetMoveStart (change));
	}

	/// <summary>
	/// Button entry point for choosing a control mode: mode 1 is the pad and mode 2 the pen.
	/// Choosing the active mode again returns to 0.
	/// </summary>
	public void ControlModeChange(int mode){
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

		ControlModeSetting (true, mode);
	}

	/// <summary>
	/// Applies a control mode and, when change is true, stores it first. For example, stored 1 with
	/// mode 1 stores 0 and switches the pad off, while stored 0 with mode 2 stores 2 and starts
	/// PenModeStart. With change false, the stored value drives the visuals, but mode is passed to
	/// GameManager as given.
	/// </summary>
	void ControlModeSetting(bool change, int mode){
		// The drag button returns to its off sprite on every call.
		padDragObj.sprite = padDragOffSpr;

		if (change) {
			// Checked before the new value is stored, so PenModeStart only runs when pen mode is
			// newly entered, not when it is being switched off.
			if(mode == 2 && PlayerPrefs.GetInt("ControlMode") != mode){
				if (PenStart != null) {
					StopCoroutine (PenStart);
					PenStart = null;
				}
				PenStart = StartCoroutine (PenModeStart ());
			}

			if (PlayerPrefs.GetInt ("ControlMode") == mode) {
				PlayerPrefs.SetInt ("ControlMode", 0);
				mode = 0;
			} else {
				PlayerPrefs.SetInt ("ControlMode", mode);
			}
		}

		// With no controller, the speed selector, drag button and pen controller shrink to zero.
		// The select set also drops back to y -100 at its current x.
		if (PlayerPrefs.GetInt ("ControlMode") == 0) {
			controlPadBtnImg.sprite = controlPadOffSpr;
			penPadBtnImg.sprite = penPadOffSpr;
			padSpeedController.GetComponent<RectTransform> ().DOScale (0, 0.3f);
			padDragObj.rectTransform.DOScale (0, 0.5f);
			penControllerSet.DOKill ();
			penControllerSet.DOScale (0, 0.3f);
			selectBtnSet.DOAnchorPos (new Vector2(selectBtnSet.anchoredPosition.x, -100), 0.5f, true);
		} else if (PlayerPrefs.GetInt ("ControlMode") == 1) {
			controlPadBtnImg.sprite = controlPadOnSpr;
			penPadBtnImg.sprite = penPadOffSpr;
			padSpeedController.GetComponent<RectTransform> ().DOScale (1, 0.3f);
			padDragObj.rectTransform.DOScale (1, 0.5f);
			penControllerSet.DOKill ();
			penControllerSet.DOScale (0, 0.3f);
		} else {
			// In pen mode, only the pen controller grows here; the pad and select sets are cleared
			// by PenModeStart.
			penControllerSet.DOScale (1, 0.3f);
			controlPadBtnImg.sprite = controlPadOffSpr;
			penPadBtnImg.sprite = penPadOnSpr;
		}

		// Leaving pen mode after startup replays the current side's layout, which re-enables the
		// pad and select sets and brings them back on screen.
		if (PlayerPrefs.GetInt ("ControlMode") != 2 && gameStart) {
			UIModeSetting (false);
		}

		// GameManager receives the resolved mode, which is 0 after a toggle off.
		gameManager.SelectControllerType (mode);
	}

	/// <summary>
	/// speed indexes padSpeedBtnSet. The marker is reparented under the chosen button and reset to
	/// its center, and speed 0, 1 or 2 maps to 0.3, 0.2 or 0.1 for GameManager.PadSpeedControl. An
	/// index past 2 that the array holds moves the marker without changing the speed.
	/// </summary>
	public void PadSpeedChange(int speed){
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);

		PlayerPrefs.SetInt ("PadSpeed", speed);
		speedSelectObj.SetParent (padSpeedBtnSet [speed]);
		speedSelectObj.localPosition = Vector3.zero;
		speedSelectObj.localScale = new Vector3 (1, 1, 1);

		if (speed == 0) {
			gameManager.PadSpeedControl (0.3f);
		} else if (speed == 1) {
			gameManager.PadSpeedControl (0.2f);
		} else if (speed == 2) {
			gameManager.PadSpeedControl (0.1f);
		} 
	}

	/// <summary>
	/// Same as PadSpeedChange but silent, used to restore the stored speed at startup.
	/// </summary>
	public void StartPadSpeedChange(int speed){
		PlayerPrefs.SetInt ("PadSpeed", speed);
		speedSelectObj.SetParent (padSpeedBtnSet [speed]);
		speedSelectObj.localPosition = Vector3.zero;
		speedSelectObj.localScale = new Vector3 (1, 1, 1);

		if (speed == 0) {
			gameManager.PadSpeedControl (0.3f);
		} else if (speed == 1) {
			gameManager.PadSpeedControl (0.2f);
		} else if (speed == 2) {
			gameManager.PadSpeedControl (0.1f);
		} 
	}

	/// <summary>
	/// Highlights the select button when tile-fill mode is on and the check button otherwise, so
	/// exactly one of the two shows its selected sprite.
	/// </summary>
	public void tileFillImgChange(bool tileFillMode){
		if (tileFillMode) {
			selectBtnImg.sprite = selectBtnSelectSpr;
			checkBtnImg.sprite = checkBtnUnselectSpr;
		} else {
			selectBtnImg.sprite = selectBtnUnselectSpr;
			checkBtnImg.sprite = checkBtnSelectSpr;
		}
	}

	/// <summary>
	/// Clears both highlights.
	/// </summary>
	public void PadModeSelect(){
		selectBtnImg.sprite = selectBtnUnselectSpr;
		checkBtnImg.sprite = checkBtnUnselectSpr;
	}

	/// <summary>
	/// Shows the digit sprite for num when it is 0 to 9 and restarts the punch. Other values keep
	/// the previous digit but still punch.
	/// </summary>
	public void LifeAniPlay(int num){
		if (num >= 0 && num <= 9) {
			lifeNumImg.sprite = lifeNum [num];
		}
		if (lifeAni != null) {
			StopCoroutine (lifeAni);
		}
		lifeAni = null;
		lifeAni = StartCoroutine (LifeAniStart ());
	}

	/// <summary>
	/// Layout switch. With change true, UIMode cycles 1 to 2, 2 to 1 and an unset 0 to 1. The
	/// elements are first snapped to the layout of the side being left, so the slide-out starts
	/// from there. The select set then slides 800 units out and the pad drops 800; after 0.5
	/// seconds the anchors are swapped and both slide in at their new offsets. With change false,
	/// the slide-in replays on the current side.
	/// </summary>
	IEnumerator SelectBtnSetMoveStart(bool change){
		if (change) {
			Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);
		
			if (PlayerPrefs.GetInt ("UIMode") == 2) {
				PlayerPrefs.SetInt ("UIMode", 1);
			} else if (PlayerPrefs.GetInt ("UIMode") == 0) {
				PlayerPrefs.SetInt ("UIMode", 1);
			} else {
				PlayerPrefs.SetInt ("UIMode", PlayerPrefs.GetInt ("UIMode") + 1);
			}

			// Arriving at UIMode 1 means leaving UIMode 2, so UIMode 2's select-set anchor and
			// offsets are restored first.
			if (PlayerPrefs.GetInt ("UIMode") == 1) {
				Vector2 uiSetAnchor = new Vector2 (0.25f, 0.5f);

				selectBtnSet.anchorMax = uiSetAnchor;
				selectBtnSet.anchorMin = uiSetAnchor;

				if (PlayerPrefs.GetInt ("ControlMode") == 0) {
					if (GameBoardMove != null) {
						StopCoroutine (GameBoardMove);
						GameBoardMove = null;
					}
					GameBoardMove = StartCoroutine (MapMoveStart (boardRightPos, true));
					padDragObj.rectTransform.localScale = Vector3.zero;

					selectBtnSet.anchoredPosition = new Vector3 (leftBtnSetPosX, -100, 0);
					checkBtn.anchoredPosition = new Vector3 (0, 0, 0);
					padControllerSet.anchoredPosition = new Vector3 (leftBtnSetPosX, -800, 0);
				} else {
					if (GameBoardMove != null) {
						StopCoroutine (GameBoardMove);
						GameBoardMove = null;
					}
					GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, true));
					padDragObj.rectTransform.localScale = new Vector3 (1, 1, 1);

					selectBtnSet.anchoredPosition = new Vector3 (-centerBtnSetPosX, -100, 0);
					checkBtn.anchoredPosition = new Vector3 (0, 50, 0);

					padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, padbtnSize);
					noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
					bigJoystick.SetActive (true);
				}
			} else if (PlayerPrefs.GetInt ("UIMode") == 2) {
				Vector2 uiSetAnchor = new Vector2 (0.75f, 0.5f);

				selectBtnSet.anchorMax = uiSetAnchor;
				selectBtnSet.anchorMin = uiSetAnchor;

				if (PlayerPrefs.GetInt ("ControlMode") == 0) {
					if (GameBoardMove != null) {
						StopCoroutine (GameBoardMove);
						GameBoardMove = null;
					}
					GameBoardMove = StartCoroutine (MapMoveStart (boardLeftPos, true));
					padDragObj.rectTransform.localScale = Vector3.zero;

					selectBtnSet.anchoredPosition = new Vector3 (rightBtnSetPosX, -100, 0);
					checkBtn.anchoredPosition = new Vector3 (0, 0, 0);
					padControllerSet.anchoredPosition = new Vector3 (rightBtnSetPosX, -800, 0);

					Color myColor = new Color (1, 1, 1, 1);
					selectBtnImg.color = myColor;
					checkBtnImg.color = myColor;
					padDragObj.color = myColor;
				} else {
					if (GameBoardMove != null) {
						StopCoroutine (GameBoardMove);
						GameBoardMove = null;
					}
					GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, true));
					padDragObj.rectTransform.localScale = new Vector3 (1, 1, 1);

					selectBtnSet.anchoredPosition = new Vector3 (centerBtnSetPosX, -100, 0);
					checkBtn.anchoredPosition = new Vector3 (0, 50, 0);

					padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, padbtnSize);
					noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
					bigJoystick.SetActive (true);
				}
			}
		} else {
			// Without a side change, the pad and select sets are re-enabled at once outside UIMode
			// 2. The step after the wait re-enables them whenever ControlMode is not 2.
			if (PlayerPrefs.GetInt ("UIMode") != 2) {
				if (PenStart != null) {
					StopCoroutine (PenStart);
					PenStart = null;
				}

				padControllerSet.gameObject.SetActive (true);
				selectBtnSet.gameObject.SetActive (true);
			}
		}

		// The life panel is re-run on every call; LifeMoveAni only animates when its corner or
		// height is wrong.
		if (lifePanelMove != null) {
			StopCoroutine (lifePanelMove);
			lifePanelMove = null;
		}
		lifePanelMove = StartCoroutine (LifeMoveAni ());

		// Arriving at UIMode 1, the select set leaves to the left only on a side change. The
		// camera heads to boardLeftPos without controls or to center otherwise, and the pad drops
		// 800 units from wherever it is.
		if (PlayerPrefs.GetInt ("UIMode") == 1) {
			uiChangeBtnImg.sprite = rightUISpr;

			if (GameBoardMove != null) {
				StopCoroutine (GameBoardMove);
				GameBoardMove = null;
			}
			if (change) {
				selectBtnSet.DOAnchorPosX (selectBtnSet.anchoredPosition.x - 800, 0.5f, true);
			}

			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				GameBoardMove = StartCoroutine (MapMoveStart (boardLeftPos, true));
				checkBtn.DOAnchorPos (new Vector2 (0, 0), 0.5f, true);
			} else {
				GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, true));
				checkBtn.DOAnchorPos (new Vector2 (0, 50), 0.5f, true);
			}

			padControllerSet.DOAnchorPos (new Vector2 (padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800), 0.5f, true);
			yield return new WaitForSeconds (0.5f);

			float aniPlayTime = 0.5f;

			// Sets disabled by pen mode are re-enabled here unless pen mode is still active.
			if (PlayerPrefs.GetInt ("ControlMode") != 2) {
				if (PenStart != null) {
					StopCoroutine (PenStart);
					PenStart = null;
				}

				padControllerSet.gameObject.SetActive (true);
				selectBtnSet.gameObject.SetActive (true);
			}

			Vector2 uiSetAnchor = new Vector2 (0.75f, 0.5f);

			selectBtnSet.anchorMax = uiSetAnchor;
			selectBtnSet.anchorMin = uiSetAnchor;

			Vector2 padSetAnchor = new Vector2 (0.0f, 0.5f);

			padControllerSet.anchorMax = padSetAnchor;
			padControllerSet.anchorMin = padSetAnchor;

			// Only a side change restarts the select set 800 units right of its target; otherwise
			// it tweens from its current x.
			if (change) {
				selectBtnSet.anchoredPosition = new Vector3 (rightBtnSetPosX + 800, -100, 0);
			}

			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				// When the select set lands, fadeOn is cleared and BtnSetFadeFunc checks it
				// against the board's current x extent from GameManager, fading the buttons if
				// they sit over the board.
				selectBtnSet.DOAnchorPosX (rightBtnSetPosX, aniPlayTime, true).OnComplete (() => {
					fadeOn = false;
					BtnSetFadeFunc (gameManager.viewMinObj.position.x, gameManager.maxPos.position.x);
				});

				checkBtn.anchoredPosition = new Vector3 (0, 0, 0);
				padControllerSet.anchoredPosition = new Vector3 (padBtnPosX, -800, 0);

				Color normalColor = new Color (1, 1, 1, 1);
				padUpBtnImg.color = normalColor;
				padDownBtnImg.color = normalColor;
				padRightBtnImg.color = normalColor;
				padLeftBtnImg.color = normalColor;

				selectBtnImg.DOColor (normalColor, 2);
				checkBtnImg.DOColor (normalColor, 2);
				padDragObj.DOColor (normalColor, 2);
			} else {
				// Pad layout: the pad is placed at y -800 and rises to -112, enlarged by
				// padbtnSize, while the arrow buttons fade to 0.4 alpha over two seconds.
				selectBtnSet.DOAnchorPosX (centerBtnSetPosX, aniPlayTime, true);
				checkBtn.anchoredPosition = new Vector3 (0, 50, 0);
				padControllerSet.anchoredPosition = new Vector3 (padBtnPosX, -800, 0);
				padControllerSet.DOAnchorPosY (-112, aniPlayTime, true);

				padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, 1);
				noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
				bigJoystick.SetActive (true);

				Color buttonImgColor = new Color (1, 1, 1, 0.4f);
				padUpBtnImg.DOColor (buttonImgColor, 2);
				padDownBtnImg.DOColor (buttonImgColor, 2);
				padRightBtnImg.DOColor (buttonImgColor, 2);
				padLeftBtnImg.DOColor (buttonImgColor, 2);

				buttonImgColor = new Color (1, 1, 1, 1);
				selectBtnImg.DOColor (buttonImgColor, 2);
				checkBtnImg.DOColor (buttonImgColor, 2);
				padDragObj.DOColor (buttonImgColor, 2);
			}
		} else if (PlayerPrefs.GetInt ("UIMode") == 2) {
			// Arriving at UIMode 2 mirrors the branch above with signs flipped: the select set
			// leaves to the right, and in ControlMode 0 the board heads to boardRightPos.
			uiChangeBtnImg.sprite = leftUISpr;

			if (GameBoardMove != null) {
				StopCoroutine (GameBoardMove);
				GameBoardMove = null;
			}
			if (change) {
				selectBtnSet.DOAnchorPosX (selectBtnSet.anchoredPosition.x + 800, 0.5f, true);
			}

			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				GameBoardMove = StartCoroutine (MapMoveStart (boardRightPos, true));
				checkBtn.DOAnchorPos (new Vector2 (0, 0), 0.5f, true);
			} else {
				GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, true));
				checkBtn.DOAnchorPos (new Vector2 (0, 50), 0.5f, true);
			}

			padControllerSet.DOAnchorPos (new Vector2 (padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800), 0.5f, true);
			yield return new WaitForSeconds (0.5f);

			if (PlayerPrefs.GetInt ("ControlMode") != 2) {
				if (PenStart != null) {
					StopCoroutine (PenStart);
					PenStart = null;
				}

				padControllerSet.gameObject.SetActive (true);
				selectBtnSet.gameObject.SetActive (true);
			}

			float aniPlayTime = 0.5f;

			Vector2 uiSetAnchor = new Vector2 (0.25f, 0.5f);

			selectBtnSet.anchorMax = uiSetAnchor;
			selectBtnSet.anchorMin = uiSetAnchor;

			Vector2 padSetAnchor = new Vector2 (1, 0.5f);

			padControllerSet.anchorMax = padSetAnchor;
			padControllerSet.anchorMin = padSetAnchor;

			if (change) {
				selectBtnSet.anchoredPosition = new Vector3 (leftBtnSetPosX - 800, -100, 0);
			}

			if (PlayerPrefs.GetInt ("ControlMode") == 0) {
				selectBtnSet.DOAnchorPosX (leftBtnSetPosX, aniPlayTime, true);

				Color normalColor = new Color (1, 1, 1, 1);
				selectBtnImg.DOColor (normalColor, 2);
				checkBtnImg.DOColor (normalColor, 2);
				padDragObj.DOColor (normalColor, 2);
			} else {
				selectBtnSet.DOAnchorPosX (-centerBtnSetPosX, aniPlayTime, true);
				padControllerSet.anchoredPosition = new Vector3 (-padBtnPosX, -800, 0);
				padControllerSet.DOAnchorPosY (-112, aniPlayTime, true);

				padControllerSet.localScale = new Vector3 (padbtnSize, padbtnSize, padbtnSize);
				noTouchZone.localScale = new Vector3 (1.25f, 1.25f, 1);
				bigJoystick.SetActive (true);

				Color buttonImgColor = new Color (1, 1, 1, 1);
				padUpBtnImg.DOColor (buttonImgColor, 2);
				padDownBtnImg.DOColor (buttonImgColor, 2);
				padRightBtnImg.DOColor (buttonImgColor, 2);
				padLeftBtnImg.DOColor (buttonImgColor, 2);

				buttonImgColor = new Color (1, 1, 1, 0.4f);
				selectBtnImg.DOColor (buttonImgColor, 2);
				checkBtnImg.DOColor (buttonImgColor, 2);
				padDragObj.DOColor (buttonImgColor, 2);
			}
		}
		// If pen mode is still active after the move, PenModeStart slides the sets back out and
		// disables them.
		if (PlayerPrefs.GetInt ("ControlMode") == 2) {
			if (PenStart != null) {
				StopCoroutine (PenStart);
				PenStart = null;
			}
			PenStart = StartCoroutine (PenModeStart ());
		}

		yield return null;
	}

	/// <summary>
	/// Clears the pad and select sets for pen mode. The speed selector shrinks and the board
	/// centers. The select set slides 800 units off toward the side it sits on and the pad drops
	/// 800; after 0.5 seconds both are deactivated. SelectBtnSetMoveStart reactivates them.
	/// </summary>
	IEnumerator PenModeStart(){
		padSpeedController.GetComponent<RectTransform> ().DOScale (0, 0.3f);

		if (GameBoardMove != null) {
			StopCoroutine (GameBoardMove);
			GameBoardMove = null;
		}
		GameBoardMove = StartCoroutine (MapMoveStart (boardCenterPos, true));

		if (PlayerPrefs.GetInt ("UIMode") != 2) {
			selectBtnSet.DOAnchorPos (new Vector2(selectBtnSet.anchoredPosition.x + 800, selectBtnSet.anchoredPosition.y), 0.5f, true);
		} else {
			selectBtnSet.DOAnchorPos (new Vector2(selectBtnSet.anchoredPosition.x - 800, selectBtnSet.anchoredPosition.y), 0.5f, true);
		}
		padControllerSet.DOAnchorPos (new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800), 0.5f, true);
		yield return new WaitForSeconds (0.5f);

		padControllerSet.gameObject.SetActive (false);
		selectBtnSet.gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves the camera pivot along x to xPos, with y and z forced to 0; change false snaps at
	/// once. Otherwise each frame steps 10 units per second toward xPos and starts a new copy of
	/// itself, stored in GameBoardMove, so stopping GameBoardMove stops the copy now running. At 60
	/// fps from 0 to 1.15, six steps reach 1.0. Since 1.05 is still at least 1.0, a seventh step is
	/// clamped to 1.15, and the next run snaps.
	/// </summary>
	IEnumerator MapMoveStart(float xPos, bool change){
		// 적웅성 같은 거리가 되기 전 까지만 실행해서 카메라 강제 이동. 
		if (!change) {
			cameraPos.position = new Vector3(xPos, 0, 0);
		} else {
			// A step stops at the target, so it cannot overshoot back and forth around it at any
			// frame rate; within the 0.1 dead zone the final snap covers the remainder.
			if (xPos - 0.1f >= cameraPos.position.x || xPos + 0.1f <= cameraPos.position.x) {
				if(cameraPos.position.x < xPos){
					cameraPos.position = new Vector3 (Mathf.Min (cameraPos.position.x + Time.deltaTime * 10.0f, xPos), 0, 0);
				} else if (cameraPos.position.x > xPos) {
					cameraPos.position = new Vector3 (Mathf.Max (cameraPos.position.x - Time.deltaTime * 10.0f, xPos), 0, 0);
				}

				yield return null;

				GameBoardMove = StartCoroutine (MapMoveStart (xPos, change));
			} else {
				cameraPos.position = new Vector3(xPos, 0, 0);
				yield break;
			}
		}
	}

	/// <summary>
	/// In UIMode 2, the life panel moves to the bottom-left corner unless the pad is on; otherwise
	/// it moves to the bottom-right. It acts only when the anchor is on the wrong side or the panel
	/// sits below y 30. The panel drops to -200, waits half a second, switches anchor and rises to
	/// 30, offset 57 inward from the corner.
	/// </summary>
	IEnumerator LifeMoveAni(){
		// 좌측으로 이동시켜주는 기능.
		if (PlayerPrefs.GetInt ("ControlMode") != 1 && PlayerPrefs.GetInt ("UIMode") == 2) {
			// 패널 움직이고 앵커 이동 시켜서 잘 이동시키게 해주기. 
			if (lifePanel.anchorMax.x != 0 || lifePanel.anchoredPosition.y < 30) {
				lifePanel.DOAnchorPosY (-200, 0.5f);
				yield return new WaitForSeconds (0.5f);

				Vector2 lifePanelAnchor = new Vector2 (0, 0.0f);
				lifePanel.anchorMax = lifePanelAnchor;
				lifePanel.anchorMin = lifePanelAnchor;

				lifePanel.anchoredPosition = new Vector3 (57f, -200f);

				lifePanel.DOAnchorPosY (30, 0.5f, true);
			}
		} else {
			// 우측으로 이동시켜주 해주기. 
			if (lifePanel.anchorMax.x != 1 || lifePanel.anchoredPosition.y < 30) {
				lifePanel.DOAnchorPosY (-200, 0.5f, true);
				yield return new WaitForSeconds (0.5f);

				Vector2 lifePanelAnchor = new Vector2 (1, 0.0f);
				lifePanel.anchorMax = lifePanelAnchor;
				lifePanel.anchorMin = lifePanelAnchor;

				lifePanel.anchoredPosition = new Vector3 (-57f, -200f);

				lifePanel.DOAnchorPosY (30, 0.5f, true);
			}
		}
	}

	/// <summary>
	/// Waits one frame, then kills any tween on the heart, resets its scale and punches it by 0.3
	/// for one second, so repeated hits restart the punch instead of stacking scale.
	/// </summary>
	IEnumerator LifeAniStart(){
		yield return null;
		lifeImg.transform.DOKill ();
		lifeImg.transform.localScale = new Vector2 (1.0f, 1.0f);
		lifeImg.transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0.3f), 1, 10, 1);
	}

	/// <summary>
	/// Shows num in a bubble once it reaches 2; 0 or 1 hides the bubble. The position is written
	/// straight to transform.position.
	/// </summary>
	public void SelectNumViewOn(int num, Vector2 lastPos){
		if (num < 2) {
			if (selectNumViewObj.activeSelf) {
				selectNumViewObj.SetActive (false);
			}
		} else {
			if (!selectNumViewObj.activeSelf) {
				selectNumViewObj.SetActive (true);
			}

			int controlMode = PlayerPrefs.GetInt ("ControlMode");
			selectNumText.text = num.ToString ();

			Vector3 position = Vector3.zero;

			// ControlMode 0 follows the pointer. On Android or iPhone it uses the mouse position
			// while button 0 is held, else the first touch; in the Windows editor it uses the
			// mouse. Other platforms keep the zero position. The bubble is then offset 150 left
			// and 150 up.
			if (controlMode == 0) {
				selectNumViewObj.transform.localScale = new Vector3 (1, 1, 1);
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					if (Input.GetMouseButton (0)) {
						position = Input.mousePosition;
					} else {
						position = Input.GetTouch (0).position;
					}
				} else if (Application.platform == RuntimePlatform.WindowsEditor) {
					position = Input.mousePosition;
				}

				position = position + new Vector3 (-150, 150, 0);
			} else if (controlMode == 1) {
				// Pad mode uses the caller's lastPos and shows the bubble at 70% size; pen mode
				// places it 70 units above the pen controller.
				position = lastPos;
				selectNumViewObj.transform.localScale = new Vector3 (0.7f, 0.7f, 1);
			} else if (controlMode == 2) {
				selectNumViewObj.transform.localScale = new Vector3 (1, 1, 1);
				position = penControllerSet.transform.position;
				position = position + new Vector3 (0, 70, 0);
			}

			selectNumViewObj.transform.position = position;
		}
	}

	/// <summary>
	/// Shows the cancel tip once: only when FirstStart holds 1, after which it is changed to 2. The
	/// copy is parented under this object and centered, and its sizeDelta and scale are reset.
	/// </summary>
	void FirstTutorialOn(){
		if (PlayerPrefs.GetInt ("FirstStart") == 1) {
			GameObject GO = Instantiate (cancelTipObj);
			GO.transform.SetParent (gameObject.transform);
			GO.transform.localPosition = Vector2.zero;
			GO.GetComponent<RectTransform> ().sizeDelta = new Vector2(1,1);
			GO.transform.localScale = new Vector2 (1, 1);
			PlayerPrefs.SetInt ("FirstStart", 2);
		} 
	}

	public void FailPanelOn(){
		// fail 패널 불러오기. 
		StartCoroutine (_FailPanelOn ());
	}

	/// <summary>
	/// Fail sequence. The blocking panel turns on transparent and darkens to alpha 200/255 over a
	/// second, which also disables the back key in Update. Then the music stops, failObj appears
	/// and the fail sound plays.
	/// </summary>
	IEnumerator _FailPanelOn(){
		noTouchPanel.SetActive (true);
		noTouchPanel.GetComponent<Image> ().color = new Color (0, 0, 0, 0);
		noTouchPanel.GetComponent<Image> ().DOColor (new Color32(0,0,0,200), 1);
		yield return new WaitForSeconds (1.0f);
		Singleton<SoundManager>.GetInstance.playBGM (null);
		failObj.SetActive (true);
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_Game_Fail);
	}

	public void SuccessPanelOn(){
		StartCoroutine (_SuccessPanelOn ());
		// Success 패널 불러오기. 
	}

	/// <summary>
	/// Success sequence. Input is blocked and the achievement is posted at once. After a second the
	/// music stops, the clear sound plays and the blocker darkens from its current colour. The
	/// board sinks to y -10, and the button sets, life panel, option button and pen controller move
	/// away. Half a second later SuccessObj appears.
	/// </summary>
	IEnumerator _SuccessPanelOn(){
		noTouchPanel.SetActive (true);

		// 업적 세팅 관련한 함수가 들어갑니다. 
		GoogleAchievementsBeginnerSetting();

		yield return new WaitForSeconds (1.0f);
		Singleton<SoundManager>.GetInstance.playBGM (null);
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_Game_Clear);
		noTouchPanel.GetComponent<Image> ().DOColor (new Color32(0,0,0,200), 1);
		gameBoardObj.transform.DOMoveY (-10f, 1f);

		if (PlayerPrefs.GetInt ("UIMode") != 2) {
			selectBtnSet.DOAnchorPos (new Vector2(selectBtnSet.anchoredPosition.x + 800, selectBtnSet.anchoredPosition.y), 0.5f, true);
		} else {
			selectBtnSet.DOAnchorPos (new Vector2(selectBtnSet.anchoredPosition.x - 800, selectBtnSet.anchoredPosition.y), 0.5f, true);
		}
		padControllerSet.DOAnchorPos (new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800), 0.5f, true);

		LifePanelObj.GetComponent<RectTransform> ().DOAnchorPosY (-50, 0.5f);
		optionBtnImg.gameObject.GetComponent<RectTransform> ().DOAnchorPosX (-50, 0.5f);
		penControllerSet.DOKill ();
		penControllerSet.DOScale (new Vector3 (0, 0, 0), 0.5f);
		yield return new WaitForSeconds (0.5f);
		SuccessObj.SetActive (true);
	}

	/// <summary>
	/// Stops the play-second counter and runs the ad check; the counter is not restarted here.
	/// </summary>
	public void ShowAd(){
		StopCoroutine (AdCountFunc);
		StartCoroutine (_ShowAd ());
	}

	/// <summary>
	/// Counts this clear and re-enables SuccessBtn after 0.1 seconds. It shows an interstitial only
	/// after at least 60 counted seconds, and then only with four or more counted clears or the
	/// full 600 seconds. For example, 120 seconds with 2 clears shows nothing, while 120 seconds
	/// with 4 clears, or 600 seconds with 1, shows one. Neither counter is reset here.
	/// </summary>
	IEnumerator _ShowAd(){
		Singleton<DataBase>.GetInstance.adClearCount++;

		yield return new WaitForSeconds (0.1f);
		SuccessBtn.GetComponent<Button> ().interactable = true;

		if (Singleton<DataBase>.GetInstance.adTimeCount < 60) {
		} else {
			if (Singleton<DataBase>.GetInstance.adClearCount >= 4) {
				Singleton<GPGSMng>.GetInstance.ShowInterstitialAd ();
			} else {
				if (Singleton<DataBase>.GetInstance.adTimeCount >= 600) {
					Singleton<GPGSMng>.GetInstance.ShowInterstitialAd ();
				}
			}
		}
	}

	/// <summary>
	/// Called on every success, so the same achievement is posted each time.
	/// </summary>
	void GoogleAchievementsBeginnerSetting(){
		Singleton<GPGSMng>.GetInstance.PostAchievement ("YOUR_ACHIEVEMENT_ID");
	}

	/// <summary>
	/// Fades the select, check and drag images to 0.3 alpha when the button set lies over the
	/// board, and back to full when it lies past the board's right edge. btnSetPos.position is
	/// passed to ScreenToWorldPoint as a screen point and only its world x is compared. Fading
	/// needs x strictly between the two edges; moving left of the minimum keeps the current state.
	/// Killing the images' tweens first cancels colour tweens still running from the layout code.
	/// </summary>
	public void BtnSetFadeFunc(float gameBoardMinXPos, float gameBoardMaxXPos){
		float convertXpos = Camera.main.ScreenToWorldPoint (btnSetPos.position).x;

		if (!fadeOn && gameBoardMinXPos < convertXpos && gameBoardMaxXPos > convertXpos) {
			selectBtnImg.DOKill ();
			checkBtnImg.DOKill ();
			padDragObj.DOKill ();

			selectBtnImg.DOFade (0.3f, 0.5f);
			checkBtnImg.DOFade (0.3f, 0.5f);
			padDragObj.DOFade (0.3f, 0.5f);

			fadeOn = true;
		} else if (fadeOn && gameBoardMaxXPos < convertXpos) {
			selectBtnImg.DOKill ();
			checkBtnImg.DOKill ();
			padDragObj.DOKill ();

			selectBtnImg.DOFade (1, 0.5f);
			checkBtnImg.DOFade (1, 0.5f);
			padDragObj.DOFade (1, 0.5f);

			fadeOn = false;
		}
	}
}
