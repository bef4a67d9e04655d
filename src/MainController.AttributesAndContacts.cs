/*
 * Sets up a new game on the shared archive, advances the game clock, and draws the attributes
 * panel and the contact screens: friend requests, friends, groups, profile and chat. Every method
 * reads or writes the one object returned by Archive.GetInstance(), and finds its UI by child
 * paths under panels such as PanelAttributes, ProfilePanel and FriendTalkPanel. NewGame seeds
 * stats, a starter group with scripted chat and two friend requests. Accepting a request in
 * ShowNewFriends moves it into friends, whose unanswered player lines FixedUpdate hands to
 * DelayReply. Lingqi added through AddLingQiAndDetermine is capped at the realm maximum, shown as
 * progress by RefreshAttributes and spent by the breakthrough roll in CalculateIfTupoSuccess.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using DG.Tweening;
using static PersonInfo;

public partial class MainController : MonoBehaviour
{
    //新游戏，NewGame
    private void NewGame()
    {
        // NewGame overwrites fields on the existing archive rather than building a new one, so any
        // field not set below keeps whatever value the archive already held.
        Archive data = Archive.GetInstance();
        //人物信息
        data.time = Archive.GetInstance().time.AddYears(1090);
        data.name = "李四";
        data.imgStr = RandomFaceStr();
        GameObject target = PanelAttributes.transform.Find("Border/Photo").gameObject;
        ShowCertainFace(data.imgStr, target, 240);
        data.age = 15;
        // Computed from the already shifted time, so bornTime is exactly age years (15) before the
        // new current time.
        data.bornTime = data.time.AddYears(-data.age);
        data.ageMax = 95;
        // RefreshAttributes reads fieldMaxArr[fieldIndex - 1] and fieldTextArr[fieldIndex + 1], so
        // fieldIndex must stay at least 1 and below the last table index; 3 picks fieldColors[3 /
        // 4] = fieldColors[0].
        data.fieldIndex = 3;
        data.lingQi = 1800;
        data.cultivateSpeed = 5;
        data.shenshi = 80;
        data.wuxueGanwu = 2000;
        data.tipoMax = 250;
        data.moveSpeed = 36;
        data.race = Race.虫族;
        data.lingGen = LingGen.金灵根;
        // Current and screen location are the same map node, reached by child indices from
        // Map.TopL; ShowOneLocation at the end of NewGame draws it.
        data.currLocation = Map.TopL.sonList[0].sonList[4].sonList[5].sonList[5];
        data.screenLocation = Map.TopL.sonList[0].sonList[4].sonList[5].sonList[5];

        //朋友信息
        List<Person> personList = new List<Person>();
        personList.Add(Person.CreatePerson(GetRandomId(), RandomFaceStr(), "张三", "小旋风", 26, 4, Race.人族, "").RequestInfo("", FriendSource.精确查找).AddPower(50, 300));
        personList[0].dWuQiList.Add(Constant.AllWuQi[11]);
        personList.Add(Person.CreatePerson(GetRandomId(), RandomFaceStr(), "李四", "及时雨", 32, 15, Race.人族, "50岁前立志结丹").RequestInfo("", FriendSource.精确查找));
        //聊天信息
        List<Talk> talkList = new List<Talk>();
        // Entries with a Person are drawn on the left with that person's face; entries with a null
        // person, created with true as the last argument, are the player's own lines and are drawn
        // on the right by DrawTalks.
        talkList.Add(Talk.CreateTalk(personList[1], "今天有点没精神", Archive.GetInstance().time, false));
        talkList.Add(Talk.CreateTalk(personList[0], "你个懒狗", Archive.GetInstance().time, false));
        talkList.Add(Talk.CreateTalk(personList[1], "？", Archive.GetInstance().time, false));
        talkList.Add(Talk.CreateTalk(personList[1], "管好你的嘴，小鬼", Archive.GetInstance().time, false));
        talkList.Add(Talk.CreateTalk(personList[0], "你能奈我何？", Archive.GetInstance().time, false));
        talkList.Add(Talk.CreateTalk(personList[0], "吃饭了吗", Archive.GetInstance().time, false));
        // These player lines live on the group's talkList, which FixedUpdate does not scan, so
        // they start no DelayReply.
        talkList.Add(Talk.CreateTalk(null, "没有", Archive.GetInstance().time, true));
        talkList.Add(Talk.CreateTalk(null, "大家和气一点", Archive.GetInstance().time, true));
        talkList.Add(Talk.CreateTalk(null, "下个月就是宗门大比了", Archive.GetInstance().time, true));

        //群聊信息
        Group group = new Group();
        group.id = GetRandomNo();
        group.name = "新手一群";
        group.imgStr = "headPhoto/g_22";
        group.personList = personList;
        group.talkList = talkList;

        data.myGroups.Add(group);

        // Each request's field value picks fieldTextArr[field] and fieldColors[field / 4] in
        // ShowNewFriends, so 2 uses color 0 and 15 uses color 3.
        data.friendRequests.Add(Person.CreatePerson(GetRandomId(), RandomFaceStr(), "张三", "小旋风", 26, 2, Race.龙族, "日日精进").RequestInfo("Hello", FriendSource.精确查找));
        data.friendRequests.Add(Person.CreatePerson(GetRandomId(), RandomFaceStr(), "李四", "及时雨", 32, 15, Race.人族, "50岁前立志结丹").RequestInfo("加个好友", FriendSource.精确查找));

        AddWuQiAndSort(WuQi.Clone(Constant.AllWuQi[11]));
        ShowOneLocation(data.currLocation);
    }
    //测试用
    public void Test()
    {
        Archive archive = Archive.GetInstance();

        // Jumps the archive clock 30 days in one step, bypassing the one-second ticks of
        // FixedUpdate.
        archive.time = archive.time.AddDays(30);
    }

    //游戏固定刷新
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the counter grows by that step
        // each call; the archive clock gains one second and the counter resets only when it lands
        // in the range from 1 up to 1.02.
        time += Time.deltaTime;
        if (time >= 1 && time < 1.02f)
        {
            time = 0;
            Archive archive = Archive.GetInstance();

            archive.time = archive.time.AddSeconds(1);

            // Each friend's player line (null person) that is not yet replied is marked replied
            // before its coroutine starts, so one line starts DelayReply once; two such lines from
            // one friend start two coroutines.
            for (int i = 0; i < archive.friends.Count; i++)
            {
                for (int j = 0; j < archive.friends[i].talkList.Count; j++)
                {
                    if (archive.friends[i].talkList[j].person == null && archive.friends[i].talkList[j].hasReplied == false)
                    {
                        archive.friends[i].talkList[j].hasReplied = true;
                        StartCoroutine(DelayReply(archive.friends[i]));
                    }
                }
            }
        }
    }
    //刷新属性信息
    private void RefreshAttributes()
    {
        // Every label is rebuilt from the archive on each call and nothing is cached, so this must
        // run again after any archive change to keep the panel in step.
        Archive archive = Archive.GetInstance();
        //数值属性
        PanelAttributes.transform.Find("Border/Name").GetComponent<Text>().text = archive.name;
        PanelAttributes.transform.Find("Infos/AgeText").GetComponent<Text>().text = archive.age.ToString();
        PanelAttributes.transform.Find("Infos/AgeMaxText").GetComponent<Text>().text = archive.ageMax.ToString();
        // Race and LingGen colors are looked up by the enum's integer value, so the color tables
        // must have an entry for every enum member.
        PanelAttributes.transform.Find("Infos/Race").GetComponent<Image>().color = PersonConst.RaceColors[(int)archive.race];
        PanelAttributes.transform.Find("Infos/Race/Text").GetComponent<Text>().color = PersonConst.RaceColors[(int)archive.race];
        PanelAttributes.transform.Find("Infos/Race/Text").GetComponent<Text>().text = archive.race.ToString();
        PanelAttributes.transform.Find("Infos/LingGen").GetComponent<Image>().color = PersonConst.LingGenColors[(int)archive.lingGen];
        PanelAttributes.transform.Find("Infos/LingGen/Text").GetComponent<Text>().color = PersonConst.LingGenColors[(int)archive.lingGen];
        PanelAttributes.transform.Find("Infos/LingGen/Text").GetComponent<Text>().text = archive.lingGen.ToString();
        // fieldIndex / 4 makes four consecutive realms share a color: indices 0 to 3 use color 0,
        // 4 to 7 use color 1.
        PanelAttributes.transform.Find("Infos/Field").GetComponent<Image>().color = PersonConst.fieldColors[archive.fieldIndex / 4];
        PanelAttributes.transform.Find("Infos/Field/Text").GetComponent<Text>().text = PersonConst.fieldTextArr[archive.fieldIndex];

        //数值属性
        valueTexts[0].text = SimpNum(archive.lingQi).ToString();
        // Only even slots of valueTexts are written; slots 12 to 22 are cleared to empty strings
        // on every refresh.
        valueTexts[2].text = archive.cultivateSpeed.ToString();
        // Integer division: with lingQi 1800, slot 4 shows 180 and slot 6 shows 18.
        valueTexts[4].text = SimpNum(archive.lingQi / 10).ToString();
        valueTexts[6].text = SimpNum(archive.lingQi / 100).ToString();
        valueTexts[8].text = SimpNum(archive.tipoMax).ToString();
        valueTexts[10].text = archive.shenshi.ToString();
        valueTexts[12].text = "";
        valueTexts[14].text = "";
        valueTexts[16].text = "";
        valueTexts[18].text = "";
        valueTexts[20].text = "";
        valueTexts[22].text = "";

        //境界信息
        long currVal = archive.lingQi - PersonConst.fieldMaxArr[archive.fieldIndex - 1];
        // currVal is lingqi above the previous realm's maximum and needVal is the span of the
        // current realm; if fieldMaxArr held 1000 and 2000 around lingQi 1800, that gives 800 of
        // 1000, a fill of 0.8.
        long needVal = PersonConst.fieldMaxArr[archive.fieldIndex] - PersonConst.fieldMaxArr[archive.fieldIndex - 1];
        PanelAttributes.transform.Find("FieldBg/FieldCircle").GetComponent<Image>().fillAmount = (float)currVal / needVal;
        PanelAttributes.transform.Find("FieldBg/FieldText").GetComponent<Text>().text = "当前境界：" + PersonConst.fieldTextArr[archive.fieldIndex];
        PanelAttributes.transform.Find("FieldBg/FieldText/HaveText").GetComponent<Text>().text = SimpNum(currVal).ToString();
        PanelAttributes.transform.Find("FieldBg/FieldText/NeedText").GetComponent<Text>().text = SimpNum(needVal).ToString();
        // The format keeps at most one decimal: 80.0 prints as "80" and 33.33 as "33.3".
        PanelAttributes.transform.Find("FieldBg/PercentText").GetComponent<Text>().text = (100f * currVal / needVal).ToString("0.#") + "%";
        PanelAttributes.transform.Find("FieldBg/FieldText/NextText").GetComponent<Text>().text = "下一境界：" + PersonConst.fieldTextArr[archive.fieldIndex + 1];
        // AddLingQiAndDetermine caps lingQi at fieldMaxArr[fieldIndex], so through that path
        // currVal reaches needVal at most and the button appears exactly at the cap.
        if (currVal >= needVal)
        {
            TupoButton.gameObject.SetActive(true);
        }
        else
        {
            TupoButton.gameObject.SetActive(false);
        }

        //功法信息
        if (archive.gongFa == null)
        {
            // With no gongFa, the sprite is cleared and the layer label emptied so nothing from a
            // previously shown gongFa stays visible.
            PanelAttributes.transform.Find("GongFa/Image/Photo").GetComponent<Image>().sprite = null;
            PanelAttributes.transform.Find("GongFa/Image/Name").GetComponent<Text>().text = "未修炼功法";
            PanelAttributes.transform.Find("GongFa/Image/Text").GetComponent<Text>().text = "";
        }
        else
        {
            PanelAttributes.transform.Find("GongFa/Image/Photo").GetComponent<Image>().sprite = Resources.Load<Sprite>(archive.gongFa.imgUrl);
            PanelAttributes.transform.Find("GongFa/Image/Name").GetComponent<Text>().text = archive.gongFa.name;
            // currLayer is shown plus one: currLayer 2 with 9 layers reads "3/9".
            PanelAttributes.transform.Find("GongFa/Image/Text").GetComponent<Text>().text = (archive.gongFa.currLayer + 1) + "/" + archive.gongFa.layers + "\n层";
        }

        //武器信息
        List<WuQi> onUseList = GetOnUseWuQiList();
        // Weapon slots are fixed at eight, so wqImages needs at least eight entries and weapons
        // past the eighth are not shown.
        for (int i = 0; i < 8; i++)
        {
            if (onUseList.Count > i)
            {
                wqImages[i].gameObject.SetActive(true);
                wqImages[i].transform.Find("Bg").GetComponent<Image>().color = Constant.LevelColors[onUseList[i].level];
                wqImages[i].transform.Find("Photo").GetComponent<Image>().sprite = Resources.Load<Sprite>(onUseList[i].imgUrl);
                // After taking the sprite's native size, the longer side is scaled to 100 and the
                // aspect kept: 200x50 becomes 100x25, and 50x200 becomes 25x100.
                wqImages[i].transform.Find("Photo").GetComponent<Image>().SetNativeSize();
                Vector2 imageSize = wqImages[i].transform.Find("Photo").GetComponent<RectTransform>().sizeDelta;
                if (imageSize.x >= imageSize.y)
                {
                    wqImages[i].transform.Find("Photo").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100 * imageSize.y / imageSize.x);
                }
                else
                {
                    wqImages[i].transform.Find("Photo").GetComponent<RectTransform>().sizeDelta = new Vector2(100 * imageSize.x / imageSize.y, 100);
                }
                wqImages[i].transform.Find("Name").GetComponent<Text>().text = onUseList[i].name;
            }
            else
            {
                wqImages[i].gameObject.SetActive(false);
            }
        }

        //武技信息
        List<Wuji> onUseWujiList = GetOnUseWujiList();
        // Unlike the weapon loop, the skill slot count follows wjImages.Length.
        for (int i = 0; i < wjImages.Length; i++)
        {
            if (onUseWujiList.Count > i)
            {
                wjImages[i].gameObject.SetActive(true);
                wjImages[i].transform.Find("Photo").GetComponent<Image>().sprite = Resources.Load<Sprite>(onUseWujiList[i].imgUrl);
                wjImages[i].transform.Find("Name").GetComponent<Text>().text = onUseWujiList[i].name;
                wjImages[i].transform.Find("Text").GetComponent<Text>().text = (onUseWujiList[i].currLayer + 1) + "/" + onUseWujiList[i].layers + "\n层";
            }
            else
            {
                wjImages[i].gameObject.SetActive(false);
            }
        }
    }

    //新增灵气
    public void AddLingQiAndDetermine(long num)
    {
        Archive archive = Archive.GetInstance();

        // num is added without a sign check; the result is then capped at the current realm's
        // maximum, so 1800 plus 500 against a maximum of 2000 ends at 2000.
        archive.lingQi += num;

        if (archive.lingQi >= PersonConst.fieldMaxArr[archive.fieldIndex])
        {
            archive.lingQi = PersonConst.fieldMaxArr[archive.fieldIndex];
            // Only shows the button and rate; RefreshAttributes hides the button again once lingqi
            // is below the threshold. The rate text is the raw table value for the realm being
            // entered, fieldIndex + 1.
            TupoButton.gameObject.SetActive(true);
            PanelAttributes.transform.Find("FieldBg/TupoRateText").gameObject.SetActive(true);
            PanelAttributes.transform.Find("FieldBg/TupoRateText").GetComponent<Text>().text = "突破几率：" + PersonConst.probabilityArr[(archive.fieldIndex + 1)];
        }
    }

    //判定突破结果
    private bool CalculateIfTupoSuccess()
    {
        // The float roll is truncated to a whole number. The check uses <, so a table value of 50
        // succeeds on 0 through 49. The table entry is the one for the realm being entered,
        // fieldIndex + 1.
        int num = (int)Random.Range(0f, 100f);
        Archive archive = Archive.GetInstance();
        if (num < PersonConst.probabilityArr[archive.fieldIndex + 1])
        {
            // fieldIndex is raised first, so every table lookup below uses the newly entered
            // realm.
            archive.fieldIndex++;

            //新旧数据
            int i = archive.fieldIndex;
            long oldLingQi = archive.lingQi;
            // Realms 12, 16, up to 40 are the first index of a new fieldColors group (index / 4)
            // and multiply lingqi by 1.4; others by 1.1. The product is computed in float and
            // truncated, so 2000 becomes 2800 or 2200.
            if (i == 12 || i == 16 || i == 20 || i == 24 || i == 28 || i == 32 || i == 36 || i == 40)
            {
                archive.lingQi = (long)(archive.lingQi * 1.4f);
            }
            else
            {
                archive.lingQi = (long)(archive.lingQi * 1.1f);
            }
            int oldAgeMax = archive.ageMax;
            // Lifespan adds the table entry to the old maximum, while speed, tipo and shenshi on
            // the next lines are replaced by the new realm's table values.
            archive.ageMax = archive.ageMax + PersonConst.ageArr[archive.fieldIndex];
            int oldCultivateSpeed = archive.cultivateSpeed;
            archive.cultivateSpeed = PersonConst.cultivateSpeedArr[archive.fieldIndex];
            long oldTipo = archive.tipo;
            archive.tipo = PersonConst.tipoArr[archive.fieldIndex];
            int oldShenshi = archive.shenshi;
            archive.shenshi = PersonConst.shenshiArr[archive.fieldIndex];

            // Built only on success, with rich-text color tags highlighting each new value next to
            // its old one.
            TupoDescText.text = "<b>晋级后</b>\n灵       气：" + oldLingQi + "  ==>  <color=#0000cd>" + archive.lingQi + "</color>"
                + "\n寿       元：    " + oldAgeMax + "  ==>  <color=#0000cd>" + archive.ageMax + "</color>"
                + "\n修炼速度：    " + oldCultivateSpeed + "  ==>  <color=#0000cd>" + archive.cultivateSpeed + "</color>"
                + "\n体       魄：    " + oldTipo + "  ==>  <color=#0000cd>" + archive.tipo + "</color>"
                + "\n神       识：    " + oldShenshi + "  ==>  <color=#0000cd>" + archive.shenshi + "</color>";

            return true;
        }
        else
        {
            // On failure fieldIndex is unchanged and lingqi drops to the previous realm's maximum,
            // so RefreshAttributes then shows currVal 0 and an empty progress circle.
            archive.lingQi = PersonConst.fieldMaxArr[archive.fieldIndex - 1];
            return false;
        }
    }

    //新朋友信息
    private void ShowNewFriends()
    {
        transform.Find("Tops/NewFriendPanel").gameObject.SetActive(true);

        Archive archive = Archive.GetInstance();
        // RequestButtons come in pairs: even index i is the card for request i / 2 and i + 1 is
        // its accept button, so indices 4 and 5 serve request 2.
        for (int i = 0; i < RequestButtons.Length; i++)
        {
            if (i % 2 == 0)
            {
                if (archive.friendRequests.Count > (i / 2))
                {
                    RequestButtons[i].gameObject.SetActive(true);
                    GameObject target = RequestButtons[i].transform.Find("Bg/Photo").gameObject;
                    ShowCertainFace(archive.friendRequests[i / 2].imgStr, target, 130);
                    RequestButtons[i].transform.Find("Field").GetComponent<Image>().color = PersonConst.fieldColors[archive.friendRequests[i / 2].field / 4];
                    RequestButtons[i].transform.Find("Field/Text").GetComponent<Text>().text = PersonConst.fieldTextArr[archive.friendRequests[i / 2].field];
                    RequestButtons[i].transform.Find("Name").GetComponent<Text>().text = archive.friendRequests[i / 2].name;
                    RequestButtons[i].transform.Find("Text").GetComponent<Text>().text = archive.friendRequests[i / 2].helloWords;
                    if (archive.friendRequests[i / 2].hasAgreed)
                    {
                        // An already accepted request stays in friendRequests; its card is still
                        // drawn but its accept button is hidden.
                        RequestButtons[i + 1].gameObject.SetActive(false);
                    }
                    else
                    {
                        RequestButtons[i + 1].gameObject.SetActive(true);
                    }
                }
                else
                {
                    RequestButtons[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // Clearing listeners first stops repeated openings from stacking handlers; num
                // copies i so each closure keeps its own index rather than the shared loop
                // variable.
                RequestButtons[i].onClick.RemoveAllListeners();
                int num = i;
                RequestButtons[i].onClick.AddListener(delegate
                {
                    //发送好友请求时的第一次聊天信息
                    Talk talk = Talk.CreateTalk(archive.friendRequests[num / 2], archive.friendRequests[num / 2].helloWords, Archive.GetInstance().time, false);
                    // Accepting adds the greeting as the first chat line with the requester as
                    // speaker, then adds the same Person object to friends and marks it agreed;
                    // the request itself stays in friendRequests.
                    archive.friendRequests[num / 2].talkList.Add(talk);
                    //加入好友列表
                    archive.friends.Add(archive.friendRequests[num / 2]);
                    archive.friendRequests[num / 2].hasAgreed = true;

                    // Hiding the accept button right away keeps a second click from adding the
                    // same person to friends again.
                    RequestButtons[num].gameObject.SetActive(false);
                });
            }
        }
    }
    //好友信息
    private void ShowFriendsList()
    {
        Archive archive = Archive.GetInstance();
        // One button per friend up to FriendButtons.Length; friends beyond that are not listed.
        for (int i = 0; i < FriendButtons.Length; i++)
        {
            if (archive.friends.Count > i)
            {
                FriendButtons[i].gameObject.SetActive(true);
                GameObject target = FriendButtons[i].transform.Find("Bg/Photo").gameObject;
                ShowCertainFace(archive.friends[i].imgStr, target, 130);
                FriendButtons[i].transform.Find("Field").GetComponent<Image>().color = PersonConst.fieldColors[archive.friends[i].field / 4];
                FriendButtons[i].transform.Find("Field/Text").GetComponent<Text>().text = PersonConst.fieldTextArr[archive.friends[i].field];
                FriendButtons[i].transform.Find("Name").GetComponent<Text>().text = archive.friends[i].name;
                FriendButtons[i].transform.Find("Text").GetComponent<Text>().text = archive.friends[i].sign + "\n[在线]";
                // num pins the friend index for the click handler, which opens that friend's
                // profile.
                int num = i;
                FriendButtons[i].onClick.RemoveAllListeners();
                FriendButtons[i].onClick.AddListener(delegate
                {
                    ShowPersonProfile(archive.friends[num]);
                });
            }
            else
            {
                FriendButtons[i].gameObject.SetActive(false);
            }
        }
    }

    //群聊
    private void ShowGroupsList()
    {
        Archive archive = Archive.GetInstance();
        for (int i = 0; i < GroupButtons.Length; i++)
        {
            if (archive.myGroups.Count > i)
            {
                GroupButtons[i].gameObject.SetActive(true);
                // Every group button gets the same fixed sprite path; group.imgStr is not read
                // here.
                GroupButtons[i].transform.Find("Bg/Photo").GetComponent<Image>().sprite = Resources.Load<Sprite>("headPhoto/r_22");
                GroupButtons[i].transform.Find("Name").GetComponent<Text>().text = archive.myGroups[i].name;
                int num = i;
                GroupButtons[i].onClick.RemoveAllListeners();
                GroupButtons[i].onClick.AddListener(delegate
                {
                    ShowGroupTalkPanel(archive.myGroups[num]);
                });
            }
            else
            {
                GroupButtons[i].gameObject.SetActive(false);
            }
        }
    }

    //展开对面信息框
    private void ShowPersonProfile(Person person)
    {
        // Each call rebinds the close, message and fight buttons to this person, replacing the
        // handlers of the previously shown profile.
        ProfilePanel.SetActive(true);

        GameObject target = ProfilePanel.transform.Find("Bg/Photo").gameObject;
        ShowCertainFace(person.imgStr, target, 300);
        ProfilePanel.transform.Find("Name").GetComponent<Text>().text = person.name;
        ProfilePanel.transform.Find("NickName").GetComponent<Text>().text = person.nickName;
        ProfilePanel.transform.Find("ID").GetComponent<Text>().text = person.id;

        ProfilePanel.transform.Find("Labels/Race").GetComponent<Image>().color = PersonConst.RaceColors[(int)person.race];
        ProfilePanel.transform.Find("Labels/Race/Text").GetComponent<Text>().color = PersonConst.RaceColors[(int)person.race];
        ProfilePanel.transform.Find("Labels/Race/Text").GetComponent<Text>().text = person.race.ToString();
        ProfilePanel.transform.Find("Labels/Field").GetComponent<Image>().color = PersonConst.fieldColors[person.field / 4];
        ProfilePanel.transform.Find("Labels/Field/Text").GetComponent<Text>().text = PersonConst.fieldTextArr[person.field];

        Button closeButton = ProfilePanel.transform.Find("CloseButton").GetComponent<Button>();
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(delegate
        {
            ProfilePanel.SetActive(false);
        });

        Button sendMessageButton = ProfilePanel.transform.Find("Functions/SendMessageButton").GetComponent<Button>();
        sendMessageButton.onClick.RemoveAllListeners();
        sendMessageButton.onClick.AddListener(delegate
        {
            ProfilePanel.SetActive(false);
            ShowFriendTalkPanel(person);
        });

        Button fightButton = ProfilePanel.transform.Find("Functions/FightButton").GetComponent<Button>();
        fightButton.onClick.RemoveAllListeners();
        fightButton.onClick.AddListener(delegate
        {
            ProfilePanel.SetActive(false);
            Fight(person);
        });

        // The word-sending panel is closed whenever a profile opens, so it does not stay over the
        // new panel.
        SendWordsFriendPanel.SetActive(false);
    }

    private void ShowFriendTalkPanel(Person person)
    {
        // Clears the unread count and records the open chat's person on the archive before
        // drawing.
        ClearPersonNotReadNum(person);

        Archive archive = Archive.GetInstance();
        archive.currTalkPerson = person;

        FriendTalkPanel.SetActive(true);
        string showName = person.name;
        // The nickname is placed before the name, separated by two spaces, only when it is
        // non-null and non-empty.
        if (person.nickName != null && person.nickName.Equals("") == false)
        {
            showName = person.nickName + "  " + showName;
        }
        FriendTalkPanel.transform.Find("TopArea/Text").GetComponent<Text>().text = showName;

        Button closeButton = FriendTalkPanel.transform.Find("CloseButton").GetComponent<Button>();
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(delegate
        {
            FriendTalkPanel.SetActive(false);
            // Closing refreshes the message list so its display reflects the unread count cleared
            // on opening.
            FreshMessageList();
        });

        Button inputBox = FriendTalkPanel.transform.Find("InputBox").GetComponent<Button>();
        inputBox.onClick.RemoveAllListeners();
        inputBox.onClick.AddListener(delegate
        {
            SendWordsFriendPanel.SetActive(true);
        });

        // The friend chat draws from the person's own talkList, separate from any group's list.
        DrawTalks(FriendTalkPanel.transform.Find("Talks/GeneralContent/Content"), person.talkList);
    }

    /// <summary>
    /// Draws a chat's lines in talkContent, the speaker's face on the left and the player's lines
    /// on the right; the friend chat and the group chat both draw through it.
    /// </summary>
    private void DrawTalks(Transform talkContent, List<Talk> talkList)
    {
        //聊天消息，清空大框架内容物
        // Children are removed from the last index down, so removing one does not shift the
        // indices still to visit.
        for (int i = talkContent.childCount - 1; i >= 0; i--)
        {
            Destroy(talkContent.GetChild(i).gameObject);
        }
        //聊天消息
        float num = 0;
        // Lines are placed from the last entry to the first, each higher than the one before, so
        // the last entry sits lowest; two short lines end at y 155 and 310.
        for (int i = talkList.Count - 1; i >= 0; i--)
        {
            if (talkList[i].person != null)
            {
                num = CreateOneFriendTalkLeft(talkContent, talkList[i].person, talkList[i].str, num);
            }
            else
            {
                num = CreateOneFriendTalkRight(talkContent, talkList[i].str, num);
            }
        }

        //信息过多，调整大框架的尺寸和位置
        if (num > 1500)
        {
            // Past 1500, the content is resized to height num + 100 and moved up by half that
            // height; below 1500 it keeps its current size and position.
            RectTransform bigRec = talkContent.GetComponent<RectTransform>();
            bigRec.sizeDelta = new Vector2(1080, num + 100);
            bigRec.anchoredPosition = new Vector2(0, bigRec.sizeDelta.y / 2);
        }
    }

    //聊天信息框，生成消息框
    private float CreateOneFriendTalkLeft(Transform talkContent, Person person, string str, float posiY)
    {
        //实例化出来
        GameObject go = Instantiate(Constant.MessageFriendL, talkContent);
        GameObject photo = go.transform.Find("Bg/Photo").gameObject;
        ShowCertainFace(person.imgStr, photo, 130);

        //调整信息框
        RectTransform rec = go.transform.Find("Talk").GetComponent<RectTransform>();
        // Up to 15 characters, width is 40 per character plus 60 and height 100 (10 characters
        // gives 460x100); longer text is 660 wide with lineNum = length / 15 + 1 lines, so 40
        // characters gives 3 lines and height 175.
        int num = str.Length;
        int lineNum = (num) / 15 + 1;
        if (num <= 15)
        {
            rec.sizeDelta = new Vector2(40 * num + 60, 100);
        }
        else
        {
            rec.sizeDelta = new Vector2(660, 25 * lineNum + 100);
        }
        // anchoredPosition is the bubble's center, so adding half the size puts its left edge 180
        // from the origin and its top 20 below it.
        rec.anchoredPosition = new Vector2(180 + rec.sizeDelta.x / 2, -20 - rec.sizeDelta.y / 2);
        go.transform.Find("Talk/Text").GetComponent<Text>().text = str;

        //调整偏移量
        Vector3 vector = go.transform.localPosition;
        // The returned value is both this message's y and the base for the next one: posiY plus
        // bubble height plus a 55 gap, so 0 with height 100 gives 155.
        float f = posiY + rec.sizeDelta.y + 55;
        go.GetComponent<RectTransform>().anchoredPosition = new Vector3(vector.x, f, vector.z);
        return f;
    }

    private float CreateOneFriendTalkRight(Transform talkContent, string str, float posiY)
    {
        GameObject go = Instantiate(Constant.MessageFriendR, talkContent);

        //调整信息框
        RectTransform rec = go.transform.Find("Talk").GetComponent<RectTransform>();
        // Sizing matches the left bubble, but no face is drawn and the bubble is mirrored to
        // negative x.
        int num = str.Length;
        int lineNum = (num) / 15 + 1;
        if (num <= 15)
        {
            rec.sizeDelta = new Vector2(40 * num + 60, 100);
        }
        else
        {
            rec.sizeDelta = new Vector2(660, 25 * lineNum + 100);
        }
        //注意正负
        rec.anchoredPosition = new Vector3(-180 - rec.sizeDelta.x / 2, -20 - rec.sizeDelta.y / 2, 0);
        go.transform.Find("Talk/Text").GetComponent<Text>().text = str;

        //调整偏移量
        Vector3 vector = go.transform.localPosition;
        // Uses the same stacking rule as the left bubble so both sides share one running offset in
        // DrawTalks.
        float f = posiY + rec.sizeDelta.y + 55;
        go.GetComponent<RectTransform>().anchoredPosition = new Vector3(vector.x, f, vector.z);
        return f;
    }
}
