/*
 * Drives each job of the game end to end through the Player: it taps nodes by their hierarchy
 * path, waits out timed steps, then checks both the labels shown and the Archive state behind
 * them. Each test works on the game that Player.Load gives to its own instance of the class.
 * Static tables that a test changes are put back in a finally block, so the other tests still see
 * the values they expect. Repeated path prefixes are kept in constants, and the Game extensions
 * supply the reading helpers and the longer tap sequences.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job of the game, tapped through as a player would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new JobTests for every test, so this initializer loads the game once per
    /// test.
    /// </summary>
    Player p = Player.Load();
    /// <summary>
    /// Field initializers run in textual order, so the Archive is fetched only after the game has
    /// loaded. Tests read it and also write to it directly to set up cases the screen would take
    /// long to reach.
    /// </summary>
    Archive archive = Archive.GetInstance();

    /// <summary>
    /// Prefix of the contacts list; the new-friend entry, the friend rows and the group rows all
    /// hang under it.
    /// </summary>
    const string Contacts = "Panels/PanelContacts/GeneralContent/Content/";
    /// <summary>
    /// Row of the first friend request; the second request is the same path with " (1)" appended.
    /// </summary>
    const string Request = "Tops/NewFriendPanel/GeneralContent/Content/Button";

    [Fact]
    public void CreateTheCharacter()
    {
        // The step is made on Organ (6), but the check reads the label of Organ (7), so the nodes
        // are not paired by their numbers.
        p.Tap("StartPanel/Organs/Organ (6)/Left");
        Assert.Equal("无披发", p.Text("StartPanel/Organs/Organ (7)/Bg/Text"));
        // Choosing a preset model rewrites the organ labels, checked here on the first one.
        p.Tap("StartPanel/OfficialModels/Button (2)");
        Assert.Equal("衣服3-c", p.Text("StartPanel/Organs/Organ/Bg/Text"));
        p.Tap("StartPanel/RandomFaceButton");
        // The random name is two or three characters long on any roll.
        p.Tap("StartPanel/ChooseName/RandomNameButton");
        Assert.InRange(p.Node("StartPanel/ChooseName/InputField").GetComponent<InputField>().text.Length, 2, 3);
        // A fixed name button replaces the random name, so the name saved on leaving is known.
        p.Tap("StartPanel/ChooseName/NameButtons/Button (7)");
        p.Tap("StartPanel/NextStepButton");

        // Leaving the start panel writes the name into the archive and hides the panel.
        Assert.Equal("韩立", archive.name);
        Assert.False(p.Shown("StartPanel"));
        // The attributes portrait takes the same sprites the start panel showed, compared part by
        // part for the clothes and the mouth.
        Assert.Equal(p.Sprite("StartPanel/Organs/Organ/Bg/Image"), p.Sprite("Panels/PanelAttributes/Border/Photo/Face/衣服"));
        Assert.Equal(p.Sprite("StartPanel/Organs/Organ (4)/Bg/Image"), p.Sprite("Panels/PanelAttributes/Border/Photo/Face/嘴巴"));
    }

    [Fact]
    public void BottomTabsBringTheirPanelsToTheFront()
    {
        // Tabs reorder the children of Panels; the last child is drawn over its siblings, so it is
        // the one in front.
        Transform panels = p.Node("Panels");
        string[] names = { "PanelMessages", "PanelContacts", "PanelMoments", "PanelWorld", "PanelAttributes", "PanelBag" };
        for (int i = 0; i < 6; i++)
        {
            // The first tab has no number, and the others follow Unity's duplicate naming, Toggle
            // (1) to Toggle (5).
            string toggle = "BottomToggles/Toggle" + (i == 0 ? "" : " (" + i + ")");
            p.Tap(toggle);
            Assert.Equal(names[i], panels.GetChild(panels.childCount - 1).name);
            Assert.Equal(Constant.MyBlue, p.Node(toggle).GetComponent<Image>().color);
        }
        // After the last tab is chosen the first tab is black again, so choosing a tab clears the
        // color of the one chosen before.
        Assert.Equal(Color.black, p.Node("BottomToggles/Toggle").GetComponent<Image>().color);
        // The message row is still active in the hierarchy while another panel is in front, so
        // bringing a panel forward does not deactivate the others.
        Assert.True(p.Shown("Panels/PanelMessages/GeneralContent/Content/Message(Clone)"));
    }

    [Fact]
    public void MessageListRowOpensItsChat()
    {
        // The starting game already holds one group conversation, shown as a single row with six
        // unread lines.
        p.Tap("BottomToggles/Toggle");
        string row = "Panels/PanelMessages/GeneralContent/Content/Message(Clone)";
        Assert.Equal("新手一群", p.Text(row + "/Name"));
        Assert.Equal("下个月就是宗门大比了", p.Text(row + "/Text"));
        // Before the clock moves, the row shows a time of day; ReplyStaysUnreadWhenTheChatIsClosed
        // shows the label turning into a date after the clock has moved.
        Assert.Equal("00:00", p.Text(row + "/Time"));
        Assert.Equal("6", p.Text(row + "/NotRead/Text"));
        p.Tap(row);
        Assert.True(p.Shown("Tops/GroupTalkPanel"));
    }

    [Fact]
    public void FriendOpensProfileThenChat()
    {
        // A request must be accepted before any friend appears in the contacts list.
        p.Tap(Contacts + "NewFriend");
        p.Tap(Request + "/AcceptButton");
        p.Tap("Tops/NewFriendPanel/CloseButton");
        // The friend row puts the signature and the online status on two lines, with the realm in
        // its own field.
        Assert.Equal("日日精进\n[在线]", p.Text(Contacts + "Contacts/PanelFriend/Button/Text"));
        Assert.Equal("炼气三层", p.Text(Contacts + "Contacts/PanelFriend/Button/Field/Text"));
        p.Tap(Contacts + "Contacts/PanelFriend/Button");
        Assert.Equal("小旋风", p.Text("Tops/ProfilePanel/NickName"));
        // The profile ID is checked against the archive because it is not a fixed value.
        Assert.Equal(archive.friends[0].id, p.Text("Tops/ProfilePanel/ID"));
        Assert.Equal("龙族", p.Text("Tops/ProfilePanel/Labels/Race/Text"));
        p.Tap("Tops/ProfilePanel/Functions/SendMessageButton");
        // The chat header joins the friend's nickname and name with two spaces.
        Assert.Equal("小旋风  张三", p.Text("Tops/FriendTalkPanel/TopArea/Text"));
    }

    [Fact]
    public void FriendAnswersAPhrase()
    {
        p.OpenNewFriendChat();
        // The input box opens a phrase picker, not a free text field.
        p.Tap("Tops/FriendTalkPanel/InputBox");
        p.Tap("Tops/SendWordsFriendPanel/Panel/WordsKindToggles/Toggle (1)");
        p.Tap("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind (1)/Button");
        // Index 0 holds the greeting saved when the request was accepted, so the sent phrase lands
        // at index 1.
        Assert.Equal("道友修为几何？", archive.friends[0].talkList[1].str);
        // The friend answers after a delay, and four seconds covers it.
        p.Wait(4);
        Talk reply = archive.friends[0].talkList[2];
        Assert.Equal("?", reply.str);
        // The reply counts as read because the chat was still open when it arrived;
        // ReplyStaysUnreadWhenTheChatIsClosed covers the other case.
        Assert.True(reply.read);
        p.Tap("Tops/FriendTalkPanel/CloseButton");
        // After the chat closes, the reply is the latest line shown in the message list.
        Assert.Equal("?", p.Text("Panels/PanelMessages/GeneralContent/Content/Message(Clone)/Text"));
    }

    [Fact]
    public void AcceptingARequestAddsTheFriend()
    {
        p.Tap(Contacts + "NewFriend");
        // Each request shows its own greeting text.
        Assert.Equal("Hello", p.Text(Request + "/Text"));
        Assert.Equal("加个好友", p.Text(Request + " (1)/Text"));
        p.Tap(Request + "/AcceptButton");
        // Accepting saves the request's greeting as the first line of the friend's talk list.
        Assert.Equal("Hello", archive.friends[0].talkList[0].str);
        // Only the accepted request loses its button; the second request still offers one.
        Assert.False(p.Shown(Request + "/AcceptButton"));
        Assert.True(p.Shown(Request + " (1)/AcceptButton"));
    }

    [Fact]
    public void GroupChatSendsAndListsMembers()
    {
        // The second contact tab switches the list from friends to groups.
        p.Tap(Contacts + "ContactKind/Toggle (1)");
        p.Tap(Contacts + "Contacts/PanelGroup/Button");
        Assert.Equal("新手一群", p.Text("Tops/GroupTalkPanel/TopArea/Text"));
        p.Tap("Tops/GroupTalkPanel/InputBox");
        p.Tap("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind/Button");
        // The group's talk list already holds nine lines, so the sent phrase is the tenth, at
        // index 9.
        Assert.Equal("大家好", archive.myGroups[0].talkList[9].str);
        p.Tap("Tops/GroupTalkPanel/MenuButton");
        p.Tap("Tops/GroupTalkPanel/MenuPanel/Functions/Buttons/Button");
        // The second member in the list opens a profile with the same name the attributes panel
        // shows for the player.
        p.Tap("Tops/GroupTalkPanel/MembersPanel/GeneralContent/Content/Person(Clone) (1)");
        Assert.Equal("李四", p.Text("Tops/ProfilePanel/Name"));
    }

    [Fact]
    public void WorldMapTravelsAndClimbs()
    {
        // At the starting level, slot Button (23) shows the sect, and the current-place marker is
        // shown.
        Assert.Equal("玄天宗", p.Text("Panels/PanelWorld/Map/Button (23)/Name"));
        Assert.True(p.Shown("Panels/PanelWorld/Mark/CurrMarker"));
        // TravelTo taps the slot and confirms; the confirm text gives the distance in tinted
        // markup.
        p.TravelTo("Button (1)");
        Assert.Contains("距离<color=#0000CD>108</color>里路", p.Text("Panels/PanelWorld/ConfirmGoToPanel/Text"));
        // After arrival, the location line lists the whole chain of parent places joined by
        // dashes.
        Assert.Equal("天元界-北辰大陆-雍州-云梦泽-云梦泽北部水域", p.Text("Panels/PanelWorld/LocationText"));
        // The arrival scene scatters a random number of images, three to six for this place.
        Assert.InRange(p.SceneCopies(), 3, 6);
        // Two taps on UpperButton climb two levels, after which the same slot shows the parent
        // region instead of the sect.
        p.Tap("Panels/PanelWorld/UpperButton");
        p.Tap("Panels/PanelWorld/UpperButton");
        Assert.Equal("云梦泽", p.Text("Panels/PanelWorld/Map/Button (23)/Name"));
        // Tapping that slot goes back down, and the slot shows the sect again.
        p.Tap("Panels/PanelWorld/Map/Button (23)");
        Assert.Equal("玄天宗", p.Text("Panels/PanelWorld/Map/Button (23)/Name"));
        // The time description button opens its own top panel.
        p.Tap("Panels/PanelWorld/Info/TimeArea/TimeDescButton");
        Assert.True(p.Shown("Tops/TimeDescPanel"));
    }

    /// <summary>
    /// Node prefixes shared by the cultivation and fight tests below.
    /// </summary>
    const string Cultivate = "Tops/CultivatePanel/Panel/";
    const string Fight = "Tops/FightPanel/";

    [Fact]
    public void AttributesShowTheCharacter()
    {
        // Equipment is set straight in the archive: the first weapon is put in use, and a skill
        // from the catalogue is added and put in use.
        archive.myWuQis[0].onUse = true;
        archive.AddItems(Game.CatalogueItem("烈焰掌"));
        archive.myWujis[0].onUse = true;
        // Toggle (4) brings the attributes panel forward, which draws it from the archive.
        p.Tap("BottomToggles/Toggle (4)");
        Assert.Equal("李四", p.Text("Panels/PanelAttributes/Border/Name"));
        Assert.Equal("15", p.Text("Panels/PanelAttributes/Infos/AgeText"));
        Assert.Equal("95", p.Text("Panels/PanelAttributes/Infos/AgeMaxText"));
        Assert.Equal("虫族", p.Text("Panels/PanelAttributes/Infos/Race/Text"));
        Assert.Equal("金灵根", p.Text("Panels/PanelAttributes/Infos/LingGen/Text"));
        Assert.Equal("当前境界：炼气四层", p.Text("Panels/PanelAttributes/FieldBg/FieldText"));
        // Progress in the realm is shown as a percent of the realm's maximum.
        Assert.Equal("50%", p.Text("Panels/PanelAttributes/FieldBg/PercentText"));
        Assert.Equal("下一境界：炼气五层", p.Text("Panels/PanelAttributes/FieldBg/FieldText/NextText"));
        // One value from the details block, picked by its position and not by a name.
        Assert.Equal("180", p.Text("Panels/PanelAttributes/Details/Text (4)"));
        Assert.Equal("护心镜", p.Text("Panels/PanelAttributes/WuQi/Panel/Button/Name"));
        // Only the one weapon in use is listed, and the second slot stays hidden.
        Assert.False(p.Shown("Panels/PanelAttributes/WuQi/Panel/Button (1)"));
        Assert.Equal("烈焰掌", p.Text("Panels/PanelAttributes/WuJi/Panel/Button/Name"));
    }

    [Fact]
    public void CultivatingFillsTheRealmAndMovesTheClock()
    {
        // The cultivate button opens a panel with an estimate of the time left to fill the realm
        // at the current speed.
        p.Tap("Panels/PanelAttributes/FieldBg/CultivateButton");
        Assert.Equal("以当前修炼速度，预计还需要4个月\n到达100%当前境界最大灵气", p.Text(Cultivate + "Border/NeedTimeText"));
        // The input and operate buttons set the period; starting then shows a confirm panel with
        // that period and the amount it yields.
        p.Tap(Cultivate + "Border/NumArea/InputField/Button");
        p.Tap(Cultivate + "Border/OperateArea/Button (12)");
        p.Tap(Cultivate + "Border/StartCultivateButton");
        Assert.Equal("1年0个月5日", p.Text(Cultivate + "ConfirmPanel/Panel/TimeText"));
        Assert.Equal("1850", p.Text(Cultivate + "ConfirmPanel/Panel/NumText"));
        p.Tap(Cultivate + "ConfirmPanel/Panel/ConfirmButton");
        // The start was at 50% of 2400, which is 1200, and adding 1850 would pass the cap, so the
        // archive stops at 2400; this is where the breakthrough button appears.
        Assert.Equal(2400, archive.lingQi);
        Assert.True(p.Shown("Panels/PanelAttributes/FieldBg/TupoButton"));
        // The chance shown is the table value for the next realm, 86; BreakthroughRaisesTheRealm
        // changes this value and restores it.
        Assert.Equal("突破几率：86", p.Text("Panels/PanelAttributes/FieldBg/TupoRateText"));
        Assert.Equal("真武历1092年1月6日00时", p.Text("Panels/PanelWorld/Info/TimeArea/TimeText"));
        p.Tap("Panels/PanelAttributes/FieldBg/CultivateButton");
        // Typing a large period pushes both the yield and the clock far past any normal run.
        p.Type(Cultivate + "Border/NumArea/InputField", "6000000");
        p.Tap(Cultivate + "Border/StartCultivateButton");
        // The yield 10950000000 exceeds the 32-bit int range, so it is only shown correctly if it
        // is computed in a wider type.
        Assert.Equal("10950000000", p.Text(Cultivate + "ConfirmPanel/Panel/NumText"));
        p.Tap(Cultivate + "ConfirmPanel/Panel/ConfirmButton");
        Assert.Equal(2400, archive.lingQi);
        // DateTime cannot go past year 9999, so the clock is held at its last hour and the run
        // does not throw.
        Assert.Equal("真武历9999年12月31日23时", p.Text("Panels/PanelWorld/Info/TimeArea/TimeText"));
    }

    [Fact]
    public void BreakthroughRaisesTheRealm()
    {
        // A full realm and a chance forced to 100 make the roll succeed.
        archive.lingQi = 2400;
        // probabilityArr is static and shared by every test, so the finally block sets it back to
        // 86 even when an assertion fails.
        PersonConst.probabilityArr[4] = 100;
        try
        {
            p.Tap("BottomToggles/Toggle (4)");
            p.Tap("Panels/PanelAttributes/FieldBg/TupoButton");
            // The breakthrough plays in two timed stages: after two seconds the description shows
            // but the result is still hidden.
            p.Wait(2);
            Assert.False(p.Shown("Tops/TupoPanel/Panel/Result"));
            // Only the first three characters of another GetTupoDesc result are compared, since
            // the full text need not match.
            Assert.StartsWith(PersonConst.GetTupoDesc().Substring(0, 3), p.Text("Tops/TupoPanel/Panel/Desc"));
            p.Wait(2);
            Assert.Equal("<color=#0000cd>突破成功</color>", p.Text("Tops/TupoPanel/Panel/Result/Text"));
            // Success moves the realm index from 3 to 4.
            Assert.Equal(4, archive.fieldIndex);
            p.Tap("Tops/TupoPanel/Panel/ConfirmButton");
            Assert.False(p.Shown("Tops/TupoPanel"));
        }
        finally
        {
            PersonConst.probabilityArr[4] = 86;
        }
    }

    [Fact]
    public void GongFaLayerCostsWuxueGanwu()
    {
        // With no technique set, the panel shows its empty state, and it is closed before a
        // technique is added.
        p.Tap("Panels/PanelAttributes/GongFa");
        Assert.True(p.Shown("Tops/GongFaPanel/Panel/NoGongFaPanel"));
        p.Tap("Tops/GongFaPanel/Panel/CloseButton");
        archive.AddItems(Game.CatalogueItem("长春功"));
        // The technique is taken from the wuji field of the first bag entry, which is the item
        // just added.
        archive.gongFa = archive.itemList[0].wuji;
        p.Tap("Panels/PanelAttributes/GongFa");
        Assert.Equal("长春功", p.Text("Tops/GongFaPanel/Panel/Name"));
        Assert.StartsWith("当前第1层，共3层", p.Text("Tops/GongFaPanel/Panel/PowerDesc"));
        // After one step up the button is no longer interactable, and the shortage notice shows.
        p.Tap("Tops/GongFaPanel/Panel/NextButton");
        Assert.Equal(1, archive.gongFa.currLayer);
        Assert.Equal("1200", p.Text("Tops/GongFaPanel/Panel/WuxueGanwuText"));
        Assert.False(p.Node("Tops/GongFaPanel/Panel/NextButton").GetComponent<Button>().interactable);
        Assert.Equal("武学感悟不足", p.Text("Tops/GongFaPanel/Panel/NeedText"));
    }

    [Fact]
    public void WeaponToggleFollowsShenshi()
    {
        // Opening the weapon panel lists each owned weapon as an instantiated row.
        p.Tap("Panels/PanelAttributes/WuQi");
        string row = "Tops/WuQiPanel/Panel/GeneralContent/Content/WuQi(Clone)";
        Assert.Equal("护心镜", p.Text(row + "/Name"));
        Assert.Equal("黄阶", p.Text(row + "/Level/Text"));
        // The power text gives the defence, the damage reduction and the 30 神识 needed, in tinted
        // markup.
        Assert.Equal("-<color=#0000CD>10</color>防御力   <color=#0000CD>10%</color>伤害减免\n需要<color=#0000CD>30</color>神识", p.Text(row + "/PowerDesc/Text"));
        p.Tap(row + "/Toggle");
        Assert.True(archive.myWuQis[0].onUse);
        // With 神识 at 20, below the 30 needed, reopening the panel disables the toggle and labels
        // it.
        archive.shenshi = 20;
        p.Tap("Panels/PanelAttributes/WuQi");
        Assert.False(p.Node(row + "/Toggle").GetComponent<Toggle>().interactable);
        Assert.Equal("神识不足", p.Text(row + "/Toggle/Text"));
    }

    [Fact]
    public void WuJiLayerAndUse()
    {
        // Adding a skill from the catalogue is enough for it to appear in the list.
        archive.AddItems(Game.CatalogueItem("烈焰掌"));
        p.Tap("Panels/PanelAttributes/WuJi");
        string row = "Tops/WuJiPanel/Panel/GeneralContent/Content/WuJi(Clone)";
        Assert.Equal("烈焰掌", p.Text(row + "/Name"));
        // Raising the layer spends 武学感悟 and leaves 1400.
        p.Tap(row + "/NextButton");
        Assert.Equal(1, archive.myWujis[0].currLayer);
        Assert.Equal(1400, archive.wuxueGanwu);
        p.Tap(row + "/Toggle");
        Assert.True(archive.myWujis[0].onUse);
    }

    [Fact]
    public void BagFiltersShowsAndLearns()
    {
        // Every catalogue item goes into the bag, so each filter has items to drop.
        foreach (Item item in Constant.AllItems) archive.AddItems(item);
        p.Tap("BottomToggles/Toggle (5)");
        string cells = "Panels/PanelBag/Bag/GeneralContent/Content/Item";
        Assert.Equal("灵鱼", p.Text(cells + "/Name"));
        Assert.Equal("长春功", p.Text(cells + " (1)/Name"));
        // The kind filter keeps only the technique.
        p.Tap("Panels/PanelBag/ChooseToggles/Toggle (4)");
        Assert.Equal("长春功", p.Text(cells + "/Name"));
        // The second cell is inactive once the filter leaves a single item.
        Assert.False(p.Shown(cells + " (1)"));
        // The cell button opens the item description, which lists the speed for each layer.
        p.Tap(cells + "/Button");
        Assert.Equal("道门入门功法，绵长悠远。\n此功法每层提供修炼速度：\n2， 4， 6， ", p.Text("Tops/ItemDescPanel/ItemDesc/Desc/Text"));
        // Learning from the description makes the item the archive's technique.
        p.Tap("Tops/ItemDescPanel/ItemDesc/GongFaButton");
        Assert.Equal("长春功", archive.gongFa.name);
    }

    [Fact]
    public void EventDialogRewardsAndEnds()
    {
        // Arriving at slot Button (23) starts a conversation.
        p.TravelTo("Button (23)");
        Assert.Equal("一位白发老者拦住了你：“年轻人，可愿入我玄天宗？”", p.Text("Tops/ConversationPanel/Panel/Question/Text"));
        // The first answer leads to a reward panel that lists the items.
        p.Tap("Tops/ConversationPanel/Panel/Answers/Button");
        Assert.Equal("烈焰掌", p.Text("Tops/ConversationPanel/Panel/RewardPanel/Panel/Item (1)/Name"));
        p.Tap("Tops/ConversationPanel/Panel/RewardPanel/ConfirmButton");
        // Confirming adds the rewards to the bag in this order and puts the skill into the skill
        // list.
        Assert.Equal(new[] { "长春功", "烈焰掌", "聚气丹" }, archive.itemList.ConvertAll(i => i.name));
        Assert.Equal("烈焰掌", archive.myWujis[0].name);
        Assert.Equal("“好生修炼，莫负此缘。”", p.Text("Tops/ConversationPanel/Panel/Question/Text"));
        // After the last line, a tap on the panel closes the conversation.
        p.Tap("Tops/ConversationPanel/Panel");
        Assert.False(p.Shown("Tops/ConversationPanel"));
    }

    [Fact]
    public void FightFromAProfile()
    {
        // Reaches the fight through the profile of a group member; the first member in the list is
        // the opponent.
        p.Tap("Panels/PanelContacts/GeneralContent/Content/ContactKind/Toggle (1)");
        p.Tap("Panels/PanelContacts/GeneralContent/Content/Contacts/PanelGroup/Button");
        p.Tap("Tops/GroupTalkPanel/MenuButton");
        p.Tap("Tops/GroupTalkPanel/MenuPanel/Functions/Buttons/Button");
        p.Tap("Tops/GroupTalkPanel/MembersPanel/GeneralContent/Content/Person(Clone)");
        p.Tap("Tops/ProfilePanel/Functions/FightButton");
        Assert.Equal("50/50", p.Text(Fight + "TopInfo/Enemy/Hudun/Text"));
        // The first skill button is the normal attack.
        p.Tap(Fight + "WuJiArea/Wujis/Button");
        // A round plays out over timed steps, and four seconds covers the attacks of both sides.
        p.Wait(4);
        // The 7 damage dealt comes off the enemy's shield, taking it from 50 to 43.
        Assert.Equal("43/50", p.Text(Fight + "TopInfo/Enemy/Hudun/Text"));
        Assert.Contains("你打出一记普攻，对敌方造成\n<color=#0000CD>7</color>点伤害", p.Text(Fight + "TextArea/TextR"));
        Assert.Contains("敌方打出一记普攻，对你造成\n<color=#ff2121>25</color>点伤害", p.Text(Fight + "TextArea/TextE"));
        // The skill area is shown again after the round, so the next move can be chosen.
        Assert.True(p.Shown(Fight + "WuJiArea"));
    }

    [Fact]
    public void AndroidBridgeReachesTheActivity()
    {
        // Console output is captured because the Android bridge writes each call it passes on to
        // the console.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string method in new[] { "InitThirdPartySDK", "OnTaptapLogin", "OnBtnVideoClick", "OnBtnPictureClick", "JoinQQGroup", "getUniqueID", "KillProcess" })
                p.Send("ContactAndroid", method);
        }
        finally
        {
            // Console.Out is put back in the finally block, so a failing send does not leave later
            // tests writing into this buffer.
            Console.SetOut(console);
        }
        // Each game-side method reaches a differently named target, checked as that name followed
        // by a colon.
        foreach (string java in new[] { "initThirdPartySDK", "taptapLogin", "showVideoAd", "showAd", "joinQQGroup", "getUniqueID", "KillProcess" })
            Assert.Contains(java + ":", output.ToString());
        // KillProcess ends the player.
        Assert.True(Player.ended);
    }

    [Fact]
    public void TestButtonMovesTheClock30Days()
    {
        // The test command moves the archive clock by exactly 30 days.
        DateTime before = archive.time;
        p.Send("", "Test");
        Assert.Equal(before.AddDays(30), archive.time);
        // Eleven more commands make twelve in all, 360 days.
        for (int i = 1; i < 12; i++) p.Send("", "Test");
        // Switching away from the world panel and back redraws its time labels.
        p.Tap("BottomToggles/Toggle (4)");
        p.Tap("BottomToggles/Toggle (3)");
        // The age label counts the part year: 15 + 360/365 = 15.986, shown as 15.99, while the
        // stored age stays 15.
        Assert.Equal("年龄：15.99岁", p.Text("Panels/PanelWorld/Info/TimeArea/TimeAgeText"));
        Assert.Equal(15, archive.age);
    }
}
