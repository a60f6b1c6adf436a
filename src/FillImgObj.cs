/*
 * Animates a Filled Image from empty to full each time its object is enabled. OnEnable resets the
 * colour and fill and starts FillDelay, which waits, may play a sound, and then starts FillStart.
 * FillStart raises fillAmount a little each frame and, if remove is set, fades the image out once
 * it is full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FillImgObj : MonoBehaviour {

	public float fillSpeed=1;

	private Image myImage;
	public float fillDelayTime;
	public float removeDelayTime;
	public bool remove;

	void OnEnable(){
		myImage=gameObject.GetComponent<Image>();
		myImage.DOKill();
		myImage.color=new Color(1, 1, 1, 1);
		if (myImage.type == Image.Type.Filled){
			myImage.fillAmount=0;
			StartCoroutine(FillDelay());
		}
	}

	IEnumerator FillDelay(){
		yield return new WaitForSeconds(fillDelayTime);
		// The sound plays only when the sprite is not named "howto(spacing)" and the fill is
		// vertical or horizontal.
		if(myImage.sprite.name!="howto(spacing)" ){ 
			if(myImage.fillMethod==Image.FillMethod.Vertical || myImage.fillMethod==Image.FillMethod.Horizontal ){
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_HowTo_YelloLine);
			}
		}
		StartCoroutine(FillStart());
	}
		
	IEnumerator FillStart(){
		yield return null;
		if(myImage.fillAmount<1){
			// Each pass adds deltaTime times fillSpeed and schedules the next pass. At speed 1 and
			// 60 fps, the fill takes about 60 frames. Image clamps fillAmount to 1, so the
			// equality test below can become true.
			myImage.fillAmount+= Time.deltaTime*fillSpeed;
			StartCoroutine(FillStart());
		}
		if(myImage.fillAmount==1 && remove==true){
			yield return new WaitForSeconds(removeDelayTime);
			myImage.DOColor(new Color(1, 1, 1, 0 ), 0.5f);
		}
	}
}
