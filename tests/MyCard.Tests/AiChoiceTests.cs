/*
 * Drives the computer player through FightManager's own GameSystem and GameAi, read by reflection
 * from its private fields, and checks which act it picks in set-up positions. Fight builds the
 * FightManager once (camera, fight screens, a PlayerEvent listener that logs every act of either
 * side into s_Log), then resets it and starts a new, not yet ready game on the same system. Play
 * then plays the view queue and engine frames until the log holds enough enemy acts. Tests seed
 * UnityEngine.Random first so the AI's random rolls go a known way. All members are static and
 * shared, so the tests rely on the Engine collection running them one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MyCardCore;
using MyCore;
using UnityEngine;
using Xunit;
using static MyCard.Tests.G;
using static MyCardCore.E_CardPos;
using static MyCardCore.E_Player;
using static MyCardCore.E_PlayerAct;

namespace MyCard.Tests
{
    // The computer player as the fight joins it: FightManager's own GameSystem and GameAiPro, the fight
    // screens that feed it the player values (UICardGame's InfoValue), frames that play the view queue.
    [Collection("Engine")]
    public class AiChoiceTests
    {
        /// <summary>
        /// Built on the first Fight call and reused by every later test; s_Log is cleared per
        /// fight, not per frame.
        /// </summary>
        static FightManager s_Fm;
        static GameSystem s_Sys;
        static GameAi s_Ai;
        static readonly List<EventData> s_Log = new List<EventData>();

        /// <summary>
        /// A misspelt field name makes GetField return null and this call throw.
        /// </summary>
        static object Priv(string name) => typeof(FightManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s_Fm);

        // A fresh fight with these decks, not yet ready; the enemy side is the computer player.
        static GameSystem Fight(CardData[] my, CardData[] en, int lose = 20, int maxAct = 8)
        {
            // Guarded so the listener is added only once; adding it on every fight would log each
            // act twice.
            if (s_Fm == null)
            {
                if (Camera.main == null) new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                var ui = UnitySingleton<UiManager>.Instance;
                // The fight screens are shown so they exist before FightManager is created;
                // UiSelectTarget is then hidden, which leaves it created but not on screen.
                foreach (var id in new[] { E_UiId.UiFighterStatus, E_UiId.UICardGame, E_UiId.UiFighterControl, E_UiId.UiSelectTarget, E_UiId.UIWinner }) ui.ShowUi(id);
                ui.HideUi(E_UiId.UiSelectTarget);
                s_Fm = UnitySingleton<FightManager>.Instance;
                (s_Sys, s_Ai) = ((GameSystem)Priv("m_GameMode"), (GameAi)Priv("m_GameAi"));
                EventDispatcher.AddListener<EventData>(E_Message.PlayerEvent, s_Log.Add);
            }
            // The shared FightManager is reset with play switched off, and one frame runs before
            // play is switched back on for the new fight.
            s_Fm.m_IsPlay = false;
            EventDispatcher.TriggerEvent(E_Message.FightReset);
            Engine.Run(1);
            s_Fm.m_IsPlay = true;
            // Caps the AI's acts per turn: the Defender test passes 1 so its second act has to be
            // EndAct.
            s_Ai.m_ActMaxCount = maxAct;
            // Cleared after the reset so only acts of this fight are counted.
            s_Log.Clear();
            // The shared system is passed so the AI and screens watch this game; ready: false
            // leaves the ReadyOk acts to Play.
            return Start(my, en, lose, ready: false, sys: s_Sys);
        }

        /// <summary>
        /// An act counts as the AI's when sent for Enemy or when its first actor is an enemy card;
        /// Count &gt; 0 guards the Actor[0] read.
        /// </summary>
        static bool ByAi(EventData d) => d.m_Player == Enemy || d.Actor.Count > 0 && d.Actor[0].m_Player == Enemy;
        /// <summary>
        /// ReadyOk is left out, so n counts only real moves.
        /// </summary>
        static List<EventData> AiActs => s_Log.Where(d => ByAi(d) && d.m_PlayerAct != ReadyOk).ToList();

        // Plays frames (the view queue each frame, as FightManager does) until the computer player has made n acts.
        static List<EventData> Play(int n = 1, bool ready = true)
        {
            // My holds more cards, so the computer player acts first.
            while (s_Sys.Z(My, Hand).Count < 5) s_Sys.Z(My, Group)[0].Put(Hand);
            // Only My's ready is sent here; the AI readies on its own, and that ReadyOk is logged
            // but not counted.
            if (ready) Act(My, ReadyOk);
            // Capped at 900 frames: if the AI never reaches n acts the loop stops and the caller's
            // index or Assert fails instead of hanging.
            for (int f = 0; f < 900 && AiActs.Count < n; f++)
            {
                // One queued view event is played before each engine step.
                s_Sys.m_Messager.Next();
                Engine.Step();
            }
            // May hold more than n acts if several arrived in the last frame.
            return AiActs;
        }
        /// <summary>
        /// Seeds Random so the next GetRandomResult(75) is true; the first test seeds the false
        /// outcome and expects a throw with no ReadyOk.
        /// </summary>
        static void QuickReady() => Seed(() => GameTool.GetRandomResult(75));

        [Fact]
        public void ThrowsItsLowestHandCardBeforeReadyWhileItHasNoLevel()
        {
            // The enemy's four named cards are its hand at Ready, with levels 3, 1, 2 and 3.
            var s = Fight(null, new[] { C("hi", 3), C("lo", 1), C("mid", 2), C("hi2", 3) });
            Seed(() => !GameTool.GetRandomResult(75));
            var a = Play(1, ready: false)[0];
            // "lo", level 1, is the lowest of 3, 1, 2 and 3, so it is thrown and lands in Death.
            Assert.Equal((Throw, "lo", Death), (a.m_PlayerAct, a.Actor[0].m_Data.Name, s.F("lo", Enemy).m_Pos));
            Assert.DoesNotContain(s_Log, d => d.m_PlayerAct == ReadyOk);
        }

        [Fact]
        public void CallsTheHighestLevelCardItCanAfford()
        {
            // Two enemy cards go to Death, so the enemy level is 2: "c3" (3) is out of reach, "c0"
            // and "c2" fit, and the highest of those, "c2", is expected on the field.
            var s = Fight(null, new[] { C("c0"), C("c2", 2), C("c3", 3), C("d") }, lose: 6);
            s.F("d", Enemy).Put(Death);
            s.Z(Enemy, Group)[0].Put(Death);
            QuickReady();
            var a = Play()[0];
            Assert.Equal((Call, "c2", Field), (a.m_PlayerAct, a.Actor[0].m_Data.Name, s.F("c2", Enemy).m_Pos));
        }

        [Fact]
        public void ThrowsItsLowestCardAndDrawsWhenItsHandIsFullAndItsLevelIsSafe()
        {
            // "x" goes back to the group, so "lo" (level 0) is the lowest card left in hand.
            var s = Fight(null, new[] { C("h1", 1), C("h2", 2), C("lo"), C("x", 1) }.Concat(Enumerable.Repeat(C("g", 1), 6)).ToArray());
            s.F("x", Enemy).Put(Group);
            QuickReady();
            var a = Play(2);
            Assert.Equal(new[] { Throw, DrawCard }, a.Select(d => d.m_PlayerAct));
            Assert.Equal((s.F("lo", Enemy), Death, 4), (a[0].Actor[0], s.F("lo", Enemy).m_Pos, s.Z(Enemy, Hand).Count));
        }

        [Fact]
        public void AttacksThePlayerWhenTheHitWouldEndTheFightBeforeAFighterItCouldKill()
        {
            // "k" (atk 6) could kill "w" (life 1), but the lose count is only 4, so the test
            // expects the attack to go at the player instead.
            var s = Fight(new[] { C("w", atk: 0, life: 1) }, new[] { C("k", atk: 6, life: 5) }, lose: 4);
            s.F("w").Put(Field);
            s.F("k", Enemy).Put(Field);
            QuickReady();
            var a = Play()[0];
            Assert.Equal((Attack, "k", true, My), (a.m_PlayerAct, a.Actor[0].m_Data.Name, a.Target[0].m_IsPlayer, a.Target[0].m_Player));
        }

        [Fact]
        public void AttacksAFighterItKillsAndOutlives()
        {
            // Against "k" (atk 3, life 4): "x" dies (3 ≥ 3) and hits back 1; "z" dies but hits
            // back 5 ≥ 4; "y" (life 9) survives. Only "x" is a kill that "k" outlives.
            var s = Fight(new[] { C("x", atk: 1, life: 3), C("y", atk: 1, life: 9), C("z", atk: 5, life: 2) }, new[] { C("k", atk: 3, life: 4) });
            foreach (var n in new[] { "x", "y", "z" }) s.F(n).Put(Field);
            s.F("k", Enemy).Put(Field);
            QuickReady();
            var a = Play()[0];
            Assert.Equal((Attack, "k", "x", Death), (a.m_PlayerAct, a.Actor[0].m_Data.Name, a.Target[0].m_Data.Name, s.F("x").m_Pos));
        }

        [Fact]
        public void ProUsesBoomLiverOnTheEnemyWithMostAlive()
        {
            // "b" has the most life, 6, and is expected at 2 after the power.
            var s = Fight(new[] { C("a", atk: 2, life: 3), C("b", atk: 2, life: 6) }, new[] { C("k", atk: 1, life: 1, pow: "爆肝") });
            s.F("a").Put(Field);
            s.F("b").Put(Field);
            s.F("k", Enemy).Put(Field);
            QuickReady();
            var a = Play()[0];
            Assert.Equal((UsePower, "爆肝", "b", 2), (a.m_PlayerAct, a.m_Text, a.Target[0].m_Data.Name, s.F("b").Alive));
        }

        [Fact]
        public void ProTakesAHandCardWhenTheScreenShowsTheOpponentHoldsSome()
        {
            // "m" leaves My's hand at three, Play tops it up to five, and the power is expected to
            // leave four.
            var s = Fight(new[] { C("m", atk: 1, life: 5) }, new[] { C("g", atk: 1, life: 1, pow: "暗改骗氪") });
            s.F("m").Put(Field);
            s.F("g", Enemy).Put(Field);
            QuickReady();
            var a = Play()[0];
            Assert.Equal((UsePower, "暗改骗氪", 4), (a.m_PlayerAct, a.m_Text, s.Z(My, Hand).Count));
        }

        [Fact]
        public void DefendsWhenNothingElsePaysAndEndsTheTurnAtItsActLimit()
        {
            // "k" (atk 1) cannot kill "m" (life 5), so the test expects Defender; with maxAct 1
            // the next act has to be EndAct.
            var s = Fight(new[] { C("m", atk: 1, life: 5) }, new[] { C("k", atk: 1, life: 1) }, maxAct: 1);
            s.F("m").Put(Field);
            var k = s.F("k", Enemy).Put(Field);
            QuickReady();
            var a = Play(2);
            Assert.Equal(new[] { Defender, EndAct }, a.Select(d => d.m_PlayerAct));
            Assert.Equal((k, true), (a[0].Actor[0], k.TagHave(E_FighterStatus.Defender)));
        }
    }
}
