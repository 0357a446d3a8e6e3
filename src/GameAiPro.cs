/*
 * Picks at most one power for the computer player to use per call. It walks its own field cards
 * and tries each usable card's powers in random order. For each power it either checks a board
 * condition or builds a list of candidate targets. The first power that qualifies and passes
 * FighterUnlock is sent through QuickMsg as a UsePower player event, with the card as actor and an
 * optional random target, and UsePower returns true. A false result means nothing was used.
 */
using System.Collections.Generic;
using UnityEngine;


using MyCore;
using MyCardCore;

public class GameAiPro : GameAi
{
    public GameAiPro(GameSystem sys):base(sys)
    {

    }
    /// <summary>
    /// Returns at the first power it sends, so any later powers on this card and any later cards
    /// have to wait for another call.
    /// </summary>
    protected override bool UsePower()
    {

        // Only field cards act, and cards with no powers or with neither the Active nor the
        // Defender tag are passed over.
        foreach (var card in m_MyDicCard[E_CardPos.Field])
        {
            if (card.m_Data.ListUsePower.Count == 0)
            {
                continue;
            }
            if (!card.TagHave(E_FighterStatus.Active) && !card.TagHave(E_FighterStatus.Defender))
            {
                continue;
            }
            //遍历该卡牌的技能
            var list = new List<string>(card.m_Data.ListUsePower);
            //技能乱序
            GameTool.RandomList(list);
            // Powers are tried in the shuffled copy's order, so card.m_Data.ListUsePower keeps its
            // own order. A power whose checks fail lets the next one be tried.
            foreach (var powerKey in list)
            {
                var powerData = CardDataModel.Instance.GetPowerData(powerKey);
                //获取目标
                E_PowerTarget targetType = powerData.target;
                CardEntity targetSingle = null;
                bool canUsePower = false;
                // In the target-typed cases canUsePower is never set inside the switch, so such a
                // power is usable exactly when this list ends up non-empty.
                List<CardEntity> targets = new List<CardEntity>();
                switch (targetType)
                {
                    // None powers take no target. Each key fragment maps to a board condition on
                    // canUsePower, and keys that match no fragment are always usable.
                    case E_PowerTarget.None:
                        // Keys matching these fragments through ContainsMany are usable while
                        // EnemyInfoValue holds a HandNum above 0.
                        if (powerKey.ContainsMany(new string[]{"日常骗氪","节日骗氪","春节骗氪","暗改骗氪"}))
                        {
                            canUsePower = EnemyInfoValue[E_PlayerValue.HandNum] > 0;
    
                        }
                        else if (powerKey.ContainsMany(new string[] { "预约"}))
                        {
                            // Division binds first and is integer division. With HandNum 2,
                            // FieldLevelSum 5, LoseCount 20 and Level 6, the sum is 5 + 20/8 = 7,
                            // which is above 6, so the power is usable. With LoseCount 15 the sum
                            // is 5 + 1 = 6, so it is not.
                            canUsePower = EnemyInfoValue[E_PlayerValue.HandNum] > 0 && EnemyInfoValue[E_PlayerValue.FieldLevelSum]
                                + EnemyInfoValue[E_PlayerValue.LoseCount]/8> EnemyInfoValue[E_PlayerValue.Level];
                        }
                        else if (powerKey.ContainsMany(new string[] { "封号"}))
                        {
                            canUsePower = EnemyInfoValue[E_PlayerValue.FieldLevelSum] > EnemyInfoValue[E_PlayerValue.Level];
                        }
                        else if (powerKey.ContainsMany(new string[] {"蚊子腿" }))
                        {
                            // Only the first Death entry is checked. With LoseCount 17 the bound
                            // is 17/9 = 1, so that entry needs Level 0. Below LoseCount 9 the
                            // bound is 0.
                            canUsePower = m_MyDicCard[E_CardPos.Death].Count > 0 && m_MyDicCard[E_CardPos.Death][0].Level < EnemyInfoValue[E_PlayerValue.LoseCount] / 9;
                        }
                        else if (powerKey.ContainsMany(new string[] {"骨灰盒"}))
                        {
                            canUsePower = m_MyDicCard[E_CardPos.Death].Count > 0;
                        }
                        else if (powerKey.ContainsMany(new string[] { "充八万"}))
                        {
                            canUsePower = card.Life > card.Alive;
                        }
                        else if (powerKey.ContainsMany(new string[] {"同质化"}))
                        {
                            // Counts fighters whose Life exceeds Alive, adding for own fighters
                            // and subtracting for enemy ones. Three such own fighters and one such
                            // enemy give 2, so the power is used only when this side has more.
                            int count = 0;
                            foreach (var fighter in m_MyDicCard[E_CardPos.Field])
                            {
                                if (fighter.Life>fighter.Alive)
                                {
                                    count++;
                                }
                            }
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (fighter.Life > fighter.Alive)
                                {
                                    count--;
                                }
                            }
                            canUsePower = count > 0;
                        }
                        else
                        {
                            canUsePower = true;
                        }

                        break;
                    case E_PowerTarget.MyFighter:
                        // Keeps only the own fighter with the largest Life minus Alive gap,
                        // skipping CallVirtual fighters and those with Alive at or above Life. The
                        // strict comparison keeps the earlier fighter on ties, so gaps 3, 5, 5
                        // keep the first 5.
                        if (powerKey.ContainsMany(new string[] { "炒冷饭"}))
                        {
                            foreach (var fighter in m_MyDicCard[E_CardPos.Field])
                            {
                                if (fighter.TagHave(E_FighterStatus.CallVirtual)||fighter.Alive>=fighter.Life)
                                {
                                    continue;
                                }
                                if (targets.Count == 0 || targets[0].Life-targets[0].Alive
                                    < fighter.Life-fighter.Alive)
                                {
                                    targets.Clear();
                                    targets.Add(fighter);
                                }
                            }
                            // This break leaves the switch, so the general own-fighter list below
                            // is never added on top.
                            break;
                        }


                        // Any other MyFighter power may target any own field card that is not
                        // CallVirtual.
                        foreach (var fighter in m_MyDicCard[E_CardPos.Field])
                        {
                            if (fighter.TagHave(E_FighterStatus.CallVirtual))
                            {
                                continue;
                            }
                            targets.Add(fighter);
                        }

                        break;
                    case E_PowerTarget.EnemyFighter:
                        // Enemies whose Alive is at or below this card's Atk are left out. With
                        // Atk 3, only enemies with Alive 4 or more stay.
                        if (powerKey.ContainsMany(new string[] { "延迟","爆满", "掉线"}))
                        {
                    
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (fighter.TagHave(E_FighterStatus.CallVirtual)|| fighter.Alive <= card.Atk)
                                {
                                    continue;
                                }
                                targets.Add(fighter);
                            }
                            break;
                        }
                        // Unlike the other branches, this one collects only CallVirtual enemies.
                        if (powerKey.ContainsMany(new string[] { "异常" }))
                        {
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (fighter.TagHave(E_FighterStatus.CallVirtual))
                                {
                                    targets.Add(fighter);
                                }
                            }
                            break;
                        }
                        // Picks a single target: the non-CallVirtual enemy with the highest Alive
                        // above 1, keeping the earliest one on ties.
                        if (powerKey.ContainsMany(new string[] { "爆肝" }))
                        {
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (fighter.TagHave(E_FighterStatus.CallVirtual) || fighter.Alive <=1)
                                {
                                    continue;
                                }
                                if (targets.Count == 0 || targets[0].Alive < fighter.Alive)
                                {
                                    targets.Clear();
                                    targets.Add(fighter);
                                }
                            }
                            break;
                        }
                        if (powerKey.ContainsMany(new string[] { "劝退"}))
                        {
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                // Compares card.m_Data.Level against the enemy's Level doubled, so
                                // a level 6 card can target enemies of level 3 or lower.
                                if (fighter.TagHave(E_FighterStatus.CallVirtual) || card.m_Data.Level < fighter.Level * 2)
                                {
                                    continue;
                                }
                                targets.Add(fighter);
                            }
                            break;
                        }

                        // By default the candidates are all non-CallVirtual enemy field cards, and
                        // the power is skipped when there are none.
                        foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                        {
                            if (fighter.TagHave(E_FighterStatus.CallVirtual))
                            {
                                continue;
                            }
                            targets.Add(fighter);
                        }
                        break;
                    // Only keys matching the listed fragment fill candidates here, taken from
                    // non-CallVirtual enemies. Other All keys leave the list empty and canUsePower
                    // false, so they are skipped.
                    case E_PowerTarget.All:
                        if (powerKey.ContainsMany(new string[] { "造漏洞"}))
                        {
                            foreach (var fighter in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (fighter.TagHave(E_FighterStatus.CallVirtual))
                                {
                                    continue;
                                }
                                targets.Add(fighter);
                            }
                        }
                        
                        break;
                }
                if (targets.Count > 0)
                {
                    // The int overload of Random.Range excludes its upper bound, so the index runs
                    // from 0 to Count - 1.
                    targetSingle = targets[Random.Range(0, targets.Count)];
                    canUsePower = true;
                }
                // FighterUnlock runs only once canUsePower holds, and if it fails the loop moves
                // on to the next power.
                if (canUsePower&&FighterUnlock(card))
                {

                    EventData eventData = new EventData
                    {
                        m_PlayerAct = E_PlayerAct.UsePower,
                        m_Text = powerKey,
                    };
                    eventData.Actor.Add(card);
                    // None powers send no target, while targeted powers always carry exactly one.
                    if (targetSingle != null)
                    {
                        eventData.Target.Add(targetSingle);
                    }
                    QuickMsg.TriggerPlayerEvent(eventData);
                    return true;

                }


            }
        }

        return false;
    }

}
