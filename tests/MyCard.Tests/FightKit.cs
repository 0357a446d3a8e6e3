using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MyCardCore;
using MyCore;

namespace MyCard.Tests
{
    // Shared set-up for the fight tests: cards built in code, acts sent the way QuickMsg sends them.
    static class G
    {
        static G() { Singleton<CardDataModel>.Instance.Init(); }

        public static CardData C(string name, int lv = 0, int atk = 1, int life = 3, string pow = null) =>
            new CardData(0, name, lv, atk, life, null, pow) { Alive = life };

        // The first four cards of a side go to its hand at Ready; the deck is padded with level-0 "f" to `deck`.
        // With ready, both sides are ready and My acts (equal hands, My first).
        public static GameSystem Start(CardData[] my = null, CardData[] en = null, int lose = 20, string myPow = null,
            string enPow = null, bool ready = true, int enDeck = 10, GameSystem sys = null)
        {
            sys ??= new GameSystem();
            var init = new Dictionary<E_Player, PlayerInitData>();
            foreach (var (p, cs, pow, n) in new[] { (E_Player.My, my ?? new CardData[0], myPow, 10), (E_Player.Enemy, en ?? new CardData[0], enPow, enDeck) })
            {
                init[p] = new PlayerInitData();
                init[p].Init(new CardData(0, "P", 0, 0, 0, null, pow), cs.Concat(Enumerable.Range(0, Math.Max(0, n - cs.Length)).Select(_ => C("f"))).ToList(), lose);
            }
            sys.GameStart(init);
            if (ready) { Act(E_Player.My, E_PlayerAct.ReadyOk); Act(E_Player.Enemy, E_PlayerAct.ReadyOk); }
            return sys;
        }

        public static void Act(E_Player p, E_PlayerAct act, CardEntity actor = null, CardEntity target = null, string text = null, int value = 0)
        {
            var d = new EventData { m_Player = p, m_PlayerAct = act, m_Text = text, m_IntValue = value };
            if (actor != null) d.Actor.Add(actor);
            if (target != null) d.Target.Add(target);
            EventDispatcher.TriggerEvent(E_Message.PlayerEvent, d);
        }
        public static void Act(this CardEntity c, E_PlayerAct act, CardEntity target = null, int value = 0) => Act(c.m_Player, act, c, target, null, value);
        // A power button of the fighter control, then its target (UiFighterControl.PowerClick, UiSelectTarget).
        public static void Use(this CardEntity c, string power, CardEntity target = null) => Act(c.m_Player, E_PlayerAct.UsePower, c, target, power);
        // My ends, Enemy ends: My acts again.
        public static void Turn() { Act(E_Player.My, E_PlayerAct.EndAct); Act(E_Player.Enemy, E_PlayerAct.EndAct); }

        // Moves a card the way the rules do (WillChangePos), for set-ups.
        public static CardEntity Put(this CardEntity c, E_CardPos pos)
        {
            var d = new EventData { m_GameEvent = E_GameEvent.WillChangePos, m_Pos = pos };
            d.Actor.Add(c);
            c.m_System.SendEvent(d);
            return c;
        }
        public static CardEntity On(this CardEntity c, bool active = true)
        {
            c.Put(E_CardPos.Field);
            if (active) c.TagAdd(E_FighterStatus.Active);
            return c;
        }
        public static CardEntity Virt(this CardEntity c)
        {
            c.PlayerEntity.DrawNum++;
            c.Act(E_PlayerAct.CallVirtual);
            return c;
        }

        public static PlayerEntity P(this GameSystem s, E_Player p = E_Player.My) => s.m_DicPlayerEntity[p];
        public static List<CardEntity> Z(this GameSystem s, E_Player p, E_CardPos pos) => s.P(p).m_DicCard[pos];
        public static CardEntity F(this GameSystem s, string name, E_Player p = E_Player.My) =>
            s.P(p).m_DicCard.Values.SelectMany(l => l).First(c => c.m_Data.Name == name);
        public static bool Has(this CardEntity c, E_FighterStatus t) => c.TagHave(t);

        // What was sent to the view (GameMessager's queue, not yet played).
        public static List<EventData> View(this GameSystem s) =>
            (List<EventData>)typeof(GameMessager).GetField("m_ListEventData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.m_Messager);
        public static IEnumerable<string> Tips(this GameSystem s) => s.View().Where(e => e.m_MsgPos == E_MsgPos.PlayerTips).Select(e => e.m_Text);
        public static IEnumerable<(E_GameEvent, E_Player)> Ends(this GameSystem s) => s.View()
            .Where(e => e.m_GameEvent is E_GameEvent.FullWin or E_GameEvent.DeathLose or E_GameEvent.OverLose)
            .Select(e => (e.m_GameEvent, e.m_Player)).Distinct();

        // Seeds UnityEngine.Random so that the next rolls satisfy want.
        public static int Seed(Func<bool> want)
        {
            for (int s = 1; ; s++)
            {
                UnityEngine.Random.InitState(s);
                if (want()) { UnityEngine.Random.InitState(s); return s; }
            }
        }
    }
}
