/*
 * Plays table effects for game events broadcast on E_Message.GameEvent. Melee attacks get a lunge
 * and a recoil. Events whose message positions pass the Actor/Target check then get a line growing
 * from the first actor to each target. Each effect sends GameMessagePause and schedules a matching
 * GameMessageNext, so the message queue waits until the motion has played. Start loads the line
 * prefab by name.
 */
using UnityEngine;
using MyCore;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using DG.Tweening;
using MyCardCore;
public class WorldFightEffect : MonoBehaviour
{
    private float m_LineAniTime=0.3f;
    private float m_LineLifeTime = 0.5f;
    private float actorMoveTime = 1.5f;
    private float targetMoveTime = 0.3f;
    private float moveDis = 100f;
    private class Data
    {
        public const string linePrefab = "Line";
    }
    private GameObject m_PrefabLine;
    private void Start()
    {
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, PlayCardEffect);
        m_PrefabLine = CoreTool.Load<GameObject>(Data.linePrefab);
    }
    /// <summary>
    /// The line effect is tried for every event, after any melee animation has been started.
    /// </summary>
    private void PlayCardEffect(EventData effect)
    {
        switch (effect.m_EffectType)
        {
            case E_GameEffect.MeleeAttack:
                MeleeAttackEffect(effect);
                break;
        }
        MsgEffect(effect);
    }
    private void MsgEffect(EventData data)
    {
        if (!data.m_MsgPos.ContainsMany(new E_MsgPos[] { E_MsgPos.Actor,E_MsgPos.Target}))
        {
            return;
        }
        if (data.Target.Count==0)
        {
            return;
        }
        // One pause and one resume cover all the targets, because every line grows over the same
        // m_LineAniTime.
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        TimeManager.Instance.StartTimer(m_LineAniTime, delegate () {
            EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
        });
        foreach (var card in data.Target)
        {
            // As in the melee effect, a card without a fighter view gets no line.
            if (FightManager.Instance.GetFighter(data.Actor[0]) == null || FightManager.Instance.GetFighter(card) == null)
            {
                continue;
            }
            GameObject go = Instantiate(m_PrefabLine);
            LineRenderer line = go.GetComponent<LineRenderer>();
            // m_BoolValue picks white or black lines, and both fade from alpha 0.8 at the actor to
            // 0 at the target.
            if (data.m_BoolValue)
            {
                line.startColor = new Color(1, 1, 1, 0.8f);
                line.endColor = new Color(1, 1, 1, 0);
            }
            else
            {
                line.startColor = new Color(0, 0, 0, 0.8f);
                line.endColor = new Color(0, 0, 0, 0);
            }
            Vector3 start = FightManager.Instance.GetFighter(data.Actor[0]).transform.position;
            Vector3 end = FightManager.Instance.GetFighter(card).transform.position;
            // Both ends get the same offset of 0.7 on y and 0.3 on z.
            start = start + new Vector3(0, 0.7f, 0.3f);
            end = end + new Vector3(0, 0.7f, 0.3f);
            // Both points start at the actor so that the end point can be tweened to the target
            // over 0.3 seconds, which makes the line grow. The line is destroyed 0.5 seconds after
            // it is created, 0.2 seconds after it reaches full length.
            line.SetPosition(0, start);
            line.SetPosition(1, start);
            //动画
            DOTween.To(() => line.GetPosition(1),
               v => line.SetPosition(1, v), end, m_LineAniTime);
            TimeManager.Instance.StartTimer(m_LineLifeTime, delegate ()
            {
                Destroy(go);
            });
        }
        
    }

    /// <summary>
    /// 近战攻击
    /// </summary>
    /// <param name="effect"></param>
    private void MeleeAttackEffect(EventData effect)
    {
        //发起者
        Fighter actor = FightManager.Instance.GetFighter(effect.Actor[0]);
        //目标
        Fighter target = FightManager.Instance.GetFighter(effect.Target[0]);
        //播放动画
        try
        {
            // Returning here, before GameMessagePause, leaves the queue running when either
            // fighter has no view. An exception while checking or logging is logged and also skips
            // the effect.
            if (actor==null)
            {
                CoreTool.LogError("普通攻击场景行动者为空："+ effect.Actor[0].m_Data.Name);
                CoreTool.Log("普通攻击场景目标："+ effect.Target[0].m_Data.Name);
                return;
            }
            if (target == null)
            {
                CoreTool.LogError("普通攻击场景目标为空："+ effect.Target[0].m_Data.Name);
                CoreTool.Log("普通攻击场景行动者："+ effect.Actor[0].m_Data.Name);
                return;
            }
        }
        catch (System.Exception ex)
        {
            CoreTool.Log(ex);
            return;
        }
        
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        //发起者移动，接触一次目标位置
        actor.SetDoMove(target.transform.position, actorMoveTime / 2);

        // Yoyo with two loops takes the actor to the target's position in 0.75 seconds and back in
        // another 0.75, 1.5 seconds in all.
        actor.TweenerMove.SetLoops(2, LoopType.Yoyo);

        //当发起者结束移动，开始目标移动
        TimeManager.Instance.StartTimer(actorMoveTime / 2 * 0.9f, delegate () {

            // The recoil starts at 0.675 seconds, just before contact. The target moves 100 along
            // local z, negated for E_Player.My fighters, over 0.3 seconds and then back, finishing
            // at 1.275 seconds.
            float curPosSide = moveDis;
            if (target.Player == E_Player.My)
            {
                curPosSide *= -1;
            }
           
            target.SetDoLocalMove(target.transform.localPosition+new Vector3(0,0, curPosSide), targetMoveTime);
            target.TweenerLocalMove.SetLoops(2, LoopType.Yoyo);
   
        });
     
        // Resumes the queue at 1.5 seconds, when the actor's return ends.
        TimeManager.Instance.StartTimer(actorMoveTime, delegate () { EventDispatcher.TriggerEvent(E_Message.GameMessageNext);});

    }
}
