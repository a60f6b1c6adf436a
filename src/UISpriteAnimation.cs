/*
 * Steps an Image through aniSpr each time the object is enabled, waiting aniTime or a random time
 * per frame. At the end it restarts, optionally hiding the image for a random pause, or
 * deactivates the object when loop is false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAnimation : MonoBehaviour {
	public Image aniImage;
	public float aniTime = 0.5f, randMinTime = 0.5f, randMaxTime = 5f;
	public float firstDelayTime;
	public bool firstDeley;
	public bool random;
	public bool endRandom;
	public float endRandMinTime = 2f, endRandMaxTime = 5f;
	public bool loop = true;
	public bool disable = true;
	public Sprite [] aniSpr;

	void OnEnable()
	{
		StartCoroutine(PlayAnimation());
	}

	IEnumerator PlayAnimation()
	{
		if (firstDeley == true) 
		{
			yield return new WaitForSeconds (firstDelayTime);
			this.gameObject.GetComponent<Image> ().enabled = true;
			// Cleared so the first delay runs only once per component, not on each re-enable or
			// loop.
			firstDeley = false;
		}
		
		int i=0;

		while(i<aniSpr.Length)
		{
			aniImage.sprite = aniSpr[i];
			if(random == false){
				yield return new WaitForSeconds(aniTime);
			}
			else{
				yield return new WaitForSeconds(Random.Range(randMinTime, randMaxTime));
			}
			i++;
		}

		if(loop == true && endRandom == false){
			// Starts a fresh coroutine, and this one ends right after.
			StartCoroutine(PlayAnimation());
		}
		else if(loop == true && endRandom == true){
			if(disable == true){
				this.gameObject.GetComponent<Image>().enabled = false;
			}
			yield return new WaitForSeconds(Random.Range(endRandMinTime, endRandMaxTime));
			if(disable == true){
				this.gameObject.GetComponent<Image>().enabled = true;
			}
			StartCoroutine(PlayAnimation());
		}
		else{
			this.gameObject.SetActive(false);
		}
	}
}
