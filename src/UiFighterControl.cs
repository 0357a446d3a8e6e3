/*
 * Drives the pop-up action menu for a fighter on the field and the long-press card preview.
 * Clicking one of your own fighters during your turn opens a scaled pop-up above it. RefreshView
 * then shows only the buttons that fit the fighter's status tags: attack, powers, defend or
 * undefend, quit, unlock, or a move choice. Actions are sent through QuickMsg or EventDispatcher,
 * and the menu then closes. Whether menus may open is tracked by m_IsAction, set from ActAgain
 * events, and by m_Pause, a counter of game events still in progress. Move choices accumulate in
 * m_MoveOffset and m_MoveIndex until confirmed.
 */
using DG.Tweening;
using MyCardCore;
using MyCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UiFighterControl : UiBase
{
    class Data
    {
        public const float tweenTime = 0.2f;
        public const string Close = "Close";
        public const string FighterControl = "FighterControl";
        public const string BtnDefend = "BtnDefend";
        public const string BtnUnDefend = "BtnUnDefend";
        public const string BtnUnlock = "BtnUnlock";
        public const string BtnOk = "BtnOk";
        public const string BtnLeft = "BtnLeft";
        public const string BtnRight = "BtnRight";
        public const string MoveValueText = "MoveValue";
        public const string DirImg = "DirImg";

        /// <summary>
        /// Horizontal offset of the direction arrow when a move to the right or left is pending.
        /// </summary>
        public const int DirPos_x = 12;
        public const string Power = "PowerGroup";
        public const string Attack = "BtnAtk";
        public const string Die = "BtnDie";
    }

    UguiExtend m_FighterControl;
    Fighter m_Fighter;
    CardEntity m_Card;
    bool m_IsAction;
    /// <summary>
    /// Incremented when a game event starts and decremented when it finishes. Menus open only when
    /// it is zero.
    /// </summary>
    int m_Pause;
    bool m_IsShowCard;
    UguiCard m_ShowCard;
    List<UguiExtend> m_ListPowerBtn = new List<UguiExtend>();
    protected override void OnAwake()
    {
        base.OnAwake();
        m_FighterControl = GetChild(Data.FighterControl);
        m_ShowCard = Instantiate(CoreTool.Load<GameObject>("UguiPrefab/Card"), this).AddComponent<UguiCard>();
        m_ShowCard.NormalAlpha = 0.9f;
        m_ShowCard.SetActive(false, true);
        m_ShowCard.transform.localPosition = new Vector2(0, 200);

        GetChild(Data.BtnDefend).MyButton.OnClick.AddListener(ClickBtnDefend);
        GetChild(Data.BtnUnDefend).MyButton.OnClick.AddListener(ClickBtnUnDefend);
        GetChild(Data.Die).MyButton.OnClick.AddListener(ClickBtnDie);
        GetChild(Data.BtnUnlock).MyButton.OnClick.AddListener(ClickUnlock);
        GetChild(Data.BtnLeft).MyButton.OnClick.AddListener(ClickLeft);
        GetChild(Data.BtnRight).MyButton.OnClick.AddListener(ClickRight);
        GetChild(Data.BtnOk).MyButton.OnClick.AddListener(ClickMoveOk);

        // The pop-up starts at scale 0 with a paused tween to scale 1. Opening plays the tween
        // forward and closing plays it backwards.
        m_FighterControl.transform.localScale = Vector3.zero;
        m_FighterControl.SetDoScale(1, Data.tweenTime);
        m_FighterControl.TweenerScale.Pause();
        m_FighterControl.TweenerScale.SetEase(Ease.OutQuart);
        GetChild(Data.Close).MyButton.OnClick.AddListener(CloseControl);

        // Runs once before the listeners are added, so the pop-up starts hidden and with no action
        // allowed.
        FightReset();
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener(E_Message.CloseFighterControll, CloseControl);
        EventDispatcher.AddListener<Fighter>(E_Message.ClickFighter, ClickFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.LongDownFighter, LongDownFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.ExitFighter, ExitFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.EnterFighter, EnterFighter);
        EventDispatcher.AddListener<Fighter>(E_Message.UpFighter, UpFighter);
        QuickMsg.AddGameEvent(OnAction);
        EventDispatcher.AddListener(E_Message.GameEventProcess, () =>
        {
            m_Pause++;
        });
        EventDispatcher.AddListener(E_Message.GameEventFinish, () =>
        {
            m_Pause--;
        });
        int i = 0;
        // One power button per child of the power group. Each is bound to its position, and all
        // start hidden.
        foreach (Transform item in GetChild(Data.Power).transform)
        {
            var power = GameTool.AddComponent<UguiExtend>(item, null);
            m_ListPowerBtn.Add(power);
            power.MyButton.OnClick.AddListener(PowerClick(i));
            power.gameObject.SetActive(false);
            i++;
        }
    }

    private void UpFighter(Fighter obj)
    {
        // Releasing the press fades the preview and ends preview mode, so moving over other
        // fighters no longer shows their cards.
        HideShowCard();
        m_IsShowCard = false;
    }

    private void EnterFighter(Fighter fighter)
    {
        // While a long press is held, moving onto another fighter shows that fighter's card
        // instead.
        if (m_IsShowCard)
        {
            LongDownFighter(fighter);
        }
    }

    private void ExitFighter(Fighter fighter)
    {
        HideShowCard();
    }

    void HideShowCard()
    {
        // Uses the current alpha as the start value before fading to 0 over 0.3 s, so a half-faded
        // preview does not jump.
        m_ShowCard.NormalAlpha = m_ShowCard.CanvasGroup.alpha;
        m_ShowCard.SetDoAlpha(0, 0.3f);
    }

    void LongDownFighter(Fighter fighter)
    {
        // No preview for a fighter without card data, or for a hidden card that is not the
        // player's own.
        if (fighter.CardEntity.m_Data == null || (fighter.CardEntity.IsHideView && fighter.CardEntity.m_Player != E_Player.My))
            return;

        m_IsShowCard = true;

        m_ShowCard.Set(fighter.CardEntity);
        m_ShowCard.SetActive(true, true);
        // The preview ignores raycasts, so pointer events still reach the fighters beneath it.
        m_ShowCard.CanvasGroup.blocksRaycasts = false;
        m_ShowCard.NormalAlpha = 0;
        m_ShowCard.SetDoAlpha(1, 0.3f);
    }

    void OnAction(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ActAgain)
            return;

        // Only ActAgain events change whose turn it is. Your own player enables the menu and any
        // other player disables it.
        m_IsAction = data.m_Player == E_Player.My;
    }

    void ClickFighter(Fighter fighter)
    {
        // Clicking the same fighter again closes the menu.
        if (m_Fighter == fighter)
        {
            CloseControl();
            return;
        }
        // m_Fighter is set before the checks. A blocked click on a fighter still records it, so
        // the next click on that fighter closes instead.
        m_Fighter = fighter;
        if (fighter.Player == E_Player.Enemy || !m_IsAction || m_Pause > 0)
        {
            return;
        }
        m_Card = m_Fighter.CardEntity;
        // Places the pop-up at the screen point 0.88 world units above the fighter.
        m_FighterControl.transform.position = Camera.main.WorldToScreenPoint(fighter.transform.position + new Vector3(0f, 0.88f, 0f));
        m_FighterControl.TweenerScale.PlayForward();
        GetChild(Data.Close).SetActive(true, true);
        GetChild(Data.FighterControl).SetActive(true, true);
        // Each opening starts with no pending move and the arrow centred.
        m_MoveOffset = 0;
        GetChild(Data.DirImg).transform.localPosition = Vector3.zero;
        RefreshView();
    }
    int m_MoveOffset;
    int m_MoveIndex;
    void RefreshView()
    {
        var fighter = m_Fighter;
        // Every button is hidden first, and each status case below shows only what it allows.
        GetChild(Data.BtnDefend).SetActive(false, true);
        GetChild(Data.BtnUnDefend).SetActive(false, true);
        GetChild(Data.Die).SetActive(false, true);
        GetChild(Data.BtnOk).SetActive(false, true);
        GetChild(Data.BtnLeft).SetActive(false, true);
        GetChild(Data.BtnRight).SetActive(false, true);
        GetChild(Data.BtnUnlock).SetActive(false, true);
        foreach (var item in m_ListPowerBtn)
        {
            item.gameObject.SetActive(false);
        }

        if (m_Fighter.CardEntity.TagHave(E_FighterStatus.Active) || m_Fighter.CardEntity.TagHave(E_FighterStatus.Call))
        {
            GetChild(Data.BtnLeft).SetActive(true, true);
            GetChild(Data.BtnRight).SetActive(true, true);
        }
        // With no pending move the action buttons are shown. Otherwise only OK and the move
        // distance are shown.
        if (m_MoveOffset == 0)
        {
            GetChild(Data.DirImg).SetDoLocalMove(new Vector2(0, 0), 0.3f);
            ChangeText(Data.MoveValueText, string.Empty);
            // A fighter tagged CallVirtual gets only the unlock button, and a player card gets
            // only its power buttons. Both return early.
            if (fighter.CardEntity.TagHave(E_FighterStatus.CallVirtual))
            {
                GetChild(Data.BtnUnlock).SetActive(true, true);
                return;
            }
            else if (fighter.CardEntity.m_IsPlayer)
            {
                var listPower = fighter.CardEntity.m_Data.ListUsePower;
                for (int i = 0; i < listPower.Count; i++)
                {
                    m_ListPowerBtn[i].gameObject.SetActive(true);
                    m_ListPowerBtn[i].ChangeText(listPower[i]);
                }
                return;
            }
            else if (fighter.CardEntity.TagHave(E_FighterStatus.Active))
            {
                // Opening the menu for an active fighter starts attack target selection straight
                // away.
                AttackSelect();
                GetChild(Data.Die).SetActive(true, true);

                var listPower = fighter.CardEntity.m_Data.ListUsePower;
                for (int i = 0; i < listPower.Count; i++)
                {
                    m_ListPowerBtn[i].gameObject.SetActive(true);
                    m_ListPowerBtn[i].ChangeText(listPower[i]);
                }

                if (!fighter.CardEntity.TagHave(E_FighterStatus.Defender))
                {
                    GetChild(Data.BtnDefend).SetActive(true, true);
                }
            }
            // Reached only for cards that are not player cards and not CallVirtual. A defender can
            // give up its guard or quit.
            if (fighter.CardEntity.TagHave(E_FighterStatus.Defender))
            {
                GetChild(Data.BtnUnDefend).SetActive(true, true);
                GetChild(Data.Die).SetActive(true, true);
            }
        }
        else
        {
            GetChild(Data.BtnOk).SetActive(true, true);
            // The text shows the distance and the arrow shows the direction. An offset of -2 shows
            // "2" with the arrow on the left.
            ChangeText(Data.MoveValueText, Math.Abs(m_MoveOffset).ToString());
            if (m_MoveOffset > 0)
            {
                GetChild(Data.DirImg).SetDoLocalMove(new Vector2(Data.DirPos_x, 0), 0.3f);
            }
            else
            {
                GetChild(Data.DirImg).SetDoLocalMove(new Vector2(-Data.DirPos_x, 0), 0.3f);
            }
        }
    }

    void CloseControl()
    {
        m_FighterControl.TweenerScale.PlayBackwards();
        m_Fighter = null;
        GetChild(Data.Close).SetActive(false, true);
        // Also ends any target selection that the menu started.
        EventDispatcher.TriggerEvent(E_Message.CloseSelectTarget);
    }
    void FightReset()
    {
        CloseControl();
        GetChild(Data.FighterControl).SetActive(false, true);
        m_IsAction = false;
        // Clears the turn and the pause counter so that stale state is not carried into a new
        // fight.
        m_Pause = 0;
    }

    void AttackSelect()
    {
        EventData data = new EventData()
        {
            m_PlayerAct = E_PlayerAct.Attack,
            m_Player = E_Player.My,
            m_Text = "进攻"
        };
        data.Actor.Add(m_Card);
        EventDispatcher.TriggerEvent<EventData, bool>(E_Message.SelectTarget, data, false);
    }

    /// <summary>
    /// This is an iterator, so its body runs only when the returned sequence is enumerated. m_Card
    /// and its power list are read then, not when the listener is added in OnAwake.
    /// </summary>
    IEnumerable PowerClick(int n)
    {
        EventData data = new EventData()
        {
            m_PlayerAct = E_PlayerAct.UsePower,
            m_Player = E_Player.My,
            m_Text = m_Card.m_Data.ListUsePower[n]
        };
        data.Actor.Add(m_Card);

        CloseControl();
        // The menu closes before target selection starts for the chosen power.
        EventDispatcher.TriggerEvent<EventData, bool>(E_Message.SelectTarget, data, true);
        yield break;
    }

    void ClickBtnDefend()
    {
        FighterAct(E_PlayerAct.Defender);
        CloseControl();
    }

    void ClickBtnUnDefend()
    {
        FighterAct(E_PlayerAct.UnDefender);
        CloseControl();
    }

    void ClickBtnDie()
    {
        FighterAct(E_PlayerAct.QuitField);
        CloseControl();
    }

    void ClickUnlock()
    {
        FighterAct(E_PlayerAct.Unlock);
        CloseControl();
    }

    void ClickRight()
    {
        FighterLayout layout = UnitySingleton<FightManager>.Instance.m_DicFighterLayout[E_Player.My];
        if (layout.m_Items.Count > 0)
        {
            // The target is the fighter's layout position plus the pending offset. It can move
            // right only while a slot lies past it. With 4 fighters, the fighter at 1 and an
            // offset of 1, the target 2 becomes 3 and the offset becomes 2.
            int index = layout.m_Items.IndexOf(m_Fighter);
            index += m_MoveOffset;
            if (index + 1 < layout.m_Items.Count)
            {
                m_MoveOffset++;
                m_MoveIndex = index + 1;
            }
        }
        RefreshView();
    }

    void ClickLeft()
    {
        FighterLayout layout = UnitySingleton<FightManager>.Instance.m_DicFighterLayout[E_Player.My];
        if (layout.m_Items.Count > 0)
        {
            int index = layout.m_Items.IndexOf(m_Fighter);
            index += m_MoveOffset;
            // Moves left only while the target is above slot 0.
            if (index > 0)
            {
                m_MoveOffset--;
                m_MoveIndex = index - 1;
            }
        }
        RefreshView();
    }

    void ClickMoveOk()
    {
        // The event counts slots from the other end of the layout. With 4 fighters, a target of 3
        // is sent as 0.
        int reverseIndex = UnitySingleton<FightManager>.Instance.m_DicFighterLayout[E_Player.My].m_Items.Count - 1 - m_MoveIndex;
        var data = new EventData()
        {
            m_Player = E_Player.My,
            m_PlayerAct = E_PlayerAct.Move,
            m_IntValue = reverseIndex
        };
        data.Actor.Add(m_Fighter.CardEntity);
        QuickMsg.TriggerPlayerEvent(data);
        CloseControl();
    }

    void FighterAct(E_PlayerAct act)
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, act, m_Fighter.CardEntity);
    }
}
