/*
 * Draws one chapter button on the chapter list and handles taps on it. Its look comes from
 * PlayerPrefs keys "<chapterNum>_Ch" (unlocked) and "<chapterNum>_Clr" (cleared), from the stage
 * keys and from the big map's zone keys. OnEnable wires the click and starts btnSetting, which
 * waits one frame and then picks one of three looks: locked, unlocked with a clear count in a
 * bubble, or cleared with a looping random frame animation and an achievement post. A tap either
 * unlocks the chapter or writes the chapter's data into DataBase and asks listManager to open the
 * stage panel. The PlayerPrefs value "FirstStart" drives the tutorial: this class moves it from 1
 * to 2 and from 2 to 3.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoChapterBtn : MonoBehaviour {
	/// <summary>
	/// Shared list-scene controller; this button drives its finger object, panels and its clearNum
	/// and normalClearNum counters.
	/// </summary>
	public ListManager listManager;

	/// <summary>
	/// 1-based: the sprite sets are indexed at chapterNum-1, and the number also builds the "_Ch"
	/// and "_Clr" keys.
	/// </summary>
	public int chapterNum;
	/// <summary>
	/// Each of these keys present in PlayerPrefs counts as one cleared normal stage.
	/// </summary>
	public string[] stageKey;
	/// <summary>
	/// Used as the key into DataBase.mapData and as the prefix of the zone keys
	/// "&lt;bigMapKey&gt;_&lt;i&gt;".
	/// </summary>
	public string bigMapKey;

	private Image myObjImage;
	public Image chapterNumImg, bubbleImage, numObjImage;

	/// <summary>
	/// numSpr is indexed by stageClrNum, so it needs a sprite for every count from 0 to
	/// stageKey.Length+1.
	/// </summary>
	public Sprite[] animalUnclearImgSet, animalClearImgSet, numSpr;
	
	
	/// <summary>
	/// stageClrNum may include the one-point big map bonus; normalStageClrNum counts normal stages
	/// only and is handed to listManager on tap.
	/// </summary>
	private int stageClrNum, normalStageClrNum;
	
	// animation {
	public Sprite[] idleAniImgSet, actionAniImgset1, actionAniImgSet2, clearAniImgSet;     //대기모션 : 0번 액션모션 : 1~
	private Sprite[] aniPlayImgSet;                  //모션 재생
	/// <summary>
	/// Random.Range(0, idleAniPer+1) gives idleAniPer+1 outcomes and only the top one picks an
	/// action set; with 5, an idle loop plays 5 times in 6.
	/// </summary>
	public int idleAniPer = 5;
	public float aniSpeed = 0.5f;
	/// <summary>
	/// Pause in seconds between animation loops, drawn uniformly from this range.
	/// </summary>
	public float minAniDelay = 3f, maxAniDelay = 6f;
	private Coroutine animalAniRoution;
	// }
	
	void OnEnable () {
		// Cached here because every sprite swap in this class goes through this Image.
		myObjImage = gameObject.GetComponent<Image>();
		// The listener from an earlier enable is removed first, so a tap calls OnClick once.
		gameObject.GetComponent<Button> ().onClick.RemoveListener(OnClick);
		gameObject.GetComponent<Button> ().onClick.AddListener(OnClick);
		StartCoroutine(btnSetting());
	}

	IEnumerator btnSetting(){
		string chapterStr = chapterNum.ToString();
		
		// The checks run one frame later, after the other objects enabled in the same frame have
		// run their OnEnable and Start.
		yield return null;
		//튜토리얼 시작
		if( PlayerPrefs.GetInt("FirstStart") == 1 && chapterNum == 1 ){
			// Deactivating before the move and reactivating afterwards restarts the finger object
			// at this button's position.
			listManager.fingerObj.SetActive(false);
			listManager.fingerObj.transform.position = gameObject.transform.position;
			listManager.fingerObj.SetActive(true);
			// Value 2 is what _OnClick checks to send the first tap of chapter 1 to the Tutorial
			// scene.
			PlayerPrefs.SetInt("FirstStart", 2);
		}
		
		//해금없는 챕터
		if( !PlayerPrefs.HasKey( chapterStr+"_Ch" ) ){
			// Locked chapter: the bubble is hidden by scaling it to zero.
			bubbleImage.transform.localScale = Vector2.zero;
			myObjImage.sprite = animalUnclearImgSet[ chapterNum-1 ];
			chapterNumImg.enabled = true;
		}else{
			//해금 했을 때
			if( PlayerPrefs.HasKey( chapterStr+"_Clr" ) ){
				ClearSetting();
				// In this branch the count covers normal stages only; the big map is not added.
				stageClrNum = NormalMapClearCheck();
				normalStageClrNum = stageClrNum;     //변경전의 수치를 정산에 사용하려고 저장
				
				StartCoroutine(PlayAni());
				
				StartCoroutine( AchievementSetting( chapterNum ) );
			}else{
				//아직 클리어 하지 못한 챕터
				stageClrNum = 0;
				normalStageClrNum = 0;
				// The bubble is shown at full size, without the tween used on a fresh unlock.
				bubbleImage.transform.localScale = new Vector2(1, 1);
				myObjImage.sprite = animalUnclearImgSet[ chapterNum-1 ];
				stageClrNum += NormalMapClearCheck();
				normalStageClrNum = stageClrNum;
				// BigMapClearCheck adds at most 1; e.g. 10 stage keys present plus a finished big
				// map gives 11.
				stageClrNum += BigMapClearCheck();
				
				numObjImage.sprite = numSpr[ stageClrNum ];
				chapterNumImg.enabled = true;
				
				// Only a total of 11 records this chapter as current, closes the stage panel,
				// resets the big map zone, shows the game clear panel and posts the achievement.
				if( stageClrNum == 11 ){
					PlayerPrefs.SetInt("CurChapter", chapterNum);
					listManager.stagePanel.SetActive(false);
					Singleton<DataBase>.GetInstance.stagePanelOn = false;
					Singleton<DataBase>.GetInstance.bigMapZoneNum = 0;
					listManager.gameClearPanel.SetActive(true);
					
					StartCoroutine( AchievementSetting( chapterNum ) );
				}
				if( stageClrNum == 11 ){
					listManager.clearNum++;
				}
			}
		}
	}
	
	//일반 맵 클리어 수
	private int NormalMapClearCheck(){
		int returnNum = 0;
		// Checks only whether each key exists, not the value stored under it.
		for(int i=0; i<stageKey.Length; i++){
			if( PlayerPrefs.HasKey(stageKey[i]) ){
				returnNum++;
			}
		}
		return returnNum;
	}
	
	private int BigMapClearCheck(){
		int bigMapTotalNum;
		DataBase.MapData data = Singleton<DataBase>.GetInstance.mapData[ bigMapKey ];
		// Integer division gives the zone count; e.g. a 20 by 20 map with size 5 gives 400/25 = 16
		// zones, numbered 1 to 16.
		bigMapTotalNum = (data.height * data.width)/(data.size*data.size);
		
		// Zones listed in completeDivision are skipped. The first remaining zone without a key
		// returns 0; if none is missing, or there are no zones, the result is 1.
		for(int i=1; i<=bigMapTotalNum; i++){
			bool drilled = false;
			for(int j=0; j<data.completeDivision.Count; j++){
				int m = data.completeDivision[j];
				if( i == m ){ //드릴로 밀었던 구역은 건너뛰기
					drilled = true;
					break;
				}
			}
			if( drilled )
				continue;
		
			string numKey = bigMapKey+"_"+i.ToString();
			if(!PlayerPrefs.HasKey( numKey ))
				return 0;
		}
		return 1;
	}

	public void OnClick(){
		Singleton<SoundManager>.GetInstance.playEFT( Singleton<SoundManager>.GetInstance.eft_BtnClick );
		
		// The click sound plays at once; the bounce and the panel work run in the coroutine.
		StartCoroutine(_OnClick());
	}
	IEnumerator _OnClick(){
		gameObject.GetComponent<RectTransform>().DOPunchScale( new Vector3(0.2f, 0.2f, 0), 0.3f, 2, 2f );
		// The 0.2 second wait lets the punch bounce show before the panel or scene changes.
		yield return new WaitForSeconds(0.2f);
		
		string checkKey = chapterNum.ToString()+"_Ch";
		//열려 있는 경우
		if( PlayerPrefs.HasKey( checkKey ) ){
			listManager.fingerObj.SetActive(false);
			
			//리스트 패널 그리기
			PlayerPrefs.SetInt("CurChapter", chapterNum);
			Singleton<DataBase>.GetInstance.curChapterNormalKeyArr = stageKey;
			Singleton<DataBase>.GetInstance.curChapterBigmapKey = bigMapKey;
			Singleton<DataBase>.GetInstance.curChapter = chapterNum;
			Singleton<DataBase>.GetInstance.stagePanelOn = true;
			// State 2 is set by btnSetting on chapter 1. It goes to 3 here and the Tutorial scene
			// loads; StagePanelOn later turns 3 into 4 and shows the stage finger.
			if( PlayerPrefs.GetInt("FirstStart") == 2 ){
				PlayerPrefs.SetInt("FirstStart", 3);
				Singleton<DataBase>.GetInstance.isMainTutorialGo = false;
				SceneManager.LoadScene("Tutorial");
				yield break;
			}
			
			listManager.normalClearNum = normalStageClrNum;     //변경전의 수치를 정산에 사용
			listManager.StagePanelOn( stageKey, bigMapKey );    //stagePanel 그리기 함수
		}else{
			//if 첫번째 해금일 경우 튜토리얼
			if( !PlayerPrefs.HasKey("CurChapter") ){
				listManager.fingerObj.SetActive(false);
				listManager.fingerObj.transform.position = gameObject.transform.position;
				listManager.fingerObj.SetActive(true);
				
				PlayerPrefs.SetInt("CurChapter", chapterNum);
			}else{
				listManager.fingerObj.SetActive(false);
			}
			
			// Writing "_Ch" unlocks the chapter, so the next tap takes the branch above.
			PlayerPrefs.SetInt( checkKey, 1 );
			
			stageClrNum = 0;
			// The bubble grows from zero with an overshoot while the count is worked out as in
			// btnSetting.
			bubbleImage.transform.DOScale( 1, 0.5f ).SetEase(Ease.OutBack);
			myObjImage.sprite = animalUnclearImgSet[ chapterNum-1 ];
			stageClrNum += NormalMapClearCheck();
			stageClrNum += BigMapClearCheck();
			numObjImage.sprite = numSpr[ stageClrNum ];
			
			chapterNumImg.enabled = true;

		}
	}
	
	//해금되었을때
	void ClearSetting(){
		bubbleImage.transform.localScale = Vector2.zero;
		myObjImage.sprite = animalClearImgSet[ chapterNum-1 ];
		chapterNumImg.enabled = false;
	}
	IEnumerator PlayAni(){
		// Values 0 to idleAniPer-1 pick the idle set; the value idleAniPer picks one of the action
		// sets.
		int idleAni = Random.Range(0, idleAniPer+1);
		
		if( idleAni < idleAniPer ){
			aniPlayImgSet = idleAniImgSet;
			
		}else{
			int actionAni = Random.Range(0, 2);
			if( actionAni == 0 )
				aniPlayImgSet = actionAniImgset1;
			else{
				// Falls back to the first action set when the second one has no frames.
				if( actionAniImgSet2.Length != 0 )
					aniPlayImgSet = actionAniImgSet2;
				else
					aniPlayImgSet = actionAniImgset1;
			}
		}
		
		// Each frame stays for aniSpeed seconds; e.g. 4 frames at 0.5 take 2 seconds.
		for(int i=0; i<aniPlayImgSet.Length; i++){
			myObjImage.sprite = aniPlayImgSet[i];
			yield return new WaitForSeconds(aniSpeed);
		}
		
		yield return new WaitForSeconds(Random.Range(minAniDelay, maxAniDelay));
		// Starts a fresh copy of itself after the pause; Unity stops a MonoBehaviour's coroutines
		// when its GameObject is deactivated, which ends the loop.
		StartCoroutine(PlayAni());
	}
	
	/// <summary>
	/// Waits two frames, then posts the achievement ID that matches chapterNum; a chapter outside 1
	/// to 30 posts nothing.
	/// </summary>
	IEnumerator AchievementSetting( int chapterNum ){
		
		
		yield return null;
		yield return null;
		
		if( chapterNum == 1 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_01" );
		else if( chapterNum == 2 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_02" );
		else if( chapterNum == 3 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_03" );
		else if( chapterNum == 4 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_04" );
		else if( chapterNum == 5 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_05" );
		else if( chapterNum == 6 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_06" );
		else if( chapterNum == 7 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_07" );
		else if( chapterNum == 8 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_08" );
		else if( chapterNum == 9 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_09" );
		else if( chapterNum == 10 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_10" );
		else if( chapterNum == 11 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_11" );
		else if( chapterNum == 12 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_12" );
		else if( chapterNum == 13 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_13" );
		else if( chapterNum == 14 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_14" );
		else if( chapterNum == 15 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_15" );
		else if( chapterNum == 16 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_16" );
		else if( chapterNum == 17 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_17" );
		else if( chapterNum == 18 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_18" );
		else if( chapterNum == 19 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_19" );
		else if( chapterNum == 20 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_20" );
		else if( chapterNum == 21 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_21" );
		else if( chapterNum == 22 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_22" );
		else if( chapterNum == 23 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_23" );
		else if( chapterNum == 24 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_24" );
		else if( chapterNum == 25 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_25" );
		else if( chapterNum == 26 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_26" );
		else if( chapterNum == 27 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_27" );
		else if( chapterNum == 28 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_28" );
		else if( chapterNum == 29 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_29" );
		else if( chapterNum == 30 )
		Singleton<GPGSMng>.GetInstance.PostAchievement( "ACHIEVEMENT_ID_CHAPTER_30" );
	}
	
	////////////////////////////////
	public void ClearStartEvent(){
		// Call this before ClearChapterEvent: it switches to the cleared look while the image is
		// fully transparent.
		myObjImage.color = new Color(1, 1, 1, 0);
		ClearSetting();
	}
	
	public void ClearChapterEvent(){
		// Makes the image opaque again and starts the idle and action animation loop.
		myObjImage.color = new Color(1, 1, 1, 1);
		StartCoroutine(PlayAni());
	}
}
