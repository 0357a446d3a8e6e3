/*
 * Checks each power's rule with xUnit facts. Each test builds a match with fighters and,
 * optionally, player powers, and places cards. It then fires a power, an attack or a turn and
 * asserts positions, life, levels, statuses or draw counts, mostly as one tuple so a failure shows
 * every value together. The tests touch UnityEngine.Random's static state, so the class sits in
 * the "Engine" collection, whose tests xUnit runs one at a time rather than in parallel.
 */
using System.Linq;
using MyCardCore;
using Xunit;
using static MyCard.Tests.G;
using static MyCardCore.E_CardPos;
using static MyCardCore.E_Player;
using static MyCardCore.E_PlayerAct;
using S = MyCardCore.E_FighterStatus;

namespace MyCard.Tests
{
    // One rule check per power class (懒月's, PowerMyHandToField, is the powers job test's); used powers are sent as the fighter control and target picker send them.
    [Collection("Engine")]
    public class PowerRuleTests
    {
        /// <summary>
        /// Wraps the int overload of UnityEngine.Random.Range, which excludes its upper bound, so
        /// R(4) gives 0 to 3 and R(100) gives 0 to 99.
        /// </summary>
        static int R(int max) => UnityEngine.Random.Range(0, max);

        [Fact]
        public void AddAllAliveHealsEveryNonVirtualFighterOfBothSidesByTwoUpToLife()
        {
            var s = Start(new[] { C("s", life: 5, pow: "同质化"), C("m") }, new[] { C("e", life: 4), C("v", life: 4) });
            CardEntity u = s.F("s").On(), m = s.F("m").On(), e = s.F("e", Enemy).On(), v = s.F("v", Enemy).Virt();
            // With every fighter at 2, u (life 5) and e (life 4) gain two to reach 4, m ends at 3,
            // and the virtual v stays at 2; the false Active shows the use spends u's act.
            u.Alive = m.Alive = e.Alive = v.Alive = 2;
            u.Use("同质化");
            Assert.Equal((4, 3, 4, 2, false), (u.Alive, m.Alive, e.Alive, v.Alive, u.Has(S.Active)));
        }

        [Fact]
        public void AddMyAliveHealsTheTargetByThreeOrItselfByEightUpToLife()
        {
            var s = Start(new[] { C("h", life: 10, pow: "炒冷饭|充八万"), C("m", life: 6) });
            CardEntity h = s.F("h").On(), m = s.F("m").On();
            m.Alive = 1;
            h.Alive = 5;
            // m goes from 1 to 4 (1+3); h starts at 5, so 充八万's eight would reach 13 but stops at
            // h's life of 10.
            h.Use("炒冷饭", m);
            Assert.Equal((4, false), (m.Alive, h.Has(S.Active)));
            // The first use cleared Active, so it is put back before h can use its second power in
            // the same test.
            h.TagAdd(S.Active);
            h.Use("充八万");
            Assert.Equal(10, h.Alive);
        }

        [Fact]
        public void EnemyFieldToDeathNeedsTwiceTheTargetLevel()
        {
            var s = Start(new[] { C("q", 2, pow: "劝退") }, new[] { C("x", 1), C("y", 2) });
            CardEntity q = s.F("q").On(), x = s.F("x", Enemy).On(), y = s.F("y", Enemy).On();
            // q is level 2 and y is level 2, so 2 < 4 fails and y stays on Field, yet q still
            // loses Active; against x, level 1, 2 >= 2 passes and x goes to Death.
            q.Use("劝退", y);
            Assert.Equal((Field, false), (y.m_Pos, q.Has(S.Active)));
            q.TagAdd(S.Active);
            q.Use("劝退", x);
            Assert.Equal((Death, 1), (x.m_Pos, s.P(Enemy).Level));
        }

        [Fact]
        public void EnemyFieldToHandSendsOnlyAVirtualFighterBackWithAbnormal()
        {
            var s = Start(new[] { C("u", pow: "异常") }, new[] { C("x"), C("v", 3) });
            CardEntity u = s.F("u").On(), x = s.F("x", Enemy).On(), v = s.F("v", Enemy).Virt();
            // x is a normal fighter and stays on Field; v is virtual, returns to Hand no longer
            // virtual and keeps its level of 3.
            u.Use("异常", x);
            u.TagAdd(S.Active);
            u.Use("异常", v);
            Assert.Equal((Field, Hand, false, 3), (x.m_Pos, v.m_Pos, v.m_IsVirtual, v.Level));
        }

        [Fact]
        public void EnemyHandToFieldForcesAnEnemyHandCardOntoItsField()
        {
            // All four enemy cards are level 1, so a field level sum of 1 means exactly one card
            // was moved from the enemy hand onto the field.
            var s = Start(new[] { C("r", pow: "预约") }, Enumerable.Repeat(C("e", 1), 4).ToArray());
            s.F("r").On().Use("预约");
            Assert.Equal((3, 1, 1), (s.Z(Enemy, Hand).Count, s.Z(Enemy, Field).Count, s.P(Enemy).FieldLevelSum));
        }

