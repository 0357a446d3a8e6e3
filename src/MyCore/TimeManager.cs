/*
 * Runs delayed or repeated callbacks as coroutines on this singleton, so they stop if its
 * GameObject is disabled or destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace MyCore
{
    public class TimeManager : UnitySingleton<TimeManager>
    {
        /// <summary>
        /// 执行一次延迟调用
        /// </summary>
        public Coroutine StartTimer(float time, UnityAction action)
        {
            // A zero or negative delay runs the action immediately and returns null, so callers
            // that later stop the timer must handle a null Coroutine.
            if (time <= 0)
            {
                action.Invoke();
                return null;
            }
            else
                return StartCoroutine(TimerCoroutine(action, time));
        }

        IEnumerator TimerCoroutine(UnityAction action, float time)
        {
            // WaitForSeconds uses scaled time, so the delay stretches or pauses with
            // Time.timeScale.
            yield return new WaitForSeconds(time);
            action.Invoke();
        }

        /// <summary>
        /// 延迟几帧
        /// </summary>
        public Coroutine StartFrame(int num, UnityAction action)
        {
            // E.g. num 2 yields twice, so the action runs two frames after this call; num 0 or
            // less runs it now and returns null.
            if (num <= 0)
            {
                action.Invoke();
                return null;
            }
            else
                return StartCoroutine(FrameCoroutine(action, num));
        }

        IEnumerator FrameCoroutine(UnityAction action, float count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return null;
            }
            action.Invoke();
        }

        /// <summary>
        /// 指定时间内，每帧执行
        /// </summary>
        public Coroutine RunningOnTime(float time, UnityAction action)
        {
            return StartCoroutine(RunningOnTimeCoroutine(action, time));
        }

        IEnumerator RunningOnTimeCoroutine(UnityAction action, float time)
        {
            float timer = 0;
            // The loop waits a frame before each call and checks the timer afterwards, so the
            // action runs at least once even for time 0. At 60 fps, a time of 0.05 gives about
            // three calls.
            do
            {
                yield return null;
                action();
                timer += Time.deltaTime;
            } while (timer < time);
        }
    }
}
