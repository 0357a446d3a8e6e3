/*
 * Applies the player-level rules. Each event passes through every handler in order, and each one
 * checks that the event is meant for m_Player. TakeDamage turns damage above the player's Atk into
 * cards lost from Group and then from Hand. ValueInfo recomputes Atk, FieldLevelSum and Level when
 * field, graveyard or value-change events arrive, so these derived values follow the cards that
 * the other handlers move. Ready deals the opening cards and Act sets up the start of a turn.
 * DrawCard, Throw, GoGroup, Call and CallVirtual check limits and costs before they send position
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyCore;

namespace MyCardCore
{
	public class PowerPlayerBase : Power
	{
		/// <summary>
		/// Number of cards dealt from the front of the Group at Ready, capped by the group size.
		/// </summary>
		public int m_DrawCard = 4;
		/// <summary>
		/// Set by the first ActAgain seen and never cleared here. Until then, Throw discards
		/// without counting toward the throw limit and without granting draws.
		/// </summary>
		public bool m_ReadyEnd = false;
		protected override void ExecuteEvent(EventData data)
		{
			TakeDamage(data);//受击
			ValueInfo(data);
			Ready(data);//准备
			Act(data);//自身行动
			DrawCard(data);//摸卡
			Throw(data);//弃卡
			GoGroup(data);//放回到卡堆
			Call(data);//召唤
			CallVirtual(data);//虚空召唤
		}
		//受击
		private void TakeDamage(EventData data)
		{
			if (!data.JudgeDamage(m_Player))
			{
				return;
			}
			// The player's Atk works as armour: only the damage above it costs cards. For example,
			// 7 damage against Atk 3 costs 4 cards.
			int damageValue = data.m_IntValue - m_PlayerEntity.Atk;
			switch (data.m_Damage)
			{
				case E_Damage.Atk:
					// The back-attack is sent before the early return below, so a regular attack
					// is answered with the full Atk even when the damage is fully absorbed.
					SendDamage(new CardEntity(m_Player), data.Actor[0], E_Damage.BackAtk, m_PlayerEntity.Atk, E_GameEffect.Null);
					break;
				case E_Damage.BackAtk:
					break;
				case E_Damage.Extra:
					break;
			}
			if(damageValue <= 0)
			{
				return;
			}
			List<CardEntity> cvCardGroup = m_PlayerEntity.m_DicCard[E_CardPos.Group];
			List<CardEntity> cvCardHand = m_PlayerEntity.m_DicCard[E_CardPos.Hand];
			// The hand share uses the damage before clamping. For example, 4 damage with 1 card in
			// the Group takes 1 card from the Group and 3 from the Hand, capped by the hand size.
			// Both are taken from the front of their lists.
			int handValue = damageValue - cvCardGroup.Count;
			if (damageValue > cvCardGroup.Count)
			{
				damageValue = cvCardGroup.Count;
			}
			if(handValue > cvCardHand.Count)
			{
				handValue = cvCardHand.Count;
			}
			SendChangePos(cvCardGroup.GetRange(0, damageValue), E_CardPos.Death);
			if (handValue > 0)
			{
				SendChangePos(cvCardHand.GetRange(0, handValue), E_CardPos.Death);
			}
		}
		//数据信息
		private void ValueInfo(EventData data)
		{
			if(data.JudgePosChange(E_CardPos.Field, m_Player) ||
				data.JudgePlayerValueChange(E_PlayerValue.Level, m_Player) ||
				data.JudgePlayerValueChange(E_PlayerValue.FieldLevelSum, m_Player) ||
				data.JudgeStatusChange(E_FighterStatus.Defender, m_Player)
				)
			{
				List<CardEntity> lce = m_PlayerEntity.m_DicCard[E_CardPos.Field];
				int maxDefendAtk = 0;
				foreach (CardEntity ce in lce)
				{
					if (ce.TagHave(E_FighterStatus.Defender) && ce.Atk > maxDefendAtk)
					{
						maxDefendAtk = ce.Atk;
					}
				}
				// Integer division is used. For example, Level 25, FieldLevelSum 14, 3 fighters
				// and a best defender with Atk 2 give 2 + 1 + 3 + 2 = 8.
				m_PlayerEntity.Atk = m_PlayerEntity.Level / 10
					+ m_PlayerEntity.FieldLevelSum / 10
					+ lce.Count
					+ maxDefendAtk;
			}
			if (data.JudgePosChange(E_CardPos.Field, m_Player) ||
				data.JudgeFighterValueChange(E_FighterValue.Level, m_Player))
			{
				List<CardEntity> lce = m_PlayerEntity.m_DicCard[E_CardPos.Field];
				int fieldLevelSum = 0;
				foreach (CardEntity ce in lce)
				{
					fieldLevelSum += ce.Level;
				}
				m_PlayerEntity.FieldLevelSum = fieldLevelSum;
			}
			if (data.JudgePosChange(E_CardPos.Death, m_Player))
			{
				// Level is simply the number of cards in the graveyard.
				m_PlayerEntity.Level = m_PlayerEntity.m_DicCard[E_CardPos.Death].Count;
			}
		}
		//准备
		private void Ready(EventData data)
		{
			if (data.m_GameEvent == E_GameEvent.Ready)
			{
				m_PlayerEntity.PowerCool = 5;
				int drawValue = m_DrawCard;
				List<CardEntity> cvCardGroup = m_PlayerEntity.m_DicCard[E_CardPos.Group];
				if(drawValue > cvCardGroup.Count)
				{
					drawValue = cvCardGroup.Count;
				}
				SendChangePos(cvCardGroup.GetRange(0, drawValue), E_CardPos.Hand);
			}
		}
		//自身行动
		private void Act(EventData data)
		{
			if(data.JudgeGameEvent(E_GameEvent.ActAgain, E_Player.Null))
			{
				m_ReadyEnd = true;
			}
			if (!data.JudgeGameEvent(E_GameEvent.ActAgain, m_Player))
			{
				return;
			}
			// On the player's own ActAgain, this resets per-turn counters, ticks the power
			// cooldown, clears Call and makes every fighter that is not defending Active.
			m_PlayerEntity.m_PlayerActInfo.ResetOnActStart();
			if (m_PlayerEntity.PowerCool > 0)
			{
				m_PlayerEntity.PowerCool -= 1;
			}
			List<CardEntity> lce = m_PlayerEntity.m_DicCard[E_CardPos.Field];
			foreach (CardEntity ce in lce)
			{
				ce.TagRemore(E_FighterStatus.Call);
				if (!ce.TagHave(E_FighterStatus.Defender))
				{
					ce.TagAdd(E_FighterStatus.Active);
				}
			}
			List<CardEntity> cvCardGroup = m_PlayerEntity.m_DicCard[E_CardPos.Group];
			if (cvCardGroup.Count > 0)
			{
				// One free draw from the top of the Group at turn start.
				SendChangePos(cvCardGroup[0], E_CardPos.Hand);
			}
			// If FieldLevelSum exceeds Level, the difference (capped by the group size) goes from
			// the Group to Death. For example, 6 - 4 costs 2 cards.
			int lackValue = m_PlayerEntity.FieldLevelSum - m_PlayerEntity.Level;
			if (lackValue > 0)
			{
				if (lackValue > cvCardGroup.Count)
				{
					lackValue = cvCardGroup.Count;
				}
				EventData sendData = new EventData()
				{
					m_MsgPos = E_MsgPos.Public,
					m_Player = m_Player,
					m_Text = "制衡！行动方卡组损失" + lackValue + "张斗卡",
					m_FloatValue = 3
				};
				SendEventOnlyView(sendData);
				SendChangePos(cvCardGroup.GetRange(0, lackValue), E_CardPos.Death);
			}

		}
		//摸卡
		private void DrawCard(EventData data)
		{
			if (!data.JudgePlayerAct(E_PlayerAct.DrawCard, m_Player))
			{
				return;
			}
			List<CardEntity> cvCardGroup = m_PlayerEntity.m_DicCard[E_CardPos.Group];
			// A draw needs at least one DrawNum and a non-empty Group.
			if (m_PlayerEntity.DrawNum < 1 || cvCardGroup.Count == 0)
			{
				return;
			}
			SendChangePos(cvCardGroup[0], E_CardPos.Hand);
			m_PlayerEntity.DrawNum -= 1;
		}
		//弃卡
		private void Throw(EventData data)
		{
			if(!data.JudgePlayerAct(E_PlayerAct.Throw, m_Player))
			{
				return;
			}
			foreach (CardEntity ce in data.Actor)
			{
				// The limit is checked before each card, so a multi-card throw can stop partway.
				if(m_PlayerEntity.m_PlayerActInfo.m_ThrowNum >= m_PlayerEntity.m_PlayerActInfo.MaxThrow)
				{
					EventData sendData = new EventData()
					{
						m_MsgPos = E_MsgPos.PlayerTips,
						m_Player = m_Player,
						m_Text = "已达到本阶段舍弃上限，操作无效"
					};
					SendEventOnlyView(sendData);
					return;
				}
				if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(ce))
				{
					SendChangePos(ce, E_CardPos.Death);
					if (m_ReadyEnd)
					{
						m_PlayerEntity.m_PlayerActInfo.m_ThrowNum++;
						m_PlayerEntity.DrawNum++;
					}
				}
			}
		}
		//放回到卡堆
		private void GoGroup(EventData data)
		{
			if (!data.JudgePlayerAct(E_PlayerAct.GoGroup, m_Player))
			{
				return;
			}
			// Cards that are not in the hand are dropped, and the change is sent even when the
			// list is empty.
			List<CardEntity> actor = new List<CardEntity>();
			foreach(CardEntity ce in data.Actor)
			{
				if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(ce))
				{
					actor.Add(ce);
				}
			}
			SendChangePos(actor, E_CardPos.Group);

		}
		//召唤
		private void Call(EventData data)
		{
			if (!data.JudgePlayerAct(E_PlayerAct.Call, m_Player))
			{
				return;
			}
			// Cards whose level is too high are skipped, but the loop goes on, so cheaper cards
			// later in the list can still be called. A single tip is shown at the end.
			bool lackValueToCall = false;
			foreach (CardEntity ce in data.Actor)
			{
				if (m_PlayerEntity.m_DicCard[E_CardPos.Field].Count >= 5)
				{
					EventData sendData = new EventData()
					{
						m_MsgPos = E_MsgPos.PlayerTips,
						m_Player = m_Player,
						m_Text = "场上已达到上限，操作无效"
					};
					SendEventOnlyView(sendData);
					return;
				}
				if (m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(ce))
				{
					// For example, with Level 5 and FieldLevelSum 3, a level-3 card gives 6 > 5
					// and is refused.
					if (ce.Level + m_PlayerEntity.FieldLevelSum > m_PlayerEntity.Level)
					{
						lackValueToCall = true;
					}
					else
					{
						SendChangePos(ce, E_CardPos.Field);
						ce.TagAdd(E_FighterStatus.Call);
					}
				}
			}
			if (lackValueToCall)
			{
				EventData sendData = new EventData()
				{
					m_MsgPos = E_MsgPos.PlayerTips,
					m_Player = m_Player,
					m_Text = "支配力不足，建议召唤低强度、舍弃+虚空召唤"
				};
				SendEventOnlyView(sendData);
			}
		}
		//虚空召唤
		private void CallVirtual(EventData data)
		{
			if(!data.JudgePlayerAct(E_PlayerAct.CallVirtual, m_Player))
			{
				return;
			}
			if (m_PlayerEntity.m_DicCard[E_CardPos.Field].Count >= 5)
			{
				EventData sendData = new EventData()
				{
					m_MsgPos = E_MsgPos.PlayerTips,
					m_Player = m_Player,
					m_Text = "场上斗士已达到上限，操作无效"
				};
				SendEventOnlyView(sendData);
				return;
			}

			// Only one CallVirtual fighter may be on the field at a time.
			foreach (CardEntity ce in m_PlayerEntity.m_DicCard[E_CardPos.Field])
			{
				if(ce.TagHave(E_FighterStatus.CallVirtual))
				{
					EventData sendData = new EventData()
					{
						m_MsgPos = E_MsgPos.PlayerTips,
						m_Player = m_Player,
						m_Text = "“虚空”的斗士已达到上限，操作无效"
					};
					SendEventOnlyView(sendData);
					return;
				}
			}
			// With no actors, the top of the Group is used. Otherwise only the first actor is
			// called, and it must be in the hand; any extra actors get a tip after it is called.
			if (data.Actor.Count == 0)
			{
				List<CardEntity> cvCardGroup = m_PlayerEntity.m_DicCard[E_CardPos.Group];
				if(cvCardGroup.Count == 0)
				{
					return;
				}
				CardEntity actor = cvCardGroup[0];
				CallVirtual(actor);
			}
			else
			{
				if (!m_PlayerEntity.m_DicCard[E_CardPos.Hand].Contains(data.Actor[0]))
				{
					return;
				}
				CallVirtual(data.Actor[0]);
				if (data.Actor.Count > 1)
				{
					EventData sendData = new EventData()
					{
						m_MsgPos = E_MsgPos.PlayerTips,
						m_Player = m_Player,
						m_Text = "“虚空”的斗士已达到上限，操作无效"
					};
					SendEventOnlyView(sendData);
					return;
				}
			}
		}
		private void CallVirtual(CardEntity card)
		{
			// Costs one draw; without one, this returns and nothing happens.
			if (m_PlayerEntity.DrawNum < 1)
			{
				return;
			}
			m_PlayerEntity.DrawNum -= 1;
			// Level is zeroed on both sides of the move. The Call and CallVirtual tags let the
			// fighter absorb its first hit in the fighter's TakeDamage.
			card.m_Level = 0;
			card.m_IsVirtual = true;
			SendChangePos(card, E_CardPos.Field);
			card.Level = 0;
			card.TagAdd(E_FighterStatus.Call);
			card.TagAdd(E_FighterStatus.CallVirtual);
		}

	}
}
