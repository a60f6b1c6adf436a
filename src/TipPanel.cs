/*
 * Runs a tip popup that plays one of two looping tutorial animations, one for cancel and one for
 * autofill, using DOTween color, scale and punch tweens driven by coroutines. OpenPanel activates
 * the panel and scales it in, and OnEnable registers ClosePanel as the DataBase popup delegate.
 * ClosePanel plays the cloud animations, scales the panel out, clears that delegate and
 * deactivates the object. Each tip button first calls ResetPanel, which stops both coroutines,
 * kills the children's tweens and restores the starting colors. Each tip then runs an intro
 * coroutine that fades in its first and second image sets and hands its coroutine field over to an
 * endless loop coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipPanel : MonoBehaviour
{
    /// <summary>
    /// Holds whichever cancel stage is running, first StartCancel and then LoopCancel, so
    /// StopMyCoroutine can stop it; autoFillRoutine does the same for the autofill stages.
    /// </summary>
    private Coroutine cancelRoutine;
    private Coroutine autoFillRoutine;
    
    public GameObject cancelBtn;
    public GameObject autofillBtn;
    
    /// <summary>
    /// The first set is dimmed to 0.4 alpha on reset and made fully opaque by the intro; the second
    /// set starts invisible and fades in one second later.
    /// </summary>
    public GameObject cancelFirstImgSet;
    public GameObject cancelSecondImgSet;
    public Image cancelChangeFingerImg;
    public Image cancelPointerImg;
    public Image cancelNameImg;
    public Image cancelFillImg1;
    public Image cancelFillImg2;
    public Image touchImg;
    /// <summary>
    /// LoopCancel swaps between these two sprites: one finger while resting and two fingers at the
    /// touch.
    /// </summary>
    public Sprite oneFingerSpr;
    public Sprite twoFingerSpr;

    public GameObject autoFillFirstImgSet;
    public GameObject autoFillSecondImgSet;
    public Image autoFillPointerImg;
    public Image autoFillImg1;
    public Image autoFillImg2;
    public Image autoFillImg3;
    public Image autoFillImg4;
    public Image autoFillCheckImg1;
    public Image autoFillCheckImg2;
    public Image autoFillFingerImg;
    public Image autoFillClickImg;
    public Text autoFillCheckText;
    /// <summary>
    /// Target color for autofill highlights; autoFillFadeOutColor is their resting color.
    /// </summary>
    public Color autoFillColor;
    public Color autoFillFadeOutColor;

    /// <summary>
    /// OpenPanel scales this by screen aspect ratio, separately from the root's open and close
    /// scale tween.
    /// </summary>
    public RectTransform tipPopupSize;
    
    public CloudAnimation[] cloudAniSet;

    /// <summary>
    /// OpenPanel activates the object before tweening, so this runs on every open and the panel
    /// always appears with no tip playing and both buttons shown.
    /// </summary>
    private void OnEnable()
    {
        ResetPanel();
        cancelBtn.SetActive(true);
        autofillBtn.SetActive(true);
        // The completion callback in ClosePanel sets this back to null.
        DataBase.GetInstance.pupUpDelegate = ClosePanel;
    }

    /// <summary>
    /// Puts every tutorial element back in its starting look. Each intro only tweens toward end
    /// colors, so each tip relies on this reset to supply the colors it fades from.
    /// </summary>
    private void ResetPanel()
    {
        // Coroutines stop first so that no loop step recolors an element after the reset.
        StopMyCoroutine();

        // Kills the tutorial tweens on the panel's children only; the panel's own open or close
        // scale tween and every tween elsewhere in the game keep running.
        foreach (Component child in GetComponentsInChildren<Component>(true))
        {
            if (child != transform)
            {
                child.DOKill();
            }
        }
        
        autoFillCheckImg1.color = new Color(1, 1, 1, 0f);
        autoFillCheckImg2.color = new Color(1, 1, 1, 0f);
        autoFillFingerImg.color = new Color(1, 1, 1, 0f);
        autoFillClickImg.color = new Color(1, 1, 1, 0f);
        autoFillCheckText.color = new Color(0, 0, 0, 1);
        // Only direct children of each set are reset, and a child with an Image is treated as an
        // image even if it also has a Text; grandchildren keep their colors.
        autoFillSecondImgSet.GetComponent<Image>().color =  new Color(1, 1, 1, 0f);
        for (int i = 0; i < autoFillSecondImgSet.transform.childCount; i++)
        {
            var img = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.color = new Color(1, 1, 1, 0f);
            }
            else if(text != null)
            {
                text.color = new Color(1, 1, 1, 0f);
            }
        }
        autoFillPointerImg.color = new Color(1, 1, 1, 0);
        autoFillImg3.color = autoFillFadeOutColor;
        autoFillImg4.color = autoFillFadeOutColor;
        // The first set stays visible but faded at 0.4 alpha until a tip is chosen.
        autoFillFirstImgSet.GetComponent<Image>().color =  new Color(1, 1, 1, 0.4f);
        for (int i = 0; i < autoFillFirstImgSet.transform.childCount; i++)
        {
            var img = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.color = new Color(1, 1, 1, 0.4f);
            }
            else if(text != null)
            {
                text.color = new Color(1, 1, 1, 0.4f);
            }
        }
        // Color addition works per channel, so these two get the fade-out color with 0.4 more
        // alpha; a fade-out alpha of 0 gives 0.4, matching the dimmed set.
        autoFillImg1.color = autoFillFadeOutColor + new Color(0,0,0,0.4f);
        autoFillImg2.color = autoFillFadeOutColor + new Color(0,0,0,0.4f);
        
        cancelNameImg.color = new Color(1,1,1,0);
        touchImg.color = new Color(1,1,1,0);
        // Fill images start opaque at scale 1, the state LoopCancel fades and shrinks them from.
        cancelFillImg1.color = new Color(1,1,1,1);
        cancelFillImg2.color = new Color(1,1,1,1);
        cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        cancelChangeFingerImg.sprite = oneFingerSpr;
        cancelSecondImgSet.GetComponent<Image>().color =  new Color(1, 1, 1, 0f);
        for (int i = 0; i < cancelSecondImgSet.transform.childCount; i++)
        {
            var img = cancelSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = cancelSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.color = new Color(1, 1, 1, 0f);
            }
            else if(text != null)
            {
                text.color = new Color(1, 1, 1, 0f);
            }
        }
        cancelPointerImg.color = new Color(1,1,1,0);
        cancelFirstImgSet.GetComponent<Image>().color =  new Color(1, 1, 1, 0.4f);
        for (int i = 0; i < cancelFirstImgSet.transform.childCount; i++)
        {
            var img = cancelFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = cancelFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.color = new Color(1, 1, 1, 0.4f);
            }
            else if(text != null)
            {
                text.color = new Color(1, 1, 1, 0.4f);
            }
        }
    }

    /// <summary>
    /// The null checks let this run when no tip is playing, and clearing both fields keeps later
    /// calls from stopping a stale routine.
    /// </summary>
    private void StopMyCoroutine()
    {
        if (cancelRoutine != null)
        {
            StopCoroutine(cancelRoutine);
        }
        if (autoFillRoutine != null)
        {
            StopCoroutine(autoFillRoutine);
        }
        cancelRoutine = null;
        autoFillRoutine = null;
    }

    /// <summary>
    /// Hides only the autofill button while its tip plays, leaving the cancel button to switch to
    /// the other tip.
    /// </summary>
    public void StartAutoFillTip()
    {
        ResetPanel();
        cancelBtn.SetActive(true);
        autofillBtn.SetActive(false);
        
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);

        autoFillRoutine = StartCoroutine(StartAutoFill());
    }

    /// <summary>
    /// Timeline: at 0 s the first set fades in over 0.5 s, at 1 s the pointer fades in, at 2 s the
    /// second set and highlights fade in, and at 2.5 s the loop takes over.
    /// </summary>
    private IEnumerator StartAutoFill()
    {
        autoFillFirstImgSet.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
        for (int i = 0; i < autoFillFirstImgSet.transform.childCount; i++)
        {
            var img = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = autoFillFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
            else if(text != null)
            {
                text.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
        }
        // Any tween still on these images is removed so the new fade alone drives their color.
        autoFillImg1.DOKill();
        autoFillImg2.DOKill();
        autoFillImg1.DOColor(autoFillColor, 0.5f);
        autoFillImg2.DOColor(autoFillColor, 0.5f);
        
        yield return new WaitForSeconds(1);

        // The pointer is forced to alpha 0 so its fade always starts from invisible.
        autoFillPointerImg.color = new Color(1, 1, 1, 0);
        autoFillPointerImg.DOColor(new Color(1, 1, 1, 1), 0.5f);
        
        yield return new WaitForSeconds(1);
        
        autoFillSecondImgSet.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
        for (int i = 0; i < autoFillSecondImgSet.transform.childCount; i++)
        {
            var img = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = autoFillSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
            else if(text != null)
            {
                text.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
        }
        
        autoFillImg3.DOKill();
        autoFillImg4.DOKill();
        autoFillCheckText.DOKill();
        autoFillCheckImg1.DOKill();
        autoFillCheckImg2.DOKill();
        autoFillFingerImg.DOKill();
        autoFillImg3.DOColor(autoFillColor, 0.5f);
        autoFillImg4.DOColor(autoFillColor, 0.5f);
        // The check text ends opaque black, the same color LoopAutoFill snaps it to at the start
        // of each cycle.
        autoFillCheckText.DOColor(new Color(0, 0, 0, 1), 0.5f);
        autoFillClickImg.DOKill();
        autoFillClickImg.color = new Color(1, 1, 1, 0);
        
        yield return new WaitForSeconds(0.5f);
        
        // The field is pointed at the loop before this coroutine ends, so StopMyCoroutine stops
        // the live loop rather than a finished intro.
        autoFillRoutine = null;
        autoFillRoutine = StartCoroutine(LoopAutoFill());
    }

    /// <summary>
    /// Runs until stopped, with 4.3 s of waits per cycle (1 + 1 + 0.3 + 2). The text turns white as
    /// the finger and click images appear, then the two check marks fade in 0.3 s apart and stay
    /// for 2 s.
    /// </summary>
    private IEnumerator LoopAutoFill()
    {
        while (true)
        {
            // These snaps do not kill tweens; the last 0.2 s tween ended 2 s earlier.
            autoFillCheckText.color = new Color(0, 0, 0, 1);
            autoFillCheckImg1.color = new Color(1, 1, 1, 0);
            autoFillCheckImg2.color = new Color(1, 1, 1, 0);
            autoFillFingerImg.color = new Color(1, 1, 1, 0);
            autoFillClickImg.color = new Color(1, 1, 1, 0);
            
            yield return new WaitForSeconds(1);
            
            autoFillCheckText.DOColor(new Color(1, 1, 1, 1), 0.2f);
            autoFillFingerImg.DOColor(new Color(1, 1, 1, 1), 0.2f);
            autoFillClickImg.DOColor(autoFillColor, 0.2f);

            yield return new WaitForSeconds(1);

            autoFillCheckImg1.DOColor(new Color(1, 1, 1, 1), 0.2f);
            yield return new WaitForSeconds(0.3f);
            autoFillCheckImg2.DOColor(new Color(1, 1, 1, 1), 0.2f);

            yield return new WaitForSeconds(2);
        }
    }


    /// <summary>
    /// The mirror of StartAutoFillTip: hides the cancel button and leaves the autofill button
    /// shown.
    /// </summary>
    public void StartCancelTip()
    {
        ResetPanel();
        cancelBtn.SetActive(false);
        autofillBtn.SetActive(true);
        
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        
        cancelRoutine = StartCoroutine(StartCancel());
    }

    /// <summary>
    /// Timeline: first set at 0 s, pointer at 1 s, second set at 2 s, and the loop starts in the
    /// same frame as the second set's fade, without the extra half-second wait of the autofill
    /// intro.
    /// </summary>
    private IEnumerator StartCancel()
    {
        cancelFirstImgSet.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
        
        for (int i = 0; i < cancelFirstImgSet.transform.childCount; i++)
        {
            var img = cancelFirstImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = cancelFirstImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
            else if(text != null)
            {
                text.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
        }

        yield return new WaitForSeconds(1);
        
        cancelPointerImg.color = new Color(1, 1, 1, 0);
        cancelPointerImg.DOColor(new Color(1, 1, 1, 1), 0.5f);
        
        yield return new WaitForSeconds(1);
        
        cancelSecondImgSet.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
        for (int i = 0; i < cancelSecondImgSet.transform.childCount; i++)
        {
            var img = cancelSecondImgSet.transform.GetChild(i).GetComponent<Image>();
            var text = cancelSecondImgSet.transform.GetChild(i).GetComponent<Text>();
            if (img != null)
            {
                img.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
            else if(text != null)
            {
                text.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }
        }

        // The name and touch images are cleared so the loop's first cycle starts from invisible.
        cancelNameImg.DOKill();
        cancelNameImg.color = new Color(1, 1, 1, 0);
        
        touchImg.DOKill();
        touchImg.color = new Color(1, 1, 1, 0);

        cancelRoutine = null;
        cancelRoutine = StartCoroutine(LoopCancel());
    }
    /// <summary>
    /// Runs until stopped, with 3.3 s of waits per cycle (1 + 0.3 + 2). The finger swaps to two,
    /// the touch image punches, then the name appears while both fills fade out and shrink.
    /// </summary>
    private IEnumerator LoopCancel()
    {
        while (true)
        {
            // The 1 s fill tweens finished 1 s before this point, so setting the values directly
            // starts the next cycle cleanly.
            touchImg.color = new Color(1, 1, 1, 0);
            cancelNameImg.color = new Color(1, 1, 1, 0);
            cancelFillImg1.color = new Color(1, 1, 1, 1);
            cancelFillImg2.color = new Color(1, 1, 1, 1);
            cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            cancelChangeFingerImg.sprite = oneFingerSpr;
            
            yield return new WaitForSeconds(1);

            cancelChangeFingerImg.sprite = twoFingerSpr;
            
            touchImg.color = new Color(1, 1, 1, 1);
            // Punch of 0.1 for 0.3 s with vibrato 10 and elasticity 1; the next 0.3 s wait matches
            // its length.
            touchImg.rectTransform.DOPunchScale(new Vector2(0.1f,0.1f), 0.3f, 10, 1);
            
            yield return new WaitForSeconds(0.3f);

            cancelNameImg.DOColor(new Color(1, 1, 1, 1), 0.2f);
            cancelFillImg1.DOColor(new Color(1, 1, 1, 0), 1f);
            cancelFillImg2.DOColor(new Color(1, 1, 1, 0), 1f);
            // Fills shrink to 0.8 while reaching alpha 0, both over 1 s.
            cancelFillImg1.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);
            cancelFillImg2.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);
            
            yield return new WaitForSeconds(2);
        }
        
        
    }

    /// <summary>
    /// The clouds start at the same time as the 0.5 s InBack shrink, and the panel is hidden only
    /// when the shrink completes.
    /// </summary>
    public void ClosePanel()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        
        foreach (var cloud in cloudAniSet)
        {
            cloud.CloudStartAni();
        }
        
        // Removes an open tween that may still be running, so the two scale tweens do not fight.
        gameObject.transform.DOKill();
        gameObject.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(()=>
        {
            DataBase.GetInstance.pupUpDelegate = null;
            // Deactivating stops this object's coroutines, so a tip loop does not keep running
            // while the panel is hidden.
            gameObject.SetActive(false);
        });
    }
    
    public void OpenPanel()
    {
        gameObject.SetActive(true);
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        
        gameObject.transform.DOKill();
        // Starting from scale 0 makes the panel grow from nothing even when it is reopened during
        // a close.
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        
        // Height over width picks the size: 1920x1080 gives 0.5625, so 0.95; 1280x900 gives about
        // 0.703, so 0.9; 1024x768 gives 0.75, so 0.8. A portrait screen gives more than 1 and also
        // falls to 0.8.
        float width = Screen.width;
        float height = Screen.height;
        if(height / width < 0.6566667f)
        {
            tipPopupSize.localScale = new Vector3(0.95f, 0.95f, 1f);
        }
        else if(height / width < 0.74f)
        {
            tipPopupSize.localScale = new Vector3(0.9f, 0.9f, 1f);
        }
        else
        {
            tipPopupSize.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        
        gameObject.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }
}
