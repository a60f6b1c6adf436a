/*
 * Holds one tutorial tile's on/off state and shows it by fading its Image: in or out over half a
 * second, or out at once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FirstTutorialTile : MonoBehaviour {

	public bool isCheck;
	private Image myImg;

	void Awake () {
		myImg=gameObject.GetComponent<Image>();
	}

	public void CheckTile(){
		myImg.DOKill();
		myImg.DOFade(1, 0.5f);
		isCheck=true; 
	}

	public void RemoveTile(){
		myImg.DOKill();
		myImg.DOFade(0, 0.5f);
		isCheck=false;
	}

	public void RemoveTileQuick(){
		myImg.DOKill();
		myImg.DOFade(0, 0);
		isCheck=false;
	}

}
