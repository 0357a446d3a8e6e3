using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 面板背景的模糊层：Add 登记面板的背景 RawImage，Refresh 把当前画面给每个登记过且显示中的背景。
/// 没有渲染器，画面是一张与屏幕同大的空白截图。
/// </summary>
public static class UIGaussianBlurLayer
{
    private static List<RawImage> m_ListRawImage = new List<RawImage>();
    private static Texture2D m_Capture;

    public static void Add(RawImage rawImage)
    {
        if (rawImage == null || m_ListRawImage.Contains(rawImage))
            return;
        m_ListRawImage.Add(rawImage);
    }

    public static void Refresh()
    {
        //已销毁的面板移出
        m_ListRawImage.RemoveAll(rawImage => rawImage == null);

        if (m_Capture == null)
            m_Capture = new Texture2D(Screen.width, Screen.height);

        foreach (var rawImage in m_ListRawImage)
        {
            if (rawImage.gameObject.activeInHierarchy)
                rawImage.texture = m_Capture;
        }
    }
}
