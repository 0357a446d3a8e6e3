/*
 * Base MonoBehaviour that lazily adds a MyButton and keeps one reusable DOTween tweener each for
 * scale, local move and world move. It also converts implicitly to Transform or RectTransform.
 * Each SetDo method kills the previous tween of its kind before starting a new one, so only one
 * tween of each kind runs at a time.
 */
using DG.Tweening;
using UnityEngine;

namespace MyCore
{
    public class MonoExtend : MonoBehaviour
    {
        private MyButton m_myButton = null;
        /// <summary>
        /// Adds the MyButton component on first access and returns that same instance afterwards.
        /// </summary>
        public MyButton MyButton
        {
            get
            {
                if (m_myButton == null)
                    m_myButton = gameObject.AddComponent<MyButton>();
                return m_myButton;
            }
        }

        Tweener m_TweenerScale = null;
        Tweener m_TweenerLocalMove = null;
        Tweener m_TweenerMove = null;

        public Tweener TweenerScale
        {
            get
            {
                return m_TweenerScale;
            }

            set
            {
                m_TweenerScale = value;
            }
        }

        public Tweener TweenerLocalMove
        {
            get
            {
                return m_TweenerLocalMove;
            }

            set
            {
                m_TweenerLocalMove = value;
            }
        }

        public Tweener TweenerMove
        {
            get
            {
                return m_TweenerMove;
            }

            set
            {
                m_TweenerMove = value;
            }
        }

        public void SetDoScale(float endValue = 1, float aTime = 1)
        {
            if (m_TweenerScale != null)
                m_TweenerScale.Kill(false);

            m_TweenerScale = transform.DOScale(endValue, aTime);
            // With auto-kill off, the finished tween stays valid and reachable through
            // TweenerScale for replay or rewind; the next call's Kill disposes of it.
            m_TweenerScale.SetAutoKill(false);

            if (!m_TweenerScale.IsPlaying())
                m_TweenerScale.Play();
        }

        //设置位移 局部坐标
        public void SetDoLocalMove(Vector3 endValue, float time)
        {
            if (m_TweenerLocalMove != null)
                m_TweenerLocalMove.Kill(false);
            m_TweenerLocalMove = transform.DOLocalMove(endValue, time);
            m_TweenerLocalMove.SetAutoKill(false);

            if (!m_TweenerLocalMove.IsPlaying())
                m_TweenerLocalMove.Play();
        }

        //设置位移
        public void SetDoMove(Vector3 endValue, float time)
        {
            if (m_TweenerMove != null)
                m_TweenerMove.Kill(false);
            m_TweenerMove = transform.DOMove(endValue, time);
            m_TweenerMove.SetAutoKill(false);

            if (!m_TweenerMove.IsPlaying())
                m_TweenerMove.Play();
        }

        public static implicit operator Transform(MonoExtend ex) => ex.transform;

        public static implicit operator RectTransform(MonoExtend ex)
        {
            // Only a UguiExtend has a RectTransform here; any other MonoExtend converts to null.
            UguiExtend uguiEx = ex as UguiExtend;
            if (uguiEx == null)
                return null;
            else
                return uguiEx.RectTrans;
        }
    }
}
