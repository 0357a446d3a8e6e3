// Stand-in for DOTween (DG.Tweening): tweens of transforms, canvas group alpha, slider value and
// getter/setter pairs. They advance each frame after coroutines, in scaled time (Time.deltaTime),
// with ease, loops (restart or yoyo, -1 endless), OnComplete, pause, play forward or backwards,
// restart, kill and auto-kill. A tween whose target was destroyed is killed.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only three eases exist here; DOTween's Ease has many more, such as Linear and InOutSine.
    /// </summary>
    public enum Ease { OutQuad, OutQuart, InCirc }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        readonly UnityEngine.Object m_Target;
        readonly float m_Duration;
        readonly Func<Action<float>> m_Startup;   // reads the start value, returns the setter for an eased 0..1
        Action<float> m_Apply;
        float m_Elapsed;                           // time into the whole tween, loops included
        int m_Loops = 1;
        LoopType m_LoopType;
        Ease m_Ease = Ease.OutQuad;
        bool m_AutoKill = true, m_Killed, m_Backwards, m_Playing = true;
        TweenCallback m_OnComplete;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            m_Target = target;
            m_Duration = Math.Max(0, duration);
            m_Startup = startup;
            if (!s_Hooked) { s_Hooked = true; Engine.AfterCoroutines += UpdateAll; }
            s_Tweens.Add(this);
        }

        static void UpdateAll()
        {
            foreach (var t in s_Tweens.ToArray()) if (!t.m_Killed) t.Update(Time.deltaTime);
            s_Tweens.RemoveAll(t => t.m_Killed);
        }

        float Total => m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;
        bool IsComplete => m_Elapsed >= Total;

        void Update(float dt)
        {
            if (!(m_Target is null) && m_Target == null) { Kill(false); return; }
            if (!m_Playing) return;
            if (m_Backwards)
            {
                m_Elapsed = Math.Max(0, m_Elapsed - dt);
                Apply();
                if (m_Elapsed <= 0) m_Playing = false;
                return;
            }
            m_Elapsed += dt;
            if (m_Elapsed >= Total - 1e-5f) m_Elapsed = Total;
            Apply();
            if (IsComplete) Complete();
        }

        // Puts the target where the tween is at m_Elapsed (the start value is read the first time).
        void Apply()
        {
            if (m_Apply == null) m_Apply = m_Startup();
            float p = 1;
            if (m_Duration > 0)
            {
                int loop = (int)(m_Elapsed / m_Duration);
                float local = m_Elapsed - loop * m_Duration;
                if (m_Loops > 0 && loop >= m_Loops) { loop = m_Loops - 1; local = m_Duration; }
                p = local / m_Duration;
                if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            }
            m_Apply(Eased(p));
        }
        float Eased(float p)
        {
            switch (m_Ease)
            {
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - p, 4);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - p * p);
                default: return p * (2 - p);
            }
        }

        void Complete()
        {
            m_Playing = false;
            m_OnComplete?.Invoke();
            if (m_AutoKill && IsComplete) Kill(false);
        }

        // Settings and controls (members of the tween, so a file without `using DG.Tweening` can
        // call them too). Controls on a killed tween do nothing.
        public Tween SetEase(Ease ease) { m_Ease = ease; return this; }
        public Tween SetLoops(int loops, LoopType loopType)
        {
            m_Loops = loops < 0 ? -1 : Math.Max(1, loops);
            m_LoopType = loopType;
            return this;
        }
        public Tween SetAutoKill(bool autoKillOnCompletion) { m_AutoKill = autoKillOnCompletion; return this; }
        public Tween OnComplete(TweenCallback action) { m_OnComplete = action; return this; }
        public Tween Play() { Play(m_Backwards); return this; }
        public void PlayForward() => Play(false);
        public void PlayBackwards() => Play(true);
        void Play(bool backwards)
        {
            if (m_Killed) return;
            m_Backwards = backwards;
            m_Playing = m_Backwards ? m_Elapsed > 0 : !IsComplete;
        }
        public Tween Pause() { m_Playing = false; return this; }
        public bool IsPlaying() => m_Playing && !m_Killed;
        /// <summary>
        /// includeDelay and changeDelayTo are ignored because this stub has no delays, whereas
        /// DOTween's Restart can include or change the tween's delay.
        /// </summary>
        public void Restart(bool includeDelay = true, float changeDelayTo = -1)
        {
            if (m_Killed) return;
            m_Elapsed = 0;
            m_Backwards = false;
            Apply();
            m_Playing = true;
        }
        /// <summary>Stops the tween for good (its callers never ask to complete it first).</summary>
        public void Kill(bool complete)
        {
            // complete is ignored here; in DOTween, Kill(true) first sets the tween to its end
            // state and then kills it.
            m_Killed = true;
            m_Playing = false;
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup) : base(target, duration, startup) { }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.position.y, y => { Vector3 v = target.position; v.y = y; target.position = v; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            DOTween.To(target, () => target.value, v => target.value = v, endValue, duration);
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(null, () => getter(), v => setter(v), endValue, duration);

        // A tween of target from the value read at its start to endValue.
        internal static Tweener To(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                Vector3 from = getter();
                return p => setter(Vector3.LerpUnclamped(from, endValue, p));
            });
        internal static Tweener To(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
    }
}
