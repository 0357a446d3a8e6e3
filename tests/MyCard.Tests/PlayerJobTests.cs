/*
 * Runs Player.dll as a child process for each scenario, feeding it a command script on standard
 * input and splitting its standard output at each prompt. Play gives the child its save folder and
 * HTTP proxy through environment variables, fails on any output holding "exception:", and returns
 * the start-up text followed by the output of each show command only, so s[1], s[2] and so on
 * follow the order of the show lines in the script. Save reads, and Seed pre-writes, JSON files in
 * the Save subfolder. Two tests start a TimeService on a free port and pass that port as the proxy
 * port.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MyCard.Tests
{
    // The jobs driven through the player (stubs/Player, its commands in README.md) as a subprocess, one fresh save folder each.
    public class PlayerJobTests
    {
        // Runs the player on dir with the commands; [0] is the start-up output, then one entry per show.
        static string[] Play(string dir, string script, int port = 9)
        {
            // DOTNET_HOST_PATH is used when the test host sets it, with "dotnet" on the PATH as
            // the fallback.
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8,
            };
            psi.Environment["PERSISTENT_DATA_PATH"] = dir;
            // The proxy port defaults to 9; with nothing serving there, the award request gives
            // the network-timeout message.
            foreach (var v in new[] { "HTTP_PROXY", "http_proxy" }) psi.Environment[v] = "http://127.0.0.1:" + port;
            // Inherited no-proxy and all-proxy settings are removed, so the proxy above applies to
            // every request.
            foreach (var v in new[] { "NO_PROXY", "no_proxy", "ALL_PROXY", "all_proxy" }) psi.Environment.Remove(v);
            using var p = Process.Start(psi);
            // A trailing quit and closing stdin end the script even when its last command leaves a
            // screen open.
            p.StandardInput.Write(script + "\nquit\n");
            p.StandardInput.Close();
            // Standard error is drained in the background so a full error pipe cannot stall the
            // child while standard output is read to the end.
            _ = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            Assert.DoesNotContain("exception:", output);
            // Every part after the first starts with its command, so the filter keeps show outputs
            // and drops the output of other commands.
            var parts = output.Split("\n> ");
            return parts.Take(1).Concat(parts.Skip(1).Where(s => s.StartsWith("show"))).ToArray();
        }

        static JToken Save(string dir, string name) => JToken.Parse(File.ReadAllText($"{dir}/Save/{name}.json"));
        static string NewDir() => Directory.CreateTempSubdirectory("mycard-").FullName;
        static void Seed(string dir, string name, string json)
        {
            Directory.CreateDirectory(dir + "/Save");
            File.WriteAllText($"{dir}/Save/{name}.json", json);
        }

        [Fact]
        public void StartLoadsMainWithMusicAndVersionLogOnFirstRunAndVersionChange()
        {
            var d = NewDir();
            var s = Play(d, "show");
            // The "Loading" lines from start-up are parsed with the invariant culture and must
            // strictly increase.
            var loading = s[0].Split('\n').Where(l => l.StartsWith("Loading ")).Select(l => float.Parse(l[8..], CultureInfo.InvariantCulture)).ToList();
            Assert.True(loading.Count > 1 && loading.Zip(loading.Skip(1)).All(x => x.Second > x.First));
            Assert.Contains("UIMain(Clone)/BtnField", s[1]);
            Assert.Contains("UIInfo(Clone)/TextVersion \"1.0\"", s[1]);
            Assert.Contains("music: Main", s[1]);
            Assert.Contains("Title \"版本日志\"", s[1]);
            // A second run on the same folder shows no version log.
            Assert.DoesNotContain("版本日志", Play(d, "show")[1]);
            // Changing the saved version from "1.0" to "0.9" brings the version log back.
            Seed(d, "PlayerData", Save(d, "PlayerData").ToString().Replace("\"1.0\"", "\"0.9\""));
            Assert.Contains("Title \"版本日志\"", Play(d, "show")[1]);
        }

        [Fact]
        public void MainMenuOpensEachScreenEscapeTogglesMenuAndLogoHoldChangesDisc()
        {
            var s = Play(NewDir(), @"click BtnOk
click BtnField
show Main
click BtnBack
click BtnSetGroup
show Main
click BtnBack
click BtnShop
show Main
click BtnBack
click BtnSupport
show Main
click BtnBack
click BtnSet
show Menu
key Escape
show Menu
key Escape
show Menu
key Escape
hold Logo 1.2
show");
            // Shows 1 to 5 find the screen each button opened; after Escape closes the menu, show
            // 6 has no UIMenu, and the next Escape opens it again for show 7.
            foreach (var (i, ui) in new[] { (1, "UILevelSelect"), (2, "UICardGroup"), (3, "UiTradingCenter"), (4, "UiSupport"), (5, "UIMenu"), (7, "UIMenu") })
                Assert.Contains(ui + "(Clone)", s[i]);
            Assert.DoesNotContain("UIMenu", s[6]);
            // After the menu is closed, holding Logo for 1.2 s shows the disc message and switches
            // the music.
            Assert.Contains("MsgOnlyText(Clone) \"老板换碟\"", s[8]);
            Assert.Contains("music: End", s[8]);
        }

        [Fact]
        public void SettingsAreSavedSceneSwitchesTimeStandsStillAndQuitAsksFirst()
        {
            var d = NewDir();
            var s = Play(d, @"click BtnOk
click BtnSet
slide VolumeSlider 0.4
choose QualityDropdown 0
choose SceneDropdown 1
hold Logo 1.5
show
click BtnRule
show Highest
click Window/BtnOk
click BtnMaker
show Highest
click Window/BtnOk
click Close
show Menu
click BtnSet
click ToQuit
show Highest
click Window/BtnOk
show 风景");
            Assert.Contains("SceneDropdown choice 1 \"海边\"", s[1]);
            // The 1.5 s hold happens with the settings menu open and changes nothing, and the
            // main-menu settings have no BtnEnd.
            Assert.DoesNotContain("老板换碟", s[1]);
            Assert.DoesNotContain("BtnEnd", s[1]);
            Assert.Contains("Title \"规则\"", s[2]);
            Assert.Contains("Title \"制作人员\"", s[3]);
            Assert.DoesNotContain("UIMenu", s[4]);
            Assert.Contains("MsgText \"即将关闭\"", s[5]);
            // Six parts, not seven: after the quit is confirmed the final "show 风景" produces no
            // output.
            Assert.Equal(6, s.Length);
            var p = Save(d, "PlayerData");
            // Volume, quality and scene chosen in the menu are saved.
            Assert.Equal((0.4f, 0, "海边"), ((float)p["volume"], (int)p["quality"], (string)p["scene"]));
        }

        [Fact]
        public void InfoBarCopiesNumberAndShowsVersionLog()
        {
            var s = Play(NewDir(), @"click BtnOk
click TextCall
show Highest
click Window/BtnOk
click TextVersion
show Highest
click Window/BtnOk
click BtnShop
click BtnPy
click BtnPaste
show PyInputField");
            // TextCall copies a number, which BtnPaste then puts into the supporter code field.
            Assert.Contains("MsgText \"123456789\\n复制成功\"", s[1]);
            Assert.Contains("Title \"版本日志\"", s[2]);
            Assert.Contains("input \"123456789\"", s[3]);
        }

        [Fact]
        public void TutorialPagesForwardBackAndClosesPastLastPage()
        {
            var s = Play(NewDir(), @"click BtnOk
click BtnSet
click BtnNoobImg
click Img
show UiNoobImg(Clone)
click BtnLastPage
click BtnLastPage
show UiNoobImg(Clone)
click Img
click Img
show UiNoobImg(Clone)
click Img
show Highest");
            // The first Img click turns to page 2; two BtnLastPage clicks stop at page 1; two Img
            // clicks reach page 3; one more closes the tutorial.
            Assert.Contains("Img image 2", s[1]);
            Assert.Contains("Img image 1", s[2]);
            Assert.Contains("Img image 3", s[3]);
            Assert.DoesNotContain("UiNoobImg", s[4]);
        }

        [Fact]
        public void TradingCenterAwardsOncePerDayAndReportsNetworkErrorWithoutTimeService()
        {
            var d = NewDir();
            // The last award date is long past, so today's award is due.
            Seed(d, "PlayerData", "{\"money\":5,\"lastVersion\":\"1.0\",\"lastDayAwark\":\"00-01-01\"}");
            var server = TimeService.Start(0);
            string[] s;
            try
            {
                s = Play(d, @"click BtnShop
click BtnEurope
show Highest
click Window/BtnOk
click BtnDayAward
wait 3
show Highest
click Window/BtnOk
click BtnDayAward
wait 3
show Highest
click Window/BtnOk
click BtnPy
show Main
click BtnBack
click BtnAsia
show Main
click BtnBack
click BtnBack
show Main", ((IPEndPoint)server.LocalEndpoint).Port);
            }
            finally { server.Stop(); }
            // "Today" is the UTC date plus 8 hours, formatted yy-MM-dd, matching both the message
            // and the saved date.
            string today = DateTime.UtcNow.AddHours(8).ToString("yy-MM-dd");
            Assert.Contains("MsgText \"施工中\"", s[1]);
            Assert.Contains(today + "获得每日福利", s[2]);
            Assert.Contains("每日只能领取一次", s[3]);
            Assert.Contains("UiPy(Clone)", s[4]);
            Assert.Contains("UIShop(Clone)", s[5]);
            Assert.Contains("UIMain(Clone)", s[6]);
            var p = Save(d, "PlayerData");
            Assert.Equal(today, (string)p["lastDayAwark"]);
            // The first award raised money above the seeded 5, and the second claim the same day
            // is refused.
            Assert.True((int)p["money"] > 5);

            // Without a TimeService the proxy port is 9, and the award ends in the timeout
            // message.
            s = Play(NewDir(), "click BtnOk\nclick BtnShop\nclick BtnDayAward\nwait 3\nshow Highest");
            Assert.Contains("MsgText \"网络连接超时。", s[1]);
        }

        [Fact]
        public void ShopPagesAndBuysOnlyWithEnoughMoney()
        {
            var d = NewDir();
            var s = Play(d, @"click BtnOk
click BtnShop
click BtnAsia
click GoodsItem(Clone)[0]/BtnBuy
show UIShop(Clone)
click BtnRight
click BtnRight
click BtnRight
click GoodsItem(Clone)[2]/BtnBuy
show UIShop(Clone)
click BtnLeft
show PageNum");
            // Page 1 of 3 shows four goods; buying the first, priced 50, leaves 950 and shows 4
            // held.
            Assert.Contains("PageNum \"1/3\"", s[1]);
            Assert.Equal(4, s[1].Split('\n').Count(l => l.EndsWith("/BtnBuy")));
            Assert.Contains("UIShop(Clone)/Money \"950\"", s[1]);
            Assert.Contains("GoodsItem(Clone)[0]/Money \"50\"\nCanvas(Clone)/Main/UIShop(Clone)/Content/GoodsItem(Clone)[0]/Have \"4\"", s[1]);
            // Three BtnRight clicks from page 1 stop at 3/3; the third item there costs 1500, more
            // than 950, so the buy is refused and money stays 950.
            Assert.Contains("PageNum \"3/3\"", s[2]);
            Assert.Contains("GoodsItem(Clone)[2]/Money \"1500\"\nCanvas(Clone)/Main/UIShop(Clone)/Content/GoodsItem(Clone)[2]/Have \"0\"", s[2]);
            Assert.Contains("UIShop(Clone)/Money \"950\"", s[2]);
            Assert.Contains("PageNum \"2/3\"", s[3]);
            Assert.Equal(950, (int)Save(d, "PlayerData")["money"]);
            Assert.Equal(4, (int)Save(d, "HoldCard")["1"]);
            // Card 20 was never bought, so it has no key in the held-card save.
            Assert.Null(Save(d, "HoldCard")["20"]);
        }

        [Fact]
        public void SupporterScreenSwitchesPanelsCopiesPastesAndRefusesBadCodes()
        {
            string sig = Convert.ToBase64String(new byte[128]);
            var s = Play(NewDir(), $@"click BtnOk
click BtnShop
click BtnPy
show UiPy(Clone)
toggle PyToggle on
click BtnCopyId
click Window/BtnOk
click BtnPaste
show UiPy(Clone)
type PyInputField 5|1700000000|{sig}
click BtnPy
show
click Window/BtnOk
type PyInputField 5|1700000000
click BtnPy
show Highest
click Window/BtnOk
click BtnPyRule
show Highest
click Window/BtnOk
click BtnQQBAdd
show Highest");
            // The screen opens on the NotPy panel; the toggle switches it to Py.
            Assert.Matches("(?m)UiPy\\(Clone\\)/NotPy$", s[1]);
            Assert.DoesNotMatch("(?m)UiPy\\(Clone\\)/Py$", s[1]);
            Assert.Contains("Money \"0\"", s[1]);
            Assert.Matches("(?m)UiPy\\(Clone\\)/Py$", s[2]);
            Assert.DoesNotContain("NotPy", s[2]);
            // BtnCopyId and then BtnPaste put the device id into the code field.
            Assert.Contains($"input \"{UnityEngine.SystemInfo.deviceUniqueIdentifier}\"", s[2]);
            // A three-part code whose signature does not verify is refused, and the field is
            // cleared.
            Assert.Contains("MsgText \"验证失败\\n暗号被篡改\"", s[3]);
            Assert.Contains("PyInputField input \"\"", s[3]);
            // A code with only two parts is not recognised.
            Assert.Contains("MsgText \"无法识别此暗号\\n\"", s[4]);
            Assert.Contains("Title \"牌友协议\"", s[5]);
            // With no tickets, BtnQQBAdd is refused.
            Assert.Contains("MsgText \"埋单条不足\"", s[6]);
        }

        [Fact]
        public void SupportSwitchesQrCopiesCodeAndOpensSupporterScreen()
        {
            var s = Play(NewDir(), @"click BtnOk
click BtnSupport
show ImgQR
click BtnZFB
show ImgQR
click BtnWX
show ImgQR
click BtnRedCode
show ImgQR
click BtnCopy
show Highest
click Window/BtnOk
click BtnBack
show Main
click BtnSupport
click BtnPy
show Main");
            // The second line of each show ends with the QR image name: "red" at first, then
            // "zfb", "wx", and "red" again.
            Assert.Equal(new[] { "red", "zfb", "wx", "red" }, s[1..5].Select(x => x.Split('\n')[1].Split(' ').Last()));
            Assert.Contains("MsgText \"123456789\\n复制成功\"", s[5]);
            Assert.Contains("UIMain(Clone)", s[6]);
            Assert.Contains("UiPy(Clone)", s[7]);
        }

        [Fact]
        public void CardGroupsCreateRenameCloneRemoveAndCountWithinHeldCards()
        {
            var d = NewDir();
            var s = Play(d, @"click BtnOk
click BtnSetGroup
click BtnRemore
click BtnRemore
type InputName 新组
click BtnCreate
click BtnCreate
click BtnRename
show MyGroupView
type InputName 改名
click BtnRename
click GroupItem(Clone)[1]
click GroupInfoItem(Clone)[6]/Have/Add
click GroupInfoItem(Clone)[6]/Have/Add
click GroupInfoItem(Clone)[5]/Have/Sub
click GroupInfoItem(Clone)[6]/Have/Select
click BtnClone
show UICardGroup(Clone)");
            // Two removes, one create with the typed name and one with the default numbered name
            // leave three groups, listed in the first show.
            var names = new[] { "萌新卡组", "新组", "卡组3" };
            for (int i = 0; i < 3; i++) Assert.Contains($"GroupItem(Clone)[{i}]/Name \"{names[i]}\"", s[1]);
            Assert.DoesNotContain("GroupItem(Clone)[3]", s[1]);
            Assert.Contains("GroupItem(Clone)[0]/Icon image ch3", s[1]);
            // Cloning the selected second group inserts "新组-副本" right after it, holding one card.
            Assert.Contains("GroupItem(Clone)[2]/Name \"新组-副本\"\nCanvas(Clone)/Main/UICardGroup(Clone)/MyGroupView/Viewport/Content/GroupItem(Clone)[2]/PoolNum \"1\"", s[2]);
            // Two Adds on item 6 are clipped to the one held card (1/1); Sub on item 5 leaves it
            // at 0/2.
            Assert.Contains("GroupInfoItem(Clone)[6]/Have/ValueBg/Value \"1/1\"", s[2]);
            Assert.Contains("GroupInfoItem(Clone)[5]/Have/ValueBg/Value \"0/2\"", s[2]);
            Assert.Matches("PowerText \"主动：.+\"", s[2]);
            var g = Save(d, "CardGroup");
            // The third group, renamed "改名", moved to the end when the clone was inserted; the
            // clone saves one copy of card 7.
            Assert.Equal(new[] { "萌新卡组", "新组", "新组-副本", "改名" }, g.Select(x => (string)x["name"]));
            Assert.Equal(new[] { 19, 1, 1, 0 }, g.Select(x => (int)x["num"]));
            Assert.Equal(1, (int)g[2]["group"]["7"]);
        }

        [Fact]
        public void CharactersCycleShowSealOrAwakeningAndOkGivesGroupTheCharacter()
        {
            var d = NewDir();
            var s = Play(d, @"click BtnOk
click BtnSetGroup
click BtnChangeCharacter
show UiCharacter(Clone)
click BtnRight
show UiCharacter(Clone)
click BtnLeft
click BtnLeft
show UiCharacter(Clone)
click BtnGfTips
show Highest
click Window/BtnOk
click BtnOk
show UICardGroup(Clone)/CharacterEditor");
            // The first character shown has gf 10 and is awakened; BtnRight shows a sealed one
            // with gf 0; two BtnLeft clicks show a third one.
            Assert.Contains("Name \"阿肝\"", s[1]);
            Assert.Contains("好感10（≧10好感觉醒技能）\\n<size=40>————☆已觉醒★", s[1]);
            Assert.Contains("Name \"老板\"", s[2]);
            Assert.Contains("好感0（≧30好感觉醒技能）\\n<size=40>————封印", s[2]);
            Assert.Contains("Name \"萌新\"", s[3]);
            Assert.Contains("Title \"关于好感\"", s[4]);
            // BtnOk gives the group the character shown, saved as character 3.
            Assert.Contains("Icon image ch3", s[5]);
            Assert.Equal(3, (int)Save(d, "CardGroup")[0]["character"]);
        }

        [Fact]
        public void LevelSelectShowsLevelPromptsTutorialUntilWonAndPlayStartsFight()
        {
            var s = Play(NewDir(), @"click BtnOk
click BtnField
show Highest
click BtnCancel
click LevelItem(Clone)[1]
show LevelInfo
click GroupItem(Clone)[1]
click BtnPlay
show");
            // With no win on the level, choosing it first asks about the tutorial.
            Assert.Contains("要看图文教程吗", s[1]);
            foreach (var t in new[] { "LoseNum \"15\"", "Prize \"200<color=yellow>×3</color>\"", "EnemyPoolNum \"20\"", "Power \"养猪|制裁|乱制裁\"", "Tips \"满城都是骗氪的" })
                Assert.Contains(t, s[2]);
            // BtnPlay opens the fight with the enemy's lose count 15, a pool of 15 for My, and the
            // fight music.
            foreach (var t in new[] { "Enemy/Name \"氪金城\"", "Enemy/Info/LoseCountBox/LoseCount \"15\"", "My/Info/PoolBox/PoolNum \"15\"", "BtnReady", "WorldCanvas(Clone)/My image ch3", "music: Fight" })
                Assert.Contains(t, s[3]);
            var d = NewDir();
            // With L2 already won, the prize is shown without "×3" and the tutorial prompt is
            // skipped.
            Seed(d, "PlayerData", "{\"lastVersion\":\"1.0\",\"dicWin\":{\"L2\":1}}");
            s = Play(d, "click BtnField\nclick LevelItem(Clone)[1]\nshow");
            Assert.Contains("Prize \"200\"\n", s[1]);
            Assert.DoesNotContain("教程", s[1]);
        }

        // Six 非酋 (level 2, its 感染非气 zeroes the level's 25% 罚企) and three throws before ready make the
        // fight certain: we act first, the AI gets no active fighter in its turn, and emptying hand, pile
        // and field loses. A win cannot be forced as cheaply.
        [Fact]
        public void FightSurrendersThenPlaysTurnsWithTheComputerToALossAndTakesGf()
        {
            var d = NewDir();
            Seed(d, "PlayerData", "{\"lastVersion\":\"1.0\"}");
            Seed(d, "HoldCard", "{\"18\":6}");
            Seed(d, "CardGroup", "[{\"name\":\"F\",\"character\":1,\"group\":{\"18\":6}}]");
            var s = Play(d, @"click BtnField
click BtnCancel
click BtnPlay
click BtnMenu
click BtnEnd
click Window/BtnOk
show Main
click BtnField
click BtnCancel
click BtnPlay
click Card(Clone)
click Card(Clone)
show ActControll
click Card(Clone)
click BtnThrow
click Card(Clone)
click BtnThrow
click Card(Clone)
click BtnThrow
show My/Info
wait 6
click BtnReady
wait 2
show My
click Card(Clone)
click BtnCall
wait 1
click Card(Clone)
click BtnThrow
wait 1
click BtnGet
click Bottom
wait 1
show
click BtnOver
wait 90
show UICardGame(Clone)/Enemy
click New Game Object[1]/Fighter(Clone)
click Card(Clone)
click BtnThrow
click BtnDie
wait 3
show
click BtnBack
show Main");
            // The first fight is ended from its menu and returns to the main screen.
            Assert.Contains("UIMain(Clone)", s[1]);
            // Clicking the same card twice shows no throw button.
            Assert.DoesNotContain("BtnThrow", s[2]);
            // Three throws before ready give level 3 and leave one card in hand.
            Assert.Contains("Level \"3\"", s[3]);
            Assert.Contains("HaveNum \"1\"", s[3]);
            Assert.Contains("My/Msg \"开始行动\"", s[4]);
            Assert.Contains("PoolNum \"1\"", s[4]);
            // After a call and a throw, the level is 4, one fighter of level 2 is on the field,
            // and the pool is empty.
            foreach (var t in new[] { "My/Info/LevelBox/Level \"4\"", "My/Info/FieldLevelSumBox/FieldLevelSum \"2\"", "My/Info/HaveBox/HaveNum \"1\"", "My/Info/PoolBox/PoolNum \"0\"", "New Game Object[1]/Fighter(Clone) image c18" })
                Assert.Contains(t, s[5]);
            Assert.Contains("PowerCool \"4\"", s[6]);
            Assert.Contains("UIWinner(Clone)/Lose/Info \"死而后已\"", s[7]);
            Assert.Contains("music: Lose", s[7]);
            Assert.Contains("UIMain(Clone)", s[8]);
            // The surrender and the loss together leave the group's character at gf 8.
            Assert.Equal(8, (int)Save(d, "CharaterSave")[0]["gf"]);
        }

        // 萌新卡组's character holds the passive 懒月; two throws before ready make us act first.
        [Fact]
        public void LazyMoonSendsAHandCardToAnEmptyFieldAtTurnEnd()
        {
            var s = Play(NewDir(), @"click BtnOk
click BtnField
click BtnCancel
click GroupItem(Clone)[1]
click BtnPlay
click Card(Clone)
click BtnThrow
click Card(Clone)
click BtnThrow
wait 6
click BtnReady
wait 2
click BtnOver
wait 0.5
show");
            // At the end of the turn the passive is shown, one hand card is on the field, and two
            // cards are left in hand.
            Assert.Contains("PowerMsg \"懒月\"", s[1]);
            Assert.Contains("My/Info/HaveBox/HaveNum \"2\"", s[1]);
            Assert.Contains("New Game Object[1]/Fighter(Clone) image", s[1]);
        }

        // One change of each kept thing: the fight's menu holds the settings, and ending the fight there is a loss,
        // which takes gf from 默认卡组's character.
        [Fact]
        public void RestartKeepsMoneyCardsGroupsGfSettingsVersionAndAwardDate()
        {
            var d = NewDir();
            var server = TimeService.Start(0);
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            string[] s;
            try
            {
                // First run: one change of each kept thing, with the fight's menu holding the
                // settings and a forfeit ending the fight.
                Play(d, @"click BtnOk
click BtnField
click BtnCancel
click BtnPlay
click BtnMenu
slide VolumeSlider 0.3
choose QualityDropdown 1
choose SceneDropdown 2
click BtnEnd
click Window/BtnOk
click BtnShop
click BtnDayAward
wait 3
click Window/BtnOk
click BtnAsia
click GoodsItem(Clone)[0]/BtnBuy
click BtnBack
click BtnBack
click BtnSetGroup
click BtnCreate", port);
                // Second run on the same folder checks that each change was kept.
                s = Play(d, @"show
click BtnSet
show Menu
click Close
click BtnShop
click BtnDayAward
wait 3
show Highest
click Window/BtnOk
click BtnAsia
show UIShop(Clone)
click BtnBack
click BtnBack
click BtnSetGroup
show MyGroupView
click BtnChangeCharacter
show UiCharacter(Clone)
show 风景", port);
            }
            finally { server.Stop(); }
            int money = (int)Save(d, "PlayerData")["money"];
            // Above 950 because the award came on top of the purchase, which left 950.
            Assert.True(money > 950);
            Assert.DoesNotContain("版本日志", s[1]);
            Assert.Contains("VolumeSlider slider 0.3", s[2]);
            Assert.Contains("QualityDropdown choice 1", s[2]);
            Assert.Contains("SceneDropdown choice 2 \"夜晚\"", s[2]);
            Assert.Contains("每日只能领取一次", s[3]);
            Assert.Contains($"UIShop(Clone)/Money \"{money}\"", s[4]);
            Assert.Contains("GoodsItem(Clone)[0]/Have \"4\"", s[4]);
            Assert.Contains("GroupItem(Clone)[1]/Name \"卡组2\"", s[5]);
            // The forfeited fight took one gf from the default group's character, leaving 9.
            Assert.Contains("好感9（", s[6]);
            Assert.Contains("风景/夜晚", s[7]);
        }

        [Fact]
        public void SupporterTicketsBuyMoneyOrGfUntilNoneLeft()
        {
            var d = NewDir();
            Seed(d, "PlayerData", "{\"money\":5,\"py\":2,\"lastVersion\":\"1.0\"}");
            var s = Play(d, @"click BtnShop
click BtnPy
click BtnQQBAdd
show Highest
click Window/BtnOk
click BtnAllGfAdd
show Highest
click Window/BtnOk
click BtnQQBAdd
show UiPy(Clone)/Money
show Highest");
            // Each of the two tickets buys once: 10000 money, then 100 gf for each character; the
            // third purchase is refused.
            Assert.Contains("10000", s[1]);
            Assert.Contains("100 好感", s[2]);
            Assert.Contains("Money \"0\"", s[3]);
            Assert.Contains("MsgText \"埋单条不足\"", s[4]);
            Assert.Equal((10005, 0), ((int)Save(d, "PlayerData")["money"], (int)Save(d, "PlayerData")["py"]));
            // Money is 5 + 10000; gf is each character's starting value plus 100.
            Assert.Equal(new[] { 110, 100, 105 }, Save(d, "CharaterSave").Select(x => (int)x["gf"]));
        }
    }
}
