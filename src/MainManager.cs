/*
 * Runs the title screen: it hides ads, sets the drag threshold, and on a normal launch decides
 * whether a first-launch cloud load is needed. FirstStartCheck branches on the saved "FirstStart"
 * flag, the editor platform and connectivity. FirstGameDataLoad retries LoadFromCloud every 0.1 s
 * until it succeeds or gives up, and on success passes completion to GameDataLoadEnd through the
 * loadSuccess delegate. The start button animates the screen away and lets the preloaded "List"
 * scene activate only when the fade to black ends. On Android, Escape closes a registered popup
 * first, otherwise it needs a second press to quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainManager : MonoBehaviour
{
    public GameObject startBtn;
    public RectTransform[] startAniObjSet;
    public GameObject firstStartTouchEftObj;
    public GameObject firstStartTouchFingerObj;
    public GameObject loadingImgSet;
    public EventSystem eventSystem;

    Coroutine selectMapChecker;
    public float DelayTime;
    AsyncOperation listSceneAsyncFunc;
    bool exitReady;
    public GameObject finishObj;
    public RectTransform backGroundObj;
    public RectTransform mountine1;
    public RectTransform mountine2;
    public RectTransform mountine3;
    public Image fadeOutObj;

    public BuyNoAdsItem noAdsBuyCheck;

    IEnumerator Start()
    {
        yield return null;
        yield return null;
        Singleton<GPGSMng>.GetInstance.AdmobOff();
        // Converts 0.5 cm into pixels, since dpi / 2.54 is pixels per centimetre; at 400 dpi this
        // is 0.5 * 400 / 2.54 ≈ 78.7, truncated to 78. If Screen.dpi reports 0 the threshold
        // becomes 0.
        eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);

        // When returning to the main screen the first-launch check is skipped entirely.
        if (Singleton<DataBase>.GetInstance.returnMain)
        {
        }
        else
        { 
            StartCoroutine(FirstStartCheck());
        }

        yield return null;
        Singleton<DataBase>.GetInstance.curUiObj = gameObject;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The popup delegate is called once and cleared, so the next Escape reaches the
                // exit logic.
                if (Singleton<DataBase>.GetInstance.pupUpDelegate != null)
                {
                    Singleton<DataBase>.GetInstance.pupUpDelegate();
                    Singleton<DataBase>.GetInstance.pupUpDelegate = null;
                }
                else
                {
                    // The first press arms exitReady and shows the exit banner. A second press
                    // before FinishAni disarms it, 2.5 s later, quits the app.
                    if (!exitReady)
                    {
                        exitReady = true;
                        StartCoroutine(FinishAni());
                    }
                    else
                    {
                        Application.Quit();
                    }
                }
            }
        }
    }

    IEnumerator FirstStartCheck()
    {
        // The flag already exists, so ads are turned back on after two frames and nothing else
        // happens.
        if (PlayerPrefs.HasKey("FirstStart"))
        {
            yield return null;
            yield return null;
            Singleton<GPGSMng>.GetInstance.AdmobOn();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor the flag is saved straight away with no cloud load.
            PlayerPrefs.SetInt("FirstStart", 1);
            PlayerPrefs.Save();
            Singleton<GPGSMng>.GetInstance.AdmobOn();
            yield break;
        }
        else
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The loading overlay replaces the start button until FirstGameDataLoad or
                // GameDataLoadEnd brings it back.
                loadingImgSet.SetActive(true);
                startBtn.SetActive(false);
                StartCoroutine(FirstGameDataLoad());
            }
            else
            {
                // When offline the flag is saved, and after 2.5 s only the touch hints appear.
                PlayerPrefs.SetInt("FirstStart", 1);
                PlayerPrefs.Save();
                yield return new WaitForSeconds(2.5f);
                Singleton<GPGSMng>.GetInstance.AdmobOff();
                firstStartTouchEftObj.SetActive(true);
                firstStartTouchFingerObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each run checks LoadFromCloud once. On false it waits 0.1 s, adds 0.1 to DelayTime and
    /// starts a fresh copy of itself, so DelayTime adds up across retries. About 300 retries reach
    /// the 30 s limit, and a missing login stops it after roughly 5 s. DelayTime is never reset
    /// here, so any starting value counts too.
    /// </summary>
    IEnumerator FirstGameDataLoad()
    {
        if (!Singleton<GPGSMng>.GetInstance.LoadFromCloud())
        {
            yield return new WaitForSeconds(0.1f);
            DelayTime += 0.1f;
            if (DelayTime >= 30 || Application.internetReachability == NetworkReachability.NotReachable)
            {
                loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();
                Singleton<GPGSMng>.GetInstance.AdmobOff();
                startBtn.SetActive(true);
                // The pop-in replays only when the button is not already at scale zero: its tweens
                // are killed, its scale is set to zero and it grows back to 1 over 0.5 s after a
                // 0.5 s delay.
                if (startBtn.GetComponent<RectTransform>().localScale.x != 0)
                {
                    startBtn.GetComponent<RectTransform>().DOKill();
                    startBtn.GetComponent<RectTransform>().localScale = Vector2.zero;
                    startBtn.GetComponent<RectTransform>().DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }
                PlayerPrefs.SetInt("FirstStart", 1);
                firstStartTouchEftObj.SetActive(true);
                firstStartTouchFingerObj.SetActive(true);
            }
            else if (DelayTime > 5 && !Singleton<GPGSMng>.GetInstance.CheckLogin())
            {
                loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();
                Singleton<GPGSMng>.GetInstance.AdmobOff();
                startBtn.SetActive(true);
                if (startBtn.GetComponent<RectTransform>().localScale.x != 0)
                {
                    startBtn.GetComponent<RectTransform>().DOKill();
                    startBtn.GetComponent<RectTransform>().localScale = Vector2.zero;
                    startBtn.GetComponent<RectTransform>().DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }
                PlayerPrefs.SetInt("FirstStart", 1);
                firstStartTouchEftObj.SetActive(true);
                firstStartTouchFingerObj.SetActive(true);
            }
            else
                StartCoroutine(FirstGameDataLoad());
        }
        else
        {
            // Success is not handled here. GameDataLoadEnd runs only when GPGSMng invokes
            // loadSuccess.
            Singleton<GPGSMng>.GetInstance.loadSuccess = GameDataLoadEnd;
        }
    }

    /// <summary>
    /// Ends the loading state the same way the give-up branches do, then also runs NoAdsCheck.
    /// </summary>
    void GameDataLoadEnd(bool success)
    {
        loadingImgSet.GetComponent<LoadingObj>().CloseLoadingImg();
        startBtn.SetActive(true);
        if (startBtn.GetComponent<RectTransform>().localScale.x != 0)
        {
            startBtn.GetComponent<RectTransform>().DOKill();
            startBtn.GetComponent<RectTransform>().localScale = Vector2.zero;
            startBtn.GetComponent<RectTransform>().DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
        }
        PlayerPrefs.SetInt("FirstStart", 1);
        firstStartTouchEftObj.SetActive(true);
        firstStartTouchFingerObj.SetActive(true);
        Singleton<GPGSMng>.GetInstance.AdmobOff();

        noAdsBuyCheck.NoAdsCheck();
    }

    public void StartBtnClickEvent()
    {
        Singleton<DataBase>.GetInstance.listFadeInEffectOn = true;
        // Disabling the button stops a second click from starting another load and another set of
        // tweens.
        startBtn.GetComponent<Button>().enabled = false;
        firstStartTouchEftObj.SetActive(false);
        firstStartTouchFingerObj.SetActive(false);

        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        
        // Scale 0 with no base delay shrinks the intro objects away one after another.
        ObjAniStart(0, 0);

        // The moves are relative: the background rises 470 units over 2 s while the mountains sink
        // at different speeds.
        backGroundObj.DOLocalMoveY(470, 2f, false).SetRelative(true);
        mountine2.DOLocalMoveY(-130, 1f, false).SetRelative(true);
        mountine3.DOLocalMoveY(-200, 0.5f, false).SetRelative(true);


        listSceneAsyncFunc = SceneManager.LoadSceneAsync("List");
        // The scene loads in the background but stays inactive. The fade's OnComplete activates it
        // about 2 s later, after a 0.5 s delay plus a 1.5 s fade.
        listSceneAsyncFunc.allowSceneActivation = false;
        fadeOutObj.DOColor(new Color(0, 0, 0, 1), 1.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() =>
        {
            listSceneAsyncFunc.allowSceneActivation = true;
        });
    }

    public void GoTutorial()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        SceneManager.LoadScene("Tutorial");
    }
    public void GoInAppShop()
    {
        Singleton<DataBase>.GetInstance.coinView.InAppShopOn();
    }
    public void ShowAchievement()
    {
        Singleton<GPGSMng>.GetInstance.ShowAchievementPanel();
    }

    IEnumerator FinishAni()
    {
        // The banner slides in to y = -50, stays until 2.5 s after the start including its 0.5 s
        // slide, then slides back to y = 50 and clears exitReady.
        finishObj.GetComponent<RectTransform>().DOKill();
        finishObj.GetComponent<RectTransform>().DOAnchorPosY(-50, 0.5f);
        yield return new WaitForSeconds(2.5f);
        finishObj.GetComponent<RectTransform>().DOAnchorPosY(50, 0.5f);
        exitReady = false;
    }

    public void ObjAniStart(float size, float startDelay)
    {
        // Element a starts at startDelay + 0.3·a, so with startDelay 0 four elements start at 0,
        // 0.3, 0.6 and 0.9 s.
        for (int a = 0; a < startAniObjSet.Length; a++)
            startAniObjSet[a].DOScale(size, 0.5f).SetEase(Ease.OutBack).SetDelay(startDelay + 0.3f * a);
    }
}
