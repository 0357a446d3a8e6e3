/*
 * Shows the local player's hand as a row of pooled card views and turns clicks and drags on them
 * into a list of target card entities. Game events add a view for each entity entering the hand
 * and send views back to the pool when entities leave, and m_DicCard links every view to its
 * entity. A click toggles a card in the selection. A drag moves either the whole selection or one
 * card into the select bar, which follows the pointer and is emptied back into the main bar on
 * release. After selection changes an EnableHaveControl event reports whether anything is
 * selected.
 */
using DG.Tweening;
using MyCardCore;
using MyCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class CardBar : UguiExtend
{
    /// <summary>
    /// Child names looked up in OnAwake, plus layout settings passed to the bars' horizontal
    /// layouts; MoveTime is the tween time both layouts use.
    /// </summary>
    private class Data
    {
        public const float CardGapOffset = 10;
        public const float MoveTime = 0.5f;
        public const float AdaptiveGapForce = 1.1f;
        public const float AdaptiveHeightForce = 1.1f;
        public const float AdaptiveWidthForce = 0.5f;
        public const string SelectBar = "SelectBar";
        public const string Bar = "CardBar";
    }
    private GameObject m_cardPrefab;
    private ObjectPool<UguiCard> m_uguiCardPool;
    /// <summary>
    /// Maps each live card view to the entity it shows, so click and drag handlers can reach the
    /// entity from the view.
    /// </summary>
    private Dictionary<UguiCard, CardEntity> m_DicCard;
    /// <summary>
    /// Selected views in the order they were clicked, kept in step with m_Target by
    /// ExecuteCardSelect.
    /// </summary>
    private List<UguiCard> m_SelectCard;
    private UguiExtend m_SelectBar;
    private UguiExtend m_CardBar;
    /// <summary>
    /// Returns the live list, and CardEndDrag swaps in a new list, so a reference taken earlier no
    /// longer matches after a drag ends.
    /// </summary>
    public List<CardEntity> Target
    {
        get { return m_Target; }
    }
    private List<CardEntity> m_Target;
    /// <summary>
    /// Sibling index saved by CardDown and restored by CardUp.
    /// </summary>
    private int m_TempIndex;
    private void CardAddListener(UguiCard ex)
    {
        // CardDown, CardUp and CardClick are iterator methods, so calling them here only builds a
        // sequence bound to this card; their bodies run when that sequence is enumerated.
        ex.MyButton.OnDown.AddListener(CardDown(ex));
        ex.MyButton.OnUp.AddListener(CardUp(ex));
        ex.MyButton.OnClick.AddListener(CardClick(ex));
        ex.MyDrag.EnableDefaultMove = false;
        ex.MyDrag.OnBeginDrag.AddListener(CardBeginDrag(ex));
        // Both CardBeginDrag overloads are attached: the one taking the card chooses what is
        // dragged, and the one taking the pointer data places the select bar.
        ex.MyDrag.OnBeginDrag.AddListener(CardBeginDrag);
        ex.MyDrag.OnDrag.AddListener(CardOnDrag);
        ex.MyDrag.OnEndDrag.AddListener(CardEndDrag);
    }
    /// <summary>
    /// Clears listeners before adding them again, so a reused view does not collect a second set of
    /// handlers.
    /// </summary>
    private void CardReset(MyCore.UguiExtend ex)
    {
        ex.SetActive(true);
        // Starts the view one bar-width to the right of the bar's position, the same spot CardInit
        // uses for a new view.
        ex.transform.position = transform.position + Vector3.right * RectTrans.rect.width;
        ex.MyButton.RemoveAllListeners();
        ex.MyDrag.RemoveAllListeners();
        CardAddListener(ex as UguiCard);
    }
    protected override void OnAwake()
    {
        base.OnAwake();
        // Card view pool: CardInit builds a view, the lambda hides one, and CardReset reactivates
        // and rewires one.
        m_uguiCardPool =
            new ObjectPool<UguiCard>(10, CardInit, null, ex => ex.SetActive(false), CardReset);
        m_cardPrefab = CoreTool.Load<GameObject>("UguiPrefab/Card");
        m_DicCard = new Dictionary<UguiCard, CardEntity>();
        m_SelectCard = new List<UguiCard>();
        m_Target = new List<CardEntity>();

        m_CardBar = GetChild(Data.Bar);
        m_CardBar.MyHorLayout.SetLayout(m_cardPrefab, Data.CardGapOffset, Data.AdaptiveHeightForce, Data.AdaptiveWidthForce, Data.AdaptiveGapForce);
        m_CardBar.MyHorLayout.SetDoTween(Data.MoveTime);
        m_SelectBar = GetChild(Data.SelectBar);
        m_SelectBar.MyHorLayout.SetDoTween(Data.MoveTime);
        m_SelectBar.SetActive(false, false);

        // Add and remove both listen to GameEvent, and each handler filters the event itself.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteCardAdd);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, ExecuteCardRemore);
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
    }
    private void Update()
    {

    }
    private void FightReset()
    {
        // Views go back to the pool before the map is cleared, because Store reads the map's keys.
        m_uguiCardPool.Store(m_DicCard.Keys);
        m_DicCard.Clear();
        m_CardBar.MyHorLayout.Clear();
        m_SelectCard.Clear();
        m_Target.Clear();
    }
    private UguiCard CardInit()
    {
        var card = Instantiate(m_cardPrefab, transform).AddComponent<UguiCard>();
        card.transform.position = transform.position + Vector3.right * RectTrans.rect.width;
        CardAddListener(card);
        return card;
    }
    private IEnumerable CardDown(UguiCard card)
    {
        // Moves the pressed card to the last sibling so it draws over its neighbours until CardUp
        // restores it; for example, the card at index 2 of 5 sits at index 4 while pressed.
        m_TempIndex = card.transform.GetSiblingIndex();
        card.transform.SetAsLastSibling();
        yield break;
    }
    private IEnumerable CardUp(UguiCard card)
    {
        card.transform.SetSiblingIndex(m_TempIndex);
        yield break;
    }
    private IEnumerable CardClick(UguiCard card)
    {
        ExecuteCardSelect(card);
        yield break;
    }
    private void CardBeginDrag(PointerEventData data)
    {
        // Places the select bar at the pointer position one step before this event, and CardOnDrag
        // then moves it by each later delta.
        m_SelectBar.transform.position = data.position - data.delta;
    }
    private bool m_IsUseSelect = true;
    /// <summary>
    /// A selected card drags the whole selection. An unselected card is dragged alone and becomes
    /// the only target, with control enabled at once. m_IsUseSelect records which case applies.
    /// </summary>
    private IEnumerable CardBeginDrag(UguiCard card)
    {
        if (m_SelectCard.Contains(card))
        {
            m_IsUseSelect = true;
            m_SelectBar.MyHorLayout.Add(m_SelectCard);
            m_CardBar.MyHorLayout.Remore(m_SelectCard);
        }
        else
        {
            m_IsUseSelect = false;
            m_SelectBar.MyHorLayout.Add(card);
            m_CardBar.MyHorLayout.Remore(card);
            m_Target.Clear();
            m_Target.Add(m_DicCard[card]);
            EventDispatcher.TriggerEvent(E_Message.EnableHaveControl, true);
        }
        yield break;
    }

    private void CardOnDrag(PointerEventData data)
    {
        m_SelectBar.transform.Translate(data.delta);
    }
    private void CardEndDrag()
    {
        // Returns every dragged view to the main bar and rebuilds the targets from the selection
        // alone. For example, with nothing selected, dragging card A sets Target to [A] at the
        // start and to an empty list here, and JudgeUseControll then sends false.
        m_CardBar.MyHorLayout.Add(m_SelectBar.MyHorLayout.Items);
        m_SelectBar.MyHorLayout.Clear();
        m_Target.Clear();
        m_Target = (from x in m_SelectCard select m_DicCard[x]).ToList();
        m_IsUseSelect = true;
        JudgeUseControll();
    }
    public void SelectCancel()
    {
        // During a single-card drag m_IsUseSelect is false, so the selection is kept; control is
        // recomputed in both cases.
        if (m_IsUseSelect)
        {
            foreach (var item in m_SelectCard)
            {
                item.Select = false;
            }
            m_SelectCard.Clear();
            m_Target.Clear();
        }
        JudgeUseControll();
    }
    private void ExecuteCardSelect(UguiCard card)
    {
        // Toggles the card in both the selection and the target list so the two stay matched.
        if(m_SelectCard.Contains(card))
        {
            m_SelectCard.Remove(card);
            m_Target.Remove(m_DicCard[card]);
            card.Select = false;
        }
        else
        {
            m_SelectCard.Add(card);
            m_Target.Add(m_DicCard[card]);
            card.Select = true;
        }
        JudgeUseControll();
    }
    private void JudgeUseControll()
    {
        // True exactly when at least one card is selected.
        var use = m_SelectCard.Count > 0;
        EventDispatcher.TriggerEvent(E_Message.EnableHaveControl, use);
    }
    private void ExecuteCardAdd(EventData data)
    {
        if (!data.JudgeCardAdd(E_CardPos.Hand))
        {
            return;
        }
        // The first entity not owned by E_Player.My ends the loop, so later entities in the same
        // event are not added.
        foreach (var cardEntity in data.Actor)
        {
            if (cardEntity.m_Player != E_Player.My)
            {
                return;
            }
            var card = m_uguiCardPool.New();
            m_DicCard[card] = cardEntity;
            card.Set(cardEntity.m_Data);
            m_CardBar.MyHorLayout.Add(card);
        }
    }
    private void ExecuteCardRemore(EventData data)
    {
        if (!data.JudgeCardRemore(E_CardPos.Hand))
        {
            return;
        }
        foreach (var cardEntity in data.Actor)
        {
            // Ownership here is read from the event, not from each entity.
            if (data.m_Player != E_Player.My)
            {
                return;
            }
            // Single throws unless exactly one view maps to this entity.
            var removeCard = m_DicCard.Single(x => x.Value == cardEntity);
            // The view is taken out of every collection that may hold it and loses its listeners
            // before it returns to the pool.
            m_DicCard.Remove(removeCard.Key);
            m_CardBar.MyHorLayout.Remore(removeCard.Key);
            m_SelectBar.MyHorLayout.Remore(removeCard.Key);
            m_SelectCard.Remove(removeCard.Key);
            m_Target.Remove(cardEntity);
            removeCard.Key.MyButton.RemoveAllListeners();
            removeCard.Key.MyDrag.RemoveAllListeners();

            m_uguiCardPool.Store(removeCard.Key);
            JudgeUseControll();
        }
    }
}
