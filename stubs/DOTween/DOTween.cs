// Stand-in for DOTween (not served on NuGet): the members that the game's scripts call. A tween moves its value
// from where it is to the end value over that much game time, frame by frame, then calls onComplete; a killed tween
// stops where it is and does not complete. Not DOTween's code.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public delegate void TweenCallback();

    public class Tweener
    {
        public TweenCallback onComplete;
        internal bool killed;

        public void Kill()
        {
            killed = true;
        }
    }

    public static class DOTween
    {
        class TweenRunner : MonoBehaviour
        {
        }

        static TweenRunner runner;

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            Tweener tween = new Tweener();
            runner.StartCoroutine(Run(getter(), setter, endValue, duration, tween));
            return tween;
        }

        static IEnumerator Run(Vector2 from, DOSetter<Vector2> setter, Vector2 to, float duration, Tweener tween)
        {
            for (float elapsed = 0; elapsed < duration;)
            {
                yield return null;
                if (tween.killed) yield break;
                elapsed += Time.deltaTime;
                float k = Mathf.Min(elapsed / duration, 1);
                setter(new Vector2(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k));
            }
            tween.onComplete?.Invoke();
        }
    }
}
