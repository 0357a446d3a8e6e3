/*
 * Shows a floating stat panel over fighters on the world canvas, with level, attack, current and
 * max life, a life slider and an optional power title. Panels come from a pool and are tracked per
 * card. A panel is created when FightManager announces a fighter, or the first time a game event
 * changes one of a fighter's values. It is placed from the fighter's transform using side-specific
 * offset and scale. Hidden cards show question marks until a HideFighter event reveals them, and
 * panels go back to the pool when a removal message arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MyCardCore;
using MyCore;

public class WorldFighterInfo : MyCore.UguiExtend
{
    GameObject m_infoGo;
    MyCore.ObjectPool<UguiExtend> m_infoPool;
    Dictionary<CardEntity, UguiExtend> m_dicInfos;

    protected override void OnAwake()
    {
        base.OnAwake();
        m_dicInfos = new Dictionary<CardEntity, UguiExtend>();
        // One callback deactivates a panel and the other reactivates it; OrderInstantiate creates
        // new ones.
        m_infoPool = new MyCore.ObjectPool<MyCore.UguiExtend>(10, OrderInstantiate, null, delegate (UguiExtend ex)
        {
            ex.SetActive(false, true);
        }, delegate (UguiExtend ex)
        {
            ex.SetActive(true, true);
        });
        m_infoGo = MyCore.CoreTool.Load<GameObject>("UguiPrefab/World/FighterInfo");
        MyCore.EventDispatcher.AddListener<EventData>(MyCore.E_Message.GameEvent, ExecuteFighterInfoShow);
        MyCore.EventDispatcher.AddListener(MyCore.E_Message.FightReset, FightReset);
        MyCore.EventDispatcher.AddListener<CardEntity>(MyCore.E_Message.FighterInfoAdd, FighterInfoAdd);
        MyCore.EventDispatcher.AddListener<CardEntity>(MyCore.E_Message.FighterInfoRemore, ExecuteFighterInfoRemore);
        MyCore.EventDispatcher.AddListener(MyCore.E_Message.FighterPosChange, FighterPosChange);
        // HideView is attached through QuickMsg as a separate game-event listener.
        MyCore.QuickMsg.AddGameEvent(HideView);
    }

    /// <summary>
    /// Only HideFighter events act. A true m_BoolValue masks the listed cards' panels, and false
    /// restores the card's printed values rather than its current ones.
    /// </summary>
    void HideView(EventData data)
    {
        foreach (CardEntity card in m_dicInfos.Keys)
        {
            if (data.m_GameEvent == E_GameEvent.HideFighter && data.Actor.Contains(card))
            {
                if (data.m_BoolValue)
                {
                    CardInfoHide(m_dicInfos[card]);
                }
                else
                {
                    CardInfoDefault(m_dicInfos[card], card);
                }
            }
        }
    }

    /// <summary>
    /// Repositions every tracked panel after fighters move; a panel whose card has no fighter stays
    /// where it is.
    /// </summary>
    void FighterPosChange()
    {
        foreach (KeyValuePair<CardEntity, UguiExtend> info in m_dicInfos)
        {
            Fighter fighter = MyCore.UnitySingleton<FightManager>.Instance.GetFighter(info.Key);
            if (fighter == null)
            {
                continue;
            }
            SetUiPosScale(fighter, info.Value);
        }
    }

    /// <summary>
    /// Player cards are skipped here and only get a panel when a value-change event arrives for
    /// them.
    /// </summary>
    void FighterInfoAdd(CardEntity card)
    {
        if (card.m_IsPlayer)
        {
            return;
        }
        UguiExtend ex;
        UiAdd(card, out ex);
    }


    void FightReset()
    {
    }

    /// <summary>
    /// Writes the changed value into the text named after the E_FighterValue member, creating the
    /// panel if needed. For Alive, the slider eases over 0.2 seconds to Alive divided by Life, both
    /// read back from the panel texts. Example: Alive 3 and Life 12 give 0.25.
    /// </summary>
    void ExecuteFighterInfoShow(EventData data)
    {
        if (data.m_FighterValueChange == E_FighterValue.Null)
        {
            return;
        }
        MyCore.UguiExtend ex;
        if (UiAdd(data.Actor[0], out ex))
        {
            ex.ChangeText(data.m_FighterValueChange.ToString(), data.m_IntValue.ToString());
            switch (data.m_FighterValueChange)
            {
                case MyCardCore.E_FighterValue.Alive:
                    // Casting to float before dividing avoids integer division, which would give 0
                    // whenever Alive is below Life.
                    float aliveRate = (float)MyCore.GameTool.ToInt(ex.GetText(Data.Alive)) / MyCore.GameTool.ToInt(ex.GetText(Data.Life));
                    ex.SetDoSlider(aliveRate, 0.2f);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the existing panel, or takes a new one from the pool and fills it when the card has
    /// a fighter. False means there is no fighter and the caller does nothing.
    /// </summary>
    bool UiAdd(CardEntity card, out UguiExtend ex)
    {
        ex = null;
        if (m_dicInfos.ContainsKey(card))
        {
            ex = m_dicInfos[card];
            return true;
        }
        else
        {
            Fighter fighter = MyCore.UnitySingleton<FightManager>.Instance.GetFighter(card);
            if (fighter == null)
            {
                return false;
            }
            ex = m_infoPool.New();
            m_dicInfos[card] = ex;
            SetUiPosScale(fighter, ex);
            if (card.IsHideView)
            {
                CardInfoHide(ex);
            }
            else
            {
                CardInfoDefault(ex, card);
            }
            return true;
        }
    }

    void CardInfoHide(MyCore.UguiExtend ex)
    {
        // Masks all four stats and shows a full slider whatever the card's life.
        ex.ChangeText(E_FighterValue.Level.ToString(), "?");
        ex.ChangeText(E_FighterValue.Atk.ToString(), "?");
        ex.ChangeText(E_FighterValue.Alive.ToString(), "?");
        ex.ChangeText(E_FighterValue.Life.ToString(), "?");
        ex.Slider.value = 1;
    }

    void CardInfoDefault(MyCore.UguiExtend ex, CardEntity card)
    {
        //显示视野，使用牌面默认情况
        ex.ChangeText(E_FighterValue.Level.ToString(), card.m_Data.Level.ToString());
        ex.ChangeText(E_FighterValue.Atk.ToString(), card.m_Data.Atk.ToString());
        ex.ChangeText(E_FighterValue.Alive.ToString(), card.m_Data.Alive.ToString());
        ex.ChangeText(E_FighterValue.Life.ToString(), card.m_Data.Life.ToString());
        // The float cast avoids integer division of Alive by Life.
        ex.Slider.value = (float)card.m_Data.Alive / card.m_Data.Life;
        if (!string.IsNullOrEmpty(card.m_Data.PowerTitel))
        {
            UguiExtend powerTitelText = ex.GetChild(Data.PowerTitelText);
            powerTitelText.gameObject.SetActive(true);
            powerTitelText.ChangeText(card.m_Data.PowerTitel);
        }
    }

    void ExecuteFighterInfoRemore(CardEntity card)
    {
        if (m_dicInfos.ContainsKey(card))
        {
            MyCore.UguiExtend ex = m_dicInfos[card];
            // Hides the power title before pooling so a reused panel has no old title;
            // OrderInstantiate does the same for new panels.
            ex.GetChild(Data.PowerTitelText).gameObject.SetActive(false);
            m_infoPool.Store(ex);
            m_dicInfos.Remove(card);
        }
    }

    UguiExtend OrderInstantiate()
    {
        UguiExtend ex = Instantiate(m_infoGo, transform).AddComponent<MyCore.UguiExtend>();
        ex.GetChild(Data.PowerTitelText).gameObject.SetActive(false);
        return ex;
    }

    /// <summary>
    /// Places the panel at the fighter's world position plus its side's offset, sets y to 0, and
    /// rotates it 90 degrees about X so it lies in the horizontal plane.
    /// </summary>
    void SetUiPosScale(Fighter fighter, MyCore.UguiExtend ex)
    {
        CardEntity entity = fighter.CardEntity;
        Vector3 scale;
        Vector3 pos = fighter.transform.position;
        if (entity.m_Player == E_Player.My)
        {
            pos += MyCore.GameDefine.MyFighterLayoutInfo.infoOffset;
            scale = MyCore.GameDefine.MyFighterLayoutInfo.infoScale;
        }
        else
        {
            pos += MyCore.GameDefine.EnemyFighterLayoutInfo.infoOffset;
            scale = MyCore.GameDefine.EnemyFighterLayoutInfo.infoScale;
        }
        pos.y = 0;
        ex.transform.localScale = scale;
        ex.transform.position = pos;
        ex.transform.eulerAngles = new Vector3(90, 0, 0);
    }

    /// <summary>
    /// Child and text names used to find parts of the panel prefab.
    /// </summary>
    class Data
    {
        public const string PowerTitelText = "PowerTitelText";
        public const string Atk = "Atk";
        public const string Level = "Level";
        public const string Life = "Life";
        public const string Alive = "Alive";
    }
}
