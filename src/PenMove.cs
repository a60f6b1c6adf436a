using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drags the pen cursor across the board and keeps it inside minPos and maxPos.
/// </summary>
public class PenMove : MonoBehaviour,IDragHandler,IEndDragHandler,IPointerDownHandler {

    public GameManager gameManager;
    public GameObject penObj;

    public Transform minPos;
    public Transform maxPos;

    Vector2 offSet = Vector3.zero;

    Vector2 beforePos = Vector3.zero;

    public void OnPointerDown(PointerEventData eventData)
    {
        //드래그를 처음 시작한 시점에서 터치한 곳과 중심체 중점 간의 간격을 계산
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Storing where the finger is relative to the handle stops the pen jumping to the
            // touch point when a drag starts.
            offSet = (Vector2)Input.mousePosition - (Vector2)this.gameObject.transform.position;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            offSet = (Vector2)Input.GetTouch(0).position - (Vector2)this.gameObject.transform.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 touchPos = Vector2.zero;
        //터치 위치 추적
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            touchPos = Input.mousePosition;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            touchPos = Input.GetTouch(0).position;
        }
        //마우스 포지션 보정 점을 찍힌 자리로 이동시키는 계산.
        //예를들어 원의 반지름이 20이고 1에서 11로 이동한다면 포인터 마우스 포지션에서 20뺀 값, 즉 -9로 이동시켜야한다.
        Vector2 dragPos = touchPos + ((Vector2)penObj.transform.position - (Vector2)this.gameObject.transform.position) - offSet;
        
        Vector3 minPosNum = Camera.main.WorldToScreenPoint(minPos.position);
        Vector3 maxPosNum = Camera.main.WorldToScreenPoint(maxPos.position);

        // Clamps to the screen position of the bounds, checking each axis on its own.
        if (dragPos.x <= minPosNum.x)
        {
            dragPos = new Vector2(minPosNum.x, dragPos.y);
        }
        else if (dragPos.x >= maxPosNum.x)
        {
            dragPos = new Vector2(maxPosNum.x, dragPos.y);
        }
        if (dragPos.y <= minPosNum.y)
        {
            dragPos = new Vector2(dragPos.x, minPosNum.y);
        }
        else if (dragPos.y >= maxPosNum.y)
        {
            dragPos = new Vector2(dragPos.x, maxPosNum.y);
        }

        penObj.transform.position = dragPos;

        beforePos = penObj.transform.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (null == gameManager.dragList || gameManager.dragList.Count == 0) { return; }
        // Snaps the pen to the centre of the last dragged tile.
        Vector2 pos = gameManager.dragList[gameManager.dragList.Count-1].transform.position;
        Vector2 realPos = Camera.main.WorldToScreenPoint(pos);
        penObj.transform.position = realPos;
        //리스트에 담기는 오브젝트들은 일정 크기가 있으므로 중점에 옮겨준다.
        offSet = Vector3.zero;
    }

}
