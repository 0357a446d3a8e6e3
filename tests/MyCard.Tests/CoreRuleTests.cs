/*
 * Checks the fight rules on a GameSystem from G.Start, sending acts as PlayerEvent messages and
 * reading the player entities, card zones and view queue afterwards. No frames run, so each act's
 * effect can be read right after the call. A refused act leaves the card where it was, and some
 * also queue a tip text, which the tests find through Tips.
 */
using System.Linq;
using MyCardCore;
using Xunit;
using static MyCard.Tests.G;
using static MyCardCore.E_CardPos;
using static MyCardCore.E_Player;
using static MyCardCore.E_PlayerAct;
using S = MyCardCore.E_FighterStatus;
using Ev = MyCardCore.E_GameEvent;

namespace MyCard.Tests
{
    [Collection("Engine")]
    public class CoreRuleTests
    {
        [Fact]
        public void AttackOnPlayerSendsGroupThenHandToDeathAndHitsBack()
        {
            // The enemy gets a six-card deck with no padding; the rounds of Call and EndAct before
            // the attack let the fighter reach its owner's next turn, where it can attack.
            var s = Start(Enumerable.Repeat(C("c", atk: 4), 10).ToArray(), Enumerable.Repeat(C("c", atk: 1), 6).ToArray(), lose: 10, enDeck: 6);
            var en = s.P(Enemy);
            var fighter = s.Z(My, Hand)[0];
            fighter.Act(Call);
            Act(My, EndAct);
            s.Z(Enemy, Hand)[0].Act(Call);
            Act(Enemy, EndAct);
            fighter.Act(Attack, new CardEntity(Enemy));

            // With atk 4 against the enemy player, the asserts expect three cards in Death (level
            // 3), the group emptied before the hand, and the hit back leaving the fighter at 2 of
            // its 3 life.
            Assert.Equal(3, en.Level);
            Assert.Equal(3, en.m_DicCard[E_CardPos.Death].Count);
            Assert.Empty(en.m_DicCard[E_CardPos.Group]);
            Assert.Equal(2, en.m_DicCard[E_CardPos.Hand].Count);
            Assert.Equal(2, fighter.Alive);
        }

        [Fact]
        public void AttackNeedsActiveAndAFieldTargetHitsBackAndKillsAtZero()
        {
            // "a" is on the field without Active, "x" and "y" are active enemy fighters, and "h"
            // stays in the enemy's hand.
            var s = Start(new[] { C("a", atk: 3, life: 4) }, new[] { C("x", atk: 2, life: 5), C("y", atk: 1, life: 2), C("h") });
            CardEntity a = s.F("a").On(false), x = s.F("x", Enemy).On(), y = s.F("y", Enemy).On(), h = s.F("h", Enemy);
            // Refused without Active: "x" keeps 5.
            a.Act(Attack, x);
            Assert.Equal(5, x.Alive);
            Turn();
            // After the turn "a" is active: "x" drops from 5 to 2, "a" takes 2 back (4 to 2) and
            // spends its Active, so the next attack is refused.
            a.Act(Attack, x);
            Assert.Equal((2, 2, false), (x.Alive, a.Alive, a.Has(S.Active)));
            a.Act(Attack, x);
            Assert.Equal(2, x.Alive);
            a.TagAdd(S.Active);
            // A hand card is not a target: "h" keeps 3 and "a" keeps its Active.
            a.Act(Attack, h);
            Assert.Equal((3, true), (h.Alive, a.Has(S.Active)));
            a.Act(Attack, y);
            // "y" (life 2) dies to atk 3, which raises the enemy level to 1; the hit back of 1
            // leaves "a" at 1, still on the field.
            Assert.Equal((Death, 1, 1, Field), (y.m_Pos, s.P(Enemy).Level, a.Alive, a.m_Pos));
        }

