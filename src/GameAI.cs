/*
 * Runs a computer-controlled player for a card battle. It keeps its own copy of each side's card
 * zones, taken from CardPosChange events. When an ActAgain event names its player, it starts a
 * turn. Every GameEventFinish then schedules Act after half a second, and Act tries fighter
 * actions and then player actions in a fixed priority order. The turn ends with EndAct once
 * nothing applies, the step budget is used up, or a 10-second watchdog expires. Ready events
 * schedule a randomly delayed ReadyOk, and FightReset stops all pending timers and empties the
 * mirrored zones.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static MyCardCore.GameSystem;
using static MyCardCore.PlayerEntity;
using MyCardCore;
using MyCore;

public class GameAi
{
    /// <summary>
    /// Used only to look up this side's PlayerEntity through MyEntity.
    /// </summary>
    public GameSystem m_System;
    /// <summary>
    /// True from an ActAgain event until the turn ends; while false, Act returns without doing
    /// anything.
    /// </summary>
    bool m_IsAct;
    /// <summary>
    /// Number of Act steps taken in the current turn; reset to 0 when ActAgain starts a turn.
    /// </summary>
    int m_ActCounter;
    /// <summary>
    /// Name of the decision branch being tried, so TimeOver can report where a step stalled.
    /// </summary>
    string m_ActInfo;
    /// <summary>
    /// Watchdog started before each decision and stopped when the next Act arrives or the turn
    /// ends.
    /// </summary>
    Coroutine m_TimeOverCoroutine;
    Coroutine m_ReadyCoroutine;
    Coroutine m_ReadyOkCoroutine;
    /// <summary>
    /// This side's PlayerEntity; ThrowAndDraw reads its throw count and throw limit.
    /// </summary>
    protected PlayerEntity MyEntity => m_System.m_DicPlayerEntity[m_Player];
    #region --通用--
    /// <summary>
    /// Stops every pending timer so no watchdog or ready callback from the old fight can fire
    /// later. The zone lists are cleared in place, so all four dictionary keys stay present.
    /// </summary>
    private void FightReset()
    {
        m_IsAct = false;

        if (m_TimeOverCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine = null;
        }
        if (m_ReadyCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_ReadyCoroutine);
            m_ReadyCoroutine = null;
        }
        if (m_ReadyOkCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_ReadyOkCoroutine);
            m_ReadyOkCoroutine = null;
        }

        foreach (List<CardEntity> item in m_MyDicCard.Values)
        {
            item.Clear();
        }
        foreach (List<CardEntity> item in m_EnemyDicCard.Values)
        {
            item.Clear();
        }
    }
    /// <summary>
    /// Fires when no GameEventFinish restarted Act within 10 seconds of a decision. It ends the
    /// turn so play does not hang, and does nothing if the fight is no longer running.
    /// </summary>
    private void TimeOver()
    {
        if (!UnitySingleton<FightManager>.Instance.m_IsPlay) { return; }
        CoreTool.LogWarning("逻辑超时"+ m_ActInfo);
        MsgPopOnlyText.Set("猪猪异常，请截图汇报作者" + Application.version + m_ActInfo, Vector2.zero, 30, 0.3f);
        m_TimeOverCoroutine = null;
        m_IsAct = false;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.EndAct);
    }
    #endregion
    #region --玩家通用--
    /// <summary>
    /// Counters such as Level, LoseCount, DrawNum, HandNum and GroupNum, kept by FightManager for
    /// each side; the next property reads the opposite side's.
    /// </summary>
    protected Dictionary<E_PlayerValue, int> MyInfoValue => UnitySingleton<FightManager>.Instance.m_DicInfoValue[m_Player].m_DicValue;
    protected Dictionary<E_PlayerValue, int> EnemyInfoValue => UnitySingleton<FightManager>.Instance.m_DicInfoValue[m_InvertPlayer].m_DicValue;
    /// <summary>
    /// Setting the side also sets m_InvertPlayer to the other side, so the two values stay
    /// opposite; the defaults are Enemy for this AI and My for its opponent.
    /// </summary>
    public E_Player Player 
    { 
        get { return m_Player; }
        set
        { 
            m_InvertPlayer = value == E_Player.Enemy? E_Player.My: E_Player.Enemy;
            m_Player = value; 
        }
    }
    E_Player m_Player = E_Player.Enemy;
    E_Player m_InvertPlayer = E_Player.My;
    /// <summary>
    /// Mirrored zones for this AI's side and for the opponent, keyed Group, Hand, Field and Death.
    /// The constructor adds these keys so lookups do not throw before the first CardPosChange
    /// event.
    /// </summary>
    protected Dictionary<E_CardPos, List<CardEntity>> m_MyDicCard = new Dictionary<E_CardPos, List<CardEntity>>(); 
    protected Dictionary<E_CardPos, List<CardEntity>> m_EnemyDicCard = new Dictionary<E_CardPos, List<CardEntity>>(); 
    /// <summary>
    /// Steps allowed per turn: with 8, Act steps 1 to 8 may choose actions, and the 9th Act ends
    /// the turn.
    /// </summary>
    public int m_ActMaxCount = 8;
    int m_ActTimeOver = 8;
    public GameAi(GameSystem sys)
    {
        m_System = sys;

        m_MyDicCard.Add(E_CardPos.Group, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Hand, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Field, new List<CardEntity>());
        m_MyDicCard.Add(E_CardPos.Death, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Group, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Hand, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Field, new List<CardEntity>());
        m_EnemyDicCard.Add(E_CardPos.Death, new List<CardEntity>());

        // Subscribes to fight resets, to the end of each game event (which drives the next step)
        // and to every game event (which updates the mirrored state).
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener(E_Message.GameEventFinish, GameEventFinish);
        QuickMsg.AddGameEvent(ExecuteEvent);
    }

    private void GameEventFinish()
    {
        // The half-second delay before Act is the pause between AI actions.
        UnitySingleton<TimeManager>.Instance.StartTimer(0.5f, Act);
    }

    /// <summary>
    /// Each step stops the old watchdog, then either picks one action or ends the turn. Fighter
    /// actions are tried before player actions.
    /// </summary>
    private void Act()
    {
        if (!m_IsAct || !UnitySingleton<FightManager>.Instance.m_IsPlay) { return; }
        m_ActCounter++;
        if (m_TimeOverCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine = null;
        }

        // Once the counter passes m_ActMaxCount, no action is tried and control falls through to
        // EndAct.
        if (m_ActCounter <= m_ActMaxCount)
        {
            // The watchdog is armed before the action is triggered, so a triggered action that
            // never produces GameEventFinish still ends the turn.
            m_TimeOverCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(10f, TimeOver);
            if (FighterAct()) { return; }
            if (PlayerAct()) { return; }
        }
        // Reached when the budget is spent or every branch declined; the watchdog is no longer
        // needed.
        if (m_TimeOverCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_TimeOverCoroutine);
            m_TimeOverCoroutine = null;
        }
        m_IsAct = false;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.EndAct);
    }
    /// <summary>
    /// Tries actions in priority order: draw or throw, then a CallVirtual summon, then a normal
    /// call. The first branch that triggers an event ends this step.
    /// </summary>
    private bool PlayerAct()
    {   
        m_ActInfo = "ThrowAndDraw";
        if (ThrowAndDraw())
        {
            return true;
        }

        m_ActInfo = "CallVirtual";
        if (CallVirtual())
        {
            return true;
        }

        m_ActInfo = "Call";
        if (Call())
        {
            return true;
        }
        m_ActInfo = "GoGroup";
        if (GoGroup())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Calls the highest-level hand card that still fits the level budget: FieldLevelSum plus card
    /// Level must not exceed Level. Example: Level 10, FieldLevelSum 6, hand levels 2, 4 and 5; 2
    /// and 4 fit, so 4 is called. On ties the earlier card is kept. A field of five cards blocks
    /// calling.
    /// </summary>
    private bool Call()
    {
        if (m_MyDicCard[E_CardPos.Field].Count >= 5) { return false; }
        List<CardEntity> listHand = m_MyDicCard[E_CardPos.Hand];
        if (listHand.Count > 0)
        {
            CardEntity max = null;

            foreach (CardEntity item in listHand)
            {
                if (MyInfoValue[E_PlayerValue.FieldLevelSum] + item.Level <= MyInfoValue[E_PlayerValue.Level])
                {
                    if (max == null || max.Level < item.Level)
                    {
                        max = item;
                    }
                }
            }

            if (max != null)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Call, max);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Needs DrawNum above 0, a field under five cards, and no own field card already tagged
    /// CallVirtual. Each hand card's base level plus FieldLevelSum is compared with LoseCount.
    /// </summary>
    private bool CallVirtual()
    {
        if (m_MyDicCard[E_CardPos.Field].Count >= 5) { return false; }
        if (MyInfoValue[E_PlayerValue.DrawNum] > 0)
        {
            foreach (var item in m_MyDicCard[E_CardPos.Field])
            {
                if (item.TagHave(E_FighterStatus.CallVirtual)) { return false; }//有在虚张声势不动
            }
            CardEntity min = null;
            CardEntity max = null;
            foreach (CardEntity item in m_MyDicCard[E_CardPos.Hand])
            {
                // The first card landing exactly on LoseCount is preferred. Among cards below it,
                // the one with the highest Atk is kept. Example: LoseCount 12, FieldLevelSum 8; a
                // level-4 card hits 12 exactly and is chosen.
                int level = item.m_Data.Level + MyInfoValue[E_PlayerValue.FieldLevelSum];
                if (level < MyInfoValue[E_PlayerValue.LoseCount])
                {
                    if (max == null || max.Atk < item.Atk)
                    {
                        max = item;
                    }
                }
                if (level == MyInfoValue[E_PlayerValue.LoseCount])
                {
                    if (min == null)
                    {
                        min = item;
                    }
                }
            }

            if (min != null)
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.CallVirtual, min);
                return true;
            }else if (max != null)
            {
                // The below-LoseCount card is used only with at least three cards in hand or an
                // empty group.
                if (MyInfoValue[E_PlayerValue.HandNum] >=3||MyInfoValue[E_PlayerValue.GroupNum]==0)
                {
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.CallVirtual, max);
                    return true;
                }
            }
            // With no fitting card but cards left in the group, CallVirtual is triggered without a
            // card.
            if (MyInfoValue[E_PlayerValue.GroupNum]>0)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.CallVirtual);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// First draws whenever draws remain, the group is not empty and fewer than three cards are in
    /// hand.
    /// </summary>
    private bool ThrowAndDraw()
    {
        if (MyInfoValue[E_PlayerValue.DrawNum] > 0 && MyInfoValue[E_PlayerValue.GroupNum] > 0 )//有抽卡次数
        {
            if (MyInfoValue[E_PlayerValue.HandNum] < 3)
            {
                QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.DrawCard);
                return true;
            }
        }

        // Throwing is considered only above level 15 or with four or more cards in hand. It also
        // needs no draws left, Level at least 5 below LoseCount, and fewer throws than MaxThrow so
        // far.
        if (MyInfoValue[E_PlayerValue.Level] > 15||MyInfoValue[E_PlayerValue.HandNum]>=4)
        {
            if (MyInfoValue[E_PlayerValue.HandNum] > 0 && MyInfoValue[E_PlayerValue.DrawNum] <= 0
                && MyInfoValue[E_PlayerValue.Level]+5 <= MyInfoValue[E_PlayerValue.LoseCount]//对于胜利条件游刃有余
                && MyEntity.m_PlayerActInfo.m_ThrowNum < MyEntity.m_PlayerActInfo.MaxThrow)
            {
                //选出最弱的一张卡
                CardEntity min = null;//最弱卡
                foreach (CardEntity item in m_MyDicCard[E_CardPos.Hand])
                {

                    if (min == null || min.Level > item.Level)
                    {
                        min = item;
                    }
                }
                // First throw case: the weakest card is above the current Level and the own field
                // is empty, or the enemy has two or more fighters. It applies only with four or
                // more cards in hand and room on the field.
                if ((min.Level > MyInfoValue[E_PlayerValue.Level] && m_MyDicCard[E_CardPos.Field].Count == 0) || m_EnemyDicCard[E_CardPos.Field].Count >= 2)
                {
                    if (MyInfoValue[E_PlayerValue.HandNum] >= 4 && m_MyDicCard[E_CardPos.Field].Count < 5)
                    {
                        QuickMsg.TriggerPlayerEvent(E_PlayerAct.Throw, min);//满足弃一张卡的条件
                        return true;
                    }
                }

                // Second throw case uses integer division: LoseCount 30 gives 4, so a weakest card
                // of level 0 to 3 is thrown and a draw follows, as two events in sequence.
                if (min.Level < (MyInfoValue[E_PlayerValue.LoseCount] / 7) && MyInfoValue[E_PlayerValue.GroupNum] > 0)
                {          
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.Throw, min);//满足弃一张卡的条件
                    QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.DrawCard);
                    return true;
                }
            }


        }
        return false;
    }
    private bool GoGroup()
    {
        return false;
    }
    /// <summary>
    /// GoodAttack always goes first. After it, UsePower comes before Attack with 80% chance, and
    /// the order is reversed otherwise. QuitField and then Defend come last.
    /// </summary>
    private bool FighterAct()
    {
        m_ActInfo = "GoodAttack";
        if (GoodAttack() ) 
        {
            return true;
        }
        if (GameTool.GetRandomResult(80))
        {
            m_ActInfo = "UsePower";
            if (UsePower())
            {
                return true;
            }
            m_ActInfo = "Attack";
            if (Attack())
            {
                return true;
            }
        }
        else
        {
            m_ActInfo = "Attack";
            if (Attack())
            {
                return true;
            }
            m_ActInfo = "UsePower";
            if (UsePower())
            {
                return true;
            }
        }

        m_ActInfo = "QuitField";
        if (QuitField()) 
        {
            return true;
        }
        m_ActInfo = "Defend";
        if (Defend())
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Walks field cards in order and uses the first one that has powers, can act (Active or
    /// Defender) and can be unlocked. Its power is picked at random from its list.
    /// </summary>
    protected virtual bool UsePower()
    {
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Field])
        {
            if (item.m_Data.ListUsePower.Count > 0) //卡牌有技能
            {
                if (item.TagHave(E_FighterStatus.Active)|| item.TagHave(E_FighterStatus.Defender))//能行动
                {
                    string power = item.m_Data.ListUsePower[UnityEngine.Random.Range(0, item.m_Data.ListUsePower.Count)];
                    E_PowerTarget target = CardDataModel.Instance.GetPowerData(power).target;
                    CardEntity tar = null;
                    bool go = false;
                    List<CardEntity> targets = new List<CardEntity>();
                    // None needs no target. MyFighter and EnemyFighter pick a random fighter on
                    // that side that is not tagged CallVirtual. Any other target kind leaves go
                    // false, so the loop moves on to the next card.
                    switch (target)
                    {
                        case E_PowerTarget.None:
                            go = true;
                            break;
                        case E_PowerTarget.MyFighter:
                            foreach (CardEntity item2 in m_MyDicCard[E_CardPos.Field])
                            {
                                if (!item2.TagHave(E_FighterStatus.CallVirtual)) 
                                {
                                    targets.Add(item2);
                                }
                            }                          
                            if (targets.Count > 0)
                            {
                                tar = targets[UnityEngine.Random.Range(0, targets.Count)];
                                go = true;
                            }
                            break;
                        case E_PowerTarget.EnemyFighter:
                            foreach (CardEntity item2 in m_EnemyDicCard[E_CardPos.Field])
                            {
                                if (!item2.TagHave(E_FighterStatus.CallVirtual))
                                {
                                    targets.Add(item2);
                                }
                            }
                            if (targets.Count > 0)
                            {
                                tar = targets[UnityEngine.Random.Range(0, targets.Count)];
                                go = true;
                            }
                            break;
                        case E_PowerTarget.Player:
                            break;
                        case E_PowerTarget.Fighter:
                            break;
                        case E_PowerTarget.AllExceptActor:
                            break;
                        case E_PowerTarget.All:
                            break;
                    }
                    if (go && FighterUnlock(item))
                    {
                        EventData eventData = new EventData();
                        eventData.m_PlayerAct = E_PlayerAct.UsePower;
                        eventData.m_Text = power;
                        eventData.Actor.Add(item);
                        // The target is added only for fighter-targeted powers; for None the event
                        // carries just the actor.
                        if (tar != null)
                        {
                            eventData.Target.Add(tar);
                        }

                        QuickMsg.TriggerPlayerEvent(eventData);

                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Considers only fighters that can act. For each, it lists safe targets: non-CallVirtual
    /// enemies whose Atk is below the fighter's Alive. It also lists kill targets: those safe
    /// targets whose Alive is at most the fighter's Atk.
    /// </summary>
    bool GoodAttack()
    {
        if (m_MyDicCard[E_CardPos.Field].Count == 0)
        {
            return false;
        }
        CardEntity max = null;
        Dictionary<CardEntity, List<CardEntity>> killTargets = new Dictionary<CardEntity, List<CardEntity>>();
        Dictionary<CardEntity, List<CardEntity>> safeTargets = new Dictionary<CardEntity, List<CardEntity>>();//非死亡攻击
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Field])
        {
            if (!item.TagHave(E_FighterStatus.Active)&& !item.TagHave(E_FighterStatus.Defender))//行动了
            {
                continue;
            }
            if (max == null || max.Atk < item.Atk)
            {
                max = item;
            }
            killTargets.Add(item, new List<CardEntity>());
            safeTargets.Add(item, new List<CardEntity>());
            foreach (CardEntity enemy in m_EnemyDicCard[E_CardPos.Field])
            {
                if (enemy.TagHave(E_FighterStatus.CallVirtual)) //虚张
                {
                    continue;
                }
                if (item.Alive > enemy.Atk)
                {
                    safeTargets[item].Add(enemy);
                    if (item.Atk >= enemy.Alive)
                    {
                        killTargets[item].Add(enemy);
                    }
                }
            }
            // Attackers with empty lists are dropped, so the random picks below always find at
            // least one target.
            if (killTargets[item].Count == 0)
            {
                killTargets.Remove(item);
            }
           if (safeTargets[item].Count == 0)
            {
                safeTargets.Remove(item);
            }
        }
        if (max == null) { return false; }

        // Estimates a direct hit from the strongest fighter: its Atk minus the enemy's Atk
        // counter. The three flags stay false unless that value is positive and the enemy still
        // has cards in group or hand.
        var enemyDamage = max.Atk - EnemyInfoValue[E_PlayerValue.Atk];
        var enemyCardsLeft = (m_EnemyDicCard[E_CardPos.Group].Count + m_EnemyDicCard[E_CardPos.Hand].Count);
        bool lethal=false;
        bool survivesBack = false;
        bool fieldAhead = false;
        if (enemyDamage > 0 && enemyCardsLeft > 0)
        {
            // Example: Atk 7 against enemy Atk 3 gives 4. With enemy Level 9 and LoseCount 12,
            // 9+4=13 is over 12, so it is lethal if the enemy has at least 4 cards left.
            lethal= (enemyDamage + EnemyInfoValue[E_PlayerValue.Level] > EnemyInfoValue[E_PlayerValue.LoseCount]) && !(enemyCardsLeft < enemyDamage);
            survivesBack = (max.Alive > EnemyInfoValue[E_PlayerValue.Atk]);
            // Field ahead: more own fighters than the enemy, fewer than three enemy fighters, and
            // own Level still below LoseCount.
            fieldAhead=(m_MyDicCard[E_CardPos.Field].Count > m_EnemyDicCard[E_CardPos.Field].Count && m_EnemyDicCard[E_CardPos.Field].Count < 3 && !(MyInfoValue[E_PlayerValue.Level] + 1 > MyInfoValue[E_PlayerValue.LoseCount]));
        }
               
        if (lethal )
        {         
            if (FighterUnlock(max))
            {
                // The target is a new CardEntity built for the opposing player rather than a field
                // card; the direct attack at the end uses the same form.
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, max, new CardEntity(m_InvertPlayer));
                return true;              
            }
        }
        if (killTargets.Count > 0)
        {
            // Picks a random attacker that has kill targets, then a random kill target for it.
            var attacker = new List<CardEntity>(killTargets.Keys)[UnityEngine.Random.Range(0, killTargets.Count)];
            var list = killTargets[attacker];
            if (FighterUnlock(attacker))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, attacker, list[UnityEngine.Random.Range(0, list.Count)]);
                return true;
            }
        }
        // Attacks that destroy nothing are taken only 25% of the time.
        if (safeTargets.Count > 0 && GameTool.GetRandomResult(25))
        {
            var attacker = new List<CardEntity>(safeTargets.Keys)[UnityEngine.Random.Range(0, safeTargets.Count)];
            var list = safeTargets[attacker];
            if (FighterUnlock(attacker))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, attacker, list[UnityEngine.Random.Range(0, list.Count)]);
                return true;
            }
        }
        if (survivesBack||fieldAhead)
        {
            if (FighterUnlock(max))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, max, new CardEntity(m_InvertPlayer));
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 最大攻击力的怪，攻击，对面怪优先于死亡存活
    /// </summary>
    bool Attack()
    {
        if (m_MyDicCard[E_CardPos.Field].Count == 0)
        {
            return false;
        }
        CardEntity max = null;
        CardEntity minAlive = null;
        Dictionary<CardEntity, List<CardEntity>> canAtk = new Dictionary<CardEntity, List<CardEntity>>();
        List<CardEntity> enemyCallVirtual = new List<CardEntity>();
        foreach (CardEntity item in m_EnemyDicCard[E_CardPos.Field])
        {
            if (item.TagHave(E_FighterStatus.CallVirtual))
            {
                enemyCallVirtual.Add(item);
            }
        }
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Field])
        {
            if (item.TagHave(E_FighterStatus.Active)|| item.TagHave(E_FighterStatus.Defender))
            {
                if (max == null || max.Atk < item.Atk)
                {
                    max = item;
                }
                if (minAlive == null || minAlive.Alive > item.Alive)
                {
                    minAlive = item;
                }
                canAtk.Add(item, new List<CardEntity>());
                foreach (CardEntity enemy in m_EnemyDicCard[E_CardPos.Field])
                {
                    if (enemy.TagHave(E_FighterStatus.CallVirtual)) //虚张
                    {
                        continue;
                    }
                    if (item.Atk >= enemy.Alive)
                    {
                        canAtk[item].Add(enemy);
                    }                  
                }
               
                if (canAtk[item].Count == 0)
                {
                    canAtk.Remove(item);
                }
            }
        }
        if (max == null) { return false; }
        if (canAtk.Count > 0)
        {
            // When the enemy has CallVirtual fighters, a sure kill is taken only 33% of the time;
            // otherwise it is always taken.
            if (enemyCallVirtual.Count == 0 || GameTool.GetRandomResult(33))
            {
                var attacker = new List<CardEntity>(canAtk.Keys)[UnityEngine.Random.Range(0, canAtk.Count)];
                var list = canAtk[attacker];
                if (FighterUnlock(attacker))
                {
                    QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack, attacker, list[UnityEngine.Random.Range(0, list.Count)]);
                    return true;
                }
            }
        }
        if (enemyCallVirtual.Count>0)
        {
            // Range(0, 2) with int arguments yields 0 or 1, so the strongest or the most fragile
            // fighter attacks with even odds.
            CardEntity attacker = UnityEngine.Random.Range(0, 2) == 0 ? max : minAlive;
            if (FighterUnlock(attacker))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Attack,attacker, enemyCallVirtual[UnityEngine.Random.Range(0, enemyCallVirtual.Count)]);
                return true;
            }
        }
        
        return false;
    }
    /// <summary>
    /// Puts the first Active fighter that is not tagged CallVirtual into the Defender state.
    /// </summary>
    bool Defend()
    {
        
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Field])
        {
            if (item.TagHave(E_FighterStatus.Active)&& !item.TagHave(E_FighterStatus.CallVirtual))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Defender, item);
                return true;
            }
        }
        return false;
    }    
    /// <summary>
    /// Only considered with Level at least 5 below LoseCount and more than five cards across hand
    /// and field.
    /// </summary>
    bool QuitField()
    {
        if (MyInfoValue[E_PlayerValue.Level]+5 > MyInfoValue[E_PlayerValue.LoseCount])
        {
            return false;
        }
        if (m_MyDicCard[E_CardPos.Hand].Count+ m_MyDicCard[E_CardPos.Field].Count <= 5)
        {
            return false;
        }
        //选出最弱的一张卡
        CardEntity minCardHand = null;//最弱卡
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Hand])
        {
           
            if (minCardHand == null || minCardHand.Level > item.Level)
            {
                minCardHand = item;
            }
        }
        if (minCardHand == null)
        {
            return false;
        }
        CardEntity minCardField = null;//最弱卡
        foreach (CardEntity item in m_MyDicCard[E_CardPos.Field])
        {
            if(item.TagHave(E_FighterStatus.Defender) || item.TagHave(E_FighterStatus.Active))
            {
                if (minCardField == null || minCardField.m_Data.Level > item.m_Data.Level)
                {
                    minCardField = item;
                }
            }
        }
        // Withdraws the lowest base-level acting fighter only if it is weaker than every hand card
        // and below LoseCount/7. Example: LoseCount 35 gives 5, so levels 0 to 4 qualify.
        if (minCardField != null && minCardField.m_Data.Level < minCardHand.Level && minCardField.m_Data.Level < MyInfoValue[E_PlayerValue.LoseCount] /7)
        {
            if (FighterUnlock(minCardField))
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.QuitField,minCardField);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Prepares a fighter to act. A defender is sent UnDefender first, even if the check below
    /// later returns false. A CallVirtual fighter is unlocked only while FieldLevelSum plus its
    /// base level stays within LoseCount; otherwise the action is refused.
    /// </summary>
    protected bool FighterUnlock(CardEntity act)
    {
        if (act.TagHave(E_FighterStatus.Defender))
        {
            QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.UnDefender, act);
        }
        if (act.TagHave(E_FighterStatus.CallVirtual))
        {
            if (MyInfoValue[E_PlayerValue.FieldLevelSum] + act.m_Data.Level <= MyInfoValue[E_PlayerValue.LoseCount])
            {
                QuickMsg.TriggerPlayerEvent(E_PlayerAct.Unlock, act);
            }
            else
            {
                return false;
            }
        }
        return true;
    }            
    /// <summary>
    /// Every game event updates ready handling and zones. ActAgain only reopens the turn and resets
    /// the counter; the step itself still waits for GameEventFinish.
    /// </summary>
    void ExecuteEvent(EventData data)
    {
        Ready(data);
        PosChange(data);

        if (data.JudgeGameEvent(E_GameEvent.ActAgain, m_Player))
        {
            m_IsAct = true;
            m_ActCounter = 0;
        }
    }
    void PosChange(EventData data)
    {
        if (data.m_GameEvent == E_GameEvent.CardPosChange)
        {
            if (data.m_Player == m_Player)
            {
                // The event's Target list becomes the zone's list. Events for any side other than
                // m_Player go to the enemy mirror.
                m_MyDicCard[data.m_Pos] = data.Target;
            }
            else
            {
                m_EnemyDicCard[data.m_Pos] = data.Target;
            }
        }
    }

    /// <summary>
    /// With 75% chance ReadyOk follows after 1 to 2 seconds. Otherwise a delay of 1 to 5 seconds is
    /// drawn: for example 4 gives ReadySelect at 2 seconds and ReadyOk at 4.
    /// </summary>
    void Ready(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.Ready) { return; }
        if (GameTool.GetRandomResult(75))
        {
            m_ReadyOkCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(UnityEngine.Random.Range(1f,2f), ReadyOk);
        }
        else
        {
            float time = UnityEngine.Random.Range(1f, 5f);
            m_ReadyCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(time / 2, ReadySelect);
            m_ReadyOkCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(time, ReadyOk);
        }
    }
    void ReadyOk()
    {
        // The handle is cleared first so FightReset does not try to stop a coroutine that has
        // already finished.
        m_ReadyOkCoroutine = null;
        QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.ReadyOk);
    }
    void ReadySelect()
    {
        m_ReadyCoroutine = null;
        // Acts only while Level is 0 or less; it then throws the lowest-level hand card, keeping
        // the first on ties.
        if (MyInfoValue[E_PlayerValue.Level] > 0) { return; }
        List<CardEntity> listHand = m_MyDicCard[E_CardPos.Hand];
        CardEntity min =null;
        foreach (var item in listHand)
        {
            if (min == null||item.Level<min.Level)
            {
                min = item;
            }
        }
        if (min != null)
        {
            QuickMsg.TriggerPlayerEvent(m_Player, E_PlayerAct.Throw, min);
        }
    }
    #endregion
}
