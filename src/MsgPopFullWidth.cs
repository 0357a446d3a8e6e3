/*
 * Builds or reuses a modal message box with a title and scrolling body text, using the same reuse,
 * back registration and button setup as the fixed-width box. Each Set call replaces the body. It
 * destroys the old children of the scroll Content, creates a new text object from a shared prefab
 * and points the Content's fitter at it. It then scrolls to the top before updating the layout.
 * ClickBack runs the ok action for the Ok type and the cancel action for Double and Cancel.
 */
using MyCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MsgPopFullWidth : BaseMsgPop, I_ClickBack
{
    class Data
    {
        public const string BtnOk = "BtnOk";
        public const string BtnCancel = "BtnCancel";
        public const string Title = "Title";
        public const string Text = "MsgText";
        public const string ViewContent = "Content";
        public const string Window = "Window";
        public const string ScrollView = "Scroll View";
    }

    private const string m_PrefabPath = "UguiPrefab/MsgPop/MsgFullWidthScroll";
    private const E_UiLayer m_UiLayer = E_UiLayer.Highest;
    private E_MsgPopBtnType m_MsgBtnType;
    private UnityAction m_OnOk;
    private UnityAction m_OnCancel;
    /// <summary>
    /// Shared by every instance and loaded once, by the first OnAwake that finds it null.
    /// </summary>
    private static GameObject m_FullTextPrefab;
    protected override void OnAwake()
    {
        base.OnAwake();
        // Links the scroll Content's fitter group to the Window rect on the height axis.
        GetChild(Data.ViewContent)
            .MyRectFitterGroup.SetTarget((RectTransform)GetChild(Data.Window),
            E_FitterType.Height,
            new Vector2(0, 300),
            new Vector2(0, -100));
        if (m_FullTextPrefab == null)
        {
            m_FullTextPrefab = CoreTool.Load<GameObject>("UguiPrefab/MsgPop/FullText");
        }
        UIGaussianBlurLayer.Add(RawImage);
    }
    public static MsgPopFullWidth Set(E_MsgPopBtnType btnType,string title, string content, UnityAction okUnityAction = null,UnityAction cancelUnityAction = null)
    {
        var ret = UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopFullWidth>();
        if (ret == null)
        {
            ret = New<MsgPopFullWidth>(m_PrefabPath, m_UiLayer);
        }
        ret.ResetState();
        UnitySingleton<UiManager>.Instance.AddBackUi(ret);
        ret.m_MsgBtnType = btnType;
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
            default:
                break;
        }
        // Combining each callback with Close makes both buttons close the box; a null callback
        // becomes just Close.
        okUnityAction += ret.Close;
        cancelUnityAction += ret.Close;
        ret.m_OnOk = okUnityAction;
        ret.m_OnCancel = cancelUnityAction;
        // Cleared first, because the instance may come back from MsgPopManager still holding
        // listeners from an earlier call.
        ret.GetChild(Data.BtnOk).MyButton.OnClick.RemoveAllListeners();
        ret.GetChild(Data.BtnCancel).MyButton.OnClick.RemoveAllListeners();
        ret.GetChild(Data.BtnOk).MyButton.OnClick.AddListener(okUnityAction);
        ret.GetChild(Data.BtnCancel).MyButton.OnClick.AddListener(cancelUnityAction);
        ret.ChangeText(Data.Title, title);
        // Destroy takes effect at the end of the frame, so the old text objects stay in the
        // hierarchy for the rest of this call.
        foreach (Transform item in ret.GetChild(Data.ViewContent).transform)
        {
            Destroy(item.gameObject);
        }
        var text = Instantiate(m_FullTextPrefab,(Transform)ret.GetChild(Data.ViewContent)).AddComponent<UguiExtend>();
        text.ChangeText(content);
        // Points the Content fitter at the new text's rect on the width axis.
        ret.GetChild(Data.ViewContent).MyRectFitterGroup.SetTarget(text.RectTrans,E_FitterType.Width,null,null);
        // In a Unity ScrollRect a vertical normalized position of 1 is the top, so long text opens
        // at its start.
        ret.GetChild(Data.ScrollView).ScrollRect.verticalNormalizedPosition = 1;
        ret.transform.SetAsLastSibling();
        ret.GetChild(Data.ScrollView).UpdateLayout();
        UIGaussianBlurLayer.Refresh();
        return ret;
    }

    public void ClickBack()
    {
        // Double and Cancel both map to the cancel action.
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
