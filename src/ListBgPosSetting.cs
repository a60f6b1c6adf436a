/*
 * Every frame, sets this background's x to the target's anchored x times movePerNum and keeps its
 * own y.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListBgPosSetting : MonoBehaviour {
	public RectTransform myRectTransform;
	public RectTransform targetRectTransform;
	public float movePerNum;

	void Update () {
		myRectTransform.anchoredPosition = new Vector2( targetRectTransform.anchoredPosition.x * movePerNum, myRectTransform.anchoredPosition.y );
	}
}
