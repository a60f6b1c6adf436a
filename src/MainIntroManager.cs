/*
 * Plays the title intro. The fade image clears while the background slides from startPos to
 * endPos, bubbles and a candle pop in, and the bubbles shrink away. The witch and a looping smoke
 * animation then appear, and titleAnimation.FirstTitleAniStart takes over as this object
 * deactivates. After two frames it registers SkipIntroBtn on DataBase's pupUpDelegate and sets
 * listIntroOn; skipping plays a click and hands off to the title at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainIntroManager : MonoBehaviour
{
    public TitleAnimation titleAnimation;       // title

    public RectTransform bgImg;                 // 배경

    public UISpriteAnimation witchImg;          // 악녀

    public RectTransform bubble1;               // 거품들
    public RectTransform bubble2;
    public RectTransform bubble3;
    public RectTransform fireImg;               // 촛불

    public Image[] smokeImgSet;                 // 연기

    public Image fadeImg;                       // 페이드 이미지

    private float startPos;                     // 시작, 끝 위치
    private float endPos;

    void Start()
    {
        StartCoroutine(IntroAniStart());
    }

    IEnumerator IntroAniStart()
    {
        CameraPosSetting();
        fadeImg.DOFade(0, 1f);
        // Snaps to startPos first. The slide waits 1s and runs 3s, so it ends at 4s, before the
        // 4.5s wait below finishes.
        bgImg.anchoredPosition = new Vector2(startPos, 0f);
        bgImg.DOAnchorPosX(endPos, 3f).SetEase(Ease.Linear).SetDelay(1f);
        yield return null;
        yield return null;

        // Skip becomes available only from the third frame on.
        Singleton<DataBase>.GetInstance.pupUpDelegate = SkipIntroBtn;
        Singleton<DataBase>.GetInstance.listIntroOn = true;

        yield return new WaitForSeconds(4.5f);
        
        bubble1.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0f);
        bubble2.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);
        bubble3.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.4f);
        fireImg.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.8f);

        yield return new WaitForSeconds(2f);

        // Clears any scale tween still running before the shrink. The candle is stopped here but
        // not shrunk, so it stays at full scale.
        bubble1.DOKill();       // 효과 중지
        bubble2.DOKill();
        bubble3.DOKill();
        fireImg.DOKill();

        bubble1.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetDelay(0f);
        bubble2.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f);
        bubble3.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetDelay(0.4f);

        yield return new WaitForSeconds(1.5f);

        witchImg.enabled = true;
        StartCoroutine(SmokeAniStart());

        yield return new WaitForSeconds(2f);

        titleAnimation.FirstTitleAniStart();

        Singleton<DataBase>.GetInstance.pupUpDelegate = null;
        gameObject.SetActive(false);
    }

    public void SkipIntroBtn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<DataBase>.GetInstance.pupUpDelegate = null;
        titleAnimation.FirstTitleAniStart();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enables exactly one smoke image per 0.1s step and disables the rest, then restarts itself.
    /// With three images, each shows for 0.1s in a 0.3s cycle, looping until this object is
    /// deactivated.
    /// </summary>
    IEnumerator SmokeAniStart()
    {
        for(int i=0; i<smokeImgSet.Length; ++i)
        {
            for(int k=0; k<smokeImgSet.Length; ++k)
            {
                if(i == k) smokeImgSet[k].enabled = true;
                else smokeImgSet[k].enabled = false;
            }

            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(SmokeAniStart());
    }

    private void CameraPosSetting()
    {
        float screenX = Screen.width;
        float screenY = Screen.height;

        // A 1920x1080 screen gives 0.5625, so the slide runs from 590 to -490. A 1024x768 screen
        // gives 0.75, so it runs from 730 to -680.
        if(screenY / screenX < 0.615f)          // iphone SE
        {
            startPos = 590f;
            endPos = -490f;
        }
        else if(screenY / screenX < 0.6566667f) // Old ratio
        {
            startPos = 645f;
            endPos = -570f;
        }
        else if(screenY / screenX < 0.74f)      //iPhone 6,7,8  / iphpne 11 Pro Max / iPad mini 4
        {
            startPos = 680f;
            endPos = -610f;
        }
        else                                    // iphone X  old
        {
            startPos = 730f;
            endPos = -680f;
        }
    }
}
