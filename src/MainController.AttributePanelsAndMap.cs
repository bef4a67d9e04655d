/*
 * Builds the attribute panels and the world-map view of the MainController partial class, all from
 * the Archive singleton. Each Show method turns a panel on, looks up its widgets by fixed
 * transform paths, fills them from the archive and rebinds its buttons. Upgrade handlers change
 * the archive and then call the same Show method again, so the panel redraws from the new state.
 * Closing a panel calls RefreshAttributes. UpdateTopTime moves the archive clock and age forward.
 * ShowOneLocation draws one level of the Location tree in a button grid, and its clicks either
 * drill down, open a detail view or go through PrepareGotoDestination, which uses the shared
 * chosenLocation field to tell a first click from a second one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class MainController : MonoBehaviour
{
    /// <summary>
    /// Shows the single GongFa the archive holds, with its current and next layer, and lets the
    /// player buy the next layer with wuxueGanwu. The method is called again after each purchase,
    /// so every binding below must stay safe to repeat.
    /// </summary>
    private void ShowGongFaPanel()
    {
        transform.Find("Tops/GongFaPanel").gameObject.SetActive(true);
        Button button = transform.Find("Tops/GongFaPanel/Panel/CloseButton").GetComponent<Button>();
        // The panel object is reused across calls, so old listeners are removed first; without
        // this each opening would stack another close handler.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(
            delegate ()
            {
                transform.Find("Tops/GongFaPanel").gameObject.SetActive(false);
                RefreshAttributes();
            }
        );
        Archive archive = Archive.GetInstance();
        Text wxgwText = transform.Find("Tops/GongFaPanel/Panel/WuxueGanwuText").GetComponent<Text>();
        wxgwText.text = archive.wuxueGanwu.ToString();
        // A null gongFa only turns on the NoGongFaPanel overlay. None of the detail fields below
        // are touched in that case.
        if (archive.gongFa == null)
        {
            transform.Find("Tops/GongFaPanel/Panel/NoGongFaPanel").gameObject.SetActive(true);
        }
        else
        {
            Transform trans = transform.Find("Tops/GongFaPanel/Panel");
            trans.Find("NoGongFaPanel").gameObject.SetActive(false);
            trans.Find("Border/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(archive.gongFa.imgUrl);
            trans.Find("Name").GetComponent<Text>().text = archive.gongFa.name;
            trans.Find("Desc/Text").GetComponent<Text>().text = archive.gongFa.desc;
            // currLayer is zero-based and shown one-based; for example, currLayer 0 with layers 3
            // reads as layer 1 of 3. powers is indexed by layer, so it needs at least layers
            // entries.
            trans.Find("PowerDesc").GetComponent<Text>().text = "当前第" + (archive.gongFa.currLayer + 1) + "层，共" + archive.gongFa.layers + "层\n" +
                "此   层：+<color=#ff2121>" + SimpNum(archive.gongFa.powers[archive.gongFa.currLayer]) + "</color>修炼速度\n";
            trans.Find("Level").GetComponent<Image>().color = Constant.LevelColors[archive.gongFa.level];
            trans.Find("Level/Text").GetComponent<Text>().color = Constant.LevelColors[archive.gongFa.level];
            trans.Find("Level/Text").GetComponent<Text>().text = Constant.WuJiLevels[archive.gongFa.level];
            // At the last layer (currLayer == layers - 1) there is nothing to buy. The next button
            // is hidden and the cost text is cleared, which also keeps the powers[currLayer + 1]
            // lookup below from going past the end.
            if (archive.gongFa.currLayer == archive.gongFa.layers - 1)
            {
                trans.Find("NextButton").gameObject.SetActive(false);
                trans.Find("NeedText").GetComponent<Text>().text = "";
            }
            else
            {
                Button nextButton = trans.Find("NextButton").GetComponent<Button>();
                nextButton.gameObject.SetActive(true);
                Text powerDesc = trans.Find("PowerDesc").GetComponent<Text>();
                powerDesc.text += "下一层：+<color=#ff2121>" + SimpNum(archive.gongFa.powers[archive.gongFa.currLayer + 1]) + "</color>修炼速度\n";
                // needWxgw[currLayer] is the cost of moving from the current layer to the next
                // one. For example, at currLayer 1 the price is needWxgw[1], and it is compared
                // against the current wuxueGanwu balance.
                int need = archive.gongFa.needWxgw[archive.gongFa.currLayer];
                // When the player cannot pay, the button is only made non-interactable and any
                // earlier listener is left on it. It cannot fire until a later redraw makes it
                // interactable and rebinds it.
                if (need > archive.wuxueGanwu)
                {
                    nextButton.interactable = false;
                    trans.Find("NeedText").GetComponent<Text>().text = "武学感悟不足";
                }
                else
                {
                    nextButton.interactable = true;
                    trans.Find("NeedText").GetComponent<Text>().text = "需要<color=#0000CD>" + need + "</color>点武学感悟";
                    // The handler captures need as it is at bind time. Rebinding on every redraw
                    // keeps the deducted amount matched to the layer now on display.
                    nextButton.onClick.RemoveAllListeners();
                    nextButton.onClick.AddListener(
                        delegate ()
                        {
                            archive.gongFa.currLayer++;
                            archive.wuxueGanwu -= need;
                            wxgwText.text = archive.wuxueGanwu.ToString();
                            // Redrawing the whole panel recomputes the next cost, the button state
                            // and the balance from the updated archive.
                            ShowGongFaPanel();
                        }
                    );
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the weapon list from archive.myWuQis, one prefab instance per weapon, and lets the
    /// player mark weapons for battle when they have enough shenshi.
    /// </summary>
    private void ShowWuQiPanel()
    {
        transform.Find("Tops/WuQiPanel").gameObject.SetActive(true);
        Button button = transform.Find("Tops/WuQiPanel/Panel/CloseButton").GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(
            delegate ()
            {
                transform.Find("Tops/WuQiPanel").gameObject.SetActive(false);
                RefreshAttributes();
            }
        );
        Transform trans = transform.Find("Tops/WuQiPanel/Panel/GeneralContent/Content");
        // Clears the previous rows so each call rebuilds the list from scratch. Unity's Destroy
        // takes effect at the end of the frame, so childCount does not shrink while this loop
        // runs.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
        Archive archive = Archive.GetInstance();
        Text shenshiText = transform.Find("Tops/WuQiPanel/Panel/ShenshiText").GetComponent<Text>();
        shenshiText.text = archive.shenshi.ToString();
        for (int i = 0; i < archive.myWuQis.Count; i++)
        {
            GameObject go = Instantiate(Constant.WuQiPrefab, trans);
            go.transform.Find("Border/Bg").GetComponent<Image>().color = Constant.LevelColors[archive.myWuQis[i].level];
            go.transform.Find("Border/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(archive.myWuQis[i].imgUrl);
            go.transform.Find("Border/Image").GetComponent<Image>().SetNativeSize();
            Vector2 vec = go.transform.Find("Border/Image").GetComponent<RectTransform>().sizeDelta;
            // Fits the weapon sprite inside a 100 by 100 box and keeps its aspect ratio. For
            // example, a native size of 200x50 becomes 100x25, and 50x200 becomes 25x100.
            if (vec.x >= vec.y)
            {
                go.transform.Find("Border/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100 * vec.y / vec.x);
            }
            else
            {
                go.transform.Find("Border/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100 * vec.x / vec.y, 100);
            }
            string weaponName = archive.myWuQis[i].name;
            // Names of exactly two characters are prefixed with two spaces; all other lengths are
            // shown unchanged.
            if (weaponName.Length == 2) weaponName = "  " + weaponName;
            go.transform.Find("Name").GetComponent<Text>().text = weaponName;
            go.transform.Find("Desc/Text").GetComponent<Text>().text = archive.myWuQis[i].desc;
            // Attack weapons are shown with a plus sign, and every other kind is shown with a
            // minus sign and a defence label.
            string powerDesc = (archive.myWuQis[i].kind == WuQiKind.攻击 ? "+" : "-");
            powerDesc += "<color=#0000CD>" + SimpNum(archive.myWuQis[i].number) + "</color>";
            powerDesc += archive.myWuQis[i].kind == WuQiKind.攻击 ? "攻击力   " : "防御力   ";
            // percent is stored as a fraction and shown as a percentage, so 0.15 is shown as 15. A
            // value of zero or less leaves out the bonus part entirely.
            float percent = archive.myWuQis[i].percent * 100;
            if (percent > 0)
            {
                powerDesc += (archive.myWuQis[i].kind == WuQiKind.攻击 ? "<color=#0000CD>" + percent + "%</color>伤害增幅"
                    : "<color=#0000CD>" + percent + "%</color>伤害减免");
            }
            powerDesc += "\n需要<color=#0000CD>" + archive.myWuQis[i].needShenshi + "</color>神识";
            go.transform.Find("PowerDesc/Text").GetComponent<Text>().text = powerDesc;
            go.transform.Find("Level").GetComponent<Image>().color = Constant.LevelColors[archive.myWuQis[i].level];
            go.transform.Find("Level/Text").GetComponent<Text>().color = Constant.LevelColors[archive.myWuQis[i].level];
            go.transform.Find("Level/Text").GetComponent<Text>().text = Constant.WuJiLevels[archive.myWuQis[i].level];
            // The toggle starts from the stored onUse flag. Its listener is replaced only after
            // this, on a freshly instantiated row.
            Toggle useToggle = go.transform.Find("Toggle").GetComponent<Toggle>();
            if (archive.myWuQis[i].onUse)
            {
                useToggle.isOn = true;
            }
            else
            {
                useToggle.isOn = false;
            }
            // Weapons that need more shenshi than the player has are locked. Their toggle still
            // shows the stored onUse state, but the player cannot change it.
            if (archive.myWuQis[i].needShenshi <= archive.shenshi)
            {
                useToggle.interactable = true;
                go.transform.Find("Toggle/Text").GetComponent<Text>().text = "用于战斗";
            }
            else
            {
                useToggle.interactable = false;
                go.transform.Find("Toggle/Text").GetComponent<Text>().text = "神识不足";
            }
            // The loop variable i is shared by every closure in the loop. Copying it into k gives
            // each toggle its own index; with i, every handler would see myWuQis.Count once the
            // loop has ended.
            int k = i;
            useToggle.onValueChanged.RemoveAllListeners();
            // The handler writes the toggle's current isOn straight back into the archive. Nothing
            // here limits how many weapons can be in use at once.
            useToggle.onValueChanged.AddListener(delegate (bool b)
            {
                if (useToggle.isOn)
                {
                    archive.myWuQis[k].onUse = true;
                }
                else
                {
                    archive.myWuQis[k].onUse = false;
                }
            });
        }
        // With more than eight weapons, the scroll content is resized to 200 units per row at a
        // width of 1000; for example, 10 weapons give a height of 2000. For eight or fewer, the
        // prefab's size is left as it is.
        if (archive.myWuQis.Count > 8)
        {
            int count = archive.myWuQis.Count;
            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, count * 200);
        }

    }

    /// <summary>
    /// Rebuilds the WuJi list from archive.myWujis. Each entry can be upgraded layer by layer with
    /// wuxueGanwu, as on the GongFa panel, and can be marked for use in battle.
    /// </summary>
    private void ShowWuJiPanel()
    {
        transform.Find("Tops/WuJiPanel").gameObject.SetActive(true);
        Button button = transform.Find("Tops/WuJiPanel/Panel/CloseButton").GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(
            delegate ()
            {
                transform.Find("Tops/WuJiPanel").gameObject.SetActive(false);
                RefreshAttributes();
            }
        );
        Transform trans = transform.Find("Tops/WuJiPanel/Panel/GeneralContent/Content");
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
        Archive archive = Archive.GetInstance();
        Text wxgwText = transform.Find("Tops/WuJiPanel/Panel/WuxueGanwuText").GetComponent<Text>();
        wxgwText.text = archive.wuxueGanwu.ToString();
        for (int i = 0; i < archive.myWujis.Count; i++)
        {
            GameObject go = Instantiate(Constant.WuJiPrefab, trans);
            go.transform.Find("Border/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(archive.myWujis[i].imgUrl);
            go.transform.Find("Name").GetComponent<Text>().text = archive.myWujis[i].name;
            go.transform.Find("Desc/Text").GetComponent<Text>().text = archive.myWujis[i].desc;
            go.transform.Find("PowerDesc").GetComponent<Text>().text = "当前第" + (archive.myWujis[i].currLayer + 1) + "层，共" + archive.myWujis[i].layers + "层\n" +
                "此   层：<color=#ff2121>" + SimpNum(archive.myWujis[i].powers[archive.myWujis[i].currLayer]) + "</color>攻击力\n";
            go.transform.Find("Level").GetComponent<Image>().color = Constant.LevelColors[archive.myWujis[i].level];
            go.transform.Find("Level/Text").GetComponent<Text>().color = Constant.LevelColors[archive.myWujis[i].level];
            go.transform.Find("Level/Text").GetComponent<Text>().text = Constant.WuJiLevels[archive.myWujis[i].level];
            // At the last layer the next button is hidden, which also keeps the powers[currLayer +
            // 1] lookup below from going past the end.
            if (archive.myWujis[i].currLayer == archive.myWujis[i].layers - 1)
            {
                go.transform.Find("NextButton").gameObject.SetActive(false);
                go.transform.Find("NeedText").GetComponent<Text>().text = "";
            }
            else
            {
                Text powerDesc = go.transform.Find("PowerDesc").GetComponent<Text>();
                powerDesc.text += "下一层：<color=#ff2121>" + SimpNum(archive.myWujis[i].powers[archive.myWujis[i].currLayer + 1]) + "</color>攻击力\n";
                Button nextButton = go.transform.Find("NextButton").GetComponent<Button>();
                nextButton.gameObject.SetActive(true);
                // As on the GongFa panel, needWxgw[currLayer] is the price of the next layer, and
                // the button is disabled rather than hidden when the balance is short.
                int need = archive.myWujis[i].needWxgw[archive.myWujis[i].currLayer];
                if (need > archive.wuxueGanwu)
                {
                    nextButton.interactable = false;
                    go.transform.Find("NeedText").GetComponent<Text>().text = "武学感悟不足";
                }
                else
                {
                    nextButton.interactable = true;
                    go.transform.Find("NeedText").GetComponent<Text>().text = "需要<color=#0000CD>" + need + "</color>点武学感悟";
                    // k holds this row's index for the upgrade handler. Without the copy, every
                    // button would read the loop variable after it has passed the end of the list.
                    int k = i;
                    nextButton.onClick.RemoveAllListeners();
                    nextButton.onClick.AddListener(
                        delegate ()
                        {
                            archive.myWujis[k].currLayer++;
                            archive.wuxueGanwu -= need;
                            wxgwText.text = archive.wuxueGanwu.ToString();
                            // The whole list is destroyed and rebuilt after an upgrade, so every
                            // row's cost and button state reflects the new balance.
                            ShowWuJiPanel();
                        }
                    );
                }
            }
            Toggle useToggle = go.transform.Find("Toggle").GetComponent<Toggle>();
            if (archive.myWujis[i].onUse)
            {
                useToggle.isOn = true;
            }
            else
            {
                useToggle.isOn = false;
            }
            // The toggle handler needs its own copy of the index for the same reason as k above.
            int j = i;
            useToggle.onValueChanged.RemoveAllListeners();
            useToggle.onValueChanged.AddListener(delegate (bool b)
            {
                if (useToggle.isOn)
                {
                    archive.myWujis[j].onUse = true;
                }
                else
                {
                    archive.myWujis[j].onUse = false;
                }
            });
        }
        // Entries are laid out two per row. With more than six, the height becomes the number of
        // rows times 490; for example, 7 entries give (7 + 1) / 2 = 4 rows and a height of 1960.
        if (archive.myWujis.Count > 6)
        {
            int count = (archive.myWujis.Count + 1) / 2;
            trans.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, count * 490);
        }
    }

    /// <summary>
    /// Advances the game clock by the given number of hours, then updates the world info bar, the
    /// stored age and the attribute display.
    /// </summary>
    public void UpdateTopTime(long hours)
    {
        Archive archive = Archive.GetInstance();
        // Hours move the clock forward from the current archive time, at most to the calendar's
        // last hour. Every label and the age below are derived from the new time, so it must be
        // set first.
        archive.time = archive.time.AddHours(Math.Min(hours, (DateTime.MaxValue - archive.time).Ticks / TimeSpan.TicksPerHour));
        PanelWorld.transform.Find("Info/TimeArea/TimeText").GetComponent<Text>().text = "真武历" + archive.time.ToString("yyyy年M月d日HH时");
        // Age is the time since the birth date in mean calendar years of 365.2425 days. Example:
        // born 1076-01-01, now 1091-07-02 gives about 15.50.
        float currAge = (float)((archive.time - archive.bornTime).TotalDays / 365.2425);
        PanelWorld.transform.Find("Info/TimeArea/TimeAgeText").GetComponent<Text>().text = "年龄：" + currAge.ToString("f2") + "岁";
        // The stored age is the fractional age truncated toward zero, so 15.50 is stored as 15
        // while the label shows two decimals.
        archive.age = (int)currAge;
        RefreshAttributes();
    }

    /// <summary>
    /// Draws the level of the map that contains loca: all children of loca's father are placed in
    /// the button grid. loca itself is used only to find that set of siblings.
    /// </summary>
    private void ShowOneLocation(Location loca)
    {
        Archive archive = Archive.GetInstance();
        // The title always names the player's current location, not the level being browsed.
        LocationText.text = GetWholeNameOfLocation(archive.currLocation);
        // Both markers start hidden and are shown again only if a sibling on this level matches
        // below.
        CurrMarker.SetActive(false);
        DestiMarker.SetActive(false);
        List<Location> siblings = loca.father.sonList;
        List<int> rankList = new List<int>();
        // Each sibling count from 1 to 9 has fixed slots in the LocationButtons grid, and the
        // index order lines up with the siblings order. Any other count leaves rankList empty and
        // every button disabled.
        switch (siblings.Count)
        {
            case 1: rankList = new List<int>() { 12}; break;
            case 2: rankList = new List<int>() { 6, 18 }; break;
            case 3: rankList = new List<int>() { 7, 15, 19 }; break;
            case 4: rankList = new List<int>() { 2, 10, 14, 22}; break;
            case 5: rankList = new List<int>() { 2, 10, 12, 14, 22 }; break;
            case 6: rankList = new List<int>() { 1, 3, 10, 14, 21, 23 }; break;
            case 7: rankList = new List<int>() { 1, 3, 10, 12, 14, 21, 23 }; break;
            case 8: rankList = new List<int>() { 0, 2, 4, 11, 13, 20, 22, 24 }; break;
            case 9: rankList = new List<int>() { 0, 2, 4, 10, 12, 14, 20, 22, 24 }; break;
        }
        for (int i = 0; i < LocationButtons.Length; i++)
        {
            // rank is the position of button i in rankList, and therefore the index of the sibling
            // it shows. A value of -1 means no sibling is placed on that button, so it is blanked
            // and disabled.
            int rank = whichRankOfList(rankList, i);
            if (rank == -1)
            {
                LocationButtons[i].interactable = false;
                LocationButtons[i].transform.Find("Image").GetComponent<Image>().sprite = null;
                LocationButtons[i].transform.Find("Name").GetComponent<Text>().text = "";
            }
            else
            {
                LocationButtons[i].interactable = true;
                LocationButtons[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(GetLocationImgUrl(siblings[rank].name));
                LocationButtons[i].transform.Find("Name").GetComponent<Text>().text = siblings[rank].name;
                // The current-location marker goes on the sibling that is the current location or
                // contains it, so the player can see which branch they are in while browsing a
                // level above it.
                if (ifItsAncestor(siblings[rank], archive.currLocation))
                {
                    CurrMarker.SetActive(true);
                    Vector3 vec = LocationButtons[i].transform.position;
                    // The marker moves 30 units to the left of the button, but only when the
                    // button's x position is above zero. Otherwise it keeps its old position.
                    if (vec.x > 0)
                    {
                        CurrMarker.transform.position = new Vector3(vec.x - 30, vec.y, vec.z);
                    }
                }
                // rank is declared inside the loop body, so each closure already gets its own
                // value. k copies i so the handler passes this button's index to
                // PrepareGotoDestination.
                int k = i;
                LocationButtons[i].onClick.RemoveAllListeners();
                LocationButtons[i].onClick.AddListener(
                    delegate ()
                    {
                        // A sibling with children drills down when the player is already inside
                        // it. If the player is outside it, it becomes a travel target.
                        if (siblings[rank].sonList.Count > 0)
                        {
                            if (siblings[rank] == archive.currLocation)
                            {
                                ShowOneLocation(siblings[rank].sonList[0]);
                                Archive.GetInstance().screenLocation = siblings[rank].sonList[0];
                            }
                            else if (ifItsAncestor(siblings[rank], archive.currLocation))
                            {
                                // Drills into the child that lies on the path to the current
                                // location, so the next level opens with the player's branch in
                                // view.
                                Location son = GetSonOfThisLine(siblings[rank], archive.currLocation);
                                ShowOneLocation(son);
                                Archive.GetInstance().screenLocation = son;
                            }
                            else
                            {
                                PrepareGotoDestination(siblings[rank], k);
                            }
                        }                            
                        else
                        {
                            // A leaf the player is already at opens its detail view. If that same
                            // leaf was the last one shown and its view still exists, the view is
                            // reactivated instead of rebuilt. Any pending destination choice is
                            // cleared.
                            if (siblings[rank] == archive.currLocation)
                            {
                                if (lastDetailLocation == siblings[rank] && MapDetail != null)
                                {
                                    MapDetail.SetActive(true);                                    
                                }
                                else
                                {
                                    ShowDetailLocation(siblings[rank]);
                                }
                                DestiMarker.SetActive(false);
                                ConfirmGoToPanel.SetActive(false);
                                chosenLocation = null;
                            }
                            else
                            {
                                PrepareGotoDestination(siblings[rank], k);
                            }
                        }
                        // Every click on a map button shows the button that goes back up a level.
                        UpperButton.gameObject.SetActive(true);
                    }
                );
            }
        }
    }

    /// <summary>
    /// Handles a click on a place the player is not at. The first click selects it and opens the
    /// confirm panel. A second click on the same place cancels the selection and, for a place with
    /// children, drills into it.
    /// </summary>
    private void PrepareGotoDestination(Location lc, int k)
    {
        Archive archive = Archive.GetInstance();
        // chosenLocation survives between calls, and this comparison is what makes a repeated
        // click different from a new choice.
        if (chosenLocation == lc)
        {
            DestiMarker.SetActive(false);
            ConfirmGoToPanel.SetActive(false);
            chosenLocation = null;
            if (lc.sonList.Count > 0)
            {
                ShowOneLocation(lc.sonList[0]);
                Archive.GetInstance().screenLocation = lc.sonList[0];
            }
        }
        else
        {
            DestiMarker.SetActive(true);
            // The destination marker is placed on button k, which is why callers pass the grid
            // index together with the location.
            DestiMarker.transform.position = LocationButtons[k].transform.position;
            ConfirmGoToPanel.SetActive(true);
            chosenLocation = lc;
            int distance = CalculateDistance(archive.currLocation, lc);
            // Travel time is computed in whole hours with integer division and needs a nonzero
            // moveSpeed. For example, 1000 at a speed of 30 gives 33 hours, shown as 1 day and 9
            // hours.
            int time = distance / archive.moveSpeed;
            ConfirmGoToPanel.transform.Find("Text").GetComponent<Text>().text = "确认前往【<color=#0000CD>" + GetWholeNameOfLocation(lc)
                + "</color>】?\n距离<color=#0000CD>" + distance + "</color>里路，当前遁速<color=#0000CD>" + archive.moveSpeed + "</color>"
                + "里/小时，预计需要<color=#ff2121>" + time / 24 + "</color>天<color=#ff2121>" + time % 24 + "</color>小时。";
            Button confirmButton = ConfirmGoToPanel.transform.Find("ConfirmButton").GetComponent<Button>();
            // The confirm and cancel handlers are replaced on each new selection, so confirming
            // always travels to the latest choice.
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(
                delegate ()
                {
                    // Confirming sets currLocation at once and redraws the map at the
                    // destination's level.
                    Archive.GetInstance().currLocation = lc;
                    ShowOneLocation(lc);

                    // Only a leaf location opens its detail view and checks for an event
                    // conversation. A location with children just becomes current and stays shown
                    // on the grid.
                    if (lc.sonList.Count == 0)
                    {
                        ShowDetailLocation(lc);
                        // The event set at this place, if any, opens its dialog.
                        Conversation con = Conversation.eventConList.Find(c => c.location == lc.name);
                        if (con != null) ShowConversation(con.dialogList, 0);
                    }
                }
            );
            Button cancelButton = ConfirmGoToPanel.transform.Find("CancelButton").GetComponent<Button>();
            cancelButton.onClick.RemoveAllListeners();
            // Cancelling only clears the selection. The map level being browsed is left as it is.
            cancelButton.onClick.AddListener(
                delegate ()
                {
                    ConfirmGoToPanel.SetActive(false);
                    DestiMarker.SetActive(false);
                    chosenLocation = null;
                }
            );
        }
    }
}
