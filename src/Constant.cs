using System.Collections.Generic;
using Storage;
using UnityEngine;

public static class Constant
{
    public static Color MyBlue = new Color32(17, 84, 224, 255);

    /// <summary>
    /// One entry a level, for items, weapons, techniques and skills alike.
    /// </summary>
    public static Color[] LevelColors = new Color[]
    {
        new Color32(128, 128, 128, 255), new Color32(48, 160, 48, 255), new Color32(17, 84, 224, 255),
        new Color32(160, 32, 160, 255), new Color32(224, 128, 0, 255), new Color32(200, 0, 0, 255),
    };
    public static string[] ItemLevels = new string[] { "凡品", "灵品", "宝品", "玄品", "地品", "天品" };
    public static string[] WuJiLevels = new string[] { "黄阶", "玄阶", "地阶", "天阶", "圣阶", "仙阶" };

    /// <summary>
    /// A phrase for each button of the phrase pickers, six a kind, kind by kind; "" hides its
    /// button.
    /// </summary>
    public static string[] wordFriendArr = new string[]
    {
        "你好", "在吗", "早上好", "晚安", "多谢", "告辞",
        "道友修为几何？", "近来可有突破？", "可有功法交流？", "", "", "",
        "一起去历练吧", "听说秘境要开了", "宗门大比见", "", "", "",
        "哈哈", "？", "……", "厉害", "", "",
    };
    public static string[] wordGroupArr = new string[]
    {
        "大家好", "新人报到", "有人吗", "晚安", "", "",
        "求一本功法", "谁有多余的灵石？", "", "", "", "",
        "组队历练，速来", "秘境开了，同去", "", "", "", "",
        "哈哈", "？", "厉害", "", "", "",
    };

    public static List<Item> AllItems = JsonStore.LoadList<Item>("data/items");
    /// <summary>
    /// [11] is the defence weapon that a new game gives the player and 张三.
    /// </summary>
    public static List<WuQi> AllWuQi = JsonStore.LoadList<WuQi>("data/wuqi");

    public static GameObject MessageFriendL = Resources.Load<GameObject>("prefabs/MessageFriendL");
    public static GameObject MessageFriendR = Resources.Load<GameObject>("prefabs/MessageFriendR");
    public static GameObject MessagePrefab = Resources.Load<GameObject>("prefabs/Message");
    public static GameObject PersonPrefab = Resources.Load<GameObject>("prefabs/Person");
    public static GameObject WuQiPrefab = Resources.Load<GameObject>("prefabs/WuQi");
    public static GameObject WuJiPrefab = Resources.Load<GameObject>("prefabs/WuJi");
    public static GameObject MapDetailPrefab = Resources.Load<GameObject>("prefabs/MapDetail");
    public static GameObject TipPanel = Resources.Load<GameObject>("prefabs/TipPanel");
    public static GameObject TipPanelConfirm = Resources.Load<GameObject>("prefabs/TipPanelConfirm");

    static string[] surnames = new string[] { "张", "王", "李", "赵", "陈", "林", "萧", "韩", "叶", "苏", "秦", "沈", "陆", "顾" };
    /// <summary>
    /// The characters of given names, by kind: 0 male, 1 female.
    /// </summary>
    static string[] nameChars = new string[] { "天云风龙凌轩浩然宇辰一舟羽逸尘锋", "雪月灵瑶婉清若兰诗语烟霞梦璃" };

    /// <summary>
    /// A surname and given-name characters, length characters in all.
    /// </summary>
    public static string GetRandomName(int kind, int length)
    {
        string name = surnames[Random.Range(0, surnames.Length)];
        for (int i = 1; i < length; i++)
        {
            name += nameChars[kind][Random.Range(0, nameChars[kind].Length)];
        }
        return name;
    }
}
