/*
 * Sets up the main screen's UI. Awake fetches references, runs the Init method for each panel,
 * then attaches listeners to the bottom tab toggles, the phrase-category toggles and the
 * preset-phrase buttons for friend and group chats. Tabs switch panels by draw order: each handler
 * recolors its toggle, moves its panel to the last sibling and refreshes that panel. The
 * cultivation dialog built in InitPanelAttributes shares two captured locals between its start and
 * confirm buttons, so confirm applies whatever the last start press computed. Start runs after
 * every Awake, begins a new game and fires the world tab's handler so that panel is on top first.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class MainController : MonoBehaviour
{
    private void Awake()
    {
        // Parameterless GetComponent() is a member of this class rather than Unity's
        // GetComponent<T>; it runs before every Init method and listener below.
        GetComponent();
        InitPanelMessages();
        InitPanelContacts();
        InitPanelMoments();
        InitPanelWorld();
        InitPanelAttributes();
        InitPanelBag();


        // onValueChanged fires on both switching on and switching off, and the bool argument is
        // ignored. Colors read isOn, so a tab turning off goes black, but its SetAsLastSibling and
        // refresh calls still run. SetAsLastSibling moves the panel to the end of its parent's
        // children, which UGUI draws last, on top of the other panels.
        BottomToggles[0].onValueChanged.AddListener((b) =>
        {
            BottomToggles[0].GetComponent<Image>().color = BottomToggles[0].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[0].transform.Find("Text").GetComponent<Text>().color = BottomToggles[0].isOn ? Constant.MyBlue : Color.black;
            PanelMessages.transform.SetAsLastSibling();
            // The message list is rebuilt on every change of this toggle, including when it turns
            // off.
            FreshMessageList();
        });
        BottomToggles[1].onValueChanged.AddListener((b) =>
        {
            BottomToggles[1].GetComponent<Image>().color = BottomToggles[1].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[1].transform.Find("Text").GetComponent<Text>().color = BottomToggles[1].isOn ? Constant.MyBlue : Color.black;
            PanelContacts.transform.SetAsLastSibling();
        });
        BottomToggles[2].onValueChanged.AddListener((b) =>
        {
            BottomToggles[2].GetComponent<Image>().color = BottomToggles[2].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[2].transform.Find("Text").GetComponent<Text>().color = BottomToggles[2].isOn ? Constant.MyBlue : Color.black;
            PanelMoments.transform.SetAsLastSibling();
        });
        BottomToggles[3].onValueChanged.AddListener((b) =>
        {
            BottomToggles[3].GetComponent<Image>().color = BottomToggles[3].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[3].transform.Find("Text").GetComponent<Text>().color = BottomToggles[3].isOn ? Constant.MyBlue : Color.black;
            PanelWorld.transform.SetAsLastSibling();
            // A zero argument refreshes the top time display without advancing it; the cultivation
            // confirm handler passes days times 24 instead.
            UpdateTopTime(0);
        });
        BottomToggles[4].onValueChanged.AddListener((b) =>
        {
            BottomToggles[4].GetComponent<Image>().color = BottomToggles[4].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[4].transform.Find("Text").GetComponent<Text>().color = BottomToggles[4].isOn ? Constant.MyBlue : Color.black;
            PanelAttributes.transform.SetAsLastSibling();
            RefreshAttributes();
        });
        BottomToggles[5].onValueChanged.AddListener((b) =>
        {
            BottomToggles[5].GetComponent<Image>().color = BottomToggles[5].isOn ? Constant.MyBlue : Color.black;
            BottomToggles[5].transform.Find("Text").GetComponent<Text>().color = BottomToggles[5].isOn ? Constant.MyBlue : Color.black;
            PanelBag.transform.SetAsLastSibling();
            ShowItemsInBagByCondition();
        });

        // Each category handler raises the matching Kind child (index n goes with "Kind (n)",
        // index 0 with plain "Kind") so the active tab draws above its siblings.
        WordsKindToggles[0].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindToggles[0].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindToggles[0].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindToggles[1].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind (1)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindToggles[1].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindToggles[1].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindToggles[2].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind (2)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindToggles[2].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindToggles[2].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindToggles[3].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind (3)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindToggles[3].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindToggles[3].isOn ? Constant.MyBlue : Color.black;
        });


        // Requires Constant.wordFriendArr to have at least as many entries as SendWordsButtons. An
        // empty-string entry hides its button, and any other entry shows the button with that text
        // and wires a click.
        for (int i = 0; i < SendWordsButtons.Length; i++)
        {
            if (!Constant.wordFriendArr[i].Equals(""))
            {
                SendWordsButtons[i].gameObject.SetActive(true);
                SendWordsButtons[i].transform.Find("Text").GetComponent<Text>().text = Constant.wordFriendArr[i];
                // The for-loop variable i is shared by every iteration, so each closure needs its
                // own copy; capturing i directly would make every button read the value i has
                // after the loop ends.
                int temp = i;
                SendWordsButtons[i].onClick.AddListener(() =>
                {
                    SendWordsFriendPanel.SetActive(false);
                    Archive a = Archive.GetInstance();
                    // The clicked phrase becomes a Talk stamped with the archive's current time,
                    // is appended to the current friend's talk list, and the chat panel is redrawn
                    // from that list.
                    a.currTalkPerson.talkList.Add(Talk.CreateTalk(null, Constant.wordFriendArr[temp], Archive.GetInstance().time, true));
                    ShowFriendTalkPanel(a.currTalkPerson);
                });
            }
            else
            {
                SendWordsButtons[i].gameObject.SetActive(false);
            }
        }
        // After wiring, the first category is raised so it starts on top, whatever the hierarchy
        // order was.
        transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind/Kind").SetAsLastSibling();//把这个Toggle拉到最前面

        WordsKindGroupToggles[0].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindGroupToggles[0].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindGroupToggles[0].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindGroupToggles[1].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind (1)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindGroupToggles[1].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindGroupToggles[1].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindGroupToggles[2].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind (2)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindGroupToggles[2].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindGroupToggles[2].isOn ? Constant.MyBlue : Color.black;
        });
        WordsKindGroupToggles[3].onValueChanged.AddListener((b) =>
        {
            transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind (3)").SetAsLastSibling();//把这个Toggle拉到最前面
            Text text = WordsKindGroupToggles[3].transform.Find("Text").GetComponent<Text>();
            text.color = WordsKindGroupToggles[3].isOn ? Constant.MyBlue : Color.black;
        });

        // Same pattern as the friend phrases, but it reads wordGroupArr and appends to the current
        // group's talk list; wordGroupArr must be at least as long as SendWordsGroupButtons.
        for (int i = 0; i < SendWordsGroupButtons.Length; i++)
        {
            if (!Constant.wordGroupArr[i].Equals(""))
            {
                SendWordsGroupButtons[i].gameObject.SetActive(true);
                SendWordsGroupButtons[i].transform.Find("Text").GetComponent<Text>().text = Constant.wordGroupArr[i];
                int temp = i;
                SendWordsGroupButtons[i].onClick.AddListener(() =>
                {
                    SendWordsGroupPanel.SetActive(false);
                    Archive a = Archive.GetInstance();
                    a.currTalkGroup.talkList.Add(Talk.CreateTalk(null, Constant.wordGroupArr[temp], Archive.GetInstance().time, true));
                    ShowGroupTalkPanel(a.currTalkGroup);
                });
            }
            else
            {
                SendWordsGroupButtons[i].gameObject.SetActive(false);
            }
        }
        transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind/Kind").SetAsLastSibling();//把这个Toggle拉到最前面

    }

    private void InitPanelMessages()
    {

    }
    private void InitPanelContacts()
    {
        // Collected once at init. GetComponentsInChildren skips inactive children by default, and
        // buttons added later are not in this array.
        RequestButtons =
            transform.Find("Tops/NewFriendPanel/GeneralContent/Content").GetComponentsInChildren<Button>();
        NewFriendButton.onClick.AddListener(() => { ShowNewFriends(); });

        transform.Find("Tops/NewFriendPanel/CloseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.Find("Tops/NewFriendPanel").gameObject.SetActive(false);
                ShowFriendsList();
            });

        // Fills the friend list before any contact toggle has changed.
        ShowFriendsList();
        ContactKindToggles[0].onValueChanged.AddListener((a) =>
        {
            PanelFriend.transform.SetAsLastSibling();
            Text text = ContactKindToggles[0].transform.Find("Text").GetComponent<Text>();
            text.color = ContactKindToggles[0].isOn ? Constant.MyBlue : Color.black;
            ShowFriendsList();
        });
        ContactKindToggles[1].onValueChanged.AddListener((a) =>
        {
            PanelGroup.transform.SetAsLastSibling();
            Text text = ContactKindToggles[1].transform.Find("Text").GetComponent<Text>();
            text.color = ContactKindToggles[1].isOn ? Constant.MyBlue : Color.black;
            ShowGroupsList();
        });
        ContactKindToggles[2].onValueChanged.AddListener((a) =>
        {
            // The device tab only raises its panel and recolors; unlike the friend and group tabs
            // it refreshes no list.
            PanelDevice.transform.SetAsLastSibling();
            Text text = ContactKindToggles[2].transform.Find("Text").GetComponent<Text>();
            text.color = ContactKindToggles[2].isOn ? Constant.MyBlue : Color.black;
        });
    }

    private void InitPanelMoments()
    {

    }

    private void InitPanelWorld()
    {
        PanelWorld.transform.Find("Info/TimeArea/TimeDescButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/TimeDescPanel").gameObject.SetActive(true);
        });

        // If a map detail is showing, the first press only closes it. Otherwise the view climbs
        // one level via father and the button hides once the new location's parent has no parent.
        // Example: root→A→B viewing B: screenLocation becomes A, A.father is root, root.father is
        // null, so the button hides.
        UpperButton.onClick.AddListener(() =>
        {
            Archive a = Archive.GetInstance();
            if (lastDetailLocation != null && MapDetail != null && MapDetail.activeSelf)
            {
                MapDetail.SetActive(false);
            }
            else
            {
                a.screenLocation = a.screenLocation.father;
                if (a.screenLocation.father.father == null)
                {
                    UpperButton.gameObject.SetActive(false);
                }
                ShowOneLocation(a.screenLocation);
                DestiMarker.SetActive(false);
                ConfirmGoToPanel.SetActive(false);
            }
        });
    }

    private void InitPanelAttributes()
    {
        // valueTexts is read in pairs and only the odd-indexed entry of each pair gets a name
        // here, so it needs at least twice as many entries as valueNames.
        for (int i = 0; i < valueNames.Length; i++)
        {
            valueTexts[i * 2 + 1].text = valueNames[i];
        }

        PanelAttributes.transform.Find("GongFa").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowGongFaPanel();
            print("click gongfa");
        });
        PanelAttributes.transform.Find("WuQi").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowWuQiPanel();
        });
        PanelAttributes.transform.Find("WuJi").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowWuJiPanel();
        });

        var inputs = transform.Find("Tops/CultivatePanel/Panel/Border/NumArea").GetComponentsInChildren<InputField>();
        PanelAttributes.transform.Find("FieldBg/CultivateButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/CultivatePanel").gameObject.SetActive(true);
            inputs[0].text = "0";
            inputs[1].text = "0";
            inputs[2].text = "0";

            // Days still needed = (max qi for the current realm index − current qi) / speed, with
            // integer division dropping the remainder. Example: 800 remaining at speed 2 gives 400
            // days, which displays as 1 year (400/365), 1 month (35/30) and 5 days (35%30). Zero
            // parts are left out.
            long nums = (PersonConst.fieldMaxArr[Archive.GetInstance().fieldIndex] - Archive.GetInstance().lingQi) / Archive.GetInstance().cultivateSpeed;
            Text text = transform.Find("Tops/CultivatePanel/Panel/Border/NeedTimeText").GetComponent<Text>();
            text.text = "以当前修炼速度，预计还需要";
            if (nums / 365 > 0) text.text += nums / 365 + "年";
            if (nums % 365 / 30 > 0) text.text += nums % 365 / 30 + "个月";
            if (nums % 365 % 30 > 0) text.text += nums % 365 % 30 + "日";
            text.text += "\n到达100%当前境界最大灵气";
        });

        transform.Find("Tops/CultivatePanel/CloseButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/CultivatePanel").gameObject.SetActive(false);
        });

        // Caps by input index: years up to 999999999, months 12, days 30.
        var max = new int[] { 999999999, 12, 30, 12 };
        for (int i = 0; i < inputs.Length; i++)
        {
            int temp = i;
            var addBtn = inputs[temp].transform.Find("Button").GetComponent<Button>();
            addBtn.onClick.AddListener(() =>
            {
                // The field text is parsed and stepped by one, then clamped to the index's cap
                // (plus) or to 0 (minus).
                int value = Convert.ToInt32(inputs[temp].text) + 1;
                inputs[temp].text = (value > max[temp]) ? max[temp].ToString() : value.ToString();
            });
            var minusBtn = inputs[temp].transform.Find("Button (1)").GetComponent<Button>();
            minusBtn.onClick.AddListener(() =>
            {
                int value = Convert.ToInt32(inputs[temp].text) - 1;
                inputs[temp].text = (value < 0) ? "0" : value.ToString();
            });
        }

        var btns = transform.Find("Tops/CultivatePanel/Panel/Border/OperateArea").GetComponentsInChildren<Button>();
        // OperateArea buttons come in groups of five per input: reset to 0, small minus, small
        // plus, large minus, large plus. Years step by 10/100, days by 5/10 and months by 4/8.
        // Example: days at 27 plus 10 gives 37, which clamps to 30.
        for (int i = 0; i < btns.Length / 5; i++)
        {
            int temp = i;
            btns[temp * 5].onClick.AddListener(() =>
            {
                inputs[temp].text = "0";
            });
            btns[temp * 5 + 1].onClick.AddListener(() =>
            {
                int value = Convert.ToInt32(inputs[temp].text) - 4;
                if (temp == 0) value = Convert.ToInt32(inputs[temp].text) - 10;
                if (temp == 2) value = Convert.ToInt32(inputs[temp].text) - 5;
                inputs[temp].text = (value < 0) ? "0" : value.ToString();
            });
            btns[temp * 5 + 2].onClick.AddListener(() =>
            {
                int value = Convert.ToInt32(inputs[temp].text) + 4;
                if (temp == 0) value = Convert.ToInt32(inputs[temp].text) + 10;
                if (temp == 2) value = Convert.ToInt32(inputs[temp].text) + 5;
                inputs[temp].text = (value > max[temp]) ? max[temp].ToString() : value.ToString();
            });
            btns[temp * 5 + 3].onClick.AddListener(() =>
            {
                int value = Convert.ToInt32(inputs[temp].text) - 8;
                if (temp == 0) value = Convert.ToInt32(inputs[temp].text) - 100;
                if (temp == 2) value = Convert.ToInt32(inputs[temp].text) - 10;
                inputs[temp].text = (value < 0) ? "0" : value.ToString();
            });
            btns[temp * 5 + 4].onClick.AddListener(() =>
            {
                int value = Convert.ToInt32(inputs[temp].text) + 8;
                if (temp == 0) value = Convert.ToInt32(inputs[temp].text) + 100;
                if (temp == 2) value = Convert.ToInt32(inputs[temp].text) + 10;
                inputs[temp].text = (value > max[temp]) ? max[temp].ToString() : value.ToString();
            });
        }

        // Both locals are captured by the start and confirm closures, so they carry values from
        // the start press to the confirm press.
        long totalLingQi = 0;
        long cultivate_days = 0;
        transform.Find("Tops/CultivatePanel/Panel/Border/StartCultivateButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel").gameObject.SetActive(true);
            // Months count as 30 days and years as 365. Example: 1 year, 2 months, 3 days = 365 +
            // 60 + 3 = 428 days.
            cultivate_days = Convert.ToInt64(inputs[0].text) * 365 + Convert.ToInt64(inputs[1].text) * 30 + Convert.ToInt64(inputs[2].text);
            transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel/Panel/TimeText").GetComponent<Text>().text =
                inputs[0].text + "年" + inputs[1].text + "个月" + inputs[2].text + "日";
            // The day total is long arithmetic, so the years field's maximum does not overflow.
            totalLingQi = cultivate_days * Archive.GetInstance().cultivateSpeed ;
            transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel/Panel/NumText").GetComponent<Text>().text
                = totalLingQi.ToString();
        });
        transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel/Panel/ConfirmButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel").gameObject.SetActive(false);
            transform.Find("Tops/CultivatePanel").gameObject.SetActive(false);
            // Qi is applied first, then the clock advances by the cultivated days converted to
            // hours.
            AddLingQiAndDetermine(totalLingQi);
            UpdateTopTime(cultivate_days * 24);
        });
        transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel/Panel/CancelButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            transform.Find("Tops/CultivatePanel/Panel/ConfirmPanel").gameObject.SetActive(false);
        });

        // The breakthrough button opens the panel, clears the description and result texts and
        // hides the result box. It then spins two transforms for 20 seconds and starts a coroutine
        // that shows the breakthrough description.
        TupoButton.onClick.AddListener(() =>
        {
            transform.Find("Tops/TupoPanel").gameObject.SetActive(true);
            Transform cyc = transform.Find("Tops/TupoPanel/Panel/Border/Cyclone");
            Transform air = transform.Find("Tops/TupoPanel/Panel/Border/Air");
            TupoDescText.text = "";
            TupoResultText.text = "";
            TupoResultText.transform.parent.gameObject.SetActive(false);
            // Offsets are added to the current angles, so repeated presses spin on from wherever
            // the last tween left off. FastBeyond360 makes DOTween rotate through the full added
            // angle instead of taking the shortest path.
            Vector3 v1 = cyc.transform.localEulerAngles + new Vector3(900, 0, 900);
            Vector3 v2 = air.transform.localEulerAngles + new Vector3(4000, 0, 9000);
            cyc.DOLocalRotate(v1, 20f, RotateMode.FastBeyond360);
            air.DOLocalRotate(v2, 20f, RotateMode.FastBeyond360);

            StartCoroutine(ShowTupoDesc(PersonConst.GetTupoDesc()));
        });
    }

    private void InitPanelBag()
    {
        // The toggle index minus one is stored, so the first choice and level toggles set bagKind
        // and bagLevel to -1. The bag view re-filters on every change, both on and off.
        for (int i = 0; i < ChooseToggles.Length; i++)
        {
            int temp = i;
            ChooseToggles[i].onValueChanged.AddListener((a) =>
            {
                bagKind = temp - 1;
                ShowItemsInBagByCondition();
            });
        }
        for (int i = 0; i < LevelToggles.Length; i++)
        {
            int temp = i;
            LevelToggles[i].onValueChanged.AddListener((a) =>
            {
                bagLevel = temp - 1;
                ShowItemsInBagByCondition();
            });
        }
    }

    /// <summary>
    /// Start runs after every Awake, so the tab listeners already exist when Invoke is called.
    /// </summary>
    void Start()
    {
        print("加载了"+Conversation.eventConList.Count + "个事件");
        print("加载了"+Constant.AllItems.Count + "个物品");
        NewGame();
        UpdateTopTime(0);
        // Invoke runs the world tab's handler directly without changing isOn, so its colors follow
        // the toggle's existing isOn state, not the true passed in.
        BottomToggles[3].onValueChanged.Invoke(true);

        // The bag contents are built once here so the bag panel has content before its tab is
        // first chosen.
        ShowItemsInBagByCondition();
        print("第一次加载完了背包");
    }
}
