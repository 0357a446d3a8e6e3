/*
 * Target picker: a SelectTarget message carries pending player-action data, and the screen places
 * a pooled button over each fighter allowed by the power's target kind, keyed to that fighter's
 * CardEntity. Clicking one adds the entity to the action's targets and sends the action on; the
 * screen's own button or a CloseSelectTarget message just hides it and clears the public message.
 */
using MyCardCore;
using MyCore;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiSelectTarget : UiBase
{
	private UguiPool<UguiExtend> m_PoolTargetBtn;

	/// <summary>
	/// Maps each active pooled button to the CardEntity it selects; Clear returns its keys to the
	/// pool.
	/// </summary>
	Dictionary<UguiExtend, CardEntity> m_DicTarget = new Dictionary<UguiExtend, CardEntity>();

	EventData m_EventData;



	protected override void OnAwake()
	{
		base.OnAwake();
		m_PoolTargetBtn = new UguiPool<UguiExtend>(CoreTool.Load<GameObject>("UguiPrefab/SelectTarget"), this);

		// InitAction hooks a button's click to ClickTarget with that button captured, so a click
		// looks up its own fighter in m_DicTarget.
		m_PoolTargetBtn.InitAction += ex => { ex.MyButton.OnClick.AddListener(ClickTarget(ex)); };

		EventDispatcher.AddListener<EventData, bool>(E_Message.SelectTarget, SelectTarget);
		EventDispatcher.AddListener(E_Message.CloseSelectTarget, Close);
		MyButton.OnClick.AddListener(Close);
	}

	private void Close()
	{
		SetActive(false);
		EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, string.Empty);
	}

	IEnumerable ClickTarget(UguiExtend ex)
	{
		Close();
		m_EventData.Target.Add(m_DicTarget[ex]);
		QuickMsg.TriggerPlayerEvent(m_EventData);
		EventDispatcher.TriggerEvent(E_Message.CloseFighterControll);
		yield break;

	}

	private void SelectTarget(EventData data , bool bg)
	{
		m_EventData = data;
		// Non-power actions target enemies; a power whose target is None skips selection and is
		// sent straight on.
		E_PowerTarget powerTarget = E_PowerTarget.Enemy;
		if(m_EventData.m_PlayerAct == E_PlayerAct.UsePower)
		{
			powerTarget = Singleton<CardDataModel>.Instance.GetPowerData(data.m_Text).target;
			if(powerTarget == E_PowerTarget.None)
			{
				QuickMsg.TriggerPlayerEvent(m_EventData);
				return;
			}
		}

		EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, $"点击<b>{data.m_Text}</b>目标");
		Image.raycastTarget = bg;
		// Buttons from the previous selection go back to the pool before new ones are made.
		Clear();
		SetActive(true);
		List<Fighter> fighters = new List<Fighter>(UnitySingleton<FightManager>.Instance.m_DicFighter.Values);
		switch(powerTarget)
		{
			case E_PowerTarget.All:
				foreach(Fighter fighter in fighters)
				{
					UguiExtend ex = m_PoolTargetBtn.New();
					// Each button sits at the screen point one world unit above its fighter.
					ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + fighter.transform.position);
					m_DicTarget[ex] = fighter.CardEntity;
				}
				break;
			case E_PowerTarget.Enemy:
				foreach(Fighter fighter in fighters)
				{
					if(fighter.CardEntity.m_Player == E_Player.Enemy)
					{
						UguiExtend ex = m_PoolTargetBtn.New();
						ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + fighter.transform.position);
						m_DicTarget[ex] = fighter.CardEntity;
					}
				}
				break;
			case E_PowerTarget.EnemyFighter:
				foreach(Fighter fighter in fighters)
				{
					// The Fighter cases leave out fighters whose IsPlayer is true.
					if(fighter.CardEntity.m_Player == E_Player.Enemy && !fighter.IsPlayer)
					{
						UguiExtend ex = m_PoolTargetBtn.New();
						ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + fighter.transform.position);
						m_DicTarget[ex] = fighter.CardEntity;
					}
				}
				break;
			case E_PowerTarget.MyFighter:
				foreach(Fighter fighter in fighters)
				{
					if(fighter.CardEntity.m_Player == E_Player.My && !fighter.IsPlayer)
					{
						UguiExtend ex = m_PoolTargetBtn.New();
						ex.transform.position = Camera.main.WorldToScreenPoint(Vector3.up + fighter.transform.position);
						m_DicTarget[ex] = fighter.CardEntity;
					}
				}
				break;
			case E_PowerTarget.MyExceptActor:
			case E_PowerTarget.MyFighterExceptActor:
			default:
				// Unhandled target kinds log a warning and hide; the map is then empty, so the
				// failure message below also fires.
				CoreTool.LogWarning("未实现的选择方式");
				SetActive(false);
				break;
		}
		if(m_DicTarget.Count == 0)
		{
			SetActive(false);
			EventDispatcher.TriggerEvent(E_Message.SetPublicMsg, 0f, string.Empty);
			EventDispatcher.TriggerEvent(E_Message.SetMyMsg, 2f, "操作失败，缺少目标");
		}
	}

	private void Clear()
	{
		// Keys must be handed back before the dictionary is cleared, or those buttons would never
		// return to the pool.
		m_PoolTargetBtn.Store(m_DicTarget.Keys);
		m_DicTarget.Clear();
	}
}
