/*
 * Controls one tutorial page. On enable it sets the prev and next buttons for its step number and
 * fades in its text, number, touch hint and check images in sequence. Except on step 3, it polls
 * the shared tile set each frame until it matches isSuccess, then calls NextStage on the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Step1Scr : MonoBehaviour {

	public FirstTutorialPopup firstTutorialPopup;
	public Image textImg;
	public Image numObj;
	public Image touchObj;
	public Image[] checkImg;
	public bool[] isSuccess;
	public int myStepNum;
	private Coroutine myRoutine;

	void OnEnable () {
		firstTutorialPopup.RemoveTileSet();
		if(myStepNum!=0 ){
			firstTutorialPopup.prevBtn.DOKill();
			// The prev button shows on every step but step 0.
			firstTutorialPopup.prevBtn.DOScale(1, 0.5f);
		}else{
			firstTutorialPopup.prevBtn.DOKill();
			firstTutorialPopup.prevBtn.DOScale(0, 0f);
		}
		if(myStepNum!=3 ){
			firstTutorialPopup.nextBtn.DOKill();
			firstTutorialPopup.nextBtn.DOScale(0, 0);
		}else{ 
			firstTutorialPopup.nextBtn.DOKill();
			// On step 3, the next button appears after 1.5 s and then pulses between scale 1 and
			// 1.1 indefinitely.
			firstTutorialPopup.nextBtn.DOScale(1, 0.5f).SetDelay(1.5f).OnComplete(()=>{
				firstTutorialPopup.nextBtn.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
			} );
		}
		textImg.DOKill();
		numObj.DOKill();
		touchObj.DOKill();
		textImg.color=new Color(1, 1, 1, 0);
		numObj.color=new Color(1, 1, 1, 0);
		touchObj.color=new Color(1, 1, 1, 0);
		textImg.DOFade(1, 1);
		numObj.DOFade(1, 1).SetDelay(1);
		touchObj.DOFade(1, 1).SetDelay(1);
		if(checkImg.Length!=0 ){
			for(int i=0; i<checkImg.Length;i++){
				checkImg[i].DOKill();
				checkImg[i].color=new Color(1, 1, 1, 0);
				// Check image i starts fading in at 2+i seconds; for example, the third starts at
				// 4 s.
				checkImg[i].DOFade(1, 1).SetDelay(2+i);
			}
		}
		if(myStepNum!=3 ){
			myRoutine=StartCoroutine(MyRoutine());
		}
	}
		
	IEnumerator MyRoutine(){
		yield return null; //  적용되는 타일 체크
		for(int i=0; i<isSuccess.Length;i++){
			// Compares isSuccess with tileSet index by index, so isSuccess must not be longer than
			// tileSet. Any mismatch retries on the next frame.
			if(isSuccess[i] != firstTutorialPopup.tileSet[i].isCheck ){
				myRoutine=null;
				myRoutine=StartCoroutine(MyRoutine());
				yield break;
			}
		}
		// Fires once on a full match; the popup's own pause and page swap follow.
		firstTutorialPopup.NextStage();
		StopCoroutine(myRoutine);
		myRoutine=null;
	}

	void Update () {
		
	}
}
