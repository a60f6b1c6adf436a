/*
 * Runs the option bar and its setting buttons, with each setting kept as an int in PlayerPrefs.
 * Every ModeSetting method flips its stored value when change is true, then redraws its button
 * from what is stored. AllOptionSetting calls them with false so the buttons match saved values on
 * load. For BGM and sound the mode also writes a volume of 1 or 0 and has SoundManager apply it.
 * Pad speed is a button index, and control mode picks among text, full pad and pen pad.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OptionManager : MonoBehaviour {
	
	public bool optionOn = false;
	public OptionOnOffAni optionOnOffAni;
	public GameObject optionBarBackBoard;
	public Image optionBtnImg;
	public Sprite optionOnSpr, optionOffSpr;

	//버튼 색상 변경용 
	public Image bgmBtnImg, soundBtnImg, controlPadBtnImg, penPadBtnImg, lifeBtnImg, autoCheckBtnImg, autoFillBtnImg, uiChangeBtnImg;
	//버튼 스프라이트 
	public Sprite bgmOnSpr, bgmOffSpr, soundOnSpr, soundOffSpr, controlPadOnSpr, controlPadOffSpr, penPadOnSpr, penPadOffSpr,
	lifeOnSpr, lifeOffSpr, autoCheckOnSpr, autoCheckOffSpr, autoFillOnSpr, autoFillOffSpr; 
	public Sprite leftUISpr, CenterUISpr, rightUISpr;
	public GameObject padSpeedController;
	public Transform[] padSpeedBtnSet;
	public Transform speedSelectObj;

	void Start ()
	{
		StartCoroutine(AllOptionSetting());
	}

	IEnumerator AllOptionSetting()
	{
		yield return null;

		BgmModeSetting(false);
		SoundModeSetting(false);
		AutoCheckModeSetting(false);
		AutoFillModeSetting(false);
		UIModeSetting(false);

		// First run stores speed 1, so padSpeedBtnSet needs at least two entries.
		if(!PlayerPrefs.HasKey("PadSpeed"))
		{
			PlayerPrefs.SetInt("PadSpeed", 1);
		}
		StartPadSpeedChange(PlayerPrefs.GetInt("PadSpeed"));
		LifeModeSetting(false);

		// A missing ControlMode key reads as 0, text control.
		ControlModeSetting(false, PlayerPrefs.GetInt("ControlMode"));
	}

	public void OptionBarOn()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		// Flips rather than sets, so one button both opens and closes the bar; optionBtnImg is
		// optional.
		optionOn = !optionOn;
		optionBarBackBoard.SetActive(optionOn);
		if(optionBtnImg != null){
			if(optionOn){
				optionBtnImg.sprite = optionOnSpr;
			}
			else{
				optionBtnImg.sprite = optionOffSpr;
			}
		}
		if(optionOn){
			optionOnOffAni.OptionOn();
		}
		else{
			optionOnOffAni.OptionOff();
		}
		
	}

	/// <summary>
	/// Forces the closed state whatever optionOn holds, so calling it twice leaves the same result.
	/// </summary>
	public void OptionBarOff()
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		optionOn = false;
		optionOnOffAni.OptionOff();
		optionBarBackBoard.SetActive(false);
		if(optionBtnImg != null){	
			optionBtnImg.sprite = optionOffSpr;
		}
		
	}

	public void BgmModeSetting(bool change)
	{
		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			// Toggles 0 to 1 and any other value to 0; an unset key reads 0, so BGM starts on.
			if(PlayerPrefs.GetInt("BgmMode") == 0){
				PlayerPrefs.SetInt("BgmMode", 1);
			}
			else{
				PlayerPrefs.SetInt("BgmMode", 0);
			}
		}

		// Mode 0 means on and pairs with volume 1, mode 1 with volume 0.
		if(PlayerPrefs.GetInt("BgmMode") == 0){
			bgmBtnImg.sprite = bgmOnSpr;
			PlayerPrefs.SetInt("BgmVolume", 1);
		}
		else{
			bgmBtnImg.sprite = bgmOffSpr;
			PlayerPrefs.SetInt("BgmVolume", 0);
		}
		Singleton<SoundManager>.GetInstance.bgmVolumeSetting();
	}

	public void SoundModeSetting(bool change)
	{
		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			if(PlayerPrefs.GetInt("SoundMode") == 0){
				PlayerPrefs.SetInt("SoundMode", 1);
			}
			else{
				PlayerPrefs.SetInt("SoundMode", 0);
			}
		}
		
		// EftVolume follows the same 0-means-on rule as BGM.
		if(PlayerPrefs.GetInt("SoundMode") == 0){
			soundBtnImg.sprite = soundOnSpr;
			PlayerPrefs.SetInt("EftVolume", 1);
		}
		else{
			soundBtnImg.sprite = soundOffSpr;
			PlayerPrefs.SetInt("EftVolume", 0);
		}

		Singleton<SoundManager>.GetInstance.eftVolumeSetting();
	}

	public void LifeModeSetting(bool change)
	{
		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			if(PlayerPrefs.GetInt("LifeMode") == 0){
				PlayerPrefs.SetInt("LifeMode", 1);
			}
			else{
				PlayerPrefs.SetInt("LifeMode", 0);
			}
		}
		
		// As with the other toggles, 0 (including an unset key) shows the on sprite.
		if(PlayerPrefs.GetInt("LifeMode") == 0){
			lifeBtnImg.sprite = lifeOnSpr;
		}
		else{
			lifeBtnImg.sprite = lifeOffSpr;
		}
	}

	public void AutoCheckModeSetting(bool change)
	{
		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			if(PlayerPrefs.GetInt("AutoCheckMode") == 0){
				PlayerPrefs.SetInt("AutoCheckMode", 1);
			}
			else{
				PlayerPrefs.SetInt("AutoCheckMode", 0);
			}
		}
		
		if(PlayerPrefs.GetInt("AutoCheckMode") == 0){
			autoCheckBtnImg.sprite = autoCheckOnSpr;
		}
		else{
			autoCheckBtnImg.sprite = autoCheckOffSpr;
		}

	}

	public void AutoFillModeSetting(bool change)
	{
		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			if(PlayerPrefs.GetInt("AutoFillMode") == 0){
				PlayerPrefs.SetInt("AutoFillMode", 1);
			}
			else{
				PlayerPrefs.SetInt("AutoFillMode", 0);
			}
		}
		
		if(PlayerPrefs.GetInt("AutoFillMode") == 0){
			autoFillBtnImg.sprite = autoFillOnSpr;
		}
		else{
			autoFillBtnImg.sprite = autoFillOffSpr;
		}
	}

	public void UIModeSetting(bool change)
	{
		// Turns 0, which an unset key reads as, into 1 before toggling, so presses cycle 1 to 2
		// and back; the center sprite is shown only for stored values other than 1 and 2.
		if(PlayerPrefs.GetInt("UIMode") == 0)
		{
			PlayerPrefs.SetInt("UIMode", 1);
		}


		if(change)
		{
			Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
			if(PlayerPrefs.GetInt("UIMode") == 2){
				PlayerPrefs.SetInt("UIMode", 1);
			}
			else{
				PlayerPrefs.SetInt("UIMode", PlayerPrefs.GetInt("UIMode")+1);
			}
		}
		

		
		if(PlayerPrefs.GetInt("UIMode") == 1){
			uiChangeBtnImg.sprite = rightUISpr;
	
		}
		else if(PlayerPrefs.GetInt("UIMode") == 2)
		{
			uiChangeBtnImg.sprite = leftUISpr;
				
		}
		else
		{
			uiChangeBtnImg.sprite = CenterUISpr;
			
		}
	}

	public void ControlModeChange(int mode)//mode 0:텍스트로 제어, 1:전체제어, 2:펜패드만 제어, 
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		ControlModeSetting(true, mode);
	}

	void ControlModeSetting(bool change, int mode)//mode 0:텍스트로 제어, 1:전체제어, 2:펜패드만 제어, 
	{
	
		if(change)
		{
			// Pressing the active mode again switches it off: stored 1 with mode 1 gives 0, stored
			// 2 with mode 1 gives 1.
			if(PlayerPrefs.GetInt("ControlMode") == mode)
			{
				PlayerPrefs.SetInt("ControlMode", 0);
				mode = 0;
			}
			else
			{
				PlayerPrefs.SetInt("ControlMode", mode);
			}
		}

		// Only full control (1) shows the pad speed controller; mode 0 and any other value shrink
		// it to zero.
		if(PlayerPrefs.GetInt("ControlMode") == 0){
			//텍스트로 제어 모드, 모두 비활성화 상태
			controlPadBtnImg.sprite = controlPadOffSpr;
			penPadBtnImg.sprite = penPadOffSpr;
			padSpeedController.GetComponent<RectTransform>().DOScale(0f, 0.3f);
		}	 
		else if(PlayerPrefs.GetInt("ControlMode") == 1){
			//전체 제어
			controlPadBtnImg.sprite = controlPadOnSpr;
			penPadBtnImg.sprite = penPadOffSpr;
			padSpeedController.GetComponent<RectTransform>().DOScale(1f, 0.3f);

		}
		else{

			//펜 패드만 제어
			controlPadBtnImg.sprite = controlPadOffSpr;
			penPadBtnImg.sprite = penPadOnSpr;
			padSpeedController.GetComponent<RectTransform>().DOScale(0f, 0.3f);
		}	

	}

	public void PadSpeedChange(int speed)
	{
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		PlayerPrefs.SetInt("PadSpeed", speed);
		
		// speed indexes padSpeedBtnSet, so it must be within the array; the marker is moved under
		// that button and reset to its center at unit scale.
		speedSelectObj.SetParent(padSpeedBtnSet[speed]);
		speedSelectObj.localPosition = Vector3.zero;
		speedSelectObj.localScale = new Vector3(1,1,1);
	}

	public void StartPadSpeedChange(int speed)
	{
		// Same as PadSpeedChange without the click sound, for applying the saved value on load.
		PlayerPrefs.SetInt("PadSpeed", speed);
		
		speedSelectObj.SetParent(padSpeedBtnSet[speed]);
		speedSelectObj.localPosition = Vector3.zero;
		speedSelectObj.localScale = new Vector3(1,1,1);
	}
}
