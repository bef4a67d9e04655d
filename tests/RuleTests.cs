/*
 * Checks the game's rules one at a time, mostly by calling MainController's private methods
 * through Game.Call with chosen inputs and comparing the results and the labels. Where a rule
 * needs a situation the screen would take long to build, the test writes the Archive directly or
 * sets the situation up through the StartFight and Own helpers. Static tables such as
 * PersonConst.probabilityArr are changed only inside try blocks and set back in finally, so they
 * keep the values the other tests expect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, part by part.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// A new RuleTests is built for each test, so each test loads its own game.
    /// </summary>
    Player p = Player.Load();
    Archive archive = Archive.GetInstance();

    /// <summary>
    /// Path prefixes for the fight panel and for the border of the cultivation panel.
    /// </summary>
    const string Fight = "Tops/FightPanel/";
    const string Cultivate = "Tops/CultivatePanel/Panel/Border/";

    /// <summary>
    /// Opens a fight against the first member of the first group by calling Fight directly, which
    /// skips the taps through chat and profile. It returns that member so the test can check the
    /// member's shield and body values.
    /// </summary>
    Person StartFight()
    {
        Person enemy = archive.myGroups[0].personList[0];
        p.Call("Fight", enemy);
        return enemy;
    }

    /// <summary>
    /// Adds a clone of the catalogue weapon at the given index, marked in use and, when onFight is
    /// set, carried into the fight; PersonInfo.AddWuQiAndSort places it among the owned weapons.
    /// </summary>
    WuQi Own(int catalogue, bool onFight)
    {
        WuQi wuQi = WuQi.Clone(Constant.AllWuQi[catalogue]);
        wuQi.onUse = true;
        wuQi.onFight = onFight;
        PersonInfo.AddWuQiAndSort(wuQi);
        return wuQi;
    }

    [Fact]
    public void DamageCountsTheWeaponsOfBothSides()
    {
        // Catalogue weapon 1 and the owned 护心镜 are both carried in, so both of the player's
        // weapons count in the damage.
        Own(1, true);
        archive.myWuQis.Find(w => w.name == "护心镜").onUse = true;
        archive.myWuQis.Find(w => w.name == "护心镜").onFight = true;
        StartFight();
        // 100 + 12 + 10% - (10 + 10%) of the enemy's 护心镜.
        Assert.Equal(102, p.Call("ShowDamageTextRole", 100));
        Assert.Equal("-12", p.Text(Fight + "Effects/DamageTextRole1/DamageTextRole2"));
        Assert.Equal("+20", p.Text(Fight + "Effects/DamageTextRole1/DamageTextRole4"));
        // 25 less the player's 护心镜: 10 + 10%, truncated.
        Assert.Equal(13, p.Call("ShowDamageTextEnemy", 25));
        Assert.Equal("+12", p.Text(Fight + "Effects/DamageTextEnemy1/DamageTextEnemy4"));
        // 5 less 10 + 10%: the reduction takes all, and no more.
        Assert.Equal(0, p.Call("ShowDamageTextEnemy", 5));
    }

    [Fact]
    public void ShieldTakesTheHitBeforeTheBody()
    {
        // lingQi is set high before the fight starts.
        archive.lingQi = 100000;
        Person enemy = StartFight();
        p.Tap(Fight + "WuJiArea/Wujis/Button");
        p.Wait(4);
        // The first hit empties the enemy's shield to 0, the body value stays 300, and the shield
        // image is hidden.
        Assert.Equal(0, enemy.hudun);
        Assert.Equal(300, enemy.tipo);
        Assert.Contains("击破了敌方的护盾", p.Text(Fight + "TextArea/TextR"));
        Assert.False(p.Shown(Fight + "Animation/ImageEnemy/Shield"));
        p.Tap(Fight + "WuJiArea/Wujis/Button");
        p.Wait(4);
        // The second hit reaches the body and brings it to 0, while the enemy's blows take 50 from
        // the player's shield and leave the body at 250.
        Assert.Equal(0, enemy.tipo);
        Assert.Equal(10000 - 50, archive.hudun);
        Assert.Equal(250, archive.tipo);
    }

    [Fact]
    public void SkillCoolsDownRoundByRound()
    {
        // With one skill in use, one button follows the normal attack, and the third slot stays
        // hidden.
        archive.AddItems(Game.CatalogueItem("烈焰掌"));
        archive.myWujis[0].onUse = true;
        StartFight();
        Assert.Equal("烈焰掌", p.Text(Fight + "WuJiArea/Wujis/Button (1)/Text"));
        Assert.False(p.Shown(Fight + "WuJiArea/Wujis/Button (2)"));
        p.Tap(Fight + "WuJiArea/Wujis/Button (1)");
        p.Wait(4);
        Assert.Contains("你使用烈焰掌，对敌方造成\n<color=#0000CD>26</color>点伤害", p.Text(Fight + "TextArea/TextR"));
        // After use the skill is locked for two rounds, shown on its cool overlay.
        Assert.Equal("<color=#0000CD>2</color>回合\n后可用", p.Text(Fight + "WuJiArea/Wujis/Button (1)/Cool/Text"));
        // Two rounds of normal attacks count the lock down, after which the overlay is hidden.
        p.Tap(Fight + "WuJiArea/Wujis/Button");
        p.Wait(4);
        p.Tap(Fight + "WuJiArea/Wujis/Button");
        p.Wait(4);
        Assert.False(p.Shown(Fight + "WuJiArea/Wujis/Button (1)/Cool"));
    }

    [Fact]
    public void WeaponsAreTakenUpAndPutDownAgainstShenshi()
    {
        // The owned 护心镜 is in use, and a second weapon, 紫电锤, is owned but not carried into the
        // fight.
        archive.myWuQis[0].onUse = true;
        Own(4, false);
        StartFight();
        p.Tap(Fight + "WuJiArea/OpenWuQiButton");
        // The warning is hidden first, so its showing afterwards can only come from the tap.
        p.Node(Fight + "WuQiArea/ShenshiNotEnough").gameObject.SetActive(false);
        // 紫电锤 needs 90 神识 of 80.
        p.Tap(Fight + "WuQiArea/Wuqis/Button");
        Assert.True(p.Shown(Fight + "WuQiArea/ShenshiNotEnough"));
        // The refused tap leaves the weapon out of the fight.
        Assert.False(archive.myWuQis[0].onFight);
        // The warning hides itself after about a second.
        p.Wait(1.1f);
        Assert.False(p.Shown(Fight + "WuQiArea/ShenshiNotEnough"));
        p.Tap(Fight + "WuQiArea/Wuqis/Button (1)");
        // Taking up the weapon that needs 30 leaves 80 - 30 = 50 available.
        Assert.Equal("可用神识50", p.Text(Fight + "WuQiArea/ShenshiText"));
        p.Tap(Fight + "WuQiArea/ConfirmButton");
        // After confirming, only the chosen weapon appears beside the player.
        Assert.False(p.Shown(Fight + "Animation/ImageRole/OnFightWuQis/Button"));
        Assert.True(p.Shown(Fight + "Animation/ImageRole/OnFightWuQis/Button (1)"));
        // Tapping it again puts it down, and the stored total of 80 is never spent.
        p.Tap(Fight + "WuQiArea/Wuqis/Button (1)");
        Assert.Equal(80, archive.shenshi);
    }

    [Fact]
    public void BreakthroughReplacesTheValuesOrFallsBack()
    {
        try
        {
            // Realm 11 at 14800, with the next chance forced to 100, must succeed.
            archive.fieldIndex = 11;
            archive.lingQi = 14800;
            PersonConst.probabilityArr[12] = 100;
            Assert.True((bool)p.Call("CalculateIfTupoSuccess"));
            Assert.Equal(12, archive.fieldIndex);
            // On success lingQi goes from 14800 to 20720, and the age limit, speed, body and 神识
            // take the table values for realm 12, with the age limit added to the base 95.
            Assert.Equal(20720, archive.lingQi);
            Assert.Equal(95 + PersonConst.ageArr[12], archive.ageMax);
            Assert.Equal(PersonConst.cultivateSpeedArr[12], archive.cultivateSpeed);
            Assert.Equal(PersonConst.tipoArr[12], archive.tipo);
            Assert.Equal(PersonConst.shenshiArr[12], archive.shenshi);

            archive.lingQi = 22200;
            // A chance of -1 forces failure: the realm stays 12 and lingQi falls back to the
            // maximum of realm 11.
            PersonConst.probabilityArr[13] = -1;
            Assert.False((bool)p.Call("CalculateIfTupoSuccess"));
            Assert.Equal(12, archive.fieldIndex);
            Assert.Equal(PersonConst.fieldMaxArr[11], archive.lingQi);

            // Realm 3 at 2400 succeeds and ends at 2640.
            archive.fieldIndex = 3;
            archive.lingQi = 2400;
            PersonConst.probabilityArr[4] = 100;
            Assert.True((bool)p.Call("CalculateIfTupoSuccess"));
            Assert.Equal(2640, archive.lingQi);
        }
        finally
        {
            // All three table entries go back to the values the other tests expect: 86, 40 and 77.
            PersonConst.probabilityArr[4] = 86;
            PersonConst.probabilityArr[12] = 40;
            PersonConst.probabilityArr[13] = 77;
        }
    }

    [Fact]
    public void CultivationEstimateAndInputClamps()
    {
        // At 400 lingQi the estimate is longer than a year.
        archive.lingQi = 400;
        p.Tap("Panels/PanelAttributes/FieldBg/CultivateButton");
        Assert.Equal("以当前修炼速度，预计还需要1年1个月5日\n到达100%当前境界最大灵气", p.Text(Cultivate + "NeedTimeText"));
        InputField months = p.Node(Cultivate + "NumArea/InputField (1)").GetComponent<InputField>();
        InputField days = p.Node(Cultivate + "NumArea/InputField (2)").GetComponent<InputField>();
        // The down button does not take the month field below 0.
        p.Tap(Cultivate + "NumArea/InputField (1)/Button (1)");
        Assert.Equal("0", months.text);
        p.Tap(Cultivate + "OperateArea/Button (9)");
        // Two presses give 12 months, and the up button then leaves the field at 12, the top of
        // its range.
        p.Tap(Cultivate + "OperateArea/Button (9)");
        Assert.Equal("12", months.text);
        p.Tap(Cultivate + "NumArea/InputField (1)/Button");
        Assert.Equal("12", months.text);
        p.Tap(Cultivate + "OperateArea/Button (5)");
        Assert.Equal("0", months.text);
        // Days reach 30 after three presses, and Button (11) then takes them to 25.
        p.Tap(Cultivate + "OperateArea/Button (14)");
        p.Tap(Cultivate + "OperateArea/Button (14)");
        p.Tap(Cultivate + "OperateArea/Button (14)");
        Assert.Equal("30", days.text);
        p.Tap(Cultivate + "OperateArea/Button (11)");
        Assert.Equal("25", days.text);
        p.Tap(Cultivate + "OperateArea/Button (3)");
        Assert.Equal("0", p.Node(Cultivate + "NumArea/InputField").GetComponent<InputField>().text);
    }

    [Fact]
    public void TravelTakesDistanceOverSpeed()
    {
        // Place 乙 sits at (3, 4) under 甲 at (0, 0), so the straight-line distance is sqrt(9 + 16)
        // = 5.
        Location near = new Location("甲", 0, 0, new Location("乙", 3, 4));
        Assert.Equal(5, p.Call("CalculateDistance", near, near.sonList[0]));
        archive.moveSpeed = 10;
        p.Tap("Panels/PanelWorld/Map/Button (3)");
        // 108 里 at 10 里 an hour is 10.8 hours, shown as 0 days and 10 whole hours.
        Assert.EndsWith("距离<color=#0000CD>108</color>里路，当前遁速<color=#0000CD>10</color>里/小时，预计需要<color=#ff2121>0</color>天<color=#ff2121>10</color>小时。",
            p.Text("Panels/PanelWorld/ConfirmGoToPanel/Text"));
        archive.moveSpeed = 1;
        p.Tap("Panels/PanelWorld/ConfirmGoToPanel/CancelButton");
        p.Tap("Panels/PanelWorld/Map/Button (3)");
        // At speed 1 the same trip takes 108 hours, shown as 4 days and 12 hours.
        Assert.Contains("<color=#ff2121>4</color>天<color=#ff2121>12</color>小时", p.Text("Panels/PanelWorld/ConfirmGoToPanel/Text"));
        // Tapping the slot again while its panel is open closes the panel.
        p.Tap("Panels/PanelWorld/Map/Button (3)");
        Assert.False(p.Shown("Panels/PanelWorld/ConfirmGoToPanel"));
    }

    [Fact]
    public void BagFiltersByKindAndLevelHighestFirst()
    {
        // Names lists the result of GetItemsByCondition; -1 in either argument means no filter on
        // that argument.
        foreach (Item item in Constant.AllItems) archive.AddItems(item);
        List<string> Names(int kind, int level) => ((List<Item>)p.Call("GetItemsByCondition", kind, level)).ConvertAll(i => i.name);
        // With no filter the five items come out in this order, and level 0 keeps the last three
        // of them.
        Assert.Equal(new[] { "灵鱼", "长春功", "烈焰掌", "聚气丹", "下品灵石" }, Names(-1, -1));
        Assert.Equal(new[] { "烈焰掌", "聚气丹", "下品灵石" }, Names(-1, 0));
        Assert.Equal(new[] { "聚气丹" }, Names((int)Kind.丹药, 0));
        // A kind and level with no match give an empty list.
        Assert.Empty(Names((int)Kind.丹药, 1));
        p.Tap("BottomToggles/Toggle (5)");
        // Level Toggle (3) leaves only 灵鱼.
        p.Tap("Panels/PanelBag/LevelToggles/Toggle (3)");
        Assert.Equal("灵鱼", p.Text("Panels/PanelBag/Bag/GeneralContent/Content/Item/Name"));
        Assert.False(p.Shown("Panels/PanelBag/Bag/GeneralContent/Content/Item (1)"));
        // Adding an item already in the bag stacks onto its entry, whose count becomes 6.
        archive.AddItems(Game.CatalogueItem("聚气丹"));
        Assert.Equal(6, archive.itemList.Find(i => i.name == "聚气丹").num);
    }

    [Fact]
    public void SimpNumShortensLargeNumbers()
    {
        // Numbers below 10000 are shown whole.
        Assert.Equal("9999", p.Call("SimpNum", 9999L));
        Assert.Equal("12.3万", p.Call("SimpNum", 123456L));
        // 99995 is 9.9995万, which rounds to 10.0 and is shown as 10万 with the zero decimal
        // dropped; 123456 likewise gives 12.3万.
        Assert.Equal("10万", p.Call("SimpNum", 99995L));
        Assert.Equal("1.5亿", p.Call("SimpNum", 150000000L));
    }

    [Fact]
    public void PlaceImageFollowsItsName()
    {
        // Each case pairs a name with the image path it must give; 落霞镇 matches none and gives an
        // empty string.
        var cases = new Dictionary<string, string>
        {
            ["北辰大陆"] = "location/北辰大陆", ["混沌海域"] = "location/水", ["雍州"] = "location/地形2",
            ["苍梧山脉"] = "location/山", ["玄天宗"] = "location/建筑5", ["镜湖西部水域"] = "location/鱼-3",
            ["落木森林东部"] = "location/森林内部", ["苍梧山脉核心区域"] = "location/山脉5",
            ["苍梧山脉中心区域"] = "location/山脉4", ["苍梧山脉次中心区域"] = "location/山脉1",
            ["苍梧山脉次外围区域"] = "location/山脉3", ["苍梧山脉最外围区域"] = "location/山脉2", ["落霞镇"] = "",
        };
        foreach (var c in cases) Assert.Equal(c.Value, p.Call("GetLocationImgUrl", c.Key));
    }

    [Fact]
    public void PlaceSceneFollowsItsName()
    {
        // Drawn builds a bare place that has only a name and counts the images scattered for it.
        int Drawn(string name)
        {
            p.Call("ShowDetailLocation", new Location(name, 0, 0));
            return p.SceneCopies();
        }
        // The core area of the range draws 4 + 12 + 24 + 8 = 48 images.
        Assert.Equal(4 + 12 + 24 + 8, Drawn("苍梧山脉核心区域"));
        Assert.Equal(16, Drawn("落木森林北部"));
        // The water area scatters three to six images at random and shows no stele.
        Assert.InRange(Drawn("镜湖南部水域"), 3, 6);
        Assert.False(p.Shown("Panels/PanelWorld/Detail/MapDetail(Clone)/StelePanel"));
        // 天剑宗 draws no images and shows a stele named 天剑宗旧址 instead.
        Assert.Equal(0, Drawn("天剑宗"));
        Assert.Equal("天剑宗旧址", p.Text("Panels/PanelWorld/Detail/MapDetail(Clone)/StelePanel/Name"));
    }

    [Fact]
    public void FaceStringIsWrittenAndReadByStartPanel()
    {
        // Preset Button (3) fills the organ labels and is marked MyBlue.
        p.Tap("StartPanel/OfficialModels/Button (3)");
        Assert.Equal("衣服1-c", p.Text("StartPanel/Organs/Organ/Bg/Text"));
        Assert.Equal("嘴巴8", p.Text("StartPanel/Organs/Organ (4)/Bg/Text"));
        Assert.Equal(Constant.MyBlue, p.Node("StartPanel/OfficialModels/Button (3)").GetComponent<Image>().color);
        // Three steps left from 衣服1-c reach 衣服10-c, and one step right then gives 衣服1-a.
        p.Tap("StartPanel/Organs/Organ/Left");
        p.Tap("StartPanel/Organs/Organ/Left");
        p.Tap("StartPanel/Organs/Organ/Left");
        Assert.Equal("衣服10-c", p.Text("StartPanel/Organs/Organ/Bg/Text"));
        p.Tap("StartPanel/Organs/Organ/Right");
        Assert.Equal("衣服1-a", p.Text("StartPanel/Organs/Organ/Bg/Text"));
        // Once an organ is changed by hand, the preset loses its MyBlue mark.
        Assert.Equal(Color.white, p.Node("StartPanel/OfficialModels/Button (3)").GetComponent<Image>().color);
        p.Tap("StartPanel/NextStepButton");
        // Leaving writes the face as nine numbers joined by dashes, and the attributes portrait
        // loads its sprites from them.
        Assert.Equal("3-0-0-0-8-9-0-8-7", archive.imgStr);
        Assert.Equal("face/male/披发/male披发4", p.Sprite("Panels/PanelAttributes/Border/Photo/Face/披发"));
        // Fifty rolls of RandomFaceStr check that the first part stays within 0–4, the second is
        // always 0 and the third stays within 0–29.
        for (int n = 0; n < 50; n++)
        {
            string[] parts = p.root.GetComponent<MainController>().RandomFaceStr().Split('-');
            Assert.InRange(int.Parse(parts[0]), 0, 4);
            Assert.Equal("0", parts[1]);
            Assert.InRange(int.Parse(parts[2]), 0, 29);
        }
    }

    [Fact]
    public void ReplyStaysUnreadWhenTheChatIsClosed()
    {
        // The chat is closed before the reply arrives, so the reply must stay unread and be
        // counted on the message row.
        p.OpenNewFriendChat();
        p.Tap("Tops/FriendTalkPanel/InputBox");
        p.Tap("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind/Button");
        p.Tap("Tops/FriendTalkPanel/CloseButton");
        p.Wait(4);
        Assert.False(archive.friends[0].talkList[2].read);
        p.Tap("BottomToggles/Toggle");
        Assert.Equal("1", p.Text("Panels/PanelMessages/GeneralContent/Content/Message(Clone)/NotRead/Text"));
        // The test command moves the clock 30 days; switching tabs away and back redraws the
        // message list, whose time label then shows a date.
        p.Send("", "Test");
        p.Tap("BottomToggles/Toggle (1)");
        p.Tap("BottomToggles/Toggle");
        Assert.Equal("1091/1/1", p.Text("Panels/PanelMessages/GeneralContent/Content/Message(Clone)/Time"));
    }

    [Fact]
    public void DialogBranchesRewardsAndEnds()
    {
        // Answer Button (1) declines: the old man leaves, the answer border is hidden, and a tap
        // closes the panel.
        p.TravelTo("Button (23)");
        p.Tap("Tops/ConversationPanel/Panel/Answers/Button (1)");
        Assert.Equal("老者叹息一声，飘然而去。", p.Text("Tops/ConversationPanel/Panel/Question/Text"));
        Assert.False(p.Shown("Tops/ConversationPanel/Panel/Border"));
        p.Tap("Tops/ConversationPanel/Panel");
        Assert.False(p.Shown("Tops/ConversationPanel"));

        // At slot Button (3) the conversation opens on a line with no answers, so a tap on the
        // panel moves on to the question.
        p.TravelTo("Button (3)");
        Assert.False(p.Shown("Tops/ConversationPanel/Panel/Answers/Button"));
        p.Tap("Tops/ConversationPanel/Panel");
        Assert.Equal("你要捕捉它吗？", p.Text("Tops/ConversationPanel/Panel/Question/Text"));
        p.Tap("Tops/ConversationPanel/Panel/Answers/Button");
        // The reward's item button opens the item's description over the conversation.
        p.Tap("Tops/ConversationPanel/Panel/RewardPanel/Panel/Item/Button");
        Assert.Equal("宝品", p.Text("Tops/ItemDescPanel/ItemDesc/Level/Text"));
        p.Tap("Tops/ConversationPanel/Panel/RewardPanel/ConfirmButton");
        // Confirming puts 灵鱼 at the head of the bag and hides the reward panel.
        Assert.Equal("灵鱼", archive.itemList[0].name);
        Assert.False(p.Shown("Tops/ConversationPanel/Panel/RewardPanel"));
        p.Tap("Tops/ConversationPanel/Panel");
        Assert.False(p.Shown("Tops/ConversationPanel"));

        // A hand-built dialog, shown from index 0: a reward line followed by a question with one
        // answer.
        var gift = new List<Dialog>
        {
            new Dialog { str = "拾得灵石。", rewardList = { Game.CatalogueItem("下品灵石") } },
            new Dialog { str = "收下吗？", senList = { new Sentence { answer = "收下" } } },
        };
        p.Call("ShowConversation", gift, 0);
        // Confirming the reward closes its panel even though another line follows.
        p.Tap("Tops/ConversationPanel/Panel/RewardPanel/ConfirmButton");
        Assert.False(p.Shown("Tops/ConversationPanel/Panel/RewardPanel"));
    }
}
