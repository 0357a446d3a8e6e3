/*
 * Applies a fighter card's own rules. Each incoming event is passed to every handler, and each
 * handler returns at once unless the event is its act aimed at this card (m_Card). Attack sends
 * Atk damage and then asks for a death check. TakeDamage reduces the hit through the card's
 * extension lists, subtracts Alive and, for regular attacks, hits the attacker back. Defend and
 * UnDefend swap the Active and Defender tags. QuitField sends the fighter to Death for a draw, and
 * Move reorders the owner's Field list and broadcasts the new order.
 */
using System.Collections.Generic;
using UnityEngine;
using MyCore;


namespace MyCardCore
{
	public class PowerFighterBase : Power
	{
		public override void Init(GameBase parent, E_Power pow)
		{
			base.Init(parent, pow);
		}
		protected override void ExecuteEvent(EventData data)
		{
			Unlock(data);//解锁
			Atk(data);//攻击
			TakeDamage(data);//受击
			Defend(data);//防御
			UnDefend(data);//解除防御
			QuitField(data);//下场
			Move(data);//移动位置
		}
		//解锁
		private void Unlock(EventData data)
		{
			if(!data.JudgeFighterAct(E_PlayerAct.Unlock, m_Card))
			{
				return;
			}
			m_Card.VirtualUnlock();
		}
		//攻击
		private void Atk(EventData data)
		{
			if(!data.JudgeFighterAct(E_PlayerAct.Attack, m_Card))
			{
				return;
			}
			CardEntity actor = data.Actor[0];
			CardEntity target = data.Target[0];
			//获得权限的攻击才判定
			if (actor.TagHave(E_FighterStatus.Active))
			{
				//目标位置在战场上才判定
				if (target.m_Pos == E_CardPos.Field || target.m_IsPlayer)
				{
					// Active is removed before the damage is sent, so a fighter attacks once until
					// a later turn start restores Active.
					actor.TagRemore(E_FighterStatus.Active);
					SendDamage(actor, target, E_Damage.Atk, actor.Atk, E_GameEffect.MeleeAttack);
					// The damage only lowers Alive; moving fighters with Alive at or below 0 to
					// Death happens when JudgeDeath is handled.
					SendNormalEvent(E_GameEvent.JudgeDeath, m_Player);
				}
			}
		}
		//受击
		private void TakeDamage(EventData data)
		{
			if (!data.JudgeDamage(m_Card))
			{
				return;
			}
			// A virtual-called fighter absorbs the whole hit by unlocking. The early return also
			// means no back-attack is sent.
			if (m_Card.TagHave(E_FighterStatus.CallVirtual))
			{
				m_Card.VirtualUnlock();
				return;
			}
			int damageValue = data.m_IntValue;
			// The back-attack defaults to this card's Atk and changes only when a copy-damage roll
			// succeeds below.
			int backAtkValue = m_Card.Atk;
			//受击减伤
			if (m_Card.JudgeExtend(E_ExtendType.SubAllTypeDamage))
			{
				// Every SubAllTypeDamage entry subtracts its value, and the clamp comes only after
				// all entries. For example, damage 5 with entries 2 and 4 gives -1, which becomes
				// 0.
				foreach(ExtendInfo im in m_Card.m_DicExtend[E_ExtendType.SubAllTypeDamage])
				{
					damageValue -= im.m_IntValue;
					EventData sendData = new EventData()
					{
						m_MsgPos = E_MsgPos.Actor,
						m_Text = im.m_PowerName,
						m_BoolValue = true
					};
					sendData.Actor.Add(im.m_Giver);
					sendData.Target.Add(m_Card);
					SendEventOnlyView(sendData);
				}
				if(damageValue < 0)
				{
					damageValue = 0;
				}
			}
			switch(data.m_Damage)
			{
				case E_Damage.Atk:
					//最高生命减伤
					if (m_Card.JudgeExtend(E_ExtendType.GetDamage))
					{
						int maxGiverAlive = 0;
						// Each giver loses min(damage, its Alive), with its Alive read before the
						// loss. The damage is then cut once by the largest such Alive. For
						// example, damage 6 with givers at Alive 4 and 9: they lose 4 and 6, and 6
						// - 9 clamps to 0.
						foreach (ExtendInfo im in m_Card.m_DicExtend[E_ExtendType.GetDamage])
						{
							if(maxGiverAlive < im.m_Giver.Alive)
							{
								maxGiverAlive = im.m_Giver.Alive;
							}
							if(damageValue > im.m_Giver.Alive)
							{
								im.m_Giver.SubAlive(im.m_Giver.Alive);
							}
							else
							{
								im.m_Giver.SubAlive(damageValue);
							}
							EventData sendData = new EventData()
							{
								m_MsgPos = E_MsgPos.Actor,
								m_Text = im.m_PowerName,
								m_BoolValue = true
							};
							sendData.Actor.Add(im.m_Giver);
							sendData.Target.Add(m_Card);
							SendEventOnlyView(sendData);
						}
						damageValue -= maxGiverAlive;
						if(damageValue < 0)
						{
							damageValue = 0;
						}
					}
					break;
				case E_Damage.BackAtk:
					break;
				case E_Damage.Extra:
					break;
			}
			m_Card.SubAlive(damageValue);
			if (data.m_Damage == E_Damage.Atk)
			{
				CardEntity actor = data.Actor[0];
				//复制攻击反击
				if (m_Card.JudgeExtend(E_ExtendType.CopyDamageBackAtk))
				{
					// Copying is considered only when this card's Atk is lower than the
					// attacker's.
					if (m_Card.Atk < actor.Atk)
					{
						// Each entry rolls with its own value, and every roll is shown, failures
						// included. The first success replaces the back-attack with the damage
						// actually taken after reductions.
						foreach (ExtendInfo im in m_Card.m_DicExtend[E_ExtendType.CopyDamageBackAtk])
						{
							bool rValue = RandomValue(im.m_IntValue);
							EventData sendData = new EventData()
							{
								m_MsgPos = E_MsgPos.Actor,
								m_Text = im.m_PowerName,
								m_BoolValue = rValue
							};
							sendData.Actor.Add(m_Card);
							sendData.Target.Add(actor);
							SendEventOnlyView(sendData);

							if (rValue)
							{
								backAtkValue = damageValue;
								break;
							}
						}
					}
				}
				// This branch runs only for Atk damage, so the BackAtk damage it sends never
				// causes another back-attack.
				SendDamage(m_Card, actor, E_Damage.BackAtk, backAtkValue, E_GameEffect.Null);
			}
		}
		//防御
		private void Defend(EventData data)
		{
			if(!data.JudgeFighterAct(E_PlayerAct.Defender, m_Card))
			{
				return;
			}
			CardEntity actor = data.Actor[0];
			// Only an Active fighter can switch to Defender, which also uses up its attack.
			if (actor.TagHave(E_FighterStatus.Active))
			{
				actor.TagRemore(E_FighterStatus.Active);
				actor.TagAdd(E_FighterStatus.Defender);
			}
		}
		//解除防御
		private void UnDefend(EventData data)
		{
			if(!data.JudgeFighterAct(E_PlayerAct.UnDefender, m_Card))
			{
				return;
			}
			CardEntity actor = data.Actor[0];
			if (actor.TagHave(E_FighterStatus.Defender))
			{
				actor.TagRemore(E_FighterStatus.Defender);
				actor.TagAdd(E_FighterStatus.Active);
			}
		}
		//下场
		private void QuitField(EventData data)
		{
			if(!data.JudgeFighterAct(E_PlayerAct.QuitField, m_Card))
			{
				return;
			}
			CardEntity actor = data.Actor[0];
			// A fighter holding only the Call tag cannot quit the field.
			if (actor.TagHave(E_FighterStatus.Active) || actor.TagHave(E_FighterStatus.Defender))
			{
				SendChangePos(actor, E_CardPos.Death);
				m_PlayerEntity.DrawNum += 1;
			}
		}
		//移动位置
		private void Move(EventData data)
		{
			if (!data.JudgeFighterAct(E_PlayerAct.Move, m_Card))
			{
				return;
			}
			List<CardEntity> list = m_PlayerEntity.m_DicCard[E_CardPos.Field];
			// The index must lie in 0..Count-1; with 3 fighters on the field, only 0 to 2 are
			// allowed.
			if (data.m_IntValue < 0 || list.Count - 1 < data.m_IntValue)
			{
				return;
			}
			CardEntity actor = data.Actor[0];
			if (actor.TagHave(E_FighterStatus.Active) || actor.TagHave(E_FighterStatus.Call))
			{
				actor.TagRemore(E_FighterStatus.Active);
				// Insert works on the list after removal, so moving A to 2 in [A,B,C] gives
				// [B,C,A].
				list.Remove(actor);
				list.Insert(data.m_IntValue, actor);

				EventData sendData = new EventData()
				{
					m_GameEvent = E_GameEvent.FighterMove,
					m_Player = m_Player,
					m_IntValue = data.m_IntValue
				};
				sendData.Actor.Add(actor);
				// Target carries the whole field order after the move.
				sendData.Target.AddRange(list);
				AllSendEvent(sendData);
			}
		}
	}
}