        [Fact]
        public void FieldToGroupSendsBothFieldsButVirtualsToTheGroupsOnlyWhenAFieldLevelBeatsItsOwnLevel()
        {
            var s = Start(new[] { C("b", 2, pow: "封号"), C("m"), C("c", 1) }, new[] { C("x"), C("v") });
            CardEntity b = s.F("b").On(), m = s.F("m").On(), x = s.F("x", Enemy).On(), v = s.F("v", Enemy).Virt();
            // Sends two of my Group cards and three enemy Group cards to Death before the power is
            // used.
            foreach (var c in s.Z(My, Group).Take(2).Concat(s.Z(Enemy, Group).Take(3)).ToList()) c.Put(Death);
            // The first use leaves b and x on Field; after c joins my field, the second use sends
            // b, m, c and x to Group while the virtual v stays.
            b.Use("封号");
            Assert.Equal((Field, Field), (b.m_Pos, x.m_Pos));
            s.F("c").On(false);
            b.TagAdd(S.Active);
            b.Use("封号");
            Assert.Equal(new[] { Group, Group, Group, Group, Field }, new[] { b, m, s.F("c"), x, v }.Select(c => c.m_Pos));
        }

        [Fact]
        public void GetEnemyHandTakesAnEnemyHandCardIntoOwnHand()
        {
            var s = Start(new[] { C("g", pow: "暗改骗氪") });
            // The count is read while g is still in hand; g leaving for the field and the taken
            // card arriving cancel out, so the count matches.
            int hand = s.Z(My, Hand).Count;
            s.F("g").On().Use("暗改骗氪");
            Assert.Equal((3, hand, My), (s.Z(Enemy, Hand).Count, s.Z(My, Hand).Count, s.Z(My, Hand)[0].m_Player));
        }

        [Fact]
        public void MyDeathToEnemyGroupGivesTheTopDeathCardToTheEnemyGroup()
        {
            var s = Start(new[] { C("w", pow: "蚊子腿"), C("d") });
            var d = s.F("d").Put(Death);
            s.F("w").On().Use("蚊子腿");
            // d, put into Death before the use, must be the first card of the enemy Group and must
            // now belong to Enemy.
            Assert.Equal((d, Enemy, 0, 7), (s.Z(Enemy, Group)[0], d.m_Player, s.P().Level, s.Z(Enemy, Group).Count));
        }

        [Fact]
        public void MyDeathToFieldBringsADeathCardBackAndSendsItselfToDeath()
        {
            var s = Start(new[] { C("u", 1, pow: "骨灰盒"), C("d") });
            var d = s.F("d").Put(Death);
            var u = s.F("u").On();
            // u is level 1 and goes to Death, while d comes back to Field.
            u.Use("骨灰盒");
            Assert.Equal((Field, Death, 1, 0), (d.m_Pos, u.m_Pos, s.P().Level, s.P().FieldLevelSum));
        }

        [Fact]
        public void RandomPosSendsTheTargetToTheRolledPlace()
        {
            var s = Start(new[] { C("z", pow: "造漏洞") }, new[] { C("x") });
            var x = s.F("x", Enemy).On();
            // Pins the roll to R(4) == 3, under which the target is expected to land in Death.
            Seed(() => R(4) == 3);
            s.F("z").On().Use("造漏洞", x);
            Assert.Equal(Death, x.m_Pos);
        }

        [Fact]
        public void RemoreEnemyStatusFromThePlayerUnlocksAndUndefendsThenCoolsDown()
        {
            var s = Start(new[] { C("m") }, new[] { C("v", 2), C("d") }, myPow: "死锁");
            CardEntity v = s.F("v", Enemy).Virt(), d = s.F("d", Enemy).On(), me = s.P().m_PlayerCard;
            v.TagAdd(S.Defender);
            d.TagAdd(S.Defender);
            // Cooldown is zeroed so the first use on v fires and sets PowerCool to 4; the second
            // use on d hits that cooldown, so d keeps Defender and the failure tip is shown.
            s.P().PowerCool = 0;
            me.Use("死锁", v);
            me.Use("死锁", d);
            Assert.Equal((false, false, 2, true, 4), (v.m_IsVirtual, v.Has(S.Defender), v.Level, d.Has(S.Defender), s.P().PowerCool));
            Assert.Contains("使用失败，技能冷却中", s.Tips());
        }

        [Fact]
        public void SubEnemyAliveTakesFourButLeavesOne()
        {
            var s = Start(new[] { C("k", pow: "爆肝") }, new[] { C("x", life: 9), C("y") });
            CardEntity k = s.F("k").On(), x = s.F("x", Enemy).On(), y = s.F("y", Enemy).On();
            // x loses four (9 to 5); y must end at 1, the floor this power leaves.
            k.Use("爆肝", x);
            k.TagAdd(S.Active);
            k.Use("爆肝", y);
            Assert.Equal((5, 1), (x.Alive, y.Alive));
        }

