/*
 * Slides a set of option buttons in and out with staggered tweens, and scales an optional speed
 * control and back button along with them.
 */
using UnityEngine;
using DG.Tweening;

public class OptionOnOffAni : MonoBehaviour {

	public RectTransform[] moveObjSet;
	public RectTransform padSpeedController;
	public RectTransform backBtn;
	private float aniSpeed=0.4f;
	private float delay=0.02f;

	// Use this for initialization
	void Start () {
		// Hidden at start; OptionOn reactivates it at zero scale so it can scale in.
		if(padSpeedController!=null ){
			padSpeedController.gameObject.SetActive( false );
		}
	}

	public void OptionOn(){
		if(padSpeedController!=null && !padSpeedController.gameObject.activeSelf ){
			padSpeedController.gameObject.SetActive( true );
			padSpeedController.localScale=Vector2.zero;
		}

		for(int i=0; i<moveObjSet.Length;i++){
			moveObjSet[i].DOKill();
			// Each button starts delay*i later. At 0.02 s with five buttons, the last one starts
			// at 0.08 s.
			moveObjSet[i].DOAnchorPosY(0, aniSpeed).SetEase(Ease.OutBack).SetDelay(delay*i);
		}
		if(padSpeedController!=null && PlayerPrefs.GetInt("ControlMode")==1){
			padSpeedController.DOKill();
			// Appears only when ControlMode is 1, after every button's delay, for example 0.1 s
			// with five buttons.
			padSpeedController.DOScale(1, aniSpeed).SetEase(Ease.OutBack).SetDelay(delay*(moveObjSet.Length));
		}
		if(backBtn!=null){
			backBtn.DOKill();
			backBtn.DOScale(1, aniSpeed);
		}
	}

	public void OptionOff(){
		if(padSpeedController!=null){
			padSpeedController.DOKill();
			padSpeedController.DOScale(0, aniSpeed).SetEase(Ease.InBack);
		}
		if(backBtn!=null){
			backBtn.DOKill();
			backBtn.DOScale(0, aniSpeed).SetEase(Ease.InBack);
		}
		for(int i=0; i<moveObjSet.Length;i++){
			moveObjSet[i].DOKill();
			// Buttons move back to anchored y 120 with the same stagger; the speed control is
			// hidden whatever the mode.
			moveObjSet[i].DOAnchorPosY(120, aniSpeed).SetEase(Ease.InBack).SetDelay(delay*i);
		}
	}
}
