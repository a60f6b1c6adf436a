/*
 * Sizes the chapter list's scroll content to the screen's aspect and scrolls it so the current
 * chapter sits at the screen centre. Start waits for DataBase and reads "CurChapter", using 1 when
 * it is 0. ContentSizeSetting must run before ContentPosSetting, because it sets myMaxPos, the
 * bound used to clamp the position. EndingCameraMove pans across the whole content.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewSizeSet : MonoBehaviour {
	private RectTransform ContentSize;
	
	public Transform centerObjPos;                 // 화면 중앙 위치
	public Transform[] animalObjPos;               // 30개 챕터들의 월드 좌표
	
	private int curChapter;
	/// <summary>
	/// The most negative anchored x allowed, equal to minus the content width.
	/// </summary>
	private int myMaxPos;

	IEnumerator Start () {	
		if (Singleton<DataBase>.GetInstance == null){
			yield return null;		
		}
		
		curChapter = PlayerPrefs.GetInt("CurChapter");
		if( curChapter == 0 )
			curChapter = 1;
		
		ContentSize = gameObject.GetComponent<RectTransform>();
		
		ContentSizeSetting();
		ContentPosSetting();
	}
	
	//최초 콘텐츠 무브
	private void ContentSizeSetting(){
		float wide, height;                 // 기기 스크린 가로, 세로 받아옴
		wide = Screen.width;
		height = Screen.height;
		
		// e.g. 1920 by 1080 gives 0.5625, below 0.615, so the width is 1160; 2048 by 1536 gives
		// 0.75 and falls to the default 1450.
		if( (height/wide) < (1.23f/2f) ){
			ContentSize.sizeDelta = new Vector2( 1160, 840 );
			myMaxPos = -1160;
		}else if( (height/wide) < (1.3133334f/2f) ){
			ContentSize.sizeDelta = new Vector2( 1270, 840 );
			myMaxPos = -1270;
		}else if( (height/wide) < (1.48f/2f) ){
			ContentSize.sizeDelta = new Vector2( 1350, 840 );
			myMaxPos = -1350;
		}else{
			ContentSize.sizeDelta = new Vector2( 1450, 840 );    //default
			myMaxPos = -1450;
		}
	}
	
	public void ContentPosSetting(){
		int index = curChapter-1;
		float posLength = animalObjPos[ index ].position.x - centerObjPos.position.x;
		Vector3 contentPos = ContentSize.transform.position;
		// Shifts the content by the chapter's world offset from the centre marker, bringing the
		// chapter to the centre.
		float moveCalPos = contentPos.x - posLength;
		ContentSize.transform.position = new Vector3( moveCalPos, contentPos.y, 0 );
		
		// Clamps x to the range myMaxPos to 0, and in that case also sets y to 640.
		if( ContentSize.anchoredPosition.x < myMaxPos ){
			ContentSize.anchoredPosition = new Vector2(myMaxPos, 640);
		}else if( ContentSize.anchoredPosition.x > 0 ){
			ContentSize.anchoredPosition = new Vector2(0, 640);
		}
	}
	public void EndingCameraMove(){
		ContentSize.DOAnchorPosX(myMaxPos, 0.5f).SetEase(Ease.Linear);
		// Both tweens start together: the first goes to myMaxPos in 0.5 s, the second waits 0.5 s,
		// pans to 0 over 5 s, then after 1 s pans back over 5 s.
		ContentSize.DOAnchorPosX(0f, 5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete( ()=>{
			ContentSize.DOAnchorPosX(myMaxPos, 5f).SetEase(Ease.Linear).SetDelay(1f);
		});
	}
}
