/*
 * Plays the title drop-in animation and chooses, when the scene starts, which way the title screen
 * opens. After one frame, Start either snaps the title into place when DataBase.returnMain is set,
 * shows the intro object when PlayerPrefs has no "FirstStart" key, or plays the full animation.
 * FirstTitleAniStart adds an explosion and scattering animals before the full animation. Each path
 * except the intro one calls mainManager.ObjAniStart: the full animation passes 4.5 as the second
 * argument and the return path passes 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TitleAnimation : MonoBehaviour
{
    public RectTransform[] myAniObj;
    public RectTransform myHatObj;
    public MainManager mainManager;
    public GameObject introObj;

    public GameObject introExplosionObj;
    public RectTransform[] explosionAnimalObj;
    public Vector2[] explosionAnimalPos;
    
    public float startDelayTime;
    public float delayTime = 0.2f;
    public float aniTime = 0.2f;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (DataBase.GetInstance.returnMain)
        {
            // The flag is cleared so that only this one return skips the animation.
            DataBase.GetInstance.returnMain = false;
            TitleAniSkip();
            SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Main);
            mainManager.ObjAniStart(1f, 0);
        }
        else if (!PlayerPrefs.HasKey("FirstStart"))
        {
            introObj.SetActive(true);
        }
        else
        {
            TitleAniStart();
            mainManager.ObjAniStart(1.0f, 4.5f);
        }
    }

    public void FirstTitleAniStart()
    {
        StartCoroutine(_FirstTitleAniStart());
    }
    
    public void TitleAniStart()
    {
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Main);

        for (int i = 0; i < myAniObj.Length; i++)
        {
            // Piece i starts at startDelayTime + delayTime * i; with the default delayTime of 0.2,
            // piece 2 starts 0.4 s after startDelayTime. Each drops 500 units from where it is.
            myAniObj[i].DOLocalMoveY(-500f, aniTime).SetEase(Ease.OutBack).SetRelative(true).SetDelay(startDelayTime + delayTime * i);
        }
        
        // The hat drops one step after the last piece, and the whole title pulses when it lands.
        myHatObj.DOLocalMoveY(-500f, aniTime).SetEase(Ease.OutQuad).SetRelative(true).SetDelay(startDelayTime + delayTime * (myAniObj.Length)).OnComplete(()=>
        {
            TitleSizeUpAni();
        });
    }
    
    public void TitleAniSkip()
    {
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Main);

        for (int i = 0; i < myAniObj.Length; i++)
        {
            // Zero-duration relative tweens place each piece at its end position without
            // animating, so the layout matches the end of TitleAniStart.
            myAniObj[i].DOLocalMoveY(-500f, 0f).SetRelative(true);
        }
        
        myHatObj.DOLocalMoveY(-500f, 0f).SetRelative(true);
    }

    private void TitleSizeUpAni()
    {
        // A two-loop yoyo grows the title to 1.2 and returns it to its earlier scale.
        transform.DOScale(1.2f, aniTime).SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Timeline: explosion and sound at 1 s, animals scatter at 1.5 s, title animation at 2 s.
    /// </summary>
    private IEnumerator _FirstTitleAniStart()
    {
        yield return new WaitForSeconds(1);
        introExplosionObj.SetActive(true);
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Intro_Explosion);
        
        yield return new WaitForSeconds(0.5f);
        ExplosionAnimationStart();
        
        yield return new WaitForSeconds(0.5f);
        TitleAniStart();
        mainManager.ObjAniStart(1.0f, 4.5f);
    }
    
    private void ExplosionAnimationStart()
    {
        for (int i = 0; i < explosionAnimalObj.Length; i++)
        {
            Sequence seq = DOTween.Sequence();
            // explosionAnimalPos needs at least as many entries as explosionAnimalObj. Each animal
            // moves and turns 180 degrees over 0.8 s, starting 0.05 s after the previous one.
            seq.Append(explosionAnimalObj[i].DOAnchorPos(explosionAnimalPos[i], 0.8f).SetEase(Ease.OutQuad));
            seq.Insert(0, explosionAnimalObj[i].DORotate(new Vector3(0, 0f, 180), 0.8f).SetEase(Ease.Linear));
            seq.SetDelay(i * 0.05f);
        }
    }
}
