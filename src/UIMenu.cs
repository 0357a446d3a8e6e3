/*
 * Settings and pause menu that sets Time.timeScale to 0 when shown and back to 1 when hidden. On
 * show it forces UIInfo visible but remembers whether UIInfo was already showing, so OnHide hides
 * it only if this menu turned it on. Volume, quality and background scene choices are written to
 * PlayerModel, while the orientation dropdown sets Screen.orientation directly. Other buttons open
 * text popups or the tutorial, ask before quitting, or during a fight ask before ending it as a
 * loss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using MyCore;

public class UIMenu : UiBase, I_ClickBack
{
    class Data
    {
        public const string Close = "Close";
        public const string ToQuit = "ToQuit";
        public const string BtnMaker = "BtnMaker";
        public const string BtnRule = "BtnRule";
        public const string BtnNoobImg = "BtnNoobImg";
        public const string BtnEnd = "BtnEnd";
        public const string VolumeSlider = "VolumeSlider";
        public const string QualityDropdown = "QualityDropdown";
        public const string ScreenDropdown = "ScreenDropdown";
        public const string SceneDropdown = "SceneDropdown";

        /// <summary>
        /// The keys serve both as the dropdown labels and as the lookup keys used when an option is
        /// picked.
        /// </summary>
        public static Dictionary<string, ScreenOrientation> DicScreenOrientation = new Dictionary<string, ScreenOrientation>()
        {
            { "自动", ScreenOrientation.AutoRotation  },
            { "竖屏", ScreenOrientation.Portrait  },
            { "左横屏", ScreenOrientation.LandscapeLeft  },
            { "右横屏", ScreenOrientation.LandscapeRight  },
        };
    }

    /// <summary>
    /// Holds whether UIInfo was visible before OnShow forced it on.
    /// </summary>
    bool m_UIInfoIsShow;

    protected override void OnAwake()
    {
        base.OnAwake();
        // 按钮
        GetChild(Data.BtnRule).MyButton.OnClick.AddListener(() =>
        {
            string showText = CoreTool.Load<TextAsset>("Txt/规则").text;
            MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "规则", showText);
        });
        GetChild(Data.BtnMaker).MyButton.OnClick.AddListener(() =>
        {
            string showText = CoreTool.Load<TextAsset>("Txt/制作人员").text;
            MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "制作人员", showText);
        });
        GetChild(Data.BtnNoobImg).MyButton.OnClick.AddListener(() =>
        {
            UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UiNoobImg);
        });
        GetChild(Data.Close).MyButton.OnClick.AddListener(ClickBack);
        GetChild(Data.ToQuit).MyButton.OnClick.AddListener(Quit);
        GetChild(Data.BtnEnd).MyButton.OnClick.AddListener(ClickEnd);

        // 滑动条
        GetChild(Data.VolumeSlider).Slider.value = Singleton<PlayerModel>.Instance.Volume;
        // The slider starts from the stored volume, and each change is written straight back to
        // PlayerModel.
        GetChild(Data.VolumeSlider).Slider.onValueChanged.AddListener(
            (f) =>
            {
                Singleton<PlayerModel>.Instance.Volume = f;
            });

        // 画质
        GetChild(Data.QualityDropdown).TmpDropdown.ClearOptions();
        GetChild(Data.QualityDropdown).TmpDropdown.AddOptions(new List<string>(QualitySettings.names));
        // The current quality level is selected before the listener is attached, so this
        // assignment doesn't write to PlayerModel.
        GetChild(Data.QualityDropdown).TmpDropdown.value = QualitySettings.GetQualityLevel();
        GetChild(Data.QualityDropdown).TmpDropdown.onValueChanged.AddListener(
            (n) =>
            {
                Singleton<PlayerModel>.Instance.Quality = n;
            });

        // 旋转
        GetChild(Data.ScreenDropdown).TmpDropdown.ClearOptions();
        GetChild(Data.ScreenDropdown).TmpDropdown.AddOptions(new List<string>(Data.DicScreenOrientation.Keys));
        // The orientation dropdown always starts at its first entry, whatever the current
        // Screen.orientation is.
        GetChild(Data.ScreenDropdown).TmpDropdown.value = 0;
        GetChild(Data.ScreenDropdown).TmpDropdown.onValueChanged.AddListener(
            (n) =>
            {
                // The orientation is looked up by the dropdown's caption text rather than by n, so
                // the displayed label must equal a key of DicScreenOrientation.
                Screen.orientation = Data.DicScreenOrientation[GetChild(Data.ScreenDropdown).TmpDropdown.captionText.text];
            });

        // 背景
        List<string> listSceneName = Singleton<PlayerModel>.Instance.m_ListScene;
        GetChild(Data.SceneDropdown).TmpDropdown.ClearOptions();
        GetChild(Data.SceneDropdown).TmpDropdown.AddOptions(listSceneName);
        // IndexOf gives the position of the stored scene name, or -1 if that name is not in
        // m_ListScene.
        GetChild(Data.SceneDropdown).TmpDropdown.value = listSceneName.IndexOf(Singleton<PlayerModel>.Instance.Scene);
        GetChild(Data.SceneDropdown).TmpDropdown.onValueChanged.AddListener(
            (n) =>
            {
                // The lambda captures listSceneName, so n indexes the same list that supplied the
                // options.
                Singleton<PlayerModel>.Instance.Scene = listSceneName[n];
            });

        UIGaussianBlurLayer.Add(RawImage);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // This is read before the ShowUi call below, which would otherwise make it always true.
        m_UIInfoIsShow = UnitySingleton<UiManager>.Instance.IsShow(E_UiId.UIInfo);
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIInfo);

        // The end-fight button appears only while FightManager reports m_IsPlay.
        GetChild(Data.BtnEnd).gameObject.SetActive(UnitySingleton<FightManager>.Instance.m_IsPlay);

        // 暂停
        Time.timeScale = 0;

        // 背景显示
        List<string> listSceneName = Singleton<PlayerModel>.Instance.m_ListScene;
        // Resynchronises the dropdown with PlayerModel.Scene in case the scene changed after the
        // menu was built.
        GetChild(Data.SceneDropdown).TmpDropdown.value = listSceneName.IndexOf(Singleton<PlayerModel>.Instance.Scene);

        UIGaussianBlurLayer.Refresh();
    }

    protected override void OnHide()
    {
        base.OnHide();

        if (!m_UIInfoIsShow)
        {
            UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UIInfo);
        }

        // 开启
        Time.timeScale = 1;
    }

    void Quit()
    {
        MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "即将关闭", () =>
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// After confirmation, the menu layer is hidden first, and then the fight is recorded as lost
    /// and ended.
    /// </summary>
    void ClickEnd()
    {
        MsgPopFixedWidth.Set(E_MsgPopBtnType.Double, "溜了溜了？", () =>
        {
            ClickBack();
            UnitySingleton<FightManager>.Instance.Lose();
            UnitySingleton<FightManager>.Instance.End();
        });
    }

    /// <summary>
    /// Hides the UIs on the Menu layer through UiManager, not just this one.
    /// </summary>
    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.HideLayerUi(E_UiLayer.Menu);
    }
}
