/*
 * On each enable, snaps the pointer to myStartPos and moves it by myMovePos relative to that spot
 * over animTime, repeating loopNum times after delayTime.
 */
using UnityEngine;
using DG.Tweening;

public class PointerImgObj : MonoBehaviour {

	RectTransform myPosition;
	public float delayTime;
	public Vector2 myStartPos=Vector2.zero;
	public int loopNum;
	public Vector2 myMovePos;
	public float animTime=1;

	void OnEnable () {
		myPosition.DOKill();
		myPosition=gameObject.GetComponent<RectTransform>();
		myPosition.anchoredPosition=myStartPos;
		myPosition.DOLocalMove( myMovePos, animTime, false).SetLoops(loopNum).SetDelay(delayTime).SetRelative();	//move- 절대값		move by - 상대값
	}

	void Update () {
		
	}
}
