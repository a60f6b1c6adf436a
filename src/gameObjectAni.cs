/*
 * Two components that play DOTween animations already on their GameObject and replay them after
 * random delays. GameObjAni plays its DOTweenAnimation at Start, and RestartAni replays it after
 * 6–11 s. gameObjectAni waits 10–29 s before playing its DOTweenPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class GameObjAni : MonoBehaviour
{
    private DOTweenAnimation tweenAni;

    // Use this for initialization
    void Start()
    {
        tweenAni = gameObject.GetComponent<DOTweenAnimation>();
        tweenAni.DOPlay();
    }

    public void RestartAni()
    {
        StartCoroutine(_RestartAni());
    }
    IEnumerator _RestartAni()
    {
        yield return new WaitForSeconds(Random.Range(6, 12));
        tweenAni.DORestart(true);
    }
}

public class gameObjectAni : MonoBehaviour
{
    public DOTweenPath path ;
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(Random.Range(10, 30));
        path = gameObject.GetComponent<DOTweenPath>();
        path.DOPlay();
    }

    public void PathReset()
    {
        StartCoroutine(_PathReset());
    }
    IEnumerator _PathReset()
    {
        // The integer Random.Range excludes its maximum, so the delay is 40–79 s.
        yield return new WaitForSeconds(Random.Range(40, 80));
        path.DORestart(true);
    }
}
