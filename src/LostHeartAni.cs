/*
 * Plays a short lost-heart effect on its own object. After two frames it rises by a stage-scaled
 * distance, 0.1 * 5 / width (or / size on big maps), so width 10 gives 0.05, over 0.8 s. It fades
 * out from 0.4 s to 1.0 s, moves under its grandparent 5 units lower in z, and is destroyed after
 * 1.05 s.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class LostHeartAni : MonoBehaviour {

    public SpriteRenderer myImg;
   
	// Use this for initialization
	void Start () {
        StartCoroutine(HeartAniStart());
	}

    IEnumerator HeartAniStart()
    {
        float mapSize = gameObject.transform.parent.parent.localScale.x;

        yield return null;
        yield return null;

        float moveSize = 0;
        if (!Singleton<DataBase>.GetInstance.curStageData.bigMap)
        {
            moveSize = 0.1f * (5.0f / Singleton<DataBase>.GetInstance.curStageData.width);
        }
        else
        {
            moveSize = 0.1f * (5.0f / Singleton<DataBase>.GetInstance.curStageData.size);
        }

        gameObject.transform.DOLocalMoveY(moveSize, 0.8f).SetRelative(true);
        myImg.DOColor(new Color(1,1,1,0), 0.6f).SetDelay(0.4f);
        gameObject.transform.SetParent(gameObject.transform.parent.parent);
        gameObject.transform.position += new Vector3(0, 0, -5f);
        yield return new WaitForSeconds(0.4f);
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(0.45f);

        Destroy(gameObject);
    }

   
    
}
