/*
 * Fills the info panel by appending Application.version to the version label and Data.Qun to the
 * call label. Tapping the call label copies Data.Qun to the clipboard, and tapping the version
 * label opens the version log text in a full-width popup.
 */
using UnityEngine;

using MyCore;

public class UIInfo : UiBase
{
    class Data
    {
        public const string TextCall = "TextCall";
        public const string TextVersion = "TextVersion";

        public const string Qun = "123456789";
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        TextAdd(Data.TextVersion, Application.version);
        TextAdd(Data.TextCall, Data.Qun);

        // 按钮
        GetChild(Data.TextCall).MyButton.OnClick.AddListener(ClickCall);
        GetChild(Data.TextVersion).MyButton.OnClick.AddListener(
            () =>
            {
                string showText = CoreTool.Load<TextAsset>("Txt/版本日志").text;
                MsgPopFullWidth.Set(E_MsgPopBtnType.Ok , "版本日志", showText);
            });
    }

    void ClickCall()
    {
        GameTool.CopyToClipboard(Data.Qun);
    }
}
