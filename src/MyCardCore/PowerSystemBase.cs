/*
 * Applies the game-wide rules. WillChangePos moves cards between PlayerEntity lists and broadcasts
 * one CardPosChange for leaving and one for arriving. ReadyOk waits for both players, shuffles
 * their Groups and picks the first actor. ActEnd passes the turn, and JudgeDeath sends fighters
 * with Alive at or below 0 to Death. JudgeWinOrLose sends DeathLose, FullWin or OverLose view
 * events. m_Act is shared state: it is set in ReadyOk, flipped in ActEnd and read by JudgeDeath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyCore;

namespace MyCardCore
{
	//状态强制改变更新
	public class PowerSystemBase : Power
	{
		/// <summary>
		/// First player to send ReadyOk; it is Null, the enum's default, until then.
		/// </summary>
		private E_Player m_QuickReady;
		/// <summary>
		/// Player whose turn it currently is.
		/// </summary>
		private E_Player m_Act;
		protected override void ExecuteEvent(EventData data)
		{
			WillChangePos(data);
			ReadyOk(data);
			ActEnd(data);
			JudgeDeath(data);
			JudgeWinOrLose(data);
		}
		//是否永久死亡或完美胜利
		private void JudgeWinOrLose(EventData data)
		{
			// After such a position change, every player whose Field, Hand and Group are all empty
			// gets DeathLose.
			if (data.m_GameEvent == E_GameEvent.CardPosChange && data.Target.Contains(data.Actor[0]))
			{
				foreach(var player in m_System.m_DicPlayerEntity.Values)
				{
					if (player.m_DicCard[E_CardPos.Field].Count == 0
						&& player.m_DicCard[E_CardPos.Hand].Count == 0
						&& player.m_DicCard[E_CardPos.Group].Count == 0)
					{
						SendEventOnlyView(new EventData()
						{
							m_GameEvent = E_GameEvent.DeathLose,
							m_Player = player.m_Player
						});
					}
				}
			}
			if(data.JudgePlayerValueChange(E_PlayerValue.Level, E_Player.Null)
				|| data.JudgePlayerValueChange(E_PlayerValue.LoseCount, E_Player.Null))
			{
				// DeathLose is sent when Level exceeds LoseCount.
				PlayerEntity player = m_System.m_DicPlayerEntity[data.m_Player];
				if(player.Level > player.LoseCount)
				{
					SendEventOnlyView(new EventData()
					{
						m_GameEvent = E_GameEvent.DeathLose,
						m_Player = player.m_Player
					});
				}
			}
			//完美胜利
			if (data.JudgeGameEvent(E_GameEvent.ActAgain, E_Player.Null))
			{
				// FullWin goes to data.m_Player when their FieldLevelSum equals their LoseCount
				// while the opponent's is below theirs.
				PlayerEntity player1 = m_System.m_DicPlayerEntity[data.m_Player];
				PlayerEntity player2 = m_System.m_DicPlayerEntity[m_System.GetInversePlayer(data.m_Player)];
				if(player1.FieldLevelSum == player1.LoseCount
					&& player2.FieldLevelSum < player2.LoseCount)
				{
					SendEventOnlyView(new EventData()
					{
						m_GameEvent = E_GameEvent.FullWin,
						m_Player = player1.m_Player
					});
				}
			}
			if (data.JudgePlayerValueChange(E_PlayerValue.FieldLevelSum, E_Player.Null)
				|| data.JudgePlayerValueChange(E_PlayerValue.LoseCount, E_Player.Null))
			{
				PlayerEntity player = m_System.m_DicPlayerEntity[data.m_Player];
				// OverLose is sent when FieldLevelSum exceeds LoseCount.
				if (player.FieldLevelSum > player.LoseCount)
				{
					SendEventOnlyView(new EventData()
					{
						m_GameEvent = E_GameEvent.OverLose,
						m_Player = player.m_Player
					});
				}
			}
		}
		//斗士死亡判定
		private void JudgeDeath(EventData data)
		{
			if (!data.JudgeGameEvent(E_GameEvent.JudgeDeath, E_Player.Null))
			{
				return;
			}
			// The opponent's field is checked before the acting player's.
			List<E_Player> players = new List<E_Player>();
			players.Add(GetInversePlayer(m_Act));
			players.Add(m_Act);
			foreach(E_Player ply in players)
			{
				PlayerEntity player = m_System.m_DicPlayerEntity[ply];
				List<CardEntity> fightersDeath = new List<CardEntity>();
				foreach(CardEntity ce in player.m_DicCard[E_CardPos.Field])
				{
					if(ce.Alive <= 0)
					{
						fightersDeath.Add(ce);
					}
				}
				SendChangePos(fightersDeath, E_CardPos.Death);
			}
		}
		//位置改变
		private void WillChangePos(EventData data)
		{
			if(data.m_GameEvent != E_GameEvent.WillChangePos)
			{
				return;
			}
			CardEntity oldCardEntity = data.Actor[0];
			// All actors are removed from the first actor's owner and position list, so they are
			// expected to share that list.
			List<CardEntity> list = oldCardEntity.PlayerEntity.m_DicCard[oldCardEntity.m_Pos];
			foreach(CardEntity ce in data.Actor)
			{
				list.Remove(ce);
			}
			EventData sendData = new EventData()
			{
				m_GameEvent = E_GameEvent.CardPosChange,
				m_Player = oldCardEntity.m_Player,
				m_Pos = oldCardEntity.m_Pos
			};
			sendData.Actor.AddRange(data.Actor);
			sendData.Target.AddRange(list);
			if (oldCardEntity.m_Pos == E_CardPos.Field)
			{
				// Cards leaving the field get the event themselves and are then reset, before the
				// broadcast.
				foreach(CardEntity ce in sendData.Actor)
				{
					ce.SendEvent(sendData);
					ce.DataReset();
				}
			}
			AllSendEvent(sendData);

			foreach (CardEntity ce in data.Actor)
			{
				// Ownership changes only when a target player is given and differs from the
				// current owner, and powers are reset for the new owner.
				if(ce.m_Player != data.m_Player && data.m_Player != E_Player.Null)
				{
					ce.m_Player = data.m_Player;
					ce.PowerReset();
				}
				ce.m_Pos = data.m_Pos;
				list = ce.PlayerEntity.m_DicCard[ce.m_Pos];
				// Arrivals go to the front, so Actor [A,B] makes the list start B, A.
				list.Insert(0, ce);
			}
			// m_Player stays the old owner even after a change of ownership. Target is the list of
			// the last card's destination.
			sendData = new EventData()
			{
				m_GameEvent = E_GameEvent.CardPosChange,
				m_Player = oldCardEntity.m_Player,
				m_Pos = data.m_Pos
			};
			sendData.Actor.AddRange(data.Actor);
			sendData.Target.AddRange(list);
			AllSendEvent(sendData);
		}
		//准备Ok
		private void ReadyOk(EventData data)
		{
			if (data.m_PlayerAct == E_PlayerAct.ReadyOk && data.m_Player != E_Player.Null)
			{
				// The first ReadyOk is recorded; a second one from the other player starts the
				// game, and a repeat from the same player is ignored.
				if(m_QuickReady == E_Player.Null)
				{
					m_QuickReady = data.m_Player;
					SendNormalEvent(E_GameEvent.ReadyOk, data.m_Player);
				}
				else if (m_QuickReady != E_Player.Null && m_QuickReady != data.m_Player)
				{
					SendNormalEvent(E_GameEvent.ReadyOk, data.m_Player);
					//两人手牌卡堆顺序随机
					MyCore.GameTool.RandomList(m_System.m_DicPlayerEntity[m_QuickReady].m_DicCard[E_CardPos.Group]);
					MyCore.GameTool.RandomList(m_System.m_DicPlayerEntity[data.m_Player].m_DicCard[E_CardPos.Group]);
					//手牌多者行动
					List<CardEntity> player1Hand = m_System.m_DicPlayerEntity[m_QuickReady].m_DicCard[E_CardPos.Hand];
					List<CardEntity> player2Hand = m_System.m_DicPlayerEntity[data.m_Player].m_DicCard[E_CardPos.Hand];
					// The player with fewer or equal hand cards acts first, and ties go to the
					// player who was ready first.
					if (player1Hand.Count <= player2Hand.Count)
					{
						m_Act = m_QuickReady;
						SendNormalEvent(E_GameEvent.ActAgain, m_QuickReady);
					}
					else
					{
						m_Act = data.m_Player;
						SendNormalEvent(E_GameEvent.ActAgain, data.m_Player);
					}
				}
			}
		}
		//行动权限到期
		private void ActEnd(EventData data)
		{
			// Only the current actor's EndAct is accepted. ActEnd goes to them, then ActAgain goes
			// to the opponent.
			if (data.JudgePlayerAct(E_PlayerAct.EndAct, m_Act))
			{
				SendNormalEvent(E_GameEvent.ActEnd, m_Act);
				m_Act = GetInversePlayer(m_Act);
				SendNormalEvent(E_GameEvent.ActAgain, m_Act);
			}
		}
	}
}
