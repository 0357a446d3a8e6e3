/*
 * Main screen where each button switches to another UI through UiManager, and the settings button
 * opens UIMenu via ClickBack. UIInfo is shown alongside this screen and hidden by ChangeUi before
 * another screen is opened from it. On show it plays the main music and shows the version log
 * whenever the stored LastVersion differs from Application.version.
 */
using UnityEngine;
using UnityEngine.Events;

using MyCore;

public class UIMain : UiBase, I_ClickBack
{
    class Data
    {
        public const string Set = "BtnSet";
        public const string Field = "BtnField";
        public const string BtnShop = "BtnShop";
        public const string BtnSetGroup = "BtnSetGroup";
        public const string BtnSupport = "BtnSupport";
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // 按钮
        GetChild(Data.Set).MyButton.OnClick.AddListener(ClickBack);
        GetChild(Data.Field).MyButton.OnClick.AddListener(() => { ChangeUi(E_UiId.UILevelSelect); });
        GetChild(Data.BtnSetGroup).MyButton.OnClick.AddListener(() => { ChangeUi(E_UiId.UICardGroup); });
        GetChild(Data.BtnShop).MyButton.OnClick.AddListener(() => { ChangeUi(E_UiId.UiTradingCenter); });
        GetChild(Data.BtnSupport).MyButton.OnClick.AddListener(() => { ChangeUi(E_UiId.UiSupport); });

        // Holding the logo for TriggerLongDownSeconds, set to 1 second below, plays the end sound
        // and shows a short text popup placed 150 units downward.
        GetChild("Logo").MyButton.OnLongDown.AddListener(
            () =>
            {
                UnitySingleton<AudioManager>.Instance.Play(E_Audio.End);
                MsgPopOnlyText.Set("老板换碟", Vector2.down * 150f, 3f, 0.3f);
            });
        GetChild("Logo").MyButton.TriggerLongDownSeconds = 1f;
    }

    void ChangeUi(E_UiId id)
    {
        UnitySingleton<UiManager>.Instance.HideUi(E_UiId.UIInfo);
        UnitySingleton<UiManager>.Instance.ShowUi(id);
    }

    protected override void OnShow()
    {
        base.OnShow();
        UnitySingleton<AudioManager>.Instance.Play(E_Audio.Main);

        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIInfo);

        // 展示版本日志
        if (Singleton<PlayerModel>.Instance.LastVersion != Application.version)
        {
            // The current version is saved before the popup, so the log appears only until the
            // stored LastVersion matches Application.version.
            Singleton<PlayerModel>.Instance.LastVersion = Application.version;

            string showText = CoreTool.Load<TextAsset>("Txt/版本日志").text;
            MsgPopFullWidth.Set(E_MsgPopBtnType.Ok, "版本日志", showText);
        }
    }

    /// <summary>
    /// Back from the main screen opens the settings menu instead of leaving.
    /// </summary>
    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu);
    }
}
