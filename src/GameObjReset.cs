/*
 * Every delayTime seconds, deactivates all listed objects, waits one frame and reactivates them so
 * their enable logic runs again, then restarts itself, repeating forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjReset : MonoBehaviour {

	public GameObject[] gameObj;
	public float delayTime=10;

	void Start () {
		StartCoroutine(LoopStart());
	}

	IEnumerator LoopStart(){
		yield return new WaitForSeconds(delayTime);
		for(int i=0; i<gameObj.Length;i++){
			gameObj[i].SetActive(false);
		}
		yield return null;
		for(int i=0; i<gameObj.Length;i++){
			gameObj[i].SetActive(true);
		}
		StartCoroutine(LoopStart());
	}
}