        [Fact]
        public void CallNeedsLevelForFieldLevelAndStopsAtFiveFighters()
        {
            var s = Start(new[] { C("two", 2), C("one", 1), C("z1"), C("z2") });
            var me = s.P();
            // At level 0 a level-2 card cannot be called, and a tip is queued.
            s.F("two").Act(Call);
            Assert.Equal(Hand, s.F("two").m_Pos);
            Assert.Contains(s.Tips(), t => t.StartsWith("支配力不足"));
            // Two cards in Death give level 2, enough for "two".
            foreach (var c in s.Z(My, Group).Take(2).ToList()) c.Put(Death);
            s.F("two").Act(Call);
            Assert.Equal((Field, true, 2), (s.F("two").m_Pos, s.F("two").Has(S.Call), me.FieldLevelSum));
            // "one" is refused because the field already uses all of level 2; "z1", level 0, still
            // fits.
            s.F("one").Act(Call);
            s.F("z1").Act(Call);
            Assert.Equal((Hand, Field), (s.F("one").m_Pos, s.F("z1").m_Pos));
            // Three group cards put straight onto the field bring it to five, so neither Call nor
            // CallVirtual is accepted, and DrawNum stays 1.
            foreach (var c in s.Z(My, Group).Take(3).ToList()) c.Put(Field);
            s.F("z2").Act(Call);
            me.DrawNum = 1;
            s.F("z2").Act(CallVirtual);
            Assert.Equal((Hand, 5, 1), (s.F("z2").m_Pos, s.Z(My, Field).Count, me.DrawNum));
            Assert.Contains("场上已达到上限，操作无效", s.Tips());
        }

        [Fact]
        public void VirtualCallCostsADrawOneAtATimeUnlocksToItsLevelAndUnlocksInsteadOfTakingAHit()
        {
            var s = Start(new[] { C("big", 3), C("v2") }, new[] { C("e", atk: 3) });
            var me = s.P();
            var big = s.F("big");
            // Refused with DrawNum 0.
            big.Act(CallVirtual);
            Assert.Equal(Hand, big.m_Pos);
            me.DrawNum = 2;
            big.Act(CallVirtual);
            // A virtual call costs one draw (2 to 1) and puts the card on the field at level 0,
            // adding nothing to FieldLevelSum.
            Assert.Equal((Field, 0, true, true, 0, 1), (big.m_Pos, big.Level, big.m_IsVirtual, big.Has(S.CallVirtual), me.FieldLevelSum, me.DrawNum));
            // Refused while a virtual fighter is already on the field, even with a draw left.
            s.F("v2").Act(CallVirtual);
            Assert.Equal((Hand, 1), (s.F("v2").m_Pos, me.DrawNum));
            big.Act(Unlock);
            // Unlocking restores level 3 and adds it to FieldLevelSum.
            Assert.Equal((3, false, false, 3), (big.Level, big.m_IsVirtual, big.Has(S.CallVirtual), me.FieldLevelSum));
            var top = s.Z(My, Group)[0];
            // With no actor, CallVirtual takes the group's top card.
            Act(My, CallVirtual);
            Assert.Equal((Field, true, 0), (top.m_Pos, top.m_IsVirtual, me.DrawNum));
            var e = s.F("e", Enemy).On();
            e.Act(Attack, top);
            // The virtual fighter unlocks instead of taking the hit, and neither side loses life.
            Assert.Equal((false, 3, 3), (top.m_IsVirtual, top.Alive, e.Alive));
        }

