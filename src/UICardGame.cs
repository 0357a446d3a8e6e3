/*
 * The battle screen sets up its child widgets in OnAwake and then reacts to dispatched game
 * events, updating both players' info panels, message bubbles and which action buttons are
 * visible. Player numbers arrive through PlayerValueChange, which stores them in one InfoValue per
 * player and then refreshes the texts, sliders and draw buttons. FightManager is given the same
 * dictionary instance, so it sees the same values. Button clicks go the other way: they are sent
 * as player acts through QuickMsg, usually with the card bar's current target, and the selection
 * is then cancelled. A pause counter hides the action controls on the local player's turn while
 * game events are running, and FightReset clears the counters, flags, panels and stored values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyCore;
using DG.Tweening;
using MyCardCore;

/// <summary>
/// 战斗界面
/// </summary>
public class UICardGame : UiBase, I_ClickBack
{
    #region UI

    /// <summary>
    /// Names of child objects, passed to GetChild and ChangeText to find the widgets each handler
    /// updates.
    /// </summary>
    struct Data
    {
        public const string Menu = "BtnMenu";
        public const string NormalControll = "NormalControll";
        public const string TouchBottom = "Bottom";

        public const string BtnCall = "BtnCall";
        public const string BtnCallEx = "BtnCallEx";
        public const string BtnCallVirtual = "BtnCallVirtual";
        public const string Throw = "BtnThrow";
        public const string Over = "BtnOver";
        public const string BtnGet = "BtnGet";
        public const string BtnGetCancel = "BtnGetCancel";
        public const string BtnSelectCancel = "BtnSelectCancel";
        public const string BtnGoPool = "BtnGoPool";
        public const string BtnReady = "BtnReady";

        public const string UiCardBar = "UiCardBar";
        public const string ActControll = "ActControll";
        public const string PublicMsg = "PublicMsg";

        public const string MyInfo = "My";
        public const string EnemyInfo = "Enemy";


        /// <summary>
        /// 信息区子物体节点的名字
        /// </summary>
        public struct Info
        {
            public const string Name = "Name";
            public const string Level = "Level";
            public const string FieldLevelSum = "FieldLevelSum";
            public const string SliderLevel = "SliderLevel";
            public const string SliderFieldLevelSum = "SliderFieldLevelSum";
            public const string PoolNum = "PoolNum";
            public const string DrawNum = "DrawNum";
            public const string HaveNum = "HaveNum";
            public const string LoseCount = "LoseCount";
            public const string StrengthNum = "StrengthNum";
            public const string PowerCool = "PowerCool";

            public const string Msg = "Msg";
        }
    }
    #endregion

    /// <summary>
    /// Filled in OnAwake for My and Enemy only, so indexing it with any other player throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<E_Player, UguiExtend> m_DicInfo = new Dictionary<E_Player, UguiExtend>();

    /// <summary>
    /// The same dictionary instance is handed to FightManager in OnAwake, so the values stored here
    /// through ChangeValue are the ones it reads.
    /// </summary>
    private Dictionary<E_Player, InfoValue> m_DicInfoValue = new Dictionary<E_Player, InfoValue>();

    /// <summary>
    /// True only while the local player's turn is active. It is set in StartAction and gates
    /// JudgePauseCount.
    /// </summary>
    private bool m_IsMyAction;

    /// <summary>
    /// Whether the draw controls are open. EnableGetControl writes it, and ClickGet toggles against
    /// it.
    /// </summary>
    private bool m_IsGet;

    /// <summary>
    /// 卡碟对象
    /// </summary>
    private CardBar m_CardBar;

    /// <summary>
    /// 暂停计数
    /// </summary>
    int m_PauseCount;

    /// <summary>
    /// 自己的气泡的定时器
    /// </summary>
    Coroutine m_MyMsgCoroutine;

    /// <summary>
    /// 全体的气泡的定时器
    /// </summary>
    Coroutine m_PublicMsgCoroutine;
    #region Mono

    protected override void OnAwake()
    {
        base.OnAwake();

        // The card bar's Target is the card that the throw, pool and call buttons submit.
        m_CardBar = GameTool.AddComponent<CardBar>(transform,Data.UiCardBar);

        //手牌进场区域的一些东西
        GetChild(Data.TouchBottom).NormalAlpha = 0.1f;
        GetChild(Data.TouchBottom).SetDoAlpha(0.7f, 0.7f);
        // Loops -1 means the fade repeats forever back and forth. It is paused at once and only
        // runs while EnableBottom(true) has the draw area open.
        GetChild(Data.TouchBottom).TweenerAlpha.SetLoops(-1,LoopType.Yoyo);
        GetChild(Data.TouchBottom).TweenerAlpha.Pause();
        GetChild(Data.TouchBottom).MyButton.OnClick.AddListener(TouchBottomClick);

        m_DicInfo[E_Player.My] = this.GetChild(Data.MyInfo);
        m_DicInfo[E_Player.Enemy] = this.GetChild(Data.EnemyInfo);

        // The reference is handed over before the entries are added, and FightManager still sees
        // them because it holds the same dictionary object.
        UnitySingleton<FightManager>.Instance.m_DicInfoValue = m_DicInfoValue;
        m_DicInfoValue.Add(E_Player.My, new InfoValue(m_DicInfo[E_Player.My], E_Player.My));
        m_DicInfoValue.Add(E_Player.Enemy, new InfoValue(m_DicInfo[E_Player.Enemy], E_Player.Enemy));

        #region 界面按钮
        //准备/结束阶段
        GetChild(Data.BtnReady).MyButton.OnClick.AddListener(ClickReady);
        GetChild(Data.Over).MyButton.OnClick.AddListener(OverClick);

        //摸牌阶段
        GetChild(Data.BtnGet).MyButton.OnClick.AddListener(ClickGet);  //打开摸牌界面
        GetChild(Data.BtnGetCancel).MyButton.OnClick.AddListener(() => EnableGetControl(false));

        GetChild(Data.BtnSelectCancel).MyButton.OnClick.AddListener(() => { EnableHaveControl(false); m_CardBar.SelectCancel(); });
        GetChild(Data.Throw).MyButton.OnClick.AddListener(ThrowClick);              //弃牌
        // Throw, pool, call and virtual call also listen for OnDrop, so dropping a card on them
        // acts like a click. The extra call button takes clicks only.
        GetChild(Data.Throw).MyButton.OnDrop.AddListener(ThrowClick);              //弃牌
        GetChild(Data.BtnGoPool).MyButton.OnClick.AddListener(ClickGoPool);          //加入卡池
        GetChild(Data.BtnGoPool).MyButton.OnDrop.AddListener(ClickGoPool);          //加入卡池
        GetChild(Data.BtnCall).MyButton.OnClick.AddListener(ClickCall);            //消耗召唤
        GetChild(Data.BtnCall).MyButton.OnDrop.AddListener(ClickCall);            //消耗召唤
        GetChild(Data.BtnCallEx).MyButton.OnClick.AddListener(ClickCallEx);        //额外召唤
        GetChild(Data.BtnCallVirtual).MyButton.OnClick.AddListener(ClickCallVirtual);      //异画召唤
        GetChild(Data.BtnCallVirtual).MyButton.OnDrop.AddListener(ClickCallVirtual); //异画召唤
        #endregion

        GetChild(Data.Menu).MyButton.OnClick.AddListener(ClickBack);

        #region 监听事件
        // Several handlers share the GameEvent message, and each one returns early unless the
        // event type or value is its own.
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, PlayerValueChange);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, StartAction);

        // Run once before the FightReset subscription, so the screen starts in the same state as
        // after a reset.
        FightReset();
        EventDispatcher.AddListener(E_Message.FightReset, FightReset);
        EventDispatcher.AddListener<LevelData>(E_Message.LevelData, ExecuteLevelData);
        EventDispatcher.AddListener<bool>(E_Message.EnableHaveControl, EnableHaveControl);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, OnReady);
        EventDispatcher.AddListener<EventData>(E_Message.GameEvent, OnReadyOk);

        EventDispatcher.AddListener<float, string>(E_Message.SetMyMsg, SetMyMsg);
        EventDispatcher.AddListener<float, string>(E_Message.SetPublicMsg, SetPublicMsg);

        // The counter tracks how many game events are still in progress. Each Process raises it,
        // each Finish lowers it, and the controls are re-judged every time.
        EventDispatcher.AddListener(E_Message.GameEventFinish, () => { m_PauseCount--; JudgePauseCount(); });
        EventDispatcher.AddListener(E_Message.GameEventProcess, () => { m_PauseCount++; JudgePauseCount(); });
        #endregion


        // Registers the two bubble handlers. Each filters on m_MsgPos, so an event goes to at most
        // one of them.
        QuickMsg.AddGameEvent(PowerTrigger);
        QuickMsg.AddGameEvent(PlayerMsgTrigger);
    }
    #endregion

    #region 监听事件
    /// <summary>
    /// 当游戏类事件暂停时，控制按钮
    /// </summary>
    void JudgePauseCount()
    {
        // Only acts on the local turn, because on the enemy's turn StartAction has already hidden
        // ActControll. Example: Process, Process, Finish leaves the count at 1, so the controls
        // stay hidden, and one more Finish brings it to 0 and shows them.
        if (m_IsMyAction)
        {
            if (m_PauseCount > 0)
            {
                this.GetChild(Data.ActControll).SetActive(false);
            }
            else
            {
                this.GetChild(Data.ActControll).SetActive(true);
            }
        }
    }

    void PlayerMsgTrigger(EventData data)
    {
        if (data.m_MsgPos != E_MsgPos.PlayerTips) return;
        // Only the local player's tips are shown, for 2 seconds. Tips for the enemy are dropped.
        if (data.m_Player == E_Player.My)
        {
            SetMyMsg(2f, data.m_Text);
        }
    }

    void PowerTrigger(EventData data)
    {
        if (data.m_MsgPos != E_MsgPos.Public) return;

        // The duration comes from the event. A value of zero or less leaves the text until the
        // next public message replaces it.
        SetPublicMsg(data.m_FloatValue, data.m_Text);
    }
    void OnReady(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.Ready) return;

        GetChild(Data.BtnReady).SetActive(true);
        GetChild(Data.NormalControll).SetActive(false);

        m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, "请决定初始手牌并按下准备完毕");
        m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "空想中。。。");
    }

    void OnReadyOk(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ReadyOk) return;
        var player = data.m_Player;

        m_DicInfo[player].ChangeText(Data.Info.Msg, "准备完毕");

        // Both panels show the ready text, but only the local player's readiness swaps the button
        // set. ActControll stays hidden until StartAction opens the first turn.
        if (player != E_Player.My) return;

        GetChild(Data.BtnReady).SetActive(false);
        GetChild(Data.ActControll).SetActive(false);
        GetChild(Data.NormalControll).SetActive(true);
    }

    void StartAction(EventData data)
    {
        if (data.m_GameEvent != E_GameEvent.ActAgain) return;
        var player = data.m_Player;
        if (player == E_Player.My)
        {
            GetChild(Data.ActControll).SetActive(true);

            SetMyMsg(3f, "开始行动");
            m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "");
        }
        else if (player == E_Player.Enemy)
        {
            GetChild(Data.ActControll).SetActive(false);

            // Passing a time of 0 blanks the local bubble with null and starts no clear timer.
            SetMyMsg(0f);
            m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Msg, "空想中。。。");
        }
        // Set after the branches, so a player other than My or Enemy clears the flag without
        // touching the controls.
        m_IsMyAction = player == E_Player.My;

        GetChild(Data.Over).SetActive(m_IsMyAction);

        JudgeShowBtnGet();
    }
    void ExecuteLevelData(LevelData levelData)
    {
        m_DicInfo[E_Player.Enemy].ChangeText(Data.Info.Name, levelData.name);
    }
    void FightReset()
    {
        m_PauseCount = 0;
        m_IsMyAction = false;
        m_IsGet = false;

        ChangeText(Data.PublicMsg, string.Empty);
        this.GetChild(Data.ActControll).SetActive(true);
        EnableHaveControl(false);
        EnableGetControl(false);
        EnableBottom(false);

        // Reset zeroes the stored values and offsets but leaves the panel texts and sliders as
        // they were.
        foreach (var info in m_DicInfoValue.Values)
        {
            info.Reset();
        }
    }

    /// <summary>
    /// 抽牌区的显示
    /// </summary>
    void JudgeShowBtnGet()
    {
        // Drawing needs both a positive DrawNum and a positive GroupNum, while the virtual call
        // button needs only DrawNum. Example: DrawNum 1 and GroupNum 0 hides BtnGet but shows
        // BtnCallVirtual. EnableHaveControl also toggles BtnCallVirtual, so whichever runs last
        // decides.
        bool show = GetValue(E_Player.My, E_PlayerValue.DrawNum) > 0
            && GetValue(E_Player.My, E_PlayerValue.GroupNum) > 0;

        this.GetChild(Data.BtnGet).SetActive(show);

        //判断异画按钮是否可见
        show = GetValue(E_Player.My, E_PlayerValue.DrawNum) > 0;

        GetChild(Data.BtnCallVirtual).gameObject.SetActive(show);
    }


    /// <summary>
    /// 获取指定玩家的指定数值的方法
    /// </summary>
    int GetValue(E_Player player, E_PlayerValue valuetype)
    {
        // Any failed lookup, such as a player or value type with no entry, gives 0 instead of
        // throwing.
        try
        {
            return m_DicInfoValue[player].m_DicValue[valuetype];
        }
        catch
        {
            return 0;
        }
    }

    void PlayerValueChange(EventData data)
    {
        //如果是一般游戏类型的消息
        if (data.m_PlayerValueChange == E_PlayerValue.Null)
        {
            //咱们把卡片进出场也归类到这里来了
            if (data.JudgePosChange(E_CardPos.Group, E_Player.Null))
            {
                data.m_PlayerValueChange = E_PlayerValue.GroupNum;
                // The EventData itself is changed, so anything reading this object afterwards sees
                // the rewritten type and value.
                data.m_IntValue = data.Target.Count;
            }
            else if (data.JudgePosChange(E_CardPos.Hand, E_Player.Null))
            {
                data.m_PlayerValueChange = E_PlayerValue.HandNum;
                data.m_IntValue = data.Target.Count;
            }
            else
            {
                return;
            }
        }

        var changeType = data.m_PlayerValueChange;
        var player = data.m_Player;
        int count = data.m_IntValue;
        // ChangeValue takes the new absolute value, not a delta, and works out the change itself.
        m_DicInfoValue[player].ChangeValue(changeType, count);

        switch (changeType)
        {
            case E_PlayerValue.Level:
                this.m_DicInfo[player].ChangeText(Data.Info.Level, "" + count);
                ChangeSliderLevel(player);
                break;
            case E_PlayerValue.FieldLevelSum:
                this.m_DicInfo[player].ChangeText(Data.Info.FieldLevelSum, "" + count);
                ChangeSliderFieldLevel(player);
                break;

            case E_PlayerValue.DrawNum:
                this.m_DicInfo[player].ChangeText(Data.Info.DrawNum, "" + count);
                break;
            case E_PlayerValue.LoseCount:
                this.m_DicInfo[player].ChangeText(Data.Info.LoseCount, "" + count);
                // LoseCount is the denominator of both sliders, so changing it rescales both bars.
                ChangeSliderLevel(player);
                ChangeSliderFieldLevel(player);
                break;
            case E_PlayerValue.Atk:
                this.m_DicInfo[player].ChangeText(Data.Info.StrengthNum, "" + count);
                break;
            case E_PlayerValue.HandNum:
                this.m_DicInfo[player].ChangeText(Data.Info.HaveNum, "" + count);
                break;
            case E_PlayerValue.GroupNum:
                this.m_DicInfo[player].ChangeText(Data.Info.PoolNum, "" + count);
                break;
            case E_PlayerValue.PowerCool:
                this.m_DicInfo[player].ChangeText(Data.Info.PowerCool, count.ToString());
                break;
        }

        // Rechecked after every change, for either player, because the draw buttons depend on the
        // local DrawNum and GroupNum.
        JudgeShowBtnGet();
    }

    void ChangeSliderLevel(E_Player player)
    {
        // The fill is Level divided by LoseCount, for example 6 / 20 = 0.3. The division is done
        // in float, so a LoseCount of 0 gives infinity, or NaN when both are 0, rather than
        // throwing.
        float n = (float)GetValue(player, E_PlayerValue.Level) / GetValue(player, E_PlayerValue.LoseCount);
        m_DicInfo[player].GetChild(Data.Info.SliderLevel).SetDoSlider(n, 0.2f);
    }

    void ChangeSliderFieldLevel(E_Player player)
    {
        float n = (float)GetValue(player, E_PlayerValue.FieldLevelSum) / GetValue(player, E_PlayerValue.LoseCount);
        m_DicInfo[player].GetChild(Data.Info.SliderFieldLevelSum).SetDoSlider(n, 0.2f);
    }




    #endregion

    /// <summary>
    /// 返回按钮
    /// </summary>
    public void ClickBack()
    {
        UnitySingleton<UiManager>.Instance.ShowUi(E_UiId.UIMenu);
    }
    /// <summary>
    /// 准备按钮
    /// </summary>
    void ClickReady()
    {
        // Only requests readiness. The buttons change when the ReadyOk game event comes back to
        // OnReadyOk.
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.ReadyOk);
    }

    /// <summary>
    /// 请求结束按钮
    /// </summary>
    void OverClick()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.EndAct);
    }
    void ThrowClick()
    {
        // The selected card is sent first and the selection is cleared afterwards, so the event
        // carries the target.
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.Throw, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }

    void ClickGoPool()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.GoGroup, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }

    void ClickCall()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.Call, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }
    void ClickGet()
    {
        // Toggles the draw controls, so a second click on the draw button closes them again.
        EnableGetControl(!m_IsGet);
    }

    void TouchBottomClick()
    {
        // Tapping the draw area requests one draw and closes the draw controls.
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.DrawCard);
        EnableGetControl(false);
    }

    /// <summary>
    /// 额外召唤
    /// </summary>
    void ClickCallEx()
    {
        // Sends CallVirtual with no target card, unlike ClickCallVirtual, which passes the card
        // bar's selection.
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.CallVirtual);
        EnableGetControl(false);
    }

    /// <summary>
    /// 异画召唤
    /// </summary>
    void ClickCallVirtual()
    {
        QuickMsg.TriggerPlayerEvent(E_Player.My, E_PlayerAct.CallVirtual, m_CardBar.Target);
        m_CardBar.SelectCancel();
    }

    #region 操作类

    /// <summary>
    /// 出牌阶段下的操作
    /// </summary>
    void EnableHaveControl(bool show)
    {
        // Shows or hides the five buttons that act on a selected hand card.
        GetChild(Data.BtnGoPool).SetActive(show);
        GetChild(Data.Throw).SetActive(show);
        GetChild(Data.BtnCall).SetActive(show);
        GetChild(Data.BtnCallVirtual).SetActive(show);
        GetChild(Data.BtnSelectCancel).SetActive(show);
    }
    /// <summary>
    /// 抽牌区的开关
    /// </summary>
    void EnableBottom(bool show)
    {
        GetChild(Data.TouchBottom).SetActive(show);
        if (show)
        {
            // Restarts the pulsing alpha tween from its start each time the area opens, and pauses
            // it again when the area closes.
            GetChild(Data.TouchBottom).TweenerAlpha.Restart(true, -1);
        }
        else
        {
            GetChild(Data.TouchBottom).TweenerAlpha.Pause();
        }
    }

    /// <summary>
    /// 获取阶段下的操作
    /// </summary>
    void EnableGetControl(bool show)
    {
        // The flag is stored first, so the next ClickGet toggles against the state just set.
        m_IsGet = show;
        EnableBottom(show);
        GetChild(Data.BtnCallEx).SetActive(show);
        GetChild(Data.BtnGetCancel).SetActive(show);
    }
    #endregion

    #region 气泡
    /// <summary>
    /// 给自己显示气泡的方法
    /// </summary>
    void SetMyMsg(float time, string msg = null)
    {
        // Stops any pending clear timer so that an older timer cannot blank a newer message.
        if (m_MyMsgCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_MyMsgCoroutine);
            m_MyMsgCoroutine = null;
        }

        m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, msg);
        // With a time of 0 or less, no timer is started and the message stays until the next call.
        if (time > 0)
        {
            m_MyMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(time, () =>
            {
                m_DicInfo[E_Player.My].ChangeText(Data.Info.Msg, string.Empty);
            });
        }
    }

    void SetPublicMsg(float time, string msg = null)
    {
        if (m_PublicMsgCoroutine != null)
        {
            UnitySingleton<TimeManager>.Instance.StopCoroutine(m_PublicMsgCoroutine);
            m_PublicMsgCoroutine = null;
        }

        // A positive time dispatches GameMessagePause, then GameMessageNext after a third of the
        // time, and clears the text at the full time. Example: time 3 sends Next at 1 and clears
        // at 3. Only the clear timer is stored, so a new message cancels a pending clear but not a
        // GameMessageNext already scheduled.
        if (time > 0)
        {
            EventDispatcher.TriggerEvent(E_Message.GameMessagePause);
            UnitySingleton<TimeManager>.Instance.StartTimer(time / 3f, () =>
            {
                EventDispatcher.TriggerEvent(E_Message.GameMessageNext);
            });
            m_PublicMsgCoroutine = UnitySingleton<TimeManager>.Instance.StartTimer(time, () =>
            {
                ChangeText(Data.PublicMsg, null);

            });
        }

        // The text is set whether or not a timer was started.
        ChangeText(Data.PublicMsg, msg);
    }

    #endregion

    /// <summary>
    /// 放在这里，让Update执行慢一些
    /// </summary>
    protected override void OnUpdata()
    {
        // Zeroes every offset for both players on each OnUpdata call, so bubbles only add up
        // changes made since the last call. For example, two +1 changes in between show as "+2".
        foreach (var info in m_DicInfoValue.Values)
        {
            foreach (E_PlayerValue type in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                info.m_DicOffsetValue[type] = 0;
            }
        }
    }

    /// <summary>
    /// 玩家数值信息
    /// </summary>
    public class InfoValue
    {
        /// <summary>
        /// Change accumulated since the last OnUpdata clear. It is the number shown in the bubble.
        /// </summary>
        public Dictionary<E_PlayerValue, int> m_DicOffsetValue = new Dictionary<E_PlayerValue, int>();

        /// <summary>
        /// Latest absolute value of each type, which GetValue reads.
        /// </summary>
        public Dictionary<E_PlayerValue, int> m_DicValue = new Dictionary<E_PlayerValue, int>();

        /// <summary>
        /// One bubble per value type that has one. The local player's HandNum and any type that
        /// falls to the default case get none.
        /// </summary>
        Dictionary<E_PlayerValue, MsgPopOnlyText> m_DicMsg
            = new Dictionary<E_PlayerValue, MsgPopOnlyText>();

        const float ShowTime = 1.2f;

        public InfoValue(UguiExtend infoEx, E_Player player)
        {
            var t = infoEx.transform.Find("Info");

            // Every value type starts at zero, but bubbles are created only for the types listed
            // below. Types without a bubble still store values through ChangeValue.
            foreach (E_PlayerValue type in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                m_DicOffsetValue[type] = 0;
                m_DicValue[type] = 0;
                Transform parent = t;
                // Bubbles sit 60 units to the right by default. PowerCool's bubble is parented to
                // the text itself and raised 40 units instead.
                Vector3 offsetPos = new Vector2(60, 0);

                switch (type)
                {
                    case E_PlayerValue.Level:
                        parent = infoEx.GetChild(Data.Info.Level).transform.parent;
                        break;
                    case E_PlayerValue.FieldLevelSum:
                        parent = infoEx.GetChild(Data.Info.FieldLevelSum).transform.parent;
                        break;
                    case E_PlayerValue.DrawNum:
                        parent = infoEx.GetChild(Data.Info.DrawNum).transform.parent;
                        break;
                    case E_PlayerValue.LoseCount:
                        parent = infoEx.GetChild(Data.Info.LoseCount).transform.parent;
                        break;
                    case E_PlayerValue.Atk:
                        parent = infoEx.GetChild(Data.Info.StrengthNum).transform.parent;
                        break;
                    case E_PlayerValue.HandNum:
                        if (player == E_Player.My) continue;
                        parent = infoEx.GetChild(Data.Info.HaveNum).transform.parent;
                        break;
                    case E_PlayerValue.GroupNum:
                        parent = infoEx.GetChild(Data.Info.PoolNum).transform.parent;
                        break;
                    case E_PlayerValue.PowerCool:
                        parent = infoEx.GetChild(Data.Info.PowerCool).transform;
                        offsetPos = new Vector3(0, 40);
                        break;

                    default:
                        continue;
                }

                var model = MsgPopOnlyText.Set(string.Empty, 
                    parent,
                    offsetPos,
                    0f, 0.3f, E_MsgShowMode.Null);
                model.TextMPU.fontSize = 36;
                m_DicMsg[type] = model;
            }
        }

        public void ChangeValue(E_PlayerValue type, int value)
        {
            //咱们算出数值变化量
            int offset = value - m_DicValue[type];
            //咱们记录最新的数据
            m_DicValue[type] = value;
            // Types without a bubble stop here after storing the value, so their offsets stay 0.
            if (!m_DicMsg.ContainsKey(type)) return;
            //叠加数值变化
            m_DicOffsetValue[type] += offset;
            offset = m_DicOffsetValue[type];
            // If changes cancel out between clears, for example +3 then -3, the bubble is emptied
            // rather than showing "+0".
            if (offset == 0)
            {
                m_DicMsg[type].ChangeText(string.Empty);
                return;
            }
            //改变气泡颜色
            if (offset > 0)
            {
                // Gains show in yellow and losses in cyan.
                m_DicMsg[type].TextMPU.color = Color.yellow;
            }
            else
            {
                m_DicMsg[type].TextMPU.color = Color.cyan;
            }
            
            // Shows the sign and the magnitude, so an offset of -2 reads "-2". The bubble then
            // fades to alpha 0 over ShowTime with an InCirc ease.
            m_DicMsg[type].ChangeText((offset > 0 ? "+" : "-") + Mathf.Abs(offset));
            m_DicMsg[type].SetDoAlpha(0, ShowTime);
            m_DicMsg[type].TweenerAlpha.SetEase(Ease.InCirc);
        }

        public void Reset()
        {
            // Zeroes values and offsets for every type but leaves bubble texts as they are.
            foreach (E_PlayerValue type in System.Enum.GetValues(typeof(E_PlayerValue)))
            {
                m_DicValue[type] = 0;
                m_DicOffsetValue[type] = 0;
            }
        }
    }
}
