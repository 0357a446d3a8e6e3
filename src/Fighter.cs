/*
 * Table view of one CardEntity that rebroadcasts its button's click, long press, enter, exit and
 * release through EventDispatcher, passing itself as the argument. It toggles a per-instance
 * shader value when a HideFighter game event names its card, and it animates the card appearing
 * and dying. Both animations send GameMessagePause first and GameMessageNext once they finish, so
 * the message queue waits for them.
 */
using UnityEngine;
using UnityEngine.UI;
using MyCore;
using DG.Tweening;
using MyCardCore;
using Object = UnityEngine.Object;

using UnityEngine.Events;

public class Fighter : UguiExtend
{
    public CardEntity CardEntity
    {
        get { return m_cardEntity; }
        set { m_cardEntity = value; }
    }
    /// <summary>
    /// Read by IsPlayer, Player, Call and Die, so it must be set before any of them run.
    /// </summary>
    private CardEntity m_cardEntity;

    public bool IsPlayer
    {
        get
        {
            return m_cardEntity.m_IsPlayer;
        }
    }
    public E_Player Player
    {
        get
        {
            return CardEntity.m_Player;
        }
    }
    private float m_AniTime = 0.5f;
    private float m_DieHeight = -2;
    private Tweener m_TweenHide;
    private Material m_Mat;


    protected override void OnAwake()
    {
        MyButton.OnClick.AddListener(delegate () {
            EventDispatcher.TriggerEvent(E_Message.ClickFighter, this);
        });
        MyButton.OnLongDown.AddListener(delegate () {
            EventDispatcher.TriggerEvent(E_Message.LongDownFighter, this);
        });
        MyButton.OnExit.AddListener(delegate () {
            EventDispatcher.TriggerEvent(E_Message.ExitFighter, this);
        });
        MyButton.OnEnter.AddListener(delegate () {
            EventDispatcher.TriggerEvent(E_Message.EnterFighter, this);
        });
        MyButton.OnUp.AddListener(delegate ()
        {
            EventDispatcher.TriggerEvent(E_Message.UpFighter, this);
        });
        // Works on a copy of the image's material, so changing _ParticleForce affects only this
        // fighter and not others sharing the source material.
        m_Mat = new Material(Image.material);
        Image.material = m_Mat;
        QuickMsg.AddGameEvent(HideImg);
    }
    private void HideImg(EventData data)
    {
        // Every game event arrives here, but only HideFighter events whose actors include this
        // card change the effect.
        if (data.m_GameEvent == E_GameEvent.HideFighter&&data.Actor.Contains(m_cardEntity))
        {
            HideEffect(data.m_BoolValue);
        }
    }
    private void HideEffect(bool b)
    {
        if (b)
        {
            m_Mat.SetFloat("_ParticleForce", 100);
        }
        else
        {
            m_Mat.SetFloat("_ParticleForce", 0);
        }
    }
    public void Call()
    {
        gameObject.SetActive(true);
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        // Starts from zero scale, so the card grows to full size over m_AniTime before
        // GameMessageNext resumes the queue.
        transform.localScale = Vector3.zero;

        SetDoScale(1, m_AniTime);
        TweenerScale.OnComplete(delegate ()
        {
            EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
        });
        //向UI发送战斗记分牌信息
        EventDispatcher.TriggerEvent(E_Message.FighterInfoAdd, m_cardEntity);
        // Applies the card's current IsHideView, so a card that appears while hidden shows the
        // effect at once.
        HideEffect(m_cardEntity.IsHideView);
    }
    public void Die()
    {
        //卡牌死亡动画
        EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
        // Sinks to world y -2 over m_AniTime. Only after that is the card removed from the info
        // display, the queue resumed and the object turned off.
        transform.DOMoveY(m_DieHeight, m_AniTime).OnComplete(delegate ()
        {
            EventDispatcher.TriggerEvent(E_Message.FighterInfoRemore, m_cardEntity);
            EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
            gameObject.SetActive(false);
        });
    }

}
