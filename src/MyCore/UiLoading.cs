/*
 * Drives a loading-screen slider: Start resets it and asks LoadingManager to load the start scene,
 * and each frame the slider mirrors the async load progress.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using MyCore;

namespace MyCore
{
    //进度条
    public class UiLoading : UguiExtend
    {
        static bool m_Start;
        private void Start()
        {
            Slider.value = 0;
            UnitySingleton<LoadingManager>.Instance.Loading("StartScene");
        }
        private void Update()
        {
            if (UnitySingleton<LoadingManager>.Instance.m_AsyncOper == null) return;
            Slider.value = UnitySingleton<LoadingManager>.Instance.m_AsyncOper.progress;
            // Unity's AsyncOperation.progress stops at 0.9 while allowSceneActivation is false, so
            // reaching 0.9 means loading is done and activation can proceed.
            if (Slider.value >= 0.9f)
            {
                //判断进度条数据
                UnitySingleton<LoadingManager>.Instance.m_AsyncOper.allowSceneActivation = true;
            }
        }
    }


}
