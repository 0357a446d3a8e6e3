/*
 * Keeps a static list that only grows, since nothing removes or dedups entries, and Refresh hands
 * one shared screenshot texture to the listed images that are active, leaving the others
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 面板背景的模糊层：Add 登记面板的背景 RawImage，Refresh 截取当前画面给每个登记过且显示中的背景。
/// </summary>
public static class UIGaussianBlurLayer
{
    private static List<RawImage> m_ListRawImage = new List<RawImage>();

    public static void Add(RawImage rawImage)
    {
        m_ListRawImage.Add(rawImage);
    }

    public static void Refresh()
    {
        Texture2D capture = ScreenCapture.CaptureScreenshotAsTexture();
        foreach (var rawImage in m_ListRawImage)
        {
            if (rawImage.gameObject.activeInHierarchy)
                rawImage.texture = capture;
        }
    }
}
