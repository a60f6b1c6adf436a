/*
 * Plays a looping loading animation. The three commas shrink away, the seven letters hop one after
 * another 0.2 seconds apart, and then the commas pop back in. When the last comma finishes, the
 * whole sequence starts again. CloseLoadingImg shrinks the whole object and then deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingObj : MonoBehaviour
{
    public RectTransform img_L;
    public RectTransform img_O;
    public RectTransform img_A;
    public RectTransform img_D;
    public RectTransform img_I;
    public RectTransform img_N;
    public RectTransform img_G;
    public RectTransform img_comma1;
    public RectTransform img_comma2;
    public RectTransform img_comma3;

    // Use this for initialization
    IEnumerator Start()
    {
        LoadingAniStart();
        yield return new WaitForSeconds(0.5f);

    }
    void LoadingAniStart()
    {
        #region Comma Setting

        img_comma1.DOScale(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack);
        img_comma2.DOScale(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack).SetDelay(0.1f);
        img_comma3.DOScale(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack).SetDelay(0.2f);

        #endregion Comma Setting

        #region Letter Play
        // Jumping to its own current anchored position makes each letter hop 20 units and land
        // where it started.
        img_L.DOJumpAnchorPos(img_L.anchoredPosition, 20, 1, 0.5f);
        img_O.DOJumpAnchorPos(img_O.anchoredPosition, 20, 1, 0.5f).SetDelay(0.2f);
        img_A.DOJumpAnchorPos(img_A.anchoredPosition, 20, 1, 0.5f).SetDelay(0.4f);
        img_D.DOJumpAnchorPos(img_D.anchoredPosition, 20, 1, 0.5f).SetDelay(0.6f);
        img_I.DOJumpAnchorPos(img_I.anchoredPosition, 20, 1, 0.5f).SetDelay(0.8f);
        img_N.DOJumpAnchorPos(img_N.anchoredPosition, 20, 1, 0.5f).SetDelay(1.0f);
        img_G.DOJumpAnchorPos(img_G.anchoredPosition, 20, 1, 0.5f).SetDelay(1.2f);
        #endregion Letter Play

        #region Comma Play
        // The comma delays continue the letters' 0.2-second stagger.
        img_comma1.DOScale(new Vector2(1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(1.4f);
        img_comma2.DOScale(new Vector2(1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(1.6f);
        // Only the third comma's completion restarts the loop, at about 2.3 seconds (1.8 delay +
        // 0.5 tween).
        img_comma3.DOScale(new Vector2(1f, 1f), 0.5f).SetEase(Ease.OutBack).SetDelay(1.8f).OnComplete(() =>
        {
            LoadingAniStart();
        });
        #endregion Comma Play
    }

    public void CloseLoadingImg()
    {
        // SetActive(false) runs in the completion callback so the object stays visible until the
        // shrink ends.
        this.gameObject.GetComponent<RectTransform>().DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() => { this.gameObject.SetActive(false); });
    }

}
