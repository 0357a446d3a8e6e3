/*
 * Shows a short text toast at a position, with an optional enter animation whose reverse is queued
 * as the close animation. When the time is positive, a timer closes it. Instances come from
 * MsgPopManager when one is available and from the prefab otherwise, and ResetState first restores
 * font size and colour. The second Set overload puts the toast under a given parent at a local
 * offset.
 */
using DG.Tweening;
using MyCore;
using UnityEngine;

public class MsgPopOnlyText : BaseMsgPop
{
    class Data
    {
        public const float DefaultSize = 50;
    }

    private const string m_PrefabPath = "UguiPrefab/MsgPop/MsgOnlyText";
    private const E_UiLayer m_UiLayer = E_UiLayer.MsgPopText;

    protected override void ResetState()
    {
        base.ResetState();
        // Restores defaults that an earlier caller may have changed on a reused toast.
        TextMPU.fontSize = Data.DefaultSize;
        TextMPU.color = Color.white;
    }

    public static MsgPopOnlyText Set(string content, Vector2 pos, float time = 3, float aniTime = 0.3f, E_MsgShowMode showMode = E_MsgShowMode.Null)
    {
        var popupMsg = UnitySingleton<MsgPopManager>.Instance.NewMsg<MsgPopOnlyText>();
        if (popupMsg == null)
        {
            popupMsg = New<MsgPopOnlyText>(m_PrefabPath, m_UiLayer);
        }
        popupMsg.ResetState();

        popupMsg.m_AniTime = aniTime;
        popupMsg.m_Time = time;
        popupMsg.ChangeText(content);
        popupMsg.transform.SetParent(UnitySingleton<UiManager>.Instance.GetLayerTransform(m_UiLayer));
        popupMsg.transform.localPosition = pos;
        popupMsg.NormalAlpha = 1;
        popupMsg.transform.localScale = Vector3.one;
        // Null or any unlisted mode shows the toast at once, with no animation.
        switch (showMode)
        {
            case E_MsgShowMode.Shade:
                {
                    popupMsg.NormalAlpha = 0;
                    popupMsg.SetDoAlpha(1, aniTime);
                    popupMsg.m_CloseAniAct += () =>
                    {
                        popupMsg.TweenerAlpha.PlayBackwards();
                    };
                }
                break;
            case E_MsgShowMode.Scale:
                {
                    popupMsg.transform.localScale = Vector3.zero;
                    popupMsg.SetDoScale(1, aniTime);
                    popupMsg.m_CloseAniAct += () =>
                    {
                        popupMsg.TweenerScale.PlayBackwards();
                    };
                }
                break;
            case E_MsgShowMode.RightToLeft:
                {
                    // Starts the toast half of canvas width plus toast width to the right. For
                    // example, a 1920-wide canvas and a 400-wide toast add 1160 to x, and closing
                    // moves it to x = -1160 at the same y.
                    popupMsg.transform.localPosition +=
                        new Vector3(
                            (UnitySingleton<UiManager>.Instance.CanvasRect.rect.width + popupMsg.RectTrans.rect.width) / 2,
                            0);
                    popupMsg.SetDoLocalMove(pos, aniTime);
                    popupMsg.m_CloseAniAct += () =>
                    {
                        popupMsg.SetDoLocalMove(new Vector3(
                            (UnitySingleton<UiManager>.Instance.CanvasRect.rect.width + popupMsg.RectTrans.rect.width) / -2,
                            popupMsg.transform.localPosition.y), aniTime);
                    };
                }
                break;
        }
        // A time of zero or less starts no timer, so the toast stays until something else closes
        // it.
        if(time>0)
        {
            popupMsg.m_CoroutineClose = UnitySingleton<TimeManager>.Instance.StartTimer(time, popupMsg.Close);
        }

        return popupMsg;
    }
    public static MsgPopOnlyText Set(string content,Transform parent, Vector2 offset, float time = 3, float aniTime = 0.3f, E_MsgShowMode showMode = E_MsgShowMode.Null)
    {
        var ret = Set(content,offset,time,aniTime,showMode);
        // SetParent keeps the world position by default, so the local offset has to be applied
        // again after the move.
        ret.transform.SetParent(parent);
        ret.transform.localPosition = offset;
        return ret;
    }
}
