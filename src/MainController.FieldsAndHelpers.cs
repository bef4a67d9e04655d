/*
 * Helper state and methods of MainController. Color properties read and write the damage text
 * components directly. Id generators redraw random numbers while a person or group with that id
 * already exists. A coroutine types out the breakthrough description, then rolls and shows the
 * result. Weapon buttons move 神识 between the archive pool and equipped weapons, updating the halo,
 * the counter and the role's fighting weapons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public partial class MainController : MonoBehaviour
{
    float time = 0;
    float posiPuGongRole = 100;
    float posiPuGongEnemy = 100;

    /// <summary>
    /// Forwards reads and writes straight to the DamageTextRole3 text color; the other *Color
    /// properties below do the same for their own text.
    /// </summary>
    Color DamageTextRole3Color
    {
        set
        {
            DamageTextRole3.color = value;
        }
        get => DamageTextRole3.color;
    }

    /// <summary>
    /// Deactivates rather than destroys the text, so the same object can be shown again later.
    /// </summary>
    void DestroyDamageTextRole1()
    {
        print("22");
        DamageTextRole1.gameObject.SetActive(false);
    }

    Color DamageTextRole1Color
    {
        set
        {
            DamageTextRole1.color = value;
        }
        get => DamageTextRole1.color;
    }
    Color DamageTextRole2Color
    { 
        set 
        {
            DamageTextRole2.color = value;
        }
        get => DamageTextRole2.color;
    }



    void DestroyDamageTextEnemy1()
    {
        DamageTextEnemy1.gameObject.SetActive(false);
    }

    Color DamageTextEnemy1Color
    {
        set
        {
            DamageTextEnemy1.color = value;
        }
        get => DamageTextEnemy1.color;
    }
    Color DamageTextEnemy2Color
    {
        set
        {
            DamageTextEnemy2.color = value;
        }
        get => DamageTextEnemy2.color;
    }
    Color DamageTextEnemy3Color
    {
        set
        {
            DamageTextEnemy3.color = value;
        }
        get => DamageTextEnemy3.color;
    }

    float posiBefore = 100;
    float posiAfter = 240;

    /// <summary>
    /// Builds a tip panel under Tips, fills its Title and Text children and makes CloseButton
    /// destroy the whole panel; the prefab must have children with exactly those names.
    /// </summary>
    void CreateConfirmTip(string title, string text, bool normal)
    {
        GameObject TipObj;
        if (normal)
        {
            TipObj = Instantiate(Constant.TipPanelConfirm, Tips.transform);
        }
        else
        {
            TipObj = Instantiate(Constant.TipPanelConfirm, Tips.transform);
        }
        TipObj.transform.Find("Title").GetComponent<Text>().text = title;
        TipObj.transform.Find("Text").GetComponent<Text>().text = text;
        TipObj.transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(()=>
        {
            Destroy(TipObj);
        });
    }

    /// <summary>
    /// Draws a 9-digit id (Random.Range with ints excludes the upper bound) and redraws while
    /// GetPersonById finds a match, stopping after 9999 redraws, in which case an id already in use
    /// can be returned.
    /// </summary>
    String GetRandomId()
    {
        String id = UnityEngine.Random.Range(100000000, 999999999).ToString();
        int i = 0;
        while (GetPersonById(id) != null && i < 9999)//队友
        {
            i++;
            id = UnityEngine.Random.Range(100000000, 999999999).ToString();
        }
        return id;
    }
    /// <summary>
    /// Same retry scheme as GetRandomId, but for 8-digit group numbers checked with GetGroupById.
    /// </summary>
    String GetRandomNo()
    {
        String no = UnityEngine.Random.Range(10000000, 99999999).ToString();
        int i = 0;
        while (GetGroupById(no) != null && i < 9999)
        {
            i++;
            no = UnityEngine.Random.Range(10000000, 99999999).ToString();
        }
        return no;
    }

    IEnumerator ShowTupoDesc(string str)
    {
        // The appended suffix is 14 characters, so a 20-character description takes 34 steps of
        // 0.1 s, about 3.4 s to type.
        str += "\n尝试中...\n尝试中...";
        int n = 0;
        string nowString = "";
        while(n < str.Length)
        {
            yield return new WaitForSeconds(0.1f);
            nowString += str[n];
            TupoDescText.text = nowString;
            n++;
        }
        // The result panel is shown and the success roll made only after the whole text has been
        // typed.
        TupoResultText.transform.parent.gameObject.SetActive(true);
        bool resultTupo = CalculateIfTupoSuccess();
        if (resultTupo)
        {
            TupoResultText.text = "<color=#0000cd>突破成功</color>";  
        }
        else
        {
            TupoResultText.text = "<color=#ff2121>突破失败</color>";
        }
        var buttonConfirm = transform.Find("Tops/TupoPanel/Panel/ConfirmButton").GetComponent<Button>();
        buttonConfirm.gameObject.SetActive(true);
        // Clearing listeners first keeps repeated runs from stacking close handlers on the same
        // button.
        buttonConfirm.onClick.RemoveAllListeners();
        buttonConfirm.onClick.AddListener(()=> 
        {
            buttonConfirm.gameObject.SetActive(false);
            transform.Find("Tops/TupoPanel").gameObject.SetActive(false);
        });
        // Stops every coroutine running on this MonoBehaviour, not just this one.
        StopAllCoroutines();
    }

    /// <summary>
    /// Compares the calendar date fields only; time of day and DateTimeKind are ignored.
    /// </summary>
    bool IfToday(DateTime time, DateTime today)
    {
        if (time.Year == today.Year && time.Month == today.Month && time.Day == today.Day)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Abbreviates with at most one decimal: 123456789 gives 1.2亿, 56789 gives 5.7万, and 9999 is
    /// returned unchanged.
    /// </summary>
    string SimpNum(long l)
    {
        if (l > 99999999)
            return (l / 100000000.0f).ToString("0.#") + "亿";
        else if (l > 9999)
            return (l / 10000.0f).ToString("0.#") + "万";
        else
            return l.ToString();
    }

    int bagKind = -1;
    int bagLevel = -1;

    /// <summary>
    /// Labels by attribute index; only the first six entries have text.
    /// </summary>
    string[] valueNames = new string[] { "灵气总量：", "修炼速度：", "灵气护盾：", "普通攻击：", "体        魄：", "神        识：", "", "", "", "", "", "" };

    bool hasTextLoadCompleted = true;

    List<string> RoleTexts = new List<string>();
    List<string> EnemyTexts = new List<string>();
    int MaxLines = 9;

    /// <summary>
    /// Pairs button k with wqList[k], so wqList needs at least WuqiButtons.Length entries;
    /// listeners are added without clearing old ones, so each extra call adds another toggle to
    /// every click.
    /// </summary>
    void WuQiButtonClick(List<WuQi> wqList, Text shenshiText, Text shenshiNotEnough)
    {
        for (int k = 0; k < WuqiButtons.Length; k++)
        {
            // Copies k so each lambda keeps its own index instead of sharing the loop variable.
            int k0 = k;
            WuqiButtons[k].onClick.AddListener(() =>
            {
                if (wqList[k0].onFight)//卸下
                {
                    wqList[k0].onFight = false;
                    // Unequipping returns the weapon's cost to the pool, and equipping subtracts
                    // it, so the pool plus the cost of all equipped weapons stays constant.
                    Archive.GetInstance().shenshi = Archive.GetInstance().shenshi + wqList[k0].needShenshi;
                    WuqiButtons[k0].transform.Find("Halo").gameObject.SetActive(false);
                    shenshiText.text = "可用神识" + Archive.GetInstance().shenshi.ToString();
                    ShowOnFightWuQisRole();
                }
                else
                {
                    // Equips only when the cost fits; for example, a cost of 30 with 25 left goes
                    // to the not-enough branch.
                    if (wqList[k0].needShenshi <= Archive.GetInstance().shenshi)//装备
                    {
                        wqList[k0].onFight = true;
                        Archive.GetInstance().shenshi = Archive.GetInstance().shenshi - wqList[k0].needShenshi;
                        WuqiButtons[k0].transform.Find("Halo").gameObject.SetActive(true);
                        shenshiText.text = "可用神识" + Archive.GetInstance().shenshi.ToString();
                        ShowOnFightWuQisRole();
                    }
                    else
                    {
                        // Moves the shared warning text onto the clicked button, shakes its scale
                        // for 1 s, then hides it again.
                        shenshiNotEnough.transform.position = WuqiButtons[k0].transform.position;
                        shenshiNotEnough.gameObject.SetActive(true);
                        shenshiNotEnough.transform.DOShakeScale(1.0f, 0.5f, 5, 90.0f).OnComplete(() => { shenshiNotEnough.gameObject.SetActive(false); });
                    }
                }
            }
            );
        }
    }
}
