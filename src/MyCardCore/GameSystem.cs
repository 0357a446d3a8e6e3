/*
 * Root of a match: it owns the view message queue, the players by side and the probability state,
 * and it is its own m_System. GameStart resets all of these, installs the system power, creates
 * and initializes each player, then announces Ready. Its SendEvent delivers each event to every
 * player before the system's own powers.
 */
using MyCore;
using System.Collections.Generic;

namespace MyCardCore
{
    public class PlayerInitData
    {
        
        public int LoseCount;

        public CardData PlayerCard;//玩家卡

        public List<CardData> ListCardData;// 卡牌数据列表


        public void Init(CardData player, List<CardData> cards, int loseCount)
        {
            PlayerCard = player;

            ListCardData = cards;

            LoseCount = loseCount;
        }
    }

    public class GameSystem : GameBase
    {

        public GameMessager m_Messager = new GameMessager();
        
        public Dictionary<E_Player, PlayerEntity> m_DicPlayerEntity = new Dictionary<E_Player, PlayerEntity>();//双方数据

        public ProbabilityControl m_ProbabilityControl = new ProbabilityControl();

        public GameSystem()
        {
            m_System = this; //构造函数
            m_Messager.m_System = this;
        }


        // 启动游戏，初始化玩家及系统组件
        public void GameStart(Dictionary<E_Player, PlayerInitData> dicInitData)
        {

            m_Messager.Clear();
            m_DicPlayerEntity.Clear(); // 清理旧玩家数据
            m_DicPower.Clear();
            m_ProbabilityControl.Clear();
            

            TakePower<PowerSystemBase>(E_Power.SystemBase);

            // 遍历初始化每个玩家
            foreach (var item in dicInitData)
            {
                PlayerEntity player = new PlayerEntity(this) { };
                m_DicPlayerEntity[item.Key] = player;//一定要在Init之前添加玩家数据
                // CardEntity.PlayerEntity and Power.Init resolve players through
                // m_DicPlayerEntity, so any such lookup during Init needs this entry.
                player.Init(item.Value, item.Key);
                
            }

            AllSendEvent(new EventData() { m_GameEvent =  E_GameEvent.Ready }); // 通知游戏开始
        }

        public override void SendEvent(EventData data)
        {
            // Player entities go first, then base.SendEvent reaches the system's own powers.
            foreach (var player in m_DicPlayerEntity.Values)
            {
                player.SendEvent(data);
            }
            base.SendEvent(data);
        }

    }

    /// <summary>
    /// Per-turn counters: ResetOnActStart zeroes the throw count, and MaxThrow is fixed at 1.
    /// </summary>
    public class PlayerActInfo
    {

        public int m_ThrowNum; // 投掷牌次数
        public int MaxThrow { get { return 1; } }

        public void ResetOnActStart()
        {
            m_ThrowNum = 0;
        }
    }
}
