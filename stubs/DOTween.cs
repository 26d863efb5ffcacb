// Stand-in for the tween library (DG.Tweening): DOTween.To moves a float linearly over the
// engine's frames, driven by a hidden runner object kept across scene loads; Kill stops it.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public class Tween
    {
        internal DOSetter<float> setter;
        internal float from, to, duration, elapsed;
        internal bool killed;

        public void Kill() { killed = true; }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static TweenRunner runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            if (!runner)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            var t = new Tweener { setter = setter, from = getter(), to = endValue, duration = duration };
            runner.tweens.Add(t);
            return t;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                // Progress is linear in this stub, unlike DOTween, whose tweens use the OutQuad
                // ease by default.
                float k = t.duration > 0 ? Mathf.Clamp01(t.elapsed / t.duration) : 1;
                t.setter(t.from + (t.to - t.from) * k);
                if (k >= 1) tweens.Remove(t);
            }
        }
    }
}
