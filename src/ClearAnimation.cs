/*
 * Plays the chapter-clear sequence when the object starts. It records the chapter in PlayerPrefs,
 * runs an intro of tweens, moves the chapter's animal onto its slot in the chapter list, shows a
 * clear panel, and then checks whether all 30 chapters are done. Steps are chained through DOTween
 * delays and OnComplete callbacks. Sprite frames loop in coroutines that restart themselves,
 * reading animalIdleSprSet, which is swapped between the idle and clear frame sets of the
 * chapter's GoChapterBtn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ClearAnimation : MonoBehaviour
{
    public Image lightImg;
    public Image fadeInImg;
    public ScrollViewSizeSet scrollViewSizeSet;
    public RectTransform bgObj;
    public RectTransform treeObj1;
    public RectTransform treeObj2;
    public RectTransform treeObj3;
    public RectTransform animalObj;
    public Image animalImg;
    public Sprite[] animalIdleSprSet;
    GoChapterBtn goChapterBtn;
    public RectTransform playerObj;
    public RectTransform textObj;
    public Image clearAnimalImg;
    public Image ChapterImg;
    public Sprite[] ChapterImgSet;
    public GameObject allClearObj;
    int clearChapter = 10;
    float idleSpeed = 0.5f;
    float clearAniSpeed = 0.3f;

    private void Start()
    {
        // CurChapter is 1-based; it indexes ChapterImgSet and animalObjPos at clearChapter-1.
        clearChapter = PlayerPrefs.GetInt("CurChapter");

        // The chapter_Clr key marks the chapter cleared and is the key AllClearCheck looks for.
        PlayerPrefs.SetInt(clearChapter.ToString() + "_Clr", 1);
        Singleton<GPGSMng>.GetInstance.AdmobOff();

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<GPGSMng>.GetInstance.SaveToCloud();
        }

        // Zero scale hides these until ClearViewerOn pops them in.
        textObj.localScale = Vector3.zero;
        playerObj.localScale = Vector3.zero;

        ChapterImg.sprite = ChapterImgSet[clearChapter-1];

        goChapterBtn = scrollViewSizeSet.animalObjPos[clearChapter-1].GetComponent<GoChapterBtn>();
        animalIdleSprSet = goChapterBtn.idleAniImgSet;
        animalImg.sprite = animalIdleSprSet[0];
        animalImg.SetNativeSize();

        StartCoroutine(IdleAniStart());
        goChapterBtn.ClearStartEvent();

        StartClearAni();
    }

    /// <summary>
    /// Shows each frame for idleSpeed seconds, waits once more, then starts a fresh copy of itself.
    /// The loop ends only when the coroutine is stopped, such as by deactivating the object.
    /// </summary>
    IEnumerator IdleAniStart()
    {
        for (int i = 0; i < animalIdleSprSet.Length; i++)
        {
            animalImg.sprite = animalIdleSprSet[i];
            yield return new WaitForSeconds(idleSpeed);
        }

        yield return new WaitForSeconds(idleSpeed);
        StartCoroutine(IdleAniStart());
    }

    void StartClearAni()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_Light);
        // The fade is timed with the moves below. It clears by 1 s and turns white again from 3.5
        // s to 4.5 s. The background finishes at 0.5 + 3 = 3.5 s and the animal drop at 4.5 s, so
        // CharacterSet swaps the scene under a white screen.
        fadeInImg.DOColor(new Color(1, 1, 1, 0), 1).OnComplete(() =>
        {
            fadeInImg.DOColor(new Color(1, 1, 1, 1), 1).SetDelay(2.5f);
        });

        lightImg.DOColor(new Color32(255,255,255,250), 1).SetLoops(-1, LoopType.Yoyo);
        animalObj.DOAnchorPosY(-100,3.5f).SetEase(Ease.Linear).SetDelay(0.5f);
        treeObj2.DOLocalMoveY(-130, 2).SetRelative().SetEase(Ease.Linear).SetDelay(1);
        treeObj3.DOLocalMoveY(-200, 1).SetRelative().SetEase(Ease.Linear).SetDelay(1);
        bgObj.DOAnchorPosY(660, 3).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() =>
        {
            animalObj.DOAnchorPosY(-500, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                CharacterSet();
            });
        });
    }

    void CharacterSet()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_CharactorDown);
        Singleton<DataBase>.GetInstance.curChapter = clearChapter;
        PlayerPrefs.SetInt("CurChapter", clearChapter);
        scrollViewSizeSet.ContentPosSetting();
        animalObj.anchoredPosition = new Vector3(0, 390, 0);
        bgObj.gameObject.SetActive(false);
        fadeInImg.DOColor(new Color(1, 1, 1, 0), 1);
        // DOKill stops the endless yoyo loop so it does not fight the fade-out tween.
        lightImg.DOKill();
        lightImg.DOColor(new Color32(255, 255, 255, 0), 2);
        lightImg.transform.position = scrollViewSizeSet.animalObjPos[clearChapter - 1].position;
        // The animal is lined up above the chapter's slot in the list and then dropped onto it
        // over 2 seconds.
        animalObj.position = new Vector3(lightImg.transform.position.x, animalObj.position.y, 0);
        animalObj.DOMoveY(lightImg.transform.position.y, 2).OnComplete(() =>
        {
            goChapterBtn.ClearChapterEvent();
            ClearViewerOn();
        });
        
    }

    void ClearViewerOn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_List_WitchGo);
        animalObj.gameObject.SetActive(false);
        fadeInImg.color = new Color32(0, 0, 0, 200);
        // The panel image takes the first idle frame before the shared array is switched to the
        // clear frames that ClearAniStart plays.
        clearAnimalImg.sprite = animalIdleSprSet[0];
        clearAnimalImg.SetNativeSize();
        animalIdleSprSet = goChapterBtn.clearAniImgSet;
        playerObj.DOScale(0.9f, 1).SetEase(Ease.OutBack);
        textObj.DOScale(1, 1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            StartCoroutine(ClearAniStart());
        });
    }

    IEnumerator ClearAniStart()
    {
        // The exit is scheduled up front. The panel shrinks from 3 s to 4 s and the overlay fades
        // by 5 s; then the all-clear check runs and the object is disabled, which also stops the
        // frame loops.
        playerObj.DOScale(0, 1).SetEase(Ease.InBack).SetDelay(3);
        textObj.DOScale(0, 1).SetEase(Ease.InBack).SetDelay(3).OnComplete(() =>
        {
            fadeInImg.DOColor(new Color(0, 0, 0, 0), 1).OnComplete(() =>
            {
                AllClearCheck();
                gameObject.SetActive(false);
            });
        });

        for (int i = 0; i < animalIdleSprSet.Length; i++)
        {
            clearAnimalImg.sprite = animalIdleSprSet[i];
            yield return new WaitForSeconds(clearAniSpeed);
        }

        yield return new WaitForSeconds(clearAniSpeed);
        // After the clear frames play once, the idle frames loop on the panel.
        animalIdleSprSet = goChapterBtn.idleAniImgSet;
        StartCoroutine(ClearIdleAniStart());
    }

    IEnumerator ClearIdleAniStart()
    {
        for (int i = 0; i < animalIdleSprSet.Length; i++)
        {
            clearAnimalImg.sprite = animalIdleSprSet[i];
            yield return new WaitForSeconds(idleSpeed);
        }

        // Integer Random.Range excludes the maximum, so the pause is 2, 3 or 4 seconds.
        yield return new WaitForSeconds(Random.Range(2, 5));
        StartCoroutine(ClearIdleAniStart());
    }

    /// <summary>
    /// List music plays unless this clear completes chapters 1 to 30 for the first time. In that
    /// case AllClear is stored and allClearObj is shown instead, without changing the music here.
    /// </summary>
    void AllClearCheck()
    {
        if (PlayerPrefs.HasKey("AllClear"))
        {
            Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_List);
            return;
        }

        for (int i = 1; i <= 30; i++)
        {
            if(!PlayerPrefs.HasKey(i.ToString() + "_Clr"))
            {
                Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_List);
                return;
            }
        }

        PlayerPrefs.SetInt("AllClear", 1);
        allClearObj.SetActive(true);
    }
}
