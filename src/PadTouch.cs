/*
 * Fill-mode button on the pad: pressing it plays a click and switches gameManager and the UI to
 * tileFillMode. In PAD mode it also ends the current touch, turns pad drag off if it is on, and
 * sets padClickOn, which releasing clears after PadModeSelect.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class PadTouch : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

    public GameManager gameManager;
    public GameUImanager gameUIManager;

    public bool tileFillMode = true;

	public void OnPointerDown(PointerEventData eventData)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        gameManager.ChangeFillMode(tileFillMode);
        gameUIManager.tileFillImgChange(tileFillMode);

        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.TouchEnd();
            //두 눌림을 방지하기 위해 Click을 허용하기 전에 Drag를 사용불가로 변경
            if (gameManager.padDragOn)
            {
                gameManager.UsePadDrag();
            }
            gameManager.padClickOn = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameUIManager.PadModeSelect();
            gameManager.padClickOn = false;
        }
    }
	
}
