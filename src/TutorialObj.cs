using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Touch-only tutorial. It shows the zoom hint until the board is zoomed past 1.05, then the move
/// hint, and closes once the board is moved.
/// </summary>
public class TutorialObj : MonoBehaviour {
    public GameObject gamePanel;
    public GameObject gameBoard;

    public GameManager gameManager;     // 게임 매니저

    public RectTransform objSet;        // 이미지 셋
    public Vector2 movePos;             // 타겟 장소

    public Image handImg;               // 손가락 이미지

    public Sprite zoomOutHand;          // 축소 손가락 이미지
    public Sprite zoomInHand;           // 확대 손가락 이미지

    public Image zoomOutImg1;           // 축소 이미지
    public Image zoomOutImg2;           // 축소 마우스 이미지

    public Image zoomInImg1;            // 확대 이미지
    public Image zoomInImg2;            // 확대 마우스 이미지

    public Image movePointerImg;        // 이동 화살표 이미지

    public Image zoomText;              // 확대 글씨
    public Image moveText;              // 이동 글씨

    private Coroutine myRoutine;        // routine시작시 담을 코루틴
    private Coroutine tutorialCheckRoutine;  // 튜토리얼을 다시 확인하기 위한 코루틴
    private int tutorialNum;            // 튜토리얼 인덱스 - 0: 확대 1: 이동

