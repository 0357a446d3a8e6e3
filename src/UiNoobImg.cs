/*
 * Paged tutorial viewer. Sprites under NoobImg are loaded once and sorted by the number in their
 * names, and each show starts at the first page. Tapping the image advances one page, and tapping
 * past the last page closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MyCore;

public class UiNoobImg : UiBase, I_ClickBack
{
    class Data
    {
        public const string Img = "Img";
        public const string BtnBack = "BtnBack";
        public const string BtnLastPage = "BtnLastPage";

        public const string NoobImgPath = "NoobImg";
    }

    List<Sprite> m_ListImg;
    int m_Index;

    protected override void OnAwake()
    {
        base.OnAwake();

        m_ListImg = new List<Sprite>(CoreTool.LoadAll<Sprite>(Data.NoobImgPath));
        // Sorting by ToInt of the name orders 1, 2 and 10 numerically, instead of the text order
        // 1, 10, 2.
        m_ListImg.Sort((x, y) => x.name.ToInt() - y.name.ToInt());
        // 按钮
        GetChild(Data.BtnBack).MyButton.OnClick.AddListener(ClickBack);
        GetChild(Data.BtnLastPage).MyButton.OnClick.AddListener(ClickLastPage);
        GetChild(Data.Img).MyButton.OnClick.AddListener(ClickImg);

        UIGaussianBlurLayer.Add(RawImage);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Needs at least one sprite in m_ListImg.
        ChangeImage(Data.Img, m_ListImg[0]);
        m_Index = 0;
    }

    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UiNoobImg);
    }

    void ClickLastPage()
    {
        // Going back from the first page stays on the first page.
        m_Index--;
        if (m_Index < 0)
        {
            m_Index = 0;
        }
        ChangeImage(Data.Img, m_ListImg[m_Index]);
    }

    void ClickImg()
    {
        m_Index++;
        if (m_Index >= m_ListImg.Count)
        {
            ClickBack();
            return;
        }
        ChangeImage(Data.Img, m_ListImg[m_Index]);
    }
}
