/*
 * Drives a multi-page touch tutorial. Awake picks the text sprites for the system language, and
 * Start shows the first page and launches TouchRoutine, which polls the mouse every frame and
 * toggles the tiles a drag passes over. PrevStage and NextStage swap pages and restart the polling
 * after a pause, and each page's Step1Scr calls NextStage when its tile pattern matches.
 * ClearStage fades everything out and hands control to TutorialManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class FirstTutorialPopup : MonoBehaviour {

	public TutorialManager tutorialManager;
	public GameObject[] tutorialObjSet;
	public RectTransform prevBtn;
	public RectTransform nextBtn;
	public int curStage;
	public FirstTutorialTile[] tileSet;
	private Coroutine touchRoutine;
	/// <summary>
	/// Holds the state the first tile of the current drag was left in; later tiles in the same drag
	/// are set to match it.
	/// </summary>
	private bool isCurCheck;
	public Image[] fadeOutImg;
	public GameObject pointerObj;
	public Image[] textImgSet;
	/// <summary>
	/// Holds the array for the chosen language. Its entries are copied into textImgSet by index, so
	/// every language array needs at least as many sprites as textImgSet.
	/// </summary>
	private Sprite[] text_set;
	public Sprite[] text_set_de;
	public Sprite[] text_set_en;
	public Sprite[] text_set_es;
	public Sprite[] text_set_fr;
	public Sprite[] text_set_ja;
	public Sprite[] text_set_kr;
	public Sprite[] text_set_ru;

	/// <summary>
	/// Holds the tiles already touched during the current press, so a drag toggles each tile only
	/// once. It is cleared on release and when polling restarts.
	/// </summary>
	private List<Transform> curTransformList=new List<Transform>();

	void Awake(){
		
		if(Application.systemLanguage == SystemLanguage.French){
			text_set=text_set_fr;
		}else if(Application.systemLanguage == SystemLanguage.Spanish){
			text_set=text_set_es;
		}else if(Application.systemLanguage == SystemLanguage.German){
			text_set=text_set_de;
		}else if(Application.systemLanguage == SystemLanguage.Russian){
			text_set=text_set_ru;
		}else if(Application.systemLanguage == SystemLanguage.Korean){
			text_set=text_set_kr;
		}else if(Application.systemLanguage == SystemLanguage.Japanese){
			text_set=text_set_ja;
		}else{
			text_set=text_set_en;
		}

		for(int i=0;i<textImgSet.Length;i++){
			textImgSet[i].sprite=text_set[i];
		}
	}

	void Start () {
		curTransformList.Clear();
		if(tutorialObjSet.Length!=0){
			for(int i=0; i<tutorialObjSet.Length;i++){
				if(i==0){
					tutorialObjSet[i].SetActive(true);
					curStage=i;
				}else{
					tutorialObjSet[i].SetActive(false);
				}
			}
			// Both buttons start at zero scale; each page's Step1Scr scales them in.
			prevBtn.localScale=Vector3.zero;
			nextBtn.localScale=Vector3.zero;
			RemoveTileSet();
			if(curStage==0 && pointerObj.activeSelf==false){
				pointerObj.SetActive(true);
			}else if(curStage!=0 && pointerObj.activeSelf==true){
				pointerObj.SetActive(false);
			}
			touchRoutine=StartCoroutine(TouchRoutine());
		}
	}

	void OnEnable(){
		// Kills running fades and sets alpha back to 1 at once with zero-duration fades, undoing
		// an earlier ClearStage fade-out. fadeOutImg needs at least four entries.
		fadeOutImg[0].DOKill();
		fadeOutImg[1].DOKill();
		fadeOutImg[2].DOKill();
		fadeOutImg[3].DOKill();
		// 페이드 초기화
		fadeOutImg[0].DOFade(1, 0);
		fadeOutImg[1].DOFade(1, 0);
		fadeOutImg[2].DOFade(1, 0);
		fadeOutImg[3].DOFade(1, 0);
	}

	void Update(){
		// Escape returns to the main scene only on Android.
		if(Application.platform==RuntimePlatform.Android){
			if(Input.GetKeyDown(KeyCode.Escape) ){
				tutorialManager.GoMainScene();
			}
		}
	}

	public void RemoveTileSet(){
		for(int i=0; i<tileSet.Length;i++){
			tileSet[i].RemoveTileQuick();
		}
	}

	public void PrevStage(){
		// On the first page the call returns without changing anything.
		if(curStage-1>=0 ){
			curStage-=1;
		}else{ 
			return;
		}
		StartCoroutine(RestartTouchRoutine());
		RemoveTileSet();
		for(int i=0; i<tutorialObjSet.Length;i++){
			tutorialObjSet[i].SetActive(false);
		}
		tutorialObjSet[curStage].SetActive(true);

		if(curStage==0 && pointerObj.activeSelf==false){
			pointerObj.SetActive(true);
		}else if(curStage!=0 && pointerObj.activeSelf==true){
			pointerObj.SetActive(false);
		}
	}

	public void NextStage(){
		StartCoroutine(_NextStage());
	}

	public void ClearStage(){
		StartCoroutine(TutorialGameStart());
	}

	IEnumerator TutorialGameStart(){
		prevBtn.DOKill();
		nextBtn.DOKill();
		prevBtn.localScale=Vector3.zero;
		nextBtn.localScale=Vector3.zero;
		for(int i=0; i<fadeOutImg.Length;i++){
			fadeOutImg[i].DOKill();
			fadeOutImg[i].DOFade(0, 2);
		}
		// Waits 3 seconds, one more than the 2-second fades, then starts the game and hides the
		// popup.
		yield return new WaitForSeconds(3);
		tutorialManager.TutorialGameStart();
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops polling and, after 1.95 seconds, clears the drag state and starts a fresh
	/// TouchRoutine. If another restart has already started one, the null check skips this start.
	/// </summary>
	IEnumerator RestartTouchRoutine(){
		if(touchRoutine!=null ){
			StopCoroutine(touchRoutine);
			touchRoutine=null;
		}
		yield return new WaitForSeconds(1.95f  );
		if(touchRoutine==null ){
			curTransformList.Clear();
			isCurCheck=false;
			touchRoutine=StartCoroutine(TouchRoutine());
		}
	}

	IEnumerator _NextStage(){
		// For any non-negative curStage, curStage+1 is never 0, so this branch hides the pointer
		// if it is showing.
		if(curStage+1==0 && pointerObj.activeSelf==false){
			pointerObj.SetActive(true);
		}else if(curStage+1!=0 && pointerObj.activeSelf==true){
			pointerObj.SetActive(false);
		}

		StartCoroutine(RestartTouchRoutine());
		// Pages switch one second after the call. The next page is shown only if one exists;
		// otherwise all pages stay hidden.
		yield return new WaitForSeconds(1);
		RemoveTileSet();
		for(int i=0; i<tutorialObjSet.Length;i++){
			tutorialObjSet[i].SetActive(false);
		}
		if(curStage+1<tutorialObjSet.Length ){
			tutorialObjSet[curStage+1].SetActive(true);
			curStage+=1;
		}
	}

	/// <summary>
	/// Runs one polling pass per frame. Each pass schedules the next with StartCoroutine instead of
	/// looping and stores the new handle in touchRoutine, so RestartTouchRoutine can stop it.
	/// </summary>
	IEnumerator TouchRoutine(){
		if(Input.GetMouseButton(0)){
			PointerEventData pointer=new PointerEventData(EventSystem.current);
			pointer.position=Input.mousePosition;
			List<RaycastResult> raycastResults=new List<RaycastResult>(); 
			EventSystem.current.RaycastAll(pointer, raycastResults);
			// Only the topmost UI hit is used, it must be on layer 8 and match a tileSet entry,
			// and touches are ignored while curStage is 3.
			if(raycastResults.Count>0 && curStage!=3 ){
				if(raycastResults[0].gameObject.layer==8 ){
					for(int j=0; j<tileSet.Length;j++){
						if(raycastResults[0].gameObject.transform== tileSet[j].transform ){
							// A tile already visited in this press is skipped: the routine waits a
							// frame and restarts polling without toggling it again.
							for(int i=0; i<curTransformList.Count;i++){
								if(curTransformList[i]==tileSet[j].transform ){
									yield return null;
									touchRoutine=null;
									touchRoutine=StartCoroutine(TouchRoutine());
									yield break;
								}
							}
							curTransformList.Add(tileSet[j].transform);
							// The first tile of a press decides the mode. For example, an
							// unchecked first tile becomes checked and isCurCheck turns true;
							// later unchecked tiles get checked and checked ones are left alone.
							if(curTransformList.Count==1){
								// 큐레이션 떼는 건지 붙이는 건지 체크 - 블록을 못찾았다면 -curcheck=false
								if(tileSet[j].isCheck==true){					//	ex)blue tile
									tileSet[j].RemoveTile();
									Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
								}else{
									tileSet[j].CheckTile();
									Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
								}
								if(pointerObj.activeSelf==true){
									pointerObj.SetActive(false);
								}
								isCurCheck=tileSet[j].isCheck;
							}else{
								if(tileSet[j].isCheck==true && isCurCheck !=tileSet[j].isCheck  ){
									tileSet[j].RemoveTile();
									Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
								}else if(tileSet[j].isCheck==false && isCurCheck !=tileSet[j].isCheck ){
									tileSet[j].CheckTile();
									Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_TileTouch1);
								}
							}
						}
					}
				}
			}
		}else if(Input.GetMouseButtonUp(0)){
			// On release the drag is cleared, so the next press picks its mode afresh.
			curTransformList.Clear();
			isCurCheck=false;
		}
		yield return null;
		touchRoutine=null;
		touchRoutine=StartCoroutine(TouchRoutine());
	}
}
