/*
 * Runs the turn-based fight screen and the dialog and tip UI for MainController, reading and
 * writing the shared Archive singleton. A player's wuji attack goes through
 * CalculateWuJiDamageRole, then ShowDamageTextRole to adjust the damage, then the shield or tipo
 * deduction, then EnemyRound. EnemyRound runs its own hit through ShowDamageTextEnemy and then
 * calls CalculateWuJiCoolDownRound. Each step starts only from the previous DOTween OnComplete
 * callback, so turn order follows the animations. OpenWuQiArea trades shenshi for onFight flags
 * that both damage calculations later read, while ShowConversation walks a List<Dialog> by index
 * and CreateTip spawns floating panels that remove themselves.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class MainController : MonoBehaviour
{
   
    //计算 武技伤害 
    private void CalculateWuJiDamageRole(int damage, Wuji wuji)
     { 
        // Plays the player's wuji turn. The zero-offset punch acts only as a 0.5 s delay; after
        // it, the wuji name shows in its level colour, the damage is adjusted and the enemy
        // portrait shakes. Damage is applied and the enemy's turn started only when that shake
        // ends.
        Archive archive = Archive.GetInstance();
        WuJiTextRole.transform.DOPunchPosition(new Vector3(0f,0f,0f), 0.5f, 10,1).OnComplete(() =>
        {
            WuJiTextRole.gameObject.SetActive(true);
            WuJiTextRole.text = wuji.name;
            WuJiTextRole.color = Constant.LevelColors[wuji.level];
            // damage is replaced by ShowDamageTextRole's result, which is never below 0, and the
            // log line below prints this adjusted value rather than the wuji's base damage.
            damage = ShowDamageTextRole(damage);
            WuJiTextRole.transform.DOPunchPosition(new Vector3(40f, 20f, 0f), 1f, 10, 1);
            ImageEnemy.transform.DOPunchPosition(new Vector3(15f, 0f, 0f), 1f, 10, 1).OnComplete(() =>
            {
                WuJiTextRole.gameObject.SetActive(false);
                //扣除敌方护盾或者体魄
                string dText = "";
                // A hit lands on the shield while any shield remains, and damage beyond it is
                // dropped rather than passed to tipo; e.g. hudun 10 and damage 30 leaves hudun 0
                // and tipo unchanged.
                if (archive.enemy.hudun > 0)
                {
                    archive.enemy.hudun -= damage;
                    if (archive.enemy.hudun < 0)
                        archive.enemy.hudun = 0;
                    // hasEnemyHudunBroken makes the break text, the hiding of the Shield child and
                    // the switch of posiPuGongRole to posiAfter happen once per fight, even if
                    // hudun reaches 0 again later.
                    if (archive.enemy.hudun == 0 && !hasEnemyHudunBroken)
                    {
                        hasEnemyHudunBroken = true;
                        dText = ",击破了敌方的护盾";
                        ImageEnemy.transform.Find("Shield").gameObject.SetActive(false);
                        posiPuGongRole = posiAfter;

                    }
                }
                else
                {
                    archive.enemy.tipo -= damage;
                    if (archive.enemy.tipo < 0)
                        archive.enemy.tipo = 0;

                }
                // Bars are refreshed after the clamping above, so they never show a negative
                // value.
                ShowHudunTipoEnemy();
                ShowRoleText("你使用" + wuji.name + "，对敌方造成\n<color=#0000CD>" + damage + "</color>点伤害" + dText);
                EnemyRound();
            });
        });
    }
    //回合结束时，敌人普通出手
    private void EnemyRound()
    {
        // The enemy's turn always starts from a base damage of 25 before weapon modifiers;
        // GeneralE is placed at (220, 500) and slides to x = -posiPuGongEnemy.
        Archive archive = Archive.GetInstance();
        GeneralE.transform.localPosition = new Vector3(220, 500, 0);
        int damage = 25;
        GeneralE.transform.DOLocalMoveX(-posiPuGongEnemy, 0.5f).OnComplete(() =>
           {
               // Parking at x = -3000 moves the effect out of the visible area until the next
               // EnemyRound resets it to x = 220.
               GeneralE.transform.localPosition = new Vector3(-3000, 500, 0);
               // Adjusted by ShowDamageTextEnemy: the enemy's aWuQiList adds to the damage and the
               // player's equipped defence weapons subtract from it, never below 0.
               damage = ShowDamageTextEnemy(damage);
               ImageRole.transform.DOPunchPosition(new Vector3(-15f, 0f, 0f), 1f, 10, 1).OnComplete(() =>
               {
                   string dText = "";
                   // Same rule as the player's hit: the shield absorbs while positive, overflow
                   // beyond it is not carried into tipo, and hasRoleHudunBroken limits the break
                   // message and Shield hiding to once.
                   if (archive.hudun > 0)
                   {
                       archive.hudun -= damage;
                       if (archive.hudun < 0)
                           archive.hudun = 0;
                       if (archive.hudun == 0 && !hasRoleHudunBroken)
                       {
                           hasRoleHudunBroken = true;
                           dText = ",击破了你的护盾";
                           ImageRole.transform.Find("Shield").gameObject.SetActive(false);
                           // After the player's shield breaks, later enemy attacks slide to
                           // -posiAfter instead of the earlier distance.
                           posiPuGongEnemy = posiAfter;
                       }
                   }
                   else
                   {
                       archive.tipo -= damage;
                       if (archive.tipo < 0)
                           archive.tipo = 0;
                   }
                   ShowHudunTipoRole();
                   ShowEnemyText("敌方打出一记普攻，对你造成\n<color=#ff2121>" + damage + "</color>点伤害" + dText);
                   // WuJiArea is reactivated only here, after the enemy's hit has been applied,
                   // shown and logged.
                   CalculateWuJiCoolDownRound();
                   WuJiArea.SetActive(true);
               });
           });

    }
    //回合结束时，我的武技冷却计算
    private void CalculateWuJiCoolDownRound()
    {
        // Button 0 is never touched here; buttons 1..Length-1 map to wjList[0..Length-2], so with
        // 5 buttons at most 4 wuji are shown and any beyond that are not ticked.
        List<Wuji> wjList = GetOnUseWujiList();

        for (int i = 1; i < WujiButtons.Length; i++)
        {
            if (wjList.Count > i - 1)
            {
                WujiButtons[i].gameObject.SetActive(true);
                // Each listed wuji loses one round per call, clamped at 0; e.g. currRound 2
                // becomes 1 and the Cool overlay shows 1, and the next call brings it to 0 and
                // hides the overlay.
                wjList[i - 1].currRound--;
                if (wjList[i - 1].currRound < 0)
                    wjList[i - 1].currRound = 0;
                if (wjList[i - 1].currRound == 0)
                {
                    WujiButtons[i].transform.Find("Cool").gameObject.SetActive(false);
                }
                else
                {
                    WujiButtons[i].transform.Find("Cool").gameObject.SetActive(true);
                    WujiButtons[i].transform.Find("Cool/Text").GetComponent<Text>().text = "<color=#0000CD>" + wjList[i - 1].currRound + "</color>回合\n后可用";
                }
            }
            else
            {
                // Buttons without a matching wuji are hidden so entries left over from a longer
                // earlier list do not remain.
                WujiButtons[i].gameObject.SetActive(false);
            }
        }


    }
    //点击武器按钮触发
    private void OpenWuQiArea()
    {
        // Opens the weapon picker: slot i shows wqList[i] with its level colour, icon, name and
        // shenshi cost, and Halo marks weapons whose onFight is set. Clicking toggles onFight and
        // moves needShenshi between the weapon and the Archive's shenshi pool.
        WuQiArea.SetActive(true);
        Text shenshiNotEnough = WuQiArea.transform.Find("ShenshiNotEnough").GetComponent<Text>();
        Text shenshiText = WuQiArea.transform.Find("ShenshiText").GetComponent<Text>();
        shenshiText.text = "可用神识" + Archive.GetInstance().shenshi;

        List<WuQi> wqList = GetOnUseWuQiList();
        print("面板显示数目：" + wqList.Count);

        for (int i = 0; i < WuqiButtons.Length; i++)
        {
            if (wqList.Count > i)
            {
                WuqiButtons[i].gameObject.SetActive(true);
                WuqiButtons[i].transform.Find("Bg").GetComponent<Image>().color = Constant.LevelColors[wqList[i].level];
                WuqiButtons[i].transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(wqList[i].imgUrl);
                WuqiButtons[i].transform.Find("Image").GetComponent<Image>().SetNativeSize();
                Vector2 size = WuqiButtons[i].transform.Find("Image").GetComponent<RectTransform>().sizeDelta;
                // The icon is first set to native size and then scaled so its longer side is 100
                // with the aspect ratio kept; e.g. a 200x80 sprite becomes 100x40 and an 80x200
                // one 40x100.
                if (size.x >= size.y)
                {
                    WuqiButtons[i].transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100 * size.y / size.x);
                }
                else
                {
                    WuqiButtons[i].transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100 * size.x / size.y, 100);
                }
                WuqiButtons[i].transform.Find("Name").GetComponent<Text>().text = wqList[i].name;
                WuqiButtons[i].transform.Find("Text").GetComponent<Text>().text = wqList[i].needShenshi + "\n神识";
                if (wqList[i].onFight)
                {
                    WuqiButtons[i].transform.Find("Halo").gameObject.SetActive(true);
                }
                else
                {
                    WuqiButtons[i].transform.Find("Halo").gameObject.SetActive(false);
                }
                // k copies i so each listener keeps its own slot index instead of the loop
                // variable; RemoveAllListeners stops handlers from piling up each time the area is
                // reopened.
                int k = i;
                WuqiButtons[i].onClick.RemoveAllListeners();
                WuqiButtons[i].onClick.AddListener(() =>
                {
                    // Unequipping always succeeds and refunds the cost. Equipping needs shenshi >=
                    // needShenshi: shenshi 10 and cost 4 leaves 6, while cost 12 starts the
                    // WuQiNotEnough coroutine and changes nothing.
                    if (wqList[k].onFight == true)
                    {
                        wqList[k].onFight = false;
                        Archive.GetInstance().shenshi = Archive.GetInstance().shenshi + wqList[k].needShenshi;
                        WuqiButtons[k].transform.Find("Halo").gameObject.SetActive(false);
                        shenshiText.text = "可用神识" + Archive.GetInstance().shenshi;
                    }
                    else
                    {
                        if (Archive.GetInstance().shenshi >= wqList[k].needShenshi)
                        {
                            wqList[k].onFight = true;
                            Archive.GetInstance().shenshi = Archive.GetInstance().shenshi - wqList[k].needShenshi;
                            WuqiButtons[k].transform.Find("Halo").gameObject.SetActive(true);
                            shenshiText.text = "可用神识" + Archive.GetInstance().shenshi;
                        }
                        else
                        {
                            StartCoroutine(WuQiNotEnough());
                        }
                    }
                });
            }
            else
            {
                WuqiButtons[i].gameObject.SetActive(false);
            }
        }
        // The strip of equipped weapons is redrawn only when Confirm is pressed, not on each
        // toggle.
        Button ConfirmButton = WuQiArea.transform.Find("ConfirmButton").GetComponent<Button>();
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(() =>
        {
            ShowOnFightWuQisRole();
        });
    }
    #region 血和盾的显示
    //我方血和盾显示
    private void ShowHudunTipoRole()
    {
        // The float cast avoids integer division, which would give only 0 or 1; e.g. hudun 30 of
        // 120 sets the slider to 0.25. Values are shown as stored, so callers clamp them first.
        Archive archive = Archive.GetInstance();
        HudunSliderR.value = (float)archive.hudun / archive.hudunMax;
        HudunTextR.text = archive.hudun + "/" + archive.hudunMax;
        TipoSliderR.value = (float)archive.tipo / archive.tipoMax;
        TipoTextR.text = archive.tipo + "/" + archive.tipoMax;

    }
    //敌方血和盾显示
    private void ShowHudunTipoEnemy()
    {
        // Same display as the player's bars, but read from archive.enemy.
        Archive archive = Archive.GetInstance();
        HudunSliderE.value = (float)archive.enemy.hudun / archive.enemy.hudunMax;
        HudunTextE.text = archive.enemy.hudun + "/" + archive.enemy.hudunMax;
        TipoSliderE.value = (float)archive.enemy.tipo / archive.enemy.tipoMax;
        TipoTextE.text = archive.enemy.tipo + "/" + archive.enemy.tipoMax;
    }
    #endregion
    #region 武器栏刷新

    //我方武器栏显示
    private void ShowOnFightWuQisRole()
    {
        // Slot i shows wqList[i] only if it is on fight, so an unequipped weapon leaves its slot
        // hidden and later weapons keep their positions instead of moving left. Icons are fitted
        // to a longer side of 60, e.g. 120x60 becomes 60x30.
        List<WuQi> wqList = GetOnUseWuQiList();
        for (int i = 0; i < OnFightWuQisRole.Length; i++)
        {
            if (wqList.Count > i)
            {
                if (wqList[i].onFight)
                {
                    OnFightWuQisRole[i].gameObject.SetActive(true);
                    OnFightWuQisRole[i].GetComponent<Image>().sprite = Resources.Load<Sprite>(wqList[i].imgUrl);
                    OnFightWuQisRole[i].GetComponent<Image>().SetNativeSize();
                    Vector2 size = OnFightWuQisRole[i].GetComponent<RectTransform>().sizeDelta;
                    if (size.x >= size.y)
                    {
                        OnFightWuQisRole[i].GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60 * size.y / size.x);
                    }
                    else
                    {
                        OnFightWuQisRole[i].GetComponent<RectTransform>().sizeDelta = new Vector2(60 * size.x / size.y, 60);
                    }
                }
                else
                {
                    OnFightWuQisRole[i].gameObject.SetActive(false);
                }
            }
            else
            {
                OnFightWuQisRole[i].gameObject.SetActive(false);

            }
        }
    }
    //敌方武器栏显示
    private void ShowOnFightWuQisEnemy()
    {
        Archive archive = Archive.GetInstance();
        // The enemy's list from GetWuQiOnFight is drawn packed from slot 0 with no onFight check
        // here; slots past its count are hidden. The print calls only write to the console.
        List<WuQi> wqList = archive.enemy.GetWuQiOnFight();
        print("敌方武器数目：" + wqList.Count);
        for (int i = 0; i <OnFightWuQisEnemy.Length; i++)
        {
            print("i: "+i);

            if (wqList.Count > i)
            {
                OnFightWuQisEnemy[i].gameObject.SetActive(true);
                OnFightWuQisEnemy[i].GetComponent<Image>().sprite = Resources.Load<Sprite>(wqList[i].imgUrl);
                OnFightWuQisEnemy[i].GetComponent<Image>().SetNativeSize();
                Vector2 size = OnFightWuQisEnemy[i].GetComponent<RectTransform>().sizeDelta;
                if (size.x >= size.y)
                {
                    OnFightWuQisEnemy[i].GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60 * size.y / size.x);
                }
                else
                {
                    OnFightWuQisEnemy[i].GetComponent<RectTransform>().sizeDelta = new Vector2(60 * size.x / size.y, 60);
                }


            }
            else
            {
                OnFightWuQisEnemy[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
    #region 伤害文字
    //我方受到伤害显示
    private int ShowDamageTextRole(int damage)
    {
        // Computes and shows the damage the player deals. Only the first 8 entries of the on-use
        // list are scanned, and of those only weapons with onFight set and kind 攻击 add their
        // number and percent; every entry in the enemy's dWuQiList counts, with no onFight check.
        Archive archive = Archive.GetInstance();
        List<WuQi> wqList = GetOnUseWuQiList();
        int roleNumber = 0;
        float rolePercent = 0;
        int enemyNumber = 0;
        float enemyPercent = 0;
        for (int i = 0; i < 8; i++)
        {
            if (wqList.Count > i)
            {
                if (wqList[i].onFight && wqList[i].kind == WuQiKind.攻击)
                {
                    roleNumber += wqList[i].number;
                    rolePercent += wqList[i].percent;
                }
            }
        }
        for (int i = 0; i < archive.enemy.dWuQiList.Count; i++)
        {
            enemyNumber += archive.enemy.dWuQiList[i].number;
            enemyPercent += archive.enemy.dWuQiList[i].percent;

        }
        // Position and full alpha are reset on each call because the previous call moved text 1 up
        // and faded texts 1 to 3 to 0.2. Text 1 is the base damage, 2 the flat bonus, 3 the
        // percent bonus and the green text 4 the enemy's reduction.
        DamageTextRole1.gameObject.SetActive(true);
        DamageTextRole1.transform.localPosition = new Vector3(446, 550, 0);
        DamageTextRole1.color = new Color32(0, 54, 221, 255);
        DamageTextRole2.color = new Color32(0, 54, 221, 255);
        DamageTextRole3.color = new Color32(0, 54, 221, 255);
        DamageTextRole4.color = new Color32(0, 202, 6, 255);
        DamageTextRole1.text = "-" + damage;
        if (roleNumber == 0)
        {
            DamageTextRole2.gameObject.SetActive(false);
        }
        else
        {
            DamageTextRole2.gameObject.SetActive(true);
            DamageTextRole2.text = "-" + roleNumber;
        }
        if (rolePercent == 0)
        {
            DamageTextRole3.gameObject.SetActive(false);
        }
        else
        {
            DamageTextRole3.gameObject.SetActive(true);
            // The shown percent bonus is truncated, e.g. damage 37 with rolePercent 0.5 shows -18,
            // the same value the return adds.
            DamageTextRole3.text = "-" + (int)(damage * rolePercent);
        }
        if (enemyNumber == 0 && enemyPercent == 0)
        {
            DamageTextRole4.gameObject.SetActive(false);
        }
        else
        {
            DamageTextRole4.gameObject.SetActive(true);
            // The reduction is truncated as one sum of flat and percent parts, e.g. enemyNumber 3
            // and damage 50 at 0.1 gives (int)(3 + 5.0) = 8.
            DamageTextRole4.text = "+" + (int)(enemyNumber + damage * enemyPercent);
        }

        // Text 1 rises from y 550 to 610 over one second while the three fades run at the same
        // time; the empty completion callback adds no behaviour.
        Tweener tweener =
             DamageTextRole1.transform.DOLocalMoveY(610f, 1f);
        print("11");
        tweener.OnComplete(() =>
                                     {

                                     });
        DOTween.ToAlpha(
                         // 目标属性赋值函数（用于返回当前属性值）  
                         () => DamageTextRole1.color,
                         // 对属性进行赋值的函数  
                         color => DamageTextRole1.color = color,
                         // 最终要变化的的属性值  
                         0.2f,
                         // 动画播放的时间  
                         1);
        DOTween.ToAlpha(
                         // 目标属性赋值函数（用于返回当前属性值）  
                         () => DamageTextRole2.color,
                         // 对属性进行赋值的函数  
                         color => DamageTextRole2.color = color,
                         // 最终要变化的的属性值  
                         0.2f,
                         // 动画播放的时间  
                         1);
        DOTween.ToAlpha(
                          // 目标属性赋值函数（用于返回当前属性值）  
                          () => DamageTextRole3.color,
                          // 对属性进行赋值的函数  
                          color => DamageTextRole3.color = color,
                          // 最终要变化的的属性值  
                          0.2f,
                          // 动画播放的时间  
                          1);
        // Example: damage 100, attack bonus number 5 and percent 0.2, no reduction: 100 + 5 + 20 -
        // 0 = 125. Each percentage part is truncated to an int separately, and reductions that
        // exceed the damage leave 0.
        return Math.Max(0, damage + roleNumber + (int)(damage * rolePercent) - (int)(enemyNumber + damage * enemyPercent));
    }
    //敌方受到伤害显示
    private int ShowDamageTextEnemy(int damage)
    {
        // Mirror of ShowDamageTextRole for the enemy's hit: every entry in the enemy's aWuQiList
        // adds, and among the first 8 on-use weapons only equipped ones of kind 防御 subtract.
        Archive archive = Archive.GetInstance();
        List<WuQi> wqList = GetOnUseWuQiList();
        int roleNumber = 0;
        float rolePercent = 0;
        int enemyNumber = 0;
        float enemyPercent = 0;
        
        for (int i = 0; i < archive.enemy.aWuQiList.Count; i++)
        {
            enemyNumber += archive.enemy.aWuQiList[i].number;
            enemyPercent += archive.enemy.aWuQiList[i].percent;
        }       
        for (int i = 0; i < 8; i++)
        {
            if (wqList.Count > i)
            {
                if (wqList[i].onFight && wqList[i].kind == WuQiKind.防御)
                {
                    roleNumber += wqList[i].number;
                    rolePercent += wqList[i].percent;

                }
            }
        }
        // Text 1 starts at x -446, mirroring the player's 446, and red replaces blue; green text 4
        // shows the player's defence.
        DamageTextEnemy1.gameObject.SetActive(true);
        DamageTextEnemy1.transform.localPosition = new Vector3(-446, 550, 0);
        DamageTextEnemy1.color = new Color32(221, 18, 0, 255);
        DamageTextEnemy2.color = new Color32(221, 18, 0, 255);
        DamageTextEnemy3.color = new Color32(221, 18, 0, 255);
        DamageTextEnemy4.color = new Color32(0, 202, 6, 255);
        DamageTextEnemy1.text = "-" + damage;
        if (enemyNumber == 0)
        {
            DamageTextEnemy2.gameObject.SetActive(false);
        }
        else
        {
            DamageTextEnemy2.gameObject.SetActive(true);
            DamageTextEnemy2.text = "-" + enemyNumber;
        }
        if (enemyPercent == 0)
        {
            DamageTextEnemy3.gameObject.SetActive(false);
        }
        else
        {
            DamageTextEnemy3.gameObject.SetActive(true);
            DamageTextEnemy3.text = "-" + (int)(damage * enemyPercent);
        }
        if (roleNumber == 0 && rolePercent == 0)
        {
            DamageTextEnemy4.gameObject.SetActive(false);
        }
        else
        {
            DamageTextEnemy4.gameObject.SetActive(true);
            DamageTextEnemy4.text = "+" + (int)(roleNumber + damage * rolePercent);
        }


        DamageTextEnemy1.transform.DOLocalMoveY(610f, 1f)
                                     .OnComplete(() =>
                                     {

                                     });
        DOTween.ToAlpha(
                         // 目标属性赋值函数（用于返回当前属性值）  
                         () => DamageTextEnemy1.color,
                         // 对属性进行赋值的函数  
                         color => DamageTextEnemy1.color = color,
                         // 最终要变化的的属性值  
                         0.2f,
                         // 动画播放的时间  
                         1);
        DOTween.ToAlpha(
                         // 目标属性赋值函数（用于返回当前属性值）  
                         () => DamageTextEnemy2.color,
                         // 对属性进行赋值的函数  
                         color => DamageTextEnemy2.color = color,
                         // 最终要变化的的属性值  
                         0.2f,
                         // 动画播放的时间  
                         1);
        DOTween.ToAlpha(
                          // 目标属性赋值函数（用于返回当前属性值）  
                          () => DamageTextEnemy3.color,
                          // 对属性进行赋值的函数  
                          color => DamageTextEnemy3.color = color,
                          // 最终要变化的的属性值  
                          0.2f,
                          // 动画播放的时间  
                          1);
        // Example: damage 25, enemy weapons number 3 and percent 0.1, player defence number 10 and
        // percent 0.4: 25 + 3 + (int)2.5 = 30, minus (int)(10 + 10) = 20, so 10 is returned; a
        // larger defence gives 0.
        return Math.Max(0, damage + enemyNumber + (int)(damage * enemyPercent) - (int)(roleNumber + damage * rolePercent));
    }
    //我方行动信息显示
    private void ShowRoleText(string str)
    {
        // Keeps a rolling log of at most MaxLines entries by dropping the oldest before adding,
        // then rebuilds DescR from scratch; e.g. with MaxLines 3 the fourth message pushes out the
        // first. Every line, the last included, ends with a newline.
        if (RoleTexts.Count >= MaxLines)
        {
            RoleTexts.RemoveAt(0);
        }
        RoleTexts.Add(str);
        DescR.text = "";
        foreach (string text in RoleTexts)
        {
            DescR.text += text + "\n";
        }

    }
    //敌方行动信息显示
    private void ShowEnemyText(string str)
    {
        // Same rolling log as ShowRoleText, kept in EnemyTexts and shown in DescE.
        if (EnemyTexts.Count >= MaxLines)
        {
            EnemyTexts.RemoveAt(0);
        }
        EnemyTexts.Add(str);
        DescE.text = "";
        foreach (string text in EnemyTexts)
        {
            DescE.text += text + "\n";
        }

    }
    #endregion
    //好友延迟回复
    private IEnumerator DelayReply(Person person)
    {
        // After three seconds the friend answers "?" with the Archive's current time; if the talk
        // panel is open it is redrawn and the last CreateTalk argument is true, otherwise the talk
        // is only stored, with false.
        yield return new WaitForSeconds(3f);
        if (FriendTalkPanel.activeSelf)
        {
            person.talkList.Add(Talk.CreateTalk(person, "?", Archive.GetInstance().time, true));
            ShowFriendTalkPanel(person);
        }
        else
        {
            person.talkList.Add(Talk.CreateTalk(person, "?", Archive.GetInstance().time, false));
        }
    }
    //显示角色头像
    public void ShowRolePhotos()
    {
        // Draws the player's face from archive.imgStr at size 240 on the attributes panel and at
        // 100 on every answer button, then refreshes the attributes.
        Archive archive = Archive.GetInstance();
        GameObject photo = PanelAttributes.transform.Find("Border/Photo").gameObject;
        ShowCertainFace(archive.imgStr, photo, 240);
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            ShowCertainFace(archive.imgStr, AnswerButtons[i].transform.Find("Image").gameObject, 100);
        }
        RefreshAttributes();
    }
    #region 对话框
    //对话框
    private void ShowConversation(List<Dialog> list, int n)
    {
        // Shows node n of list: answer button i, up to senList.Count, jumps to the node index in
        // its nextDialog, and extra buttons are hidden. The panel's own click listeners are
        // cleared on every call so only the current node's handler remains.
        ConversationPanel.SetActive(true);
        //载入头像和角色名
        LoadRoleImgAndName(list, n);
        ConversationPanel.transform.Find("Panel/Question/Text").GetComponent<Text>().text = list[n].str;
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            if (list[n].senList.Count > i)
            {
                AnswerButtons[i].gameObject.SetActive(true);
                AnswerButtons[i].transform.Find("Text").GetComponent<Text>().text = list[n].senList[i].answer;
                // m and the captured n fix which answer and node each listener uses; list[n]
                // inside the lambda is read at click time from the same list.
                int m = i;
                AnswerButtons[i].onClick.RemoveAllListeners();
                AnswerButtons[i].onClick.AddListener(() =>
                {
                    ShowConversation(list, list[n].senList[m].nextDialog);
                });

            }
            else
            {
                AnswerButtons[i].gameObject.SetActive(false);
            }
        }
        ConversationPanel.transform.Find("Panel").GetComponent<Button>().onClick.RemoveAllListeners();
        // The last node's reward panel is hidden; only a node with rewards shows it again below.
        ConversationPanel.transform.Find("Panel/RewardPanel").gameObject.SetActive(false);
        // A node with no answers ends a branch. With rewards, Confirm adds every reward to the
        // Archive and moves to node n + 1; without them, a panel click closes the dialog when
        // endThere is set, or moves to n + 1 only once hasTextLoadCompleted is true, so earlier
        // clicks do nothing.
        if (list[n].senList == null || list[n].senList.Count == 0)
        {

            if (list[n].rewardList.Count > 0)
            {
                ConversationPanel.transform.Find("Panel/RewardPanel").gameObject.SetActive(true);
                GameObject ChooseMarker = ConversationPanel.transform.Find("Panel/RewardPanel/ItemChooseMark").gameObject;
                ChooseMarker.SetActive(false);
                Button[] rButtons = ConversationPanel.transform.Find("Panel/RewardPanel/Panel").GetComponentsInChildren<Button>();
                // Reward slot n1 is the parent of the n1-th button, and slots past the reward
                // count are hidden. Clicking one moves ChooseMarker onto it, stores the item in
                // chosenItem and opens ShowItemDescPanel(180).
                for (int n1 = 0; n1 < rButtons.Length; n1++)
                {
                    if (list[n].rewardList.Count > n1)
                    {
                        rButtons[n1].transform.parent.gameObject.SetActive(true);
                        rButtons[n1].transform.parent.GetComponent<Image>().color = Constant.LevelColors[list[n].rewardList[n1].level];
                        rButtons[n1].GetComponent<Image>().sprite = Resources.Load<Sprite>(list[n].rewardList[n1].imgUrl);
                        rButtons[n1].transform.parent.Find("Name").GetComponent<Text>().text = list[n].rewardList[n1].name;
                        rButtons[n1].transform.parent.Find("Num").GetComponent<Text>().text = "x" + list[n].rewardList[n1].num.ToString();
                        int m = n1;
                        rButtons[n1].onClick.RemoveAllListeners();
                        rButtons[n1].onClick.AddListener(() =>
                        {
                            ChooseMarker.SetActive(true);
                            ChooseMarker.transform.position = rButtons[m].transform.position;
                            chosenItem = list[n].rewardList[m];
                            ShowItemDescPanel(180);
                        });
                    }
                    else
                    {
                        rButtons[n1].transform.parent.gameObject.SetActive(false);

                    }

                }
                // Listeners are replaced each time so one Confirm press grants only this node's
                // rewards.
                ConversationPanel.transform.Find("Panel/RewardPanel/ConfirmButton").GetComponent<Button>().onClick.RemoveAllListeners();
                ConversationPanel.transform.Find("Panel/RewardPanel/ConfirmButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    for (int i = 0; i < list[n].rewardList.Count; i++)
                    {
                        Archive.GetInstance().AddItems(list[n].rewardList[i]);
                    }
                    ShowConversation(list, n + 1);
                });
            }
            else
            {
                ConversationPanel.transform.Find("Panel/RewardPanel").gameObject.SetActive(false);
                ConversationPanel.transform.Find("Panel").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (list[n].endThere)
                    {
                        ConversationPanel.SetActive(false);
                    }
                    else
                    {
                        if (hasTextLoadCompleted)
                        {
                            ShowConversation(list, n + 1);
                        }
                    }
                });
            }
        }
    }
    //载入头像和角色名
    private void LoadRoleImgAndName(List<Dialog> list, int n)
    {
        // A null or empty roleImgUrl gives a line with no speaker: the portrait border is hidden
        // and the text centred. Otherwise the border and name are shown and the text is aligned
        // top-left.
        if (list[n].roleImgUrl == null || list[n].roleImgUrl.Equals(""))
        {
            ConversationPanel.transform.Find("Panel/Border").gameObject.SetActive(false);
            ConversationPanel.transform.Find("Panel/Question/Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            ConversationPanel.transform.Find("Panel/Border").gameObject.SetActive(true);
            ConversationPanel.transform.Find("Panel/Question/Text").GetComponent<Text>().alignment = TextAnchor.UpperLeft;
            if (ConversationPanel.transform.Find("Panel/Image/Face (Clone)") != null)
            {
                Destroy(ConversationPanel.transform.Find("Panel/Image/Face (Clone)").gameObject);
            }
            GameObject faceImage = ConversationPanel.transform.Find("Panel/Border/FaceImage").gameObject;
            // A url whose second character is '-' is drawn by ShowCertainFace at 300 after the
            // sprite is cleared; any other url is loaded as a sprite from Resources. This check
            // needs at least two characters.
            if (list[n].roleImgUrl[1] == '-')
            {
                faceImage.GetComponent<Image>().sprite = null;
                ShowCertainFace(list[n].roleImgUrl, faceImage, 300);
            }
            else
            {
                faceImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(list[n].roleImgUrl);
            }
            ConversationPanel.transform.Find("Panel/Border/Name").GetComponent<Text>().text = list[n].roleName;
        }
    }

    #endregion
  
    #region 飘窗
    //飘窗
    private void CreateTip(string title, string text, bool alpha, bool normal, float duration)
    {
        // Spawns a Constant.TipPanel under Tips with a title and text, moves it up 40 units over
        // duration and destroys it when the move ends; with alpha set, its image alpha tweens to
        // 0.8 over the same time.
        GameObject TipObj;
        if (normal)
        {
            TipObj = Instantiate(Constant.TipPanel, Tips.transform);
        }
        else
        {
            TipObj = Instantiate(Constant.TipPanel, Tips.transform);
        }
        Image TipImage = TipObj.GetComponent<Image>();
        TipObj.transform.Find("Title").GetComponent<Text>().text = title;
        TipObj.transform.Find("Text").GetComponent<Text>().text = text;
        if (alpha)
        {
            DOTween.ToAlpha(
                            // 目标属性赋值函数（用于返回当前属性值）  
                            () => TipImage.color,
                            // 对属性进行赋值的函数  
                            color => TipImage.color = color,
                            // 最终要变化的的属性值  
                            0.8f,
                            // 动画播放的时间  
                            duration);
        }
        TipObj.transform.DOLocalMoveY(TipObj.transform.localPosition.y + 40f, duration)
                                      .OnComplete(() =>
                                      {
                                          // Destroying in OnComplete ties the tip's lifetime to
                                          // the move tween, so each tip removes itself with no
                                          // further call.
                                          Destroy(TipObj);

                                      });
    }
    #endregion
}
