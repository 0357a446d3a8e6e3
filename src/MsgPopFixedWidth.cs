/*
 * Builds or reuses a fixed-width modal message box with a chosen set of buttons. Set takes an
 * instance from MsgPopManager, or creates one from the prefab, then resets it and registers it
 * with UiManager as a back-handling UI. It shows the buttons for the requested type and binds
 * callbacks that also close the box. ClickBack runs the same callback as the matching button.
 */
using MyCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MsgPopFixedWidth : BaseMsgPop, I_ClickBack
{
    class Data
    {
        public const string BtnOk = "BtnOk";
        public const string BtnCancel = "BtnCancel";
        public const string Text = "MsgText";
        public const string Window = "Window";
    }

    private const string m_PrefabPath = "UguiPrefab/MsgPop/MsgFixedWidth";
    private const E_UiLayer m_UiLayer = E_UiLayer.Highest;
    private E_MsgPopBtnType m_MsgBtnType;
    private UnityAction m_OnOk;
    private UnityAction m_OnCancel;
    protected override void OnAwake()
    {
        base.OnAwake();
        // Links the message text's fitter group to the Window rect on the height axis; the blur
        // layer is given this popup's RawImage.
        GetChild(Data.Text)
            .MyRectFitterGroup.SetTarget((RectTransform)GetChild(Data.Window),
            E_FitterType.Height,
            new Vector2(0, 360));
        UIGaussianBlurLayer.Add(RawImage);
    }
    public static MsgPopFixedWidth Set(E_MsgPopBtnType btnType, string content, UnityAction okUnityAction = null,UnityAction cancelUnityAction = null)
    {
        var ret = UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopFixedWidth>();
        if (ret == null)
        {
            ret = New<MsgPopFixedWidth>(m_PrefabPath, m_UiLayer);
        }
        ret.ResetState();
        UnitySingleton<UiManager>.Instance.AddBackUi(ret);
        ret.m_MsgBtnType = btnType;
        // A type not listed here leaves both buttons as an earlier use left them.
        switch (btnType)
        {
            case E_MsgPopBtnType.Ok:
                ret.GetChild(Data.BtnOk).gameObject.SetActive(true);
                ret.GetChild(Data.BtnCancel).gameObject.SetActive(false);
                break;
            case E_MsgPopBtnType.Double:
                ret.GetChild(Data.BtnOk).gameObject.SetActive(true);
                ret.GetChild(Data.BtnCancel).gameObject.SetActive(true);
                break;
            case E_MsgPopBtnType.Cancel:
                ret.GetChild(Data.BtnOk).gameObject.SetActive(false);
                ret.GetChild(Data.BtnCancel).gameObject.SetActive(true);
                break;
        }
        // Adding Close makes each button close the box even with no callback: a null action
        // combined with Close is just Close.
        okUnityAction += ret.Close;
        cancelUnityAction += ret.Close;
        ret.m_OnOk = okUnityAction;
        ret.m_OnCancel = cancelUnityAction;
        // Instances are reused, so old listeners are removed before the new ones are bound.
        ret.GetChild(Data.BtnOk).MyButton.OnClick.RemoveAllListeners();
        ret.GetChild(Data.BtnCancel).MyButton.OnClick.RemoveAllListeners();
        ret.GetChild(Data.BtnOk).MyButton.OnClick.AddListener(okUnityAction);
        ret.GetChild(Data.BtnCancel).MyButton.OnClick.AddListener(cancelUnityAction);
        ret.ChangeText(Data.Text, content);
        ret.transform.SetAsLastSibling();
        UIGaussianBlurLayer.Refresh();
        return ret;
    }

    public void ClickBack()
    {
        // Double and Cancel both take the cancel path, so backing out of a two-button box never
        // confirms it.
        switch (m_MsgBtnType)
        {
            case E_MsgPopBtnType.Ok:
                {
                    m_OnOk();
                }
                break;
            case E_MsgPopBtnType.Double:
            case E_MsgPopBtnType.Cancel:
                {
                    m_OnCancel();
                }
                break;
            default:
                break;
        }
    }
}
