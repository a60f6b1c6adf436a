/*
 * Runs the chapter list scene. Start shows the intro or the fade-in, sets the drag threshold,
 * opens or closes the stage panel from DataBase.stagePanelOn and preloads the Game scene without
 * activating it. StagePanelOn fills the stage panel for the current chapter from PlayerPrefs keys.
 * PanelSelect and backBtnClick switch between the stage panel and the idle list. GoGameScene needs
 * Start to have reached the LoadSceneAsync call, since it only releases the preloaded scene. On
 * Android the back key first closes any popup registered in DataBase.pupUpDelegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ListManager : MonoBehaviour {
	public EventSystem eventSystem;

	public GameObject stagePanel;
	public Transform normalStageObj, bigmapStageObj;

	public StageBtn[] stageBtnSet;
	public BigMapStageSetting bigMapStageSetting;	//데이터 세팅 후 bigmap 시작
	public Image normalChapterNumImg, bigmapChapterNumImg, stageClearNumImg;
	public Sprite[] normalChapterNumImgSet, bigmapChapterNumImgSet, stageClearNumImgSet;

	public GameObject gameClearPanel;
	public GameObject introObj;
	public GameObject fadeInObj;   //효과는 스프라이트로 작업해줌.

	private Coroutine posChange;
	private AsyncOperation gameSceneAsyncFunc;
	public int clearNum;   //게임씬에서 클리어 시 리스트씬의 클리어 팝업 부르는 수를 가지고 있도록 함. 1일 경우는 max클리어. 아니면 스테이지 미클리어
	public GameObject ratePupupObj;

	public int normalClearNum;   //정산으로 넘어온 노말맵 클리어 수
	
	//튜토리얼 손가락
	public GameObject fingerObj;
	public GameObject stageFingerObj;
	
	IEnumerator Start () {
		if (Singleton<DataBase>.GetInstance == null){
			yield return null;
		}
		
		if( Singleton<DataBase>.GetInstance.listIntroOn ){
			introObj.SetActive(true);
			Singleton<DataBase>.GetInstance.listIntroOn = false;
		}else if( Singleton<DataBase>.GetInstance.listFadeInEffectOn ){
			//페이드인 이펙트 액티브---------
			fadeInObj.SetActive(true);
			Singleton<DataBase>.GetInstance.listFadeInEffectOn = false;
		}

		// Half a centimetre in pixels, since dpi/2.54 is pixels per cm; at 320 dpi, 0.5*320/2.54 ≈
		// 62.99, which truncates to 62.
		eventSystem.pixelDragThreshold = (int)( 0.5f * Screen.dpi / 2.54f );
		Singleton<DataBase>.GetInstance.returnMain = true;
		
		if( !Singleton<DataBase>.GetInstance.stagePanelOn )     //게임 클리어 후 다시 idle모드(stagePanelOn이 false)로 리스트씬 돌아온 경우 : idle로 시작
			stagePanel.SetActive(false);
		else
			stagePanel.SetActive(true);
		
		// Runs after the panel's active state is set, so StagePanelOn or the closing tween acts on
		// that state.
		PanelSelect();
		
		
		yield return null;
		
		gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
		// With activation off, Unity loads the Game scene but holds it until GoGameScene sets the
		// flag to true.
		gameSceneAsyncFunc.allowSceneActivation = false;
		
		Singleton<DataBase>.GetInstance.curUiObj = gameObject;
		
		//게임 씬, 튜토리얼 씬 등 .allowSceneActive = false 시킨 씬에서 먼저 진행하면 배경음 끊김 따라서 딜레이 시킴
		yield return null;
		
		// While the game clear panel is open, the list music is replaced by playBGM(null).
		if( !gameClearPanel.activeSelf )
			Singleton<SoundManager>.GetInstance.playBGM( Singleton<SoundManager>.GetInstance.bgm_List );
		else
			Singleton<SoundManager>.GetInstance.playBGM(null);
		
		int clearCount = PlayerPrefs.GetInt("ClearCount");
		// The rate popup appears only at exactly 13 or 151 clears, and only while RatePopupOn is
		// not 1.
		if( clearCount == 13 || clearCount == 151 ){
			if( PlayerPrefs.GetInt("RatePopupOn") == 0 )
				ratePupupObj.SetActive(true);
		}
	}
	
	void Update(){
		if( Application.platform == RuntimePlatform.Android ){
			if(Input.GetKeyDown(KeyCode.Escape)){
				// A registered popup handler is called and cleared first, so one back press closes
				// one popup.
				if( Singleton<DataBase>.GetInstance.pupUpDelegate != null ){
					Singleton<DataBase>.GetInstance.pupUpDelegate();
					Singleton<DataBase>.GetInstance.pupUpDelegate = null;
				}else{
					backBtnClick();
				}
			}
		}
	}
	
	public void StagePanelOn( string[] stagekeyArr, string bigMapKey ){
		// Reset to 0 when the panel opens; GoChapterBtn raises it when a chapter reaches a count
		// of 11.
		clearNum = 0;
		
		// curChapter is 1-based; the chapter number sprite arrays are 0-based.
		int chapter = Singleton<DataBase>.GetInstance.curChapter - 1;
		normalChapterNumImg.sprite = normalChapterNumImgSet[ chapter ];
		bigmapChapterNumImg.sprite = bigmapChapterNumImgSet[ chapter ];

		stageClearNumImg.sprite = stageClearNumImgSet[ normalClearNum ];               //리스트 씬으로 시작할 경우는 0이 들어가 있음.
		
		// stageBtnSet needs at least as many entries as stagekeyArr.
		for(int i=0; i<stagekeyArr.Length; i++){
			stageBtnSet[i].BtnSetting( stagekeyArr[i] );
		}
		
		bigMapStageSetting.BigMapSettingStart( bigMapKey );
		
		// When returning from another scene the panels appear at once, and the count is taken
		// again from PlayerPrefs in place of normalClearNum.
		if( Singleton<DataBase>.GetInstance.returnList ){
			Singleton<DataBase>.GetInstance.returnList = false;
			normalStageObj.localScale = Vector2.one;       //돌아온 경우 : 바로
			bigmapStageObj.localScale = Vector2.one;
			
			// This local count is separate from the clearNum field, which stays 0 here.
			int clearNum = 0;
			for(int i=0; i<stagekeyArr.Length; i++){
				if( PlayerPrefs.HasKey(stagekeyArr[i]) )
					clearNum++;
			}
			stageClearNumImg.sprite = stageClearNumImgSet[ clearNum ];    //클리어 씬에서 돌아온 경우 클리어 숫자 처리
		}else{
			normalStageObj.localScale = Vector2.zero;      //처음 진입한 경우 : 부드럽게
			bigmapStageObj.localScale = Vector2.zero;
			
			// Kills running scale tweens, such as PanelSelect's closing tween, whose OnComplete
			// would otherwise deactivate the panel just opened.
			normalStageObj.DOKill();
			bigmapStageObj.DOKill();
			
			normalStageObj.DOScale( 1, 0.5f ).SetEase(Ease.OutBack);
			bigmapStageObj.DOScale( 1, 0.5f ).SetEase(Ease.OutBack);
		}
		
		// State 3 comes from a chapter tap that loaded the Tutorial scene; the stage finger shows
		// once, and the state moves to 4.
		if( PlayerPrefs.GetInt("FirstStart") == 3 ){
			PlayerPrefs.SetInt("FirstStart", 4);
			stageFingerObj.SetActive(true);
		}else{
			stageFingerObj.SetActive(false);
		}
		
		Singleton<GPGSMng>.GetInstance.AdmobOn();
		stagePanel.SetActive(true);
	}
	
	private void PanelSelect(){
		if( !Singleton<DataBase>.GetInstance.stagePanelOn ){
			Singleton<GPGSMng>.GetInstance.AdmobOff();
			
			normalStageObj.DOKill();
			bigmapStageObj.DOKill();
			
			normalStageObj.DOScale( 0, 0.5f ).SetEase(Ease.InBack);
			// The panel is deactivated only when the bigmap shrink tween completes.
			bigmapStageObj.DOScale( 0, 0.5f ).SetEase(Ease.InBack).OnComplete( ()=>{
				stagePanel.SetActive( false );
			});
		}else{
			Singleton<GPGSMng>.GetInstance.AdmobOn();
			StagePanelOn( Singleton<DataBase>.GetInstance.curChapterNormalKeyArr, Singleton<DataBase>.GetInstance.curChapterBigmapKey );
		}
	}

	public void backBtnClick(){
		if(Singleton<DataBase>.GetInstance.stagePanelOn){                //stagePanel이 On 중일 경우 : idle 모드로 돌림
			Singleton<DataBase>.GetInstance.stagePanelOn = false;
			Singleton<DataBase>.GetInstance.bigMapZoneNum = 0;
			PanelSelect();
		}else{
			SceneManager.LoadScene("Main");
		}
	}
	
	//씬 이미 만들어짐 -> 자연스럽게 넘어가게 함.
	public void GoGameScene(){
		// The scene switch needs the LoadSceneAsync call in Start to have run first.
		gameSceneAsyncFunc.allowSceneActivation = true;
	}
}
