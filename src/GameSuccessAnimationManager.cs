/*
 * Plays a timed success reveal when the object starts. Start launches SuccessAniStart, which first
 * calls SuccessImageSetting to fill clueImg and clueStr. That data comes from gameManager when it
 * is set; otherwise a fixed clue string is chosen by system language. The coroutine then shows the
 * clue and steps through the smoke frames while scaling in the panel and the list button. Finally
 * it slides the character in and flips its head and hand sprites. The list button's scale tween
 * calls gameUIManager.ShowAd when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class GameSuccessAnimationManager : MonoBehaviour {

	public GameManager gameManager;		//임시 :: 만약 인게임에서 넘어왔다면 등록해주세요 :: 아니라면 만
    public GameUImanager gameUIManager;

    public Sprite[] failSmokeSpr = new Sprite[5];

    public Image smokeImg;

    public Image clueImgObj;
    public Text clueTextObj;
    public Image charactorAniObj;
    public Image charactorHandAniObj;

    public Sprite[] witchHeadSpr;
    public Sprite[] witchHandSpr;

    private float aniSpeed = 0.2f;
  
    public GameObject listBtn;
    public RectTransform panelObj;

    [HideInInspector]
    public Sprite clueImg;
    public string clueStr;

    private Coroutine SuccessRoutine;

    // Use this for initialization
    void Start () {
        SuccessRoutine = StartCoroutine(SuccessAniStart());
	}
	
	IEnumerator SuccessAniStart()
    {
        // The list button is made non-interactable only when a gameManager is assigned.
        if (gameManager != null)
        {
            listBtn.GetComponent<Button>().interactable = false;
        }

        SuccessImageSetting();

        //Setting
        smokeImg.color = new Color(1f, 1f, 1f, 0);
        // Zero scale hides both objects so the later DOScale tweens grow them into view.
        listBtn.transform.localScale = Vector2.zero;
        panelObj.localScale = Vector2.zero;
        charactorHandAniObj.enabled = false;
        // Fades the panel image toward 0.7 alpha over 1 s, then back, looping forever (Yoyo with
        // -1 loops).
        panelObj.gameObject.GetComponent<Image>().DOFade(0.7f, 1).SetLoops(-1, LoopType.Yoyo);

        yield return null;
        clueImgObj.sprite = clueImg;
        clueTextObj.text = clueStr;

        //Ani 
        smokeImg.color = new Color(1f, 1f, 1f, 0);
        // The 1 s fade runs alongside the frame swaps. With aniSpeed 0.2, frames change at 0, 0.1,
        // 0.2, 0.3 and 0.5 s, so failSmokeSpr needs at least 5 entries.
        smokeImg.DOFade(1, 1);
        smokeImg.sprite = failSmokeSpr[0];
        yield return new WaitForSeconds(0.1f);
        smokeImg.sprite = failSmokeSpr[1];
        yield return new WaitForSeconds(0.1f);
        smokeImg.sprite = failSmokeSpr[2];
        // The panel starts its 0.5 s OutBack grow to 0.9 together with the third smoke frame.
        panelObj.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        smokeImg.sprite = failSmokeSpr[3];
        yield return new WaitForSeconds(aniSpeed);
        smokeImg.DOFade(0, 1);
        smokeImg.sprite = failSmokeSpr[4];
        yield return new WaitForSeconds(1);
        // With aniSpeed 0.2 the button grows over 0.6 s, and the ad is shown only after that tween
        // completes.
        listBtn.transform.DOScale(1, aniSpeed * 3).SetEase(Ease.OutBack).OnComplete(() =>
        {
            gameUIManager.ShowAd();
        });
        charactorAniObj.rectTransform.DOAnchorPos(new Vector2(278, 30), 2).SetEase(Ease.OutQuad);
        // Waits the full 2 s of the move, so the hand appears once the character has arrived.
        yield return new WaitForSeconds(2);
        charactorHandAniObj.enabled = true;
        // The head uses indexes 1 and 2 and the hand uses 0 to 3, so the arrays need at least 3
        // and 4 sprites.
        charactorAniObj.sprite = witchHeadSpr[1];
        charactorHandAniObj.sprite = witchHandSpr[0];
        yield return new WaitForSeconds(0.15f);
        charactorHandAniObj.sprite = witchHandSpr[1];
        yield return new WaitForSeconds(0.15f);
        charactorHandAniObj.sprite = witchHandSpr[2];
        yield return new WaitForSeconds(0.15f);
        charactorHandAniObj.sprite = witchHandSpr[3];
        yield return new WaitForSeconds(0.4f);
        charactorAniObj.sprite = witchHeadSpr[2];
        yield return new WaitForSeconds(0.4f);
        charactorAniObj.sprite = witchHeadSpr[1];
    }

     IEnumerator SuccessObjLoopAni()
    {
        yield return new WaitForSeconds(aniSpeed * 3);
        yield return new WaitForSeconds(Random.Range(1f, 4f));
        StartCoroutine(SuccessObjLoopAni());
    }


    void SuccessImageSetting()
    {
        if(gameManager != null)
        {
            // colorSet is read as [x, y] over width by height, so it must cover at least that
            // size.
            Texture2D textureObj = new Texture2D(gameManager.width, gameManager.height);
            textureObj.wrapMode = TextureWrapMode.Clamp;
            textureObj.filterMode = FilterMode.Point;
            Rect rectObj = new Rect(0, 0, textureObj.width, textureObj.height);
            // Pixels per unit equals the width, so the sprite is one world unit wide. Pixels
            // written later still show because the sprite shares this texture.
            clueImg = Sprite.Create(textureObj, rectObj, new Vector2(.5f, .5f), textureObj.width);

            //기존 색 적용
            for (int x = 0; x < textureObj.width; x++)
            {
                for (int y = 0; y < textureObj.height; y++)
                {
                    textureObj.SetPixel(x, y, gameManager.colorSet[x, y]);

                    //화이트 => 투명하게 변경
                    if (textureObj.GetPixel(x, y)== Color.white)
                    {
                        textureObj.SetPixel(x, y, new Color(0, 0, 0, 0));
                    }
                }
            }
            // Uploads the SetPixel changes; without this the sprite would not show the copied
            // colors.
            textureObj.Apply();
            clueStr = gameManager.imageName;
        }
        else
        {
            //for Z-test
            if (Application.systemLanguage == SystemLanguage.French)
            {
                clueStr = "talon haut";
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                clueStr = "hoher Absatz";
            }
            else if (Application.systemLanguage == SystemLanguage.Korean)
            {
                clueStr = "하이힐";
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                clueStr = "ハイヒール";
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                clueStr = "tacón alto";
            }
            else if (Application.systemLanguage == SystemLanguage.Russian)
            {
                clueStr = "Высокие каблуки";
            }
            else
            {
                clueStr = "High Heel";
            }
        }
    }
}
