/*
 * Checks the save-backed models against JSON save files written into GameDefine.Model.SavePath and
 * against the defaults shipped under Resources/Data. A module initializer points the save path at
 * a new temp folder, and HTTP at a local proxy, before any game type loads. Each test rewrites the
 * save folder, calls Init on the singletons it uses, and reads values back, often after a second
 * Init to see what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MyCore;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace MyCard.Tests
{
    static class TestEnv
    {
        // GameDefine.Model.SavePath is read once per process: point it at a temp folder before any game type loads.
        [ModuleInitializer]
        internal static void Init()
        {
            // Each test process gets its own new temp folder, so runs never share saves.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("mycard-tests-").FullName);
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
            // Both spellings are set, so HTTP requests go to a proxy on a local port and not out
            // to the network.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        }
    }

    // The save-backed models in-process (Singleton<...>.Instance), each test from its own save files.
    [Collection("Engine")]
    public class ModelTests
    {
        /// <summary>
        /// The folder is wiped and recreated so files from an earlier test are gone; names are
        /// joined by plain concatenation, so SavePath is expected to end in a separator.
        /// </summary>
        static void Saves(params (string name, string json)[] files)
        {
            string dir = GameDefine.Model.SavePath;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            foreach (var (n, j) in files) File.WriteAllText(dir + n + ".json", j);
        }
        static JToken Res(string name) => JToken.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", name + ".json")));
        static HoldCardModel Hold => Singleton<HoldCardModel>.Instance;
        static CardGroupModel Groups => Singleton<CardGroupModel>.Instance;
        static CharacterModel Chars => Singleton<CharacterModel>.Instance;
        /// <summary>
        /// Characters and held cards load before groups, because loading groups clips counts to
        /// held cards and fixes unknown characters.
        /// </summary>
        static void InitGroups()
        {
            Chars.Init();
            Hold.Init();
            Groups.Init();
        }
        static GameObject s_Scenery;
        static PlayerModel InitPlayer()
        {
            // The scenery object is built once with children "a" and "b"; only "a" is left active,
            // which PlayerModel is expected to report as the current scene.
            if (s_Scenery == null)
            {
                s_Scenery = new GameObject("风景");
                foreach (var n in new[] { "a", "b" }) new GameObject(n).transform.SetParent(s_Scenery.transform);
            }
            foreach (Transform c in s_Scenery.transform) c.gameObject.SetActive(c.name == "a");
            var p = Singleton<PlayerModel>.Instance;
            p.Init();
            return p;
        }

        [Fact]
        public void HoldCardCountsAddUpDropAtZeroAndSurviveRestartOrFallBackWhenUnreadable()
        {
            // Unreadable JSON makes the held counts fall back to the Resources defaults.
            Saves(("HoldCard", "{broken"));
            Hold.Init();
            Assert.Equal((int)Res("HoldCard")["1"], Hold.GetNum(1));
            Hold.Add(99, 1);
            Hold.Add(99, 1);
            // Subtracting 100 floors the count at 0, and Set with 0 leaves 2 at 0 as well.
            Hold.Add(1, -100);
            Hold.Set(2, 0);
            Hold.Set(3, 7);
            Hold.Init();
            // After a restart the counts 2, 0, 0 and 7 are read back from the save.
            Assert.Equal(new[] { 2, 0, 0, 7 }, new[] { 99, 1, 2, 3 }.Select(Hold.GetNum));
            Hold.Add(99, 1);
            Assert.Equal(3, Hold.GetNum(99));
        }

        [Fact]
        public void CardGroupLoadAndCardChangeClipCountsToHeldCardsAndFixUnknownCharacter()
        {
            // Held cards are 1×2 and 2×1; the saved group asks for 1×5, 2×0, 3×4 and character 99.
            Saves(("HoldCard", "{\"1\":2,\"2\":1}"),
                ("CardGroup", "[{\"name\":\"g\",\"character\":99,\"num\":50,\"group\":{\"1\":5,\"2\":0,\"3\":4}}]"));
            InitGroups();
            var g = Groups.AllGroups.Single();
            // The unknown character becomes the first one, and the counts are clipped to the held
            // 1×2 (card 3 is not held, card 2 asks for 0), so num is 2.
            Assert.Equal((Chars.m_ListCharacter[0].id, 2), (g.character, g.num));
            Assert.Equal(new Dictionary<int, int> { { 1, 2 } }, g.group);
            // Asking for 3 of card 2 gives the 1 held; setting card 1 to 0 drops its entry, so num
            // is 1.
            Groups.CardChange(0, 2, 3);
            Groups.CardChange(0, 1, 0);
            Assert.Equal(new Dictionary<int, int> { { 2, 1 } }, g.group);
            Assert.Equal(1, g.num);
        }

        [Fact]
        public void CardGroupCloneTakesATypedNameAndIsDeep()
        {
            Saves(("CardGroup", "[{\"name\":\"a\",\"character\":3,\"group\":{\"1\":2}}]"));
            InitGroups();
            Groups.Clone(0, "y");
            // Changing the clone's card 1 leaves the source at 2, so the clone's group dictionary
            // is its own copy.
            Groups.CardChange(1, 1, 1);
            var all = Groups.AllGroups;
            Assert.Equal(new[] { "a", "y" }, all.Select(x => x.name));
            Assert.Equal((2, 1), (all[0].GetCardNum(1), all[1].GetCardNum(1)));
            Assert.Equal((3, 3), (all[0].character, all[1].character));
        }

        [Fact]
        public void CharacterGfNeverDropsBelowZeroAndMissingSavesStartAtDefaultGf()
        {
            Saves(("CharaterSave", "[{\"id\":1,\"gf\":3}]"));
            Chars.Init();
            // 3 − 10 is floored at 0; id 3 starts at its default gf plus 4; the unknown id 99 is
            // ignored.
            Chars.GfAdd(1, -10);
            Chars.GfAdd(3, 4);
            Chars.GfAdd(99, 5);
            Chars.Init();
            var def = Res("Charater").Select(x => (int)x["defaultGf"]).ToArray();
            Assert.Equal(new[] { 0, def[1], def[2] + 4 }, Chars.m_ListCharacter.Select(x => x.save.gf));
        }

        [Fact]
        public void PlayerPyAddRefusesARepeatedCodeAlsoAfterRestart()
        {
            Saves();
            var p = InitPlayer();
            Assert.Equal((int)Res("PlayerData")["money"], p.Money);
            // With no saves, money starts at the Resources default; code 7 is accepted once, and
            // reused with any amount it is refused, also after Init.
            Assert.Contains(" 3 张埋单条", p.PyAdd(7, 3));
            Assert.Equal("你已使用此暗号\n请勿重复尝试", p.PyAdd(7, 5));
            p.Init();
            Assert.Equal("你已使用此暗号\n请勿重复尝试", p.PyAdd(7, 1));
            p.PyAdd(8, 2);
            // The 3 from code 7 and the 2 from code 8 give 5.
            Assert.Equal(5, p.Py);
        }

        [Fact]
        public void PlayerSaveWithUnknownQualityOrSceneKeepsTheCurrentOnes()
        {
            Saves(("PlayerData", "{\"quality\":9,\"scene\":\"nowhere\"}"));
            var p = InitPlayer();
            // Quality 9 and scene "nowhere" are unknown, so the current quality level and the
            // active scenery child "a" are kept.
            Assert.Equal(QualitySettings.GetQualityLevel(), p.Quality);
            Assert.InRange(p.Quality, 0, QualitySettings.names.Length - 1);
            Assert.Equal("a", p.Scene);
            p.Scene = "b";
            // Setting Scene switches which scenery child is active.
            Assert.Equal((false, true), (s_Scenery.transform.Find("a").gameObject.activeSelf, s_Scenery.transform.Find("b").gameObject.activeSelf));
        }

        [Fact]
        public void ShopUnknownGoodsAreNeverAffordable()
        {
            var shop = Singleton<ShopModel>.Instance;
            shop.Init();
            // An unknown goods id costs int.MaxValue, which no money value exceeds.
            Assert.Equal(int.MaxValue, shop.GetMoney(-1));
        }
    }
}