        [Fact]
        public void ThrowIsFreeBeforeReadyThenOncePerActAndEachThrowBuysOneDrawAndGoGroupPutsBackOnTop()
        {
            var s = Start(new[] { C("t1"), C("t2"), C("k1"), C("k2") }, ready: false);
            var me = s.P();
            // Before ready, throws raise the level (two in Death) and earn no draws.
            s.F("t1").Act(Throw);
            s.F("t2").Act(Throw);
            Assert.Equal((2, 0), (me.Level, me.DrawNum));
            Act(My, ReadyOk);
            Act(Enemy, ReadyOk);
            // After ready, one throw per act buys one draw; the second is refused with a tip.
            s.F("k1").Act(Throw);
            s.F("k2").Act(Throw);
            Assert.Equal((Death, Hand, 1), (s.F("k1").m_Pos, s.F("k2").m_Pos, me.DrawNum));
            Assert.Contains("已达到本阶段舍弃上限，操作无效", s.Tips());
            var top = s.Z(My, Group)[0];
            Act(My, DrawCard);
            int hand = s.Z(My, Hand).Count;
            // The second DrawCard finds no draw left and leaves the hand unchanged.
            Act(My, DrawCard);
            Assert.Equal((Hand, 0, hand), (top.m_Pos, me.DrawNum, s.Z(My, Hand).Count));
            Turn();
            // A new turn allows one more throw and one more draw.
            s.F("k2").Act(Throw);
            Assert.Equal((Death, 1), (s.F("k2").m_Pos, me.DrawNum));
            var back = s.Z(My, Hand)[0];
            // GoGroup puts the card on top of the group, at index 0.
            back.Act(GoGroup);
            Assert.Equal(back, s.Z(My, Group)[0]);
        }

        [Fact]
        public void DefendTakesTheActiveTagAddsItsAtkToThePlayerAndUndefendGivesItBack()
        {
            var s = Start(new[] { C("a", atk: 4), C("b") });
            CardEntity a = s.F("a"), b = s.F("b");
            a.Act(Call);
            b.Act(Call);
            // Refused on the turn of the call, since "a" is not yet Active.
            a.Act(Defender);
            Assert.False(a.Has(S.Defender));
            Turn();
            a.Act(Defender);
            // Defending takes the Active tag and adds "a"'s atk 4 to the player's Atk, 2 to 6.
            Assert.Equal((true, false, 6), (a.Has(S.Defender), a.Has(S.Active), s.P().Atk));
            Turn();
            // A defender does not get Active at the next turn, while "b" does.
            Assert.Equal((false, true), (a.Has(S.Active), b.Has(S.Active)));
            a.Act(UnDefender);
            // UnDefender returns the Active tag and drops the player's Atk back to 2.
            Assert.Equal((false, true, 2), (a.Has(S.Defender), a.Has(S.Active), s.P().Atk));
        }

