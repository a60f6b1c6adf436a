// A small working replacement for DOTween's inspector components (DOTweenAnimation,
// DOTweenPath): a local move by or to endValueV3, or along waypoints, with its duration, delay,
// ease and loops as the inspector would set them, and onComplete invoked when it ends.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>
    /// Only a local move is played here; DOTween's component also tweens rotation, scale and
    /// colour.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public bool isRelative;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;
        Vector3 origin;
        bool hasOrigin;

        public void DOPlay()
        {
            if (tween != null && !tween.completed && !tween.killed) return;
            if (!hasOrigin) { origin = transform.localPosition; hasOrigin = true; }
            tween = transform.DOLocalMove(endValueV3, duration).SetRelative(isRelative).SetDelay(delay).SetEase(easeType)
                .SetLoops(loops, loopType).OnComplete(() => onComplete.Invoke());
        }

        public void DORestart(bool fromHere = false)
        {
            if (tween != null) tween.killed = true;
            if (!fromHere && hasOrigin) transform.localPosition = origin;
            tween = null;
            DOPlay();
        }
    }

    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1, delay;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;
        Vector3 origin;
        bool hasOrigin;

        public void DOPlay()
        {
            if ((tween != null && !tween.completed && !tween.killed) || wps.Count == 0) return;
            if (!hasOrigin) { origin = transform.localPosition; hasOrigin = true; }
            Vector3 start = transform.localPosition;
            var core = ShortcutExtensions.V3(transform, () => transform.localPosition, v => transform.localPosition = v, wps[wps.Count - 1], duration);
            core.ease = Ease.Linear;
            // Segments share the time equally here, whatever their length, where DOTween goes by
            // length: with 4 waypoints, k 0.3 is 20% from the first toward the second.
            core.custom = (a, b, k) =>
            {
                float f = k * wps.Count;
                int i = Mathf.Min((int)f, wps.Count - 1);
                Vector3 from = i == 0 ? start : wps[i - 1];
                return from + (wps[i] - from) * Mathf.Clamp01(f - i);
            };
            tween = core.SetDelay(delay).OnComplete(() => onComplete.Invoke());
        }

        public void DORestart(bool fromHere = false)
        {
            if (tween != null) tween.killed = true;
            if (!fromHere && hasOrigin) transform.localPosition = origin;
            tween = null;
            DOPlay();
        }
    }
}
