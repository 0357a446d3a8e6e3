/*
 * Base for pop-up messages: New loads a prefab, parents it to a UiManager layer, attaches the
 * pop-up component and registers it with MsgPopManager. Close runs the close callback, stops any
 * pending close coroutine, then unregisters and stores the pop-up after m_AniTime seconds, or at
 * once when that is zero or less.
 */
using DG.Tweening;
using MyCore;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseMsgPop : UguiExtend
{
	public UnityEngine.Events.UnityAction m_CloseAniAct;
	public Coroutine m_CoroutineClose;
    public float m_AniTime;
	public float m_Time;

	protected virtual void ResetState()
	{
		m_CloseAniAct = null;
		m_CoroutineClose = null;
	}

	static protected T New<T>(string prefabPath, E_UiLayer layer) where T : BaseMsgPop
	{
		GameObject go = CoreTool.Load<GameObject>(prefabPath);
		Transform parent = UnitySingleton<UiManager>.Instance.GetLayerTransform(layer);
		T msg = GameObject.Instantiate(go, parent).AddComponent<T>();
		UnitySingleton<MsgPopManager>.Instance.MsgOnPop(msg);
		return msg;
	}

	public void Close()
	{
		m_CloseAniAct?.Invoke();
		if(m_CoroutineClose != null)
		{
			UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CoroutineClose);
		}

		if(m_AniTime >0)
		{
			UnitySingleton<TimeManager>.Instance.StartTimer(m_AniTime, OnClose);
		}
		else
		{
			OnClose();
		}
	}

	void OnClose()
	{
		// The as cast passes null when this pop-up does not implement I_ClickBack.
		UnitySingleton<UiManager>.Instance.RemoreBackUi(this as I_ClickBack);
		UnitySingleton<MsgPopManager>.Instance.MsgOnStore(this);
	}



}
