/*
 * Plays background music and sound effects through two AudioSources added at Start: one loops
 * music, the other plays overlapping one-shot effects. Volumes come from the PlayerPrefs keys
 * BgmVolume and EftVolume, which are written as 1 on first run. Other scripts reach it through the
 * Singleton instance and pass in the clip fields held here.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {

	AudioSource bgmOutput;
	AudioSource eftOutput;

	// ---------------  오디오 클립은 여기에 모아둡니다

	// BGM
	public AudioClip bgm_Main;
	public AudioClip bgm_List;
	public AudioClip bgm_Game;
	// Eft_UI
	public AudioClip eft_BtnClick;
	public AudioClip eft_GetCoin1;
	public AudioClip etf_GetCoin2;
	public AudioClip eft_PageMove;
	// Eft_intro
	public AudioClip eft_HowTo_YelloLine;
	public AudioClip eft_Intro_Explosion;
	// Eft_main
	public AudioClip eft_List_Light;
	public AudioClip eft_List_CharactorDown;
	public AudioClip eft_List_WitchGo;
	public AudioClip eft_List_BigMapOpen;
	public AudioClip eft_List_Ending;
	// Eft_game
	public AudioClip eft_Game_Clear;
	public AudioClip eft_Game_Fail;
	public AudioClip eft_Game_TileTouch1;
	public AudioClip eft_Game_TileTouch2;
	public AudioClip eft_Game_TileTouch3;

	// ---------------------------------------------

	public float eftVolume;
	public float bgmVolume;

	void Start () {
		// Start must run before playBGM or playEFT, since both use the sources created here.
		Singleton<SoundManager>.GetInstance.bgmOutput = gameObject.AddComponent<AudioSource>();
		Singleton<SoundManager>.GetInstance.eftOutput = gameObject.AddComponent<AudioSource>();
		Singleton<SoundManager>.GetInstance.bgmOutput.loop = true;
		Singleton<SoundManager>.GetInstance.bgmVolumeSetting();
		Singleton<SoundManager>.GetInstance.eftVolumeSetting();	
	}
	
	public void playBGM(AudioClip source ) {
		// Asking for the clip already assigned does nothing, so the playing track is not restarted
		// from the beginning.
		if( bgmOutput.clip != source ){
			bgmOutput.volume = bgmVolume;
			bgmOutput.clip = source;
			bgmOutput.Play();
		}
    }

	public void playEFT(AudioClip source ) {
    	eftOutput.volume = eftVolume;
		// PlayOneShot lets effects overlap on the one source; setting the volume first applies the
		// current eftVolume.
		eftOutput.PlayOneShot(source);
    }

	//---------- BGM  ---------------

	public void bgmVolumeSetting(){
		// The value is stored as an int, so bgmVolume is a whole number: a stored 1 gives full
		// volume and 0 silences.
		if (!PlayerPrefs.HasKey ("BgmVolume")) {// 처음 시작했을때
			PlayerPrefs.SetInt ("BgmVolume" , 1);
			bgmVolume = PlayerPrefs.GetInt ("BgmVolume");
			bgmOutput.volume = bgmVolume;
		} else {
			bgmVolume = PlayerPrefs.GetInt ("BgmVolume");
			bgmOutput.volume = bgmVolume;
		}
	}

	//---------- EFT ---------------

	public void eftVolumeSetting(){
		// Follows the same rule as the music volume, with effects at full volume on first run.
		if (!PlayerPrefs.HasKey ("EftVolume")) {
			PlayerPrefs.SetInt ("EftVolume" , 1);
			eftVolume = PlayerPrefs.GetInt ("EftVolume");
			eftOutput.volume = eftVolume;
		} else {
			eftVolume = PlayerPrefs.GetInt ("EftVolume");
			eftOutput.volume = eftVolume;
		}
	}
}
