/*
 * Keeps one side's fighters in a single row and places each one by its index, using slot positions
 * from ItemPos that are cached per fighter count. Add snaps every fighter into place at once.
 * Remore and FighterMove reorder or shrink the row and slide the fighters, holding the game
 * message queue until the slide ends. Init must run before the first Add because the slots read
 * m_Info.
 */
using System.Collections.Generic;
using UnityEngine;
using MyCore;
using DG.Tweening;
using UnityEngine.Events;
using MyCardCore;

public class FighterLayout : MonoBehaviour
{
    private FighterLayoutInfo m_Info;
    public List<Fighter> m_Items;
    /// <summary>
    /// Slot lists keyed by fighter count, filled on first use. They are kept across FightReset
    /// because they depend only on the count and m_Info.
    /// </summary>
    private Dictionary<int, List<Vector3>> m_DicPos;

    private List<Vector3> ItemPos
    {
        get
        {
            int count = m_Items.Count;
            // Slots are centred on x = 0: a count of 3 with fighterSpace 2 gives x = -2, 0 and 2,
            // and a count of 2 gives -1 and 1. The y and z values come from centrePos, whose x is
            // replaced.
            if (!m_DicPos.ContainsKey(count))
            {
                m_DicPos[count] = new List<Vector3>();
                for (int i = 0; i < count; i++)
                {
                    //第i个卡牌
                    float x = (i - (count - 1) / 2.0f) * m_Info.fighterSpace;
                    Vector3 p = m_Info.centrePos;
                    p.x = x;
                    m_DicPos[count].Add(p);
                }
            }
            return m_DicPos[count];
        }
    }

    private void Awake()
    {
        m_DicPos = new Dictionary<int, List<Vector3>>();
        m_Items = new List<Fighter>();
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        QuickMsg.AddGameEvent(FighterMove);
    }
    private void FighterMove(EventData msg)
    {
        // The layout's player is read from its first fighter, so an empty row ignores all moves.
        if (m_Items.Count==0||!msg.JudgeGameEvent(E_GameEvent.FighterMove, m_Items[0].Player))
        {
            return;
        }
        // m_IntValue counts from the end of the row: with 4 fighters, 0 gives index 3 and 3 gives
        // index 0. After the Remove, index Count - 1 still fits as an append.
        int to=m_Items.Count-1-msg.m_IntValue;
        var fighter = FightManager.Instance.GetFighter(msg.Actor[0]);
        m_Items.Remove(fighter);
        m_Items.Insert(to, fighter);
        ChangePosAni(0, true);
    }
    private void FightReset()
    {
        m_Items.Clear();
    }
    public void Init(FighterLayoutInfo info)
    {
        transform.localScale = info.scale;
        m_Info = info;
    }

    public void Add(Fighter fighter)
    {
        m_Items.Add(fighter);
   
        ChangePos();
    }
    public void Remore(Fighter fighter)
    {
        m_Items.Remove(fighter);
        // The queue pauses now, and the remaining fighters close the gap after a 0.4 second delay.
        ChangePosAni(0.4f, true);
    }

    public void ChangePos()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            // Places each fighter instantly in world space; this is the path used when a fighter
            // is added.
            m_Items[i].transform.position = ItemPos[i];
        }
        EventDispatcher.TriggerEvent(E_Message.FighterPosChange);
    }

    /// <summary>
    /// The pause is sent at once and the slide starts after startTime. 0.51 seconds after the slide
    /// starts, FighterPosChange fires and, when pause is set, GameMessageNext resumes the queue.
    /// </summary>
    private void ChangePosAni(float startTime, bool pause)
    {
        if (pause)
        {
            EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        }
        UnityAction a = delegate ()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].SetDoMove(ItemPos[i], 0.5f);
            }

            TimeManager.Instance.RunningOnTime(0.51f, delegate()
            {
                EventDispatcher.TriggerEvent(E_Message.FighterPosChange);
            });
            if (pause)
            {
                TimeManager.Instance.StartTimer(0.51f,
                                   delegate ()
                                   {
                                       EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
                                   });
            }

        };
        TimeManager.Instance.StartTimer(startTime, a);
    }



}
