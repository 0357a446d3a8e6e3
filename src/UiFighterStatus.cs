/*
 * Keeps a status panel in screen space above each fighter, driven entirely by EventDispatcher
 * messages registered in OnAwake. m_DicGroup maps each CardEntity to a pooled panel, and
 * m_DicItemEntity maps that panel to an ItemEntity holding its status tags and pending messages.
 * Tag panels come from a second pool and are parented under their fighter's panel. FighterInfoAdd
 * and FighterInfoRemore create and recycle panels, the three GameEvent handlers each filter the
 * same event for their own case, and FighterPosChange or a resize moves every panel back over its
 * fighter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using MyCore;
using MyCardCore;

public class UiFighterStatus : UiBase
{
    class Data
    {
        public class Prefab
        {
            public const string FighterStatus = "UguiPrefab/FighterStatus";
            public const string FighterTag = "UguiPrefab/FighterTag";
        }

        public const string FighterTagGroup = "FighterTagGroup";
        public const string PowerMsg = "PowerMsg";
    }

    GameObject m_GroupPrefab;
    /// <summary>
    /// Only cards that currently have a panel appear here, and every handler ignores cards missing
    /// from it.
    /// </summary>
    Dictionary<CardEntity, UguiExtend> m_DicGroup = new Dictionary<CardEntity, UguiExtend>();
    ObjectPool<UguiExtend> m_PoolGroup;

    /// <summary>
    /// Filled by the group pool's InitAction. Later code indexes it directly, so every panel taken
    /// from m_PoolGroup must have an entry here.
    /// </summary>
    Dictionary<UguiExtend, ItemEntity> m_DicItemEntity = new Dictionary<UguiExtend, ItemEntity>();

    GameObject m_TagPrefab;
    ObjectPool<UguiExtend> m_PoolTag;

    //===========================

    void OnRectTransformDimensionsChange()
    {
        // Unity calls this when the rect size changes. NextRefresh waits one frame before
        // repositioning the panels.
        StartCoroutine(NextRefresh());
    }

    IEnumerator NextRefresh()
    {
        yield return null;
        FighterPosChange();
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        CoreTool.Load(out m_GroupPrefab, Data.Prefab.FighterStatus);
        CoreTool.Load(out m_TagPrefab, Data.Prefab.FighterTag);

        m_PoolGroup = new UguiPool<UguiExtend>(m_GroupPrefab, transform);
        m_PoolGroup.InitAction = (ex) =>
        {
            m_DicItemEntity[ex] = new ItemEntity(ex);
        };
        m_PoolTag = new UguiPool<UguiExtend>(m_TagPrefab, transform);

        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoAdd, GroupAdd);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, TagAdd);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, TagRemore);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ShowMsg);

        EventDispatcher.AddListener<CardEntity>(E_Message.FighterInfoRemore, GroupRemore);
        EventDispatcher.AddListener(E_Message.FighterPosChange, FighterPosChange);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
    }

    void ShowMsg(EventData data)
    {
        List<CardEntity> listCard = null;

        // Only the Actor and Target positions show a message. Any other m_MsgPos leaves listCard
        // null, so nothing is shown.
        switch (data.m_MsgPos)
        {
            case E_MsgPos.Actor:
                listCard = data.Actor;
                break;
            case E_MsgPos.Target:
                listCard = data.Target;
                break;
        }
        if (listCard == null)
        {
            return;
        }

        string msg = data.m_Text;
        // Events whose m_BoolValue is false are shown in italic, struck-through text.
        if (!data.m_BoolValue)
        {
            msg = $"<i><s>{msg}</i></s>";
        }

        foreach (CardEntity card in listCard)
        {
            // Cards without a panel are skipped.
            m_DicGroup.TryGetValue(card, out UguiExtend ex);
            if (ex != null)
            {
                m_DicItemEntity[ex].MsgAdd(msg);
            }
        }
    }

    void FightReset()
    {
        // The keys are copied first because GroupRemore removes entries from m_DicGroup, and
        // changing a Dictionary while enumerating it throws.
        foreach (CardEntity i in new List<CardEntity>(m_DicGroup.Keys))
        {
            GroupRemore(i);
        }
    }

    void FighterPosChange()
    {
        foreach (var pair in m_DicGroup)
        {
            // A card whose fighter FightManager can't return keeps its panel at its last position.
            Fighter fighter = UnitySingleton<FightManager>.Instance.GetFighter(pair.Key);
            if (fighter == null)
            {
                continue;
            }
            SetUiPos(fighter, pair.Value);
        }
    }

    void GroupRemore(CardEntity card)
    {
        m_DicGroup.TryGetValue(card, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }
        // 物件池回收
        m_PoolTag.Store(m_DicItemEntity[ex].m_DicTag.Values);
        // The tag panels are returned to their pool just above, before Reset clears m_DicTag,
        // because afterwards nothing here would still reference them.
        m_DicItemEntity[ex].Reset();

        m_PoolGroup.Store(ex);
        m_DicGroup.Remove(card);
    }

    void GroupAdd(CardEntity card)
    {
        if (m_DicGroup.ContainsKey(card))
        {
            return;
        }
        Fighter fighter = UnitySingleton<FightManager>.Instance.GetFighter(card);
        // Unity's bool conversion treats a missing or destroyed Fighter as false, so no panel is
        // created for it.
        if (!fighter)
        {
            return;
        }

        UguiExtend ex = m_PoolGroup.New();
        m_DicGroup[card] = ex;

        ex.ChangeText(Data.PowerMsg, string.Empty);

        SetUiPos(fighter, ex);
    }

    /// <summary>
    /// Keeps the fighter's x and z, replaces y with the tag height from the layout info for the
    /// fighter's player, and projects that point through Camera.main to screen coordinates, which
    /// become the panel's position.
    /// </summary>
    void SetUiPos(Fighter fighter, UguiExtend ex)
    {
        var fighterPos = fighter.transform.position;
        var layoutInfo = GameDefine.GetFighterLayoutInfo(fighter.CardEntity.m_Player);
        fighterPos.y = layoutInfo.tagHeight;

        Vector2 uiPos = Camera.main.WorldToScreenPoint(fighterPos);
        ex.transform.position = uiPos;
    }

    void TagRemore(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.TagRemore)
        {
            return;
        }

        // Only the first actor is considered, so Actor must hold at least one entry.
        CardEntity actor = data.Actor[0];
        E_FighterStatus status = data.m_Status;
        m_DicGroup.TryGetValue(actor, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }
        // A missing panel or a missing tag for this status turns the removal into a no-op.
        m_DicItemEntity[ex].m_DicTag.TryGetValue(status, out UguiExtend exTag);
        if (exTag == null)
        {
            return;
        }

        m_PoolTag.Store(exTag);
        m_DicItemEntity[ex].m_DicTag.Remove(status);
    }

    void TagAdd(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.TagAdd)
        {
            return;
        }

        CardEntity actor = data.Actor[0];
        E_FighterStatus status = data.m_Status;
        m_DicGroup.TryGetValue(actor, out UguiExtend ex);
        if (ex == null)
        {
            return;
        }
        // Statuses without a title get no tag.
        string title = Singleton<CardDataModel>.Instance.GetTagTitel(status);
        if (string.IsNullOrEmpty(title))
        {
            return;
        }

        UguiExtend exTag = m_PoolTag.New();
        exTag.ChangeText(title);
        exTag.transform.SetParent(ex.GetChild(Data.FighterTagGroup));
        // Dictionary.Add requires that this panel has no tag for this status yet.
        m_DicItemEntity[ex].m_DicTag.Add(status, exTag);
    }

    /// <summary>
    /// 单位状态
    /// </summary>
    class ItemEntity
    {
        UguiExtend m_ItemEx;
        public Dictionary<E_FighterStatus, UguiExtend> m_DicTag = new Dictionary<E_FighterStatus, UguiExtend>();

        public List<string> m_ListMsg = new List<string>();
        /// <summary>
        /// Handle of the pending ClearMsg timer, or null when no clear is scheduled.
        /// </summary>
        public Coroutine m_CloseMsgCoroutine;

        public ItemEntity(UguiExtend ex)
        {
            m_ItemEx = ex;
        }

        /// <summary>
        /// Called when the panel is recycled. It drops the tag references, since the caller has
        /// already stored the tag panels, then stops any pending clear and empties the text.
        /// </summary>
        public void Reset()
        {
            m_DicTag.Clear();

            if (m_CloseMsgCoroutine != null)
            {
                UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CloseMsgCoroutine);
                m_CloseMsgCoroutine = null;
            }
            ClearMsg();
        }

        /// <summary>
        /// Each new message cancels the pending clear, so messages arriving close together stack as
        /// lines. Example: messages at 0 s and 1.0 s are shown together, and the text clears at 2.5
        /// s. Each call also raises GameMessagePause and, 0.3 s later, GameMessageNext.
        /// </summary>
        public void MsgAdd(string msg)
        {
            if (m_CloseMsgCoroutine != null)
            {
                UnitySingleton<TimeManager>.Instance.StopCoroutine(m_CloseMsgCoroutine);
                m_CloseMsgCoroutine = null;
            }
            m_ListMsg.Add(msg);
            string text = string.Join("\n", m_ListMsg);
            m_ItemEx.ChangeText(Data.PowerMsg, text);

            // 暂停消息
            EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
            UnitySingleton<TimeManager>.Instance.StartTimer(0.3f, () => { EventDispatcher.TriggerEvent(E_Message.GameMessageNext); });
            m_CloseMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(1.5f, ClearMsg);
        }

        /// <summary>
        /// Clears the handle first, so Reset and MsgAdd won't try to stop a timer that has already
        /// run.
        /// </summary>
        void ClearMsg()
        {
            m_CloseMsgCoroutine = null;
            m_ListMsg.Clear();
            m_ItemEx.ChangeText(Data.PowerMsg, string.Empty);
        }
    }
}
