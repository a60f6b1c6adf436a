/*
 * Slides a UI element from aniStartXpos toward aniEndXPos at constant speed, snaps it back to the
 * start and repeats forever; the first pass covers only the distance still left, so the element
 * keeps the same pace wherever it begins.
 */
using UnityEngine;
using DG.Tweening;
public class CloudAnimation : MonoBehaviour
{
	RectTransform myObj;
	public float aniStartXpos;
	public float aniEndXPos;
	public float aniSpeed;
	float fullDistance;
	// Use this for initialization
	void Start()
	{
		CloudStartAni();
	}

	public void CloudStartAni()
	{
		myObj.DOKill();
		myObj = this.gameObject.GetComponent<RectTransform>();
		fullDistance = aniStartXpos - aniEndXPos;
		// For example, with start 500, end -500 and current x 0, fullDistance is 1000 and the
		// ratio is 0.5, so it moves 500 left over half of aniSpeed seconds.
		float remainDistance = Mathf.Abs(aniEndXPos - myObj.anchoredPosition.x);
		float ratio = remainDistance / fullDistance;
		myObj.DOLocalMoveX(-(fullDistance * ratio), aniSpeed * ratio).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
		{
			myObj.anchoredPosition = new Vector2(aniStartXpos, myObj.anchoredPosition.y);
			CloudLoopAni();
		});
	}

	void CloudLoopAni()
	{
		myObj.DOKill();
		myObj.DOLocalMoveX(-fullDistance, aniSpeed).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
		{
			myObj.anchoredPosition = new Vector2(aniStartXpos, myObj.anchoredPosition.y);
			CloudLoopAni();
		});
	}
}
