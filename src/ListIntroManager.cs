/*
 * Plays a fixed, timed intro. The fade image clears, the witch image steps through witchSprSet on
 * a hard-coded schedule, and the background pans out to leftPos and back to startPos, then later
 * to rightPos and back. The screen then fades to opaque, globalFadeInObj is activated and this
 * object deactivates itself. Start hooks SkipIntroBtn into DataBase's pupUpDelegate, so a skip
 * takes the same hand-off at once, and both endings clear that delegate. CameraPosSetting has to
 * run before the pans, since leftPos and rightPos otherwise stay 0.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ListIntroManager : MonoBehaviour
{
    public GameObject globalFadeInObj;

    public RectTransform bgObj;              // 배경이미지
    public Image fadeImg;                    // 페이드 이미지

    public Image witchImg;                   // 악녀
    /// <summary>
    /// Indexed 0 to 8 by IntroAniStart, so it needs at least nine sprites.
    /// </summary>
    public Sprite[] witchSprSet ;            // 악녀 sprite

    private float leftPos;                   // 왼쪽 투명벽 좌표
    private float rightPos;                  // 오른쪽 투명벽 좌표
    /// <summary>
    /// Used as the return X for both pans; neither pan starts from it, since each tween starts from
    /// the current anchored X.
    /// </summary>
    private float startPos = -380f;          // 시작,끝 위치

    // Start is called before the first frame update
    void Start()
    {
        // Registered before the coroutine starts, so the skip path is available from the first
        // frame of the intro.
        Singleton<DataBase>.GetInstance.pupUpDelegate = SkipIntroBtn;
        StartCoroutine(IntroAniStart());
    }

    IEnumerator IntroAniStart()
    {
        // Must come first, because the pan tweens read leftPos and rightPos, which are only set
        // here.
        CameraPosSetting();
        fadeImg.DOFade(0, 0.5f);

        witchImg.sprite = witchSprSet[0];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[1];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[0];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[1];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[0];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[1];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[0];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[1];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[0];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[2];
        yield return new WaitForSeconds(1.2f);
        witchImg.sprite = witchSprSet[3];
        yield return new WaitForSeconds(1.2f);
        witchImg.sprite = witchSprSet[4];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[3];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[4];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[3];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[4];
        yield return new WaitForSeconds(1.2f);

        witchImg.sprite = witchSprSet[6];
        yield return new WaitForSeconds(1f);
        witchImg.sprite = witchSprSet[5];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[6];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[5];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[6];
        yield return new WaitForSeconds(0.2f);


        // The outward move takes 0.7s, and the nested return waits 0.7s and then takes 0.7s, 2.1s
        // in all. The 2.5s wait below therefore lets the background settle back at startPos before
        // the next sprite step.
        bgObj.DOAnchorPosX(leftPos, 0.7f).SetEase(Ease.Linear).OnComplete(()=>{
            bgObj.DOAnchorPosX(startPos, 0.7f).SetEase(Ease.Linear).SetDelay(0.7f);
        });

        yield return new WaitForSeconds(2.5f);

        witchImg.sprite = witchSprSet[7];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[8];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[7];
        yield return new WaitForSeconds(0.2f);
        witchImg.sprite = witchSprSet[8];
        yield return new WaitForSeconds(0.2f);

        bgObj.DOAnchorPosX(rightPos, 0.7f).SetEase(Ease.Linear).OnComplete(()=>{
            bgObj.DOAnchorPosX(startPos, 0.7f).SetEase(Ease.Linear).SetDelay(0.7f);
        });

        yield return new WaitForSeconds(2.5f);
        witchImg.sprite = witchSprSet[4];
        yield return new WaitForSeconds(1f);
        witchImg.sprite = witchSprSet[3];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[4];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[3];
        yield return new WaitForSeconds(0.1f);
        witchImg.sprite = witchSprSet[4];
        // The 1s fade and the 1s wait end together, so the screen is fully covered when the
        // hand-off happens.
        fadeImg.DOFade(1, 1f);      
        yield return new WaitForSeconds(1f);

        // Same hand-off as SkipIntroBtn; deactivating this object also stops this coroutine.
        Singleton<DataBase>.GetInstance.pupUpDelegate = null;
        globalFadeInObj.SetActive(true);
        gameObject.SetActive(false);
    }

    public void SkipIntroBtn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<DataBase>.GetInstance.pupUpDelegate = null;
        globalFadeInObj.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks pan limits from height divided by width, checking the bands from narrowest up. A
    /// 1920x1080 screen gives 0.5625, which is under 0.615, so leftPos is 580 and rightPos is -580.
    /// A 1024x768 screen gives 0.75, past every bound, so the limits are 730 and -730.
    /// </summary>
    private void CameraPosSetting()
    {
        float screenX = Screen.width;
        float screenY = Screen.height;

        if(screenY / screenX < 0.615f)          // iphone SE
        {
            leftPos = 580f;
            rightPos = -580f;
        }
        else if(screenY / screenX < 0.6566667f) // Old ratio
        {
            leftPos = 640f;
            rightPos = -640f;
        }
        else if(screenY / screenX < 0.74f)      //iPhone 6,7,8  / iphpne 11 Pro Max / iPad mini 4
        {
            leftPos = 670f;
            rightPos = -670f;
        }
        else                                    // iphone X  old
        {
            leftPos = 730f;
            rightPos = -730f;
        }
    }
}
