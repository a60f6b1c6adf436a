/*
 * Until the "BigMapBtnClick" pref is set, each enable starts an endless nudge of the button
 * between maxPos and minPos; once it is set, the button is placed at x -57.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
public class StageModeChangeBtn : MonoBehaviour
{
	RectTransform obj;
	public float maxPos;
	public float minPos;



	void OnEnable()
	{
		obj = gameObject.GetComponent<RectTransform>();
		if (!PlayerPrefs.HasKey("BigMapBtnClick"))
		{
			StartCoroutine(AniStart());

		}
		else
		{
			obj.anchoredPosition = new Vector2(-57, 0);
		}
	}

	IEnumerator AniStart()
	{
		obj.DOAnchorPosX(maxPos, 0.2f, true);

		yield return new WaitForSeconds(0.2f);
		obj.DOAnchorPosX(minPos, 0.5f, true);
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(AniStart());
	}
}
