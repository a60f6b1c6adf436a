/*
 * Runs the ending as a timed coroutine when the object starts. It moves the camera and starts the
 * ending music, flies the text images in and then out, saves to the cloud when online, and finally
 * returns to the list music before the object disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EndingAnimation : MonoBehaviour
{
    public ScrollViewSizeSet scrollViewSizeSet;
    public Image[] textAniImgSet;

    IEnumerator Start()
    {
        scrollViewSizeSet.EndingCameraMove();

        Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.eft_List_Ending);
        yield return new WaitForSeconds(1.5f);
        TextAniStart();

        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_Clear);
        yield return new WaitForSeconds(4);

        TextRemoveStart();
        yield return new WaitForSeconds(6);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<GPGSMng>.GetInstance.SaveToCloud();
        }

        Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_List);
        gameObject.SetActive(false);
    }

    void TextAniStart()
    {
        for (int i = 0; i < textAniImgSet.Length; i++)
        {
            // Each image starts 0.1 s after the previous one, so with five images the last one
            // lands at 1.4 s, inside the 4-second wait.
            textAniImgSet[i].rectTransform.DOAnchorPosY(0, 1).SetEase(Ease.OutBack).SetDelay(0.1f*i);
        }
    }

    void TextRemoveStart()
    {
        for (int i = 0; i < textAniImgSet.Length; i++)
        {
            textAniImgSet[i].rectTransform.DOAnchorPosY(-600, 1).SetEase(Ease.InBack).SetDelay(0.1f * i);
        }
    }
}
