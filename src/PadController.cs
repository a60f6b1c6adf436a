/*
 * Direction button for the on-screen pad. While gameManager is in PAD mode, pressing it starts pad
 * movement in dir, and releasing or leaving it stops movement; the sprite switches between
 * touchOnSprSet and touchOffSprSet. Both arrays are indexed by (int)dir - 1, so direction value 1
 * uses element 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PadController : MonoBehaviour,IPointerExitHandler,IPointerEnterHandler,IPointerDownHandler,IPointerUpHandler {

    public Image myImage;
    public GameManager gameManager;

    public GameManager.DIRECTION dir;
    public Sprite[] touchOnSprSet;
    public Sprite[] touchOffSprSet;

	public void OnPointerDown(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.StartPadMove(dir);
            myImage.sprite = touchOnSprSet[(int)dir - 1];
        }
    }

    /// <summary>
    /// Entering lets a held press slide from one button to the next. In the Windows editor this
    /// needs the left mouse button down; on Android and iOS it needs an active touch and stops the
    /// previous direction first. Otherwise the button only shows its off sprite, and on other
    /// platforms nothing happens.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.GetMouseButton(0))
            {
                gameManager.StartPadMove(dir);
                myImage.sprite = touchOnSprSet[(int)dir - 1];
            }
            else
            {
                myImage.sprite = touchOffSprSet[(int)dir-1];
                return;
            }
        }
        else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.touchCount > 0)
            {
                gameManager.StopPadMove();
                myImage.sprite = touchOffSprSet[(int)dir - 1];

                gameManager.StartPadMove(dir);
                myImage.sprite = touchOnSprSet[(int)dir - 1];
            }
            else
            {
                myImage.sprite = touchOffSprSet[(int)dir-1];
                return;
            }
        }
    }

   

    public void OnPointerExit(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.StopPadMove();
            myImage.sprite = touchOffSprSet[(int)dir - 1];
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.StopPadMove();
            myImage.sprite = touchOffSprSet[(int)dir - 1];
        }
    }	
}