        [Fact]
        public void QuitFieldAndMoveNeedAnActingFighter()
        {
            var s = Start(new[] { C("a"), C("b"), C("c") });
            CardEntity a = s.F("a"), b = s.F("b"), c = s.F("c");
            foreach (var f in new[] { a, b, c }) f.Act(Call);
            var field = s.Z(My, Field);
            // All three were called this turn; the asserts below record which of these acts
            // changed the field order.
            a.Act(QuitField);
            a.Act(Move, value: 0);
            c.Act(Move, value: 3);
            Assert.Equal(new[] { a, c, b }, field);
            Assert.Contains(s.View(), e => e.m_GameEvent == Ev.FighterMove);
            Turn();
            a.Act(Move, value: 2);
            a.Act(Move, value: 0);
            a.Act(QuitField);
            // After a turn, "a"'s moves leave it last in the field with no Active, so its
            // QuitField does not take it off the field.
            Assert.Equal(new[] { c, b, a }, field);
            Assert.False(a.Has(S.Active));
            b.Act(QuitField);
            c.Act(Defender);
            c.Act(QuitField);
            // "b" and "c", the latter while defending, quit the field; the two quits bring level
            // and DrawNum to 2 each.
            Assert.Equal((a, 1, 2, 2), (field[0], field.Count, s.P().Level, s.P().DrawNum));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FirstReadyActsUnlessItHoldsMoreCardsAndEndActPassesTheTurnWithADrawAndTheBalanceLoss(bool enemyThrowsFirst)
        {
            // Both sides start not ready, each with a level-2 "w" in hand.
            var s = Start(new[] { C("w", 2) }, new[] { C("w", 2) }, ready: false);
            // With the enemy throwing, it holds three cards against My's four, so the enemy is
            // expected to act first.
            if (enemyThrowsFirst) s.Z(Enemy, Hand)[0].Act(Throw);
            Act(My, ReadyOk);
            // My's second ReadyOk is not logged again, so ReadyOk reads "My Enemy ".
            Act(My, ReadyOk);
            Act(Enemy, ReadyOk);
            E_Player first = enemyThrowsFirst ? Enemy : My, second = first == My ? Enemy : My;
            string Of(Ev ev) => string.Concat(s.View().Where(e => e.m_GameEvent == ev).Select(e => e.m_Player + " "));
            Assert.Equal(("My Enemy ", first + " "), (Of(Ev.ReadyOk), Of(Ev.ActAgain)));
            // The first side holds 5 when My goes first and 4 when the enemy threw; the second
            // holds 4 either way.
            Assert.Equal((enemyThrowsFirst ? 4 : 5, 4), (s.Z(first, Hand).Count, s.Z(second, Hand).Count));
            var w = s.F("w", second).On(false);
            int lost = s.Z(second, Death).Count;
            // The second side's EndAct comes outside its turn and is ignored: only the first
            // side's EndAct is logged.
            Act(second, EndAct);
            Act(first, EndAct);
            Assert.Equal((first + " ", $"{first} {second} "), (Of(Ev.ActEnd), Of(Ev.ActAgain)));
            // "w" leaves the hand at three and the turn's draw brings it back to 4; "w" is active
            // again, and the level rises by 2.
            Assert.Equal((4, true, lost + 2), (s.Z(second, Hand).Count, w.Has(S.Active), s.P(second).Level));
        }

        [Fact]
        public void BothReadyShufflesTheGroupsSoAnyCardCanEndLast()
        {
            // Twenty seeds; at least two different last cards show the group is shuffled rather
            // than kept in deck order.
            var last = Enumerable.Range(1, 20).Select(seed =>
            {
                UnityEngine.Random.InitState(seed);
                return Start(Enumerable.Range(0, 10).Select(i => C("c" + i)).ToArray()).Z(My, Group).Last().m_Data.Name;
            });
            Assert.True(last.Distinct().Count() > 1);
        }

        [Fact]
        public void FieldLevelEqualToLoseCountAtOwnTurnIsFullWin()
        {
            // Unlocking "k" makes the field level 3, equal to the lose count; FullWin is expected
            // only after the turn comes back to My.
            var s = Start(new[] { C("k", 3) }, lose: 3);
            s.P().DrawNum = 1;
            s.F("k").Act(CallVirtual);
            s.F("k").Act(Unlock);
            Turn();
            Assert.Equal(new[] { (Ev.FullWin, My) }, s.Ends());
        }

        [Fact]
        public void FieldLevelAboveLoseCountIsOverLose()
        {
            var s = Start(new[] { C("k", 4) }, lose: 3);
            s.P().DrawNum = 1;
            s.F("k").Act(CallVirtual);
            s.F("k").Act(Unlock);
            // A field level of 4 against a lose count of 3 is expected to end the fight right
            // away, with no turn needed.
            Assert.Equal(new[] { (Ev.OverLose, My) }, s.Ends());
        }

        [Theory]
        [InlineData(10, 3)]
        [InlineData(4, 20)]
        public void LevelAboveLoseCountOrNoCardsLeftIsDeathLose(int enDeck, int lose)
        {
            // One case is a level above a lose count of 3; the other is an enemy with only four
            // cards, all of them in hand.
            var s = Start(new[] { C("a", atk: 5) }, lose: lose, enDeck: enDeck);
            s.F("a").On().Act(Attack, new CardEntity(Enemy));
            Assert.Equal(new[] { (Ev.DeathLose, Enemy) }, s.Ends());
        }
    }
}