    private void OnEnable()
    {
        // Pops in from scale 0 every time it is enabled, and both loops restart on each enable.
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        gameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutBack);
        myRoutine = StartCoroutine(ZoomTutorialStart());
        tutorialCheckRoutine = StartCoroutine(ChangeTutorial());
    }

    /// <summary>
    /// Re-checks once per frame by starting itself again at the end. The restart is skipped once
    /// the object is inactive.
    /// </summary>
    IEnumerator ChangeTutorial() {
        // 튜토리얼 가능 상황 감시
        yield return null;
        // Keeps the tutorial over gamePanel in screen space.
        gameObject.transform.position = Camera.main.WorldToScreenPoint(gamePanel.transform.position);

        if (gameManager.controllerType != GameManager.CONTROLLERTYPE.TOUCH) gameObject.SetActive(false);

        if(tutorialNum == 0) {
            // Zooming in counts above 1.05, but going back needs 1.01 or less. A scale in between
            // therefore never flips the hints.
            if(gameBoard.transform.localScale.x > 1.05f) {
                tutorialNum = 1;
                if(myRoutine != null) StopCoroutine(myRoutine);
                myRoutine = null;
                myRoutine = StartCoroutine(MoveTutorialStart());
                // The 3s pause holds off the checks, and movePos is taken only after it, so the
                // zoom gesture itself does not count as a move.
                yield return new WaitForSeconds(3);
                movePos = gameBoard.transform.localPosition;
            }
        }
        else {
            // Any axis more than 0.05 from movePos closes the tutorial. For example, with movePos
            // at (0,0), a board at (0.06,0) closes it.
            if(
                gameBoard.transform.localPosition.x > movePos.x + 0.05f || 
                gameBoard.transform.localPosition.x < movePos.x - 0.05f ||
                gameBoard.transform.localPosition.y > movePos.y + 0.05f ||
                gameBoard.transform.localPosition.y < movePos.y - 0.05f
            ) {
                // Stops both loops, this one included, before the fade-out.
                StopAllCoroutines();
                TutorialClose();
                yield break;
            }

            if(gameBoard.transform.localScale.x <= 1.01f) {
                tutorialNum = 0;
                if(myRoutine != null) StopCoroutine(myRoutine);
                myRoutine = null;
                myRoutine = StartCoroutine(ZoomTutorialStart());
            }
        }

        if(gameObject.activeSelf) {
            // 오브젝트가 활성화되어있으면 다시 시작
            tutorialCheckRoutine = null;
            tutorialCheckRoutine = StartCoroutine(ChangeTutorial());
        }
    }

    /// <summary>
    /// Fades every child to transparent white over 0.5s. Only a finished Image fade disables the
    /// object, so with no Image children it stays active.
    /// </summary>
    void TutorialClose() {
        Image img;
        Text text;
        for (int i = 0; i < objSet.transform.childCount; i++)
        {
            img = objSet.transform.GetChild(i).GetComponent<Image>();
            text = objSet.transform.GetChild(i).GetComponent<Text>();
            if(img != null) {
                img.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f).OnComplete(()=> {
                    gameObject.SetActive(false);
                    
                });
            }
            else if(text != null) {
                text.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f);
            }
        }
    }

    /// <summary>
    /// One cycle takes 3.6s: 0.5 + 0.5 + 0.5 + 2.1.
    /// </summary>
    IEnumerator MoveTutorialStart() {
        handImg.enabled = true;                 // 손가락 활성화
        handImg.sprite = zoomOutHand;           // 축소 손가락 이미지로 변경

        zoomOutImg1.enabled = false;            // 축소 이미지 비활성화
        zoomOutImg2.enabled = false;            // 마우스 축소 이미지 비활성화

        zoomInImg1.enabled = false;             // 확대 이미지 비활성화
        zoomInImg2.enabled = false;             // 마우스 확대 이미지 비활성화

        movePointerImg.enabled = false;         // 이동 화살표 비활성화

        zoomText.enabled = false;               // 확대 글씨 비활성화
        moveText.enabled = false;               // 이동 글씨 비활성화

        yield return new WaitForSeconds(0.5f);

        zoomOutImg1.enabled = true;             // 축소 이미지 활성화
        zoomOutImg2.enabled = false;            // 마우스 축소 이미지 비활성화

        zoomInImg1.enabled = false;             // 확대 이미지 비활성화
        zoomInImg2.enabled = false;             // 마우스 확대 이미지 비활성화

        yield return new WaitForSeconds(0.5f);

        zoomOutImg2.enabled = true;             // 마우스 축소 이미지 활성화

        yield return new WaitForSeconds(0.5f);

        moveText.enabled = true;                // 이동 글씨 활성화
        movePointerImg.enabled = true;          // 이동 화살표 활성화

        objSet.DOLocalMove(new Vector2(-80f, 80f), 2f);     // 이미지 셋 이동

        // The 2.1s wait lets the 2s move finish before the set snaps back to the origin.
        yield return new WaitForSeconds(2.1f);

        objSet.DOKill();                        // 효과 중지
        objSet.anchoredPosition = new Vector2(0f, 0f);      // 위치 초기화

        myRoutine = null;
        // The new handle is stored so ChangeTutorial can stop the current cycle.
        myRoutine = StartCoroutine(MoveTutorialStart());
    }

    /// <summary>
    /// One cycle takes 2.5s: 0.5 + 0.5 + 0.5 + 1.
    /// </summary>
    IEnumerator ZoomTutorialStart() {
        handImg.enabled = true;                 // 손가락 활성화
        handImg.sprite = zoomOutHand;           // 축소 손가락 이미지로 변경

        zoomOutImg1.enabled = false;            // 축소 이미지 비활성화
        zoomOutImg2.enabled = false;            // 마우스 축소 이미지 비활성화

        zoomInImg1.enabled = false;             // 확대 이미지 비활성화
        zoomInImg2.enabled = false;             // 마우스 확대 이미지 비활성화

        movePointerImg.enabled = false;         // 이동 화살표 비활성화

        zoomText.enabled = false;               // 확대 글씨 비활성화
        moveText.enabled = false;               // 이동 글씨 비활성화

        yield return new WaitForSeconds(0.5f);

        zoomOutImg1.enabled = true;             // 축소 이미지 활성화
        zoomOutImg2.enabled = false;            // 마우스 축소 이미지 비활성화

        zoomInImg1.enabled = false;             // 확대 이미지 비활성화
        zoomInImg2.enabled = false;             // 마우스 확대 이미지 비활성화

        yield return new WaitForSeconds(0.5f);

        zoomOutImg2.enabled = true;             // 마우스 축소 이미지 활성화

        yield return new WaitForSeconds(0.5f);

        handImg.sprite = zoomInHand;            // 손가락 이미지를 확대로 변경
        zoomOutImg1.enabled = false;            // 축소 이미지 비활성화
        zoomOutImg2.enabled = false;            // 마우스 축소 이미지 비활성화

        zoomInImg1.enabled = true;              // 확대 이미지 활성화
        zoomInImg2.enabled = true;              // 마우스 확대 이미지 활성화

        zoomText.enabled = true;                // 확대 글씨 활성화

        yield return new WaitForSeconds(1);
        myRoutine = null;
        myRoutine = StartCoroutine(ZoomTutorialStart());
    }
}