        [Fact]
        public void AddMyActiveLetsRushEnterActiveWhenOutnumberedOrWithOppression()
        {
            var s = Start(new[] { C("g1", pow: "赶工"), C("g2", pow: "赶工") }, new[] { C("x"), C("y") });
            s.F("x", Enemy).On();
            s.F("y", Enemy).On();
            // Only g1 ends Active; g2, called with g1 already on my field, does not.
            s.F("g1").Act(Call);
            s.F("g2").Act(Call);
            Assert.Equal((true, false), (s.F("g1").Has(S.Active), s.F("g2").Has(S.Active)));
            // A new match with the 压迫 player power and no enemy fighters placed shows that this
            // power alone lets g1 enter Active.
            s = Start(new[] { C("g1", pow: "赶工") }, myPow: "压迫");
            s.F("g1").Act(Call);
            Assert.True(s.F("g1").Has(S.Active));
        }

        [Fact]
        public void CopyDamageHitsBackAStrongerAttackerWithTheDamageTaken()
        {
            var s = Start(new[] { C("a", atk: 6, life: 10) }, new[] { C("c", life: 10, pow: "代理") });
            var c = s.F("c", Enemy).On();
            var a = s.F("a").On();
            // a's atk of 6 takes c from 10 to 4, and c sends the same 6 back, taking a from 10 to
            // 4.
            a.Act(Attack, c);
            Assert.Equal((4, 4), (c.Alive, a.Alive));
        }

        [Fact]
        public void GetDamageTakesTheHitOfANeighbourThatCameLater()
        {
            var s = Start(new[] { C("g", life: 5, pow: "咩锅"), C("x", life: 4), C("z", life: 4) }, new[] { C("e", atk: 4, life: 20) });
            var g = s.F("g").On(false);
            CardEntity x = s.F("x").On(false), z = s.F("z").On(false), e = s.F("e", Enemy).On();
            // The atk 4 hit aimed at x lands on g (5 to 1) while x keeps 4 and e drops from 20 to
            // 19; the second hit on z is not taken by g, and z (life 4) dies.
            e.Act(Attack, x);
            Assert.Equal((1, 4, 19), (g.Alive, x.Alive, e.Alive));
            e.TagAdd(S.Active);
            e.Act(Attack, z);
            Assert.Equal((1, Death), (g.Alive, z.m_Pos));
        }

        [Fact]
        public void SubDamageTakesOneOffANeighboursDamage()
        {
            var s = Start(new[] { C("m", pow: "掩饰"), C("x", life: 5) }, new[] { C("e", atk: 3) });
            s.F("m").On(false);
            var x = s.F("x").On(false);
            // e's atk of 3 is cut by one, so x goes from 5 to 3.
            s.F("e", Enemy).On().Act(Attack, x);
            Assert.Equal(3, x.Alive);
        }

        [Fact]
        public void GetDrawGivesADrawAtOwnTurnWithALowLevelFighter()
        {
            var s = Start(new[] { C("p", pow: "养猪") });
            s.F("p").On(false);
            // After one turn, the 养猪 side has one draw and the enemy has none.
            Turn();
            Assert.Equal((1, 0), (s.P().DrawNum, s.P(Enemy).DrawNum));
        }

        [Fact]
        public void ProbabilityControlOnTheFieldTakesAQuarterOffEnemyChances()
        {
            var s = Start(new[] { C("g", pow: "暗改骗氪") }, new[] { C("i", pow: "感染非气") });
            CardEntity g = s.F("g").On(), i = s.F("i", Enemy).On(false);
            // The returned seed gives a roll of 75 or more, inside the quarter removed while the
            // enemy's 感染非气 fighter i is on the field, so the first use fails and the enemy hand
            // stays at 3.
            int seed = Seed(() => R(100) >= 75);
            g.Use("暗改骗氪");
            Assert.Equal(3, s.Z(Enemy, Hand).Count);
            i.Put(Death);
            g.TagAdd(S.Active);
            // Replays the same roll with i in Death, so the only change is the missing control,
            // and the use now takes a card, leaving 2.
            UnityEngine.Random.InitState(seed);
            g.Use("暗改骗氪");
            Assert.Equal(2, s.Z(Enemy, Hand).Count);
        }

        [Fact]
        public void RandomEventRollsAMiniGameWhenItHitsBack()
        {
            var s = Start(new[] { C("a", life: 5) }, new[] { C("r", life: 5, pow: "小游戏") });
            var r = s.F("r", Enemy).On(false);
            // A roll of R(4) == 1 makes r's hit back a mini game, which gives the enemy one draw
            // and me none.
            Seed(() => R(4) == 1);
            s.F("a").On().Act(Attack, r);
            Assert.Equal((1, 0), (s.P(Enemy).DrawNum, s.P().DrawNum));
        }

        [Fact]
        public void RemoreEnemyActiveTakesTheActFromTheHighestEnemyFighter()
        {
            var s = Start(new[] { C("h", 2), C("l") }, new[] { C("s", pow: "制裁") });
            CardEntity h = s.F("h").On(false), l = s.F("l").On(false);
            s.F("s", Enemy).On(false);
            // Over the turn, 制裁 takes Active from h (level 2), my highest fighter, while l keeps
            // it.
            Turn();
            Assert.Equal((false, true), (h.Has(S.Active), l.Has(S.Active)));
        }
    }
}
