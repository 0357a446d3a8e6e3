using System.Collections.Generic;
using System.Linq;
using MyCardCore;
using MyCore;
using Xunit;

namespace MyCard.Tests
{
    [Collection("Engine")]
    public class CoreRuleTests
    {
        static void Send(E_Player p, E_PlayerAct act, CardEntity actor = null, CardEntity target = null)
        {
            var d = new EventData { m_Player = p, m_PlayerAct = act };
            if (actor != null) d.Actor.Add(actor);
            if (target != null) d.Target.Add(target);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, d);
        }

        [Fact]
        public void AttackOnPlayerSendsGroupThenHandToDeathAndHitsBack()
        {
            var sys = new GameSystem();
            var init = new Dictionary<E_Player, PlayerInitData>();
            foreach (var (p, atk) in new[] { (E_Player.My, 4), (E_Player.Enemy, 1) })
            {
                var card = new CardData(1, "c", 0, atk, 3, null) { Alive = 3 };
                init[p] = new PlayerInitData();
                init[p].Init(new CardData(0, "p", 0, 0, 0, null), Enumerable.Repeat(card, 6).ToList(), 10);
            }
            sys.GameStart(init);
            var my = sys.m_DicPlayerEntity[E_Player.My].m_DicCard;
            var en = sys.m_DicPlayerEntity[E_Player.Enemy];
            Send(E_Player.My, E_PlayerAct.ReadyOk);
            Send(E_Player.Enemy, E_PlayerAct.ReadyOk);
            var fighter = my[E_CardPos.Hand][0];
            Send(E_Player.My, E_PlayerAct.Call, fighter);
            Send(E_Player.My, E_PlayerAct.EndAct);
            Send(E_Player.Enemy, E_PlayerAct.Call, en.m_DicCard[E_CardPos.Hand][0]);
            Send(E_Player.Enemy, E_PlayerAct.EndAct);
            Send(E_Player.My, E_PlayerAct.Attack, fighter, new CardEntity(E_Player.Enemy));

            Assert.Equal(3, en.Level);
            Assert.Equal(3, en.m_DicCard[E_CardPos.Death].Count);
            Assert.Empty(en.m_DicCard[E_CardPos.Group]);
            Assert.Equal(2, en.m_DicCard[E_CardPos.Hand].Count);
            Assert.Equal(2, fighter.Alive);
        }
    }
}
