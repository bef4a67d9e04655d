using UnityEngine;

/// <summary>
/// The tables of the realms (境界), indexed by fieldIndex: four realms a group, the groups from 12
/// on each a great realm, so 44 realms.
/// </summary>
public static class PersonConst
{
    public static string[] fieldTextArr = new string[]
    {
        "炼气一层", "炼气二层", "炼气三层", "炼气四层", "炼气五层", "炼气六层", "炼气七层", "炼气八层",
        "炼气九层", "炼气十层", "炼气十一层", "炼气十二层", "筑基初期", "筑基中期", "筑基后期", "筑基圆满",
        "结丹初期", "结丹中期", "结丹后期", "结丹圆满", "元婴初期", "元婴中期", "元婴后期", "元婴圆满",
        "化神初期", "化神中期", "化神后期", "化神圆满", "炼虚初期", "炼虚中期", "炼虚后期", "炼虚圆满",
        "合体初期", "合体中期", "合体后期", "合体圆满", "大乘初期", "大乘中期", "大乘后期", "大乘圆满",
        "渡劫初期", "渡劫中期", "渡劫后期", "渡劫圆满",
    };

    /// <summary>
    /// One colour a group of four realms.
    /// </summary>
    public static Color[] fieldColors = new Color[]
    {
        new Color32(128, 128, 128, 255), new Color32(96, 160, 96, 255), new Color32(48, 160, 48, 255),
        new Color32(32, 128, 200, 255), new Color32(17, 84, 224, 255), new Color32(120, 64, 200, 255),
        new Color32(160, 32, 160, 255), new Color32(224, 128, 0, 255), new Color32(224, 64, 0, 255),
        new Color32(200, 0, 0, 255), new Color32(224, 180, 0, 255),
    };

    /// <summary>
    /// The lingQi cap of each realm.
    /// </summary>
    public static long[] fieldMaxArr = new long[]
    {
        300, 700, 1200, 2400, 3000, 3800, 4800, 6000,
        7500, 9400, 11800, 14800, 22200, 27800, 34800, 43500,
        65200, 81500, 101900, 127400, 191100, 238900, 298600, 373200,
        559800, 699800, 874800, 1093500, 1640200, 2050200, 2562800, 3203500,
        4805200, 6006500, 7508100, 9385100, 14077600, 17597000, 21996200, 27495200,
        41242800, 51553500, 64441900, 80552400,
    };

    /// <summary>
    /// The chance, in percent, of breaking through into each realm.
    /// </summary>
    public static int[] probabilityArr = new int[]
    {
        100, 89, 88, 87, 86, 85, 84, 83, 82, 81, 80, 79, 40, 77, 76,
        75, 36, 73, 72, 71, 32, 69, 68, 67, 28, 65, 64, 63, 24, 61,
        60, 59, 20, 57, 56, 55, 16, 53, 52, 51, 12, 49, 48, 47,
    };

    /// <summary>
    /// The years of lifespan that entering each realm adds.
    /// </summary>
    public static int[] ageArr = new int[]
    {
        0, 0, 0, 0, 5, 5, 5, 5, 5, 5, 5, 5, 50, 10, 10,
        10, 100, 20, 20, 20, 150, 30, 30, 30, 200, 40, 40, 40, 250, 50,
        50, 50, 300, 60, 60, 60, 350, 70, 70, 70, 400, 80, 80, 80,
    };

    public static int[] cultivateSpeedArr = new int[]
    {
        1, 2, 3, 5, 6, 7, 9, 11, 13, 15, 18, 21,
        34, 40, 47, 55, 89, 103, 119, 137, 220, 253, 291, 335,
        537, 618, 711, 818, 1309, 1506, 1732, 1992, 3188, 3667, 4218, 4851,
        7762, 8927, 10267, 11808, 18893, 21727, 24987, 28736,
    };

    public static int[] tipoArr = new int[]
    {
        100, 150, 200, 250, 290, 330, 380, 440, 510, 590,
        680, 780, 1170, 1350, 1550, 1780, 2670, 3070, 3530, 4060,
        6090, 7000, 8050, 9260, 13890, 15970, 18370, 21130, 31700, 36460,
        41930, 48220, 72330, 83180, 95660, 110010, 165020, 189770, 218240, 250980,
        376470, 432940, 497880, 572560,
    };

    public static int[] shenshiArr = new int[]
    {
        50, 60, 70, 80, 90, 101, 113, 127, 142, 159, 178, 199,
        298, 334, 374, 419, 628, 703, 787, 881, 1322, 1481, 1659, 1858,
        2787, 3121, 3496, 3916, 5874, 6579, 7368, 8252, 12378, 13863, 15527, 17390,
        26085, 29215, 32721, 36648, 54972, 61569, 68957, 77232,
    };

    public static Color[] RaceColors = new Color[]
    {
        new Color32(17, 84, 224, 255), new Color32(48, 160, 48, 255), new Color32(160, 32, 160, 255),
        new Color32(224, 128, 0, 255), new Color32(128, 96, 32, 255),
    };

    public static Color[] LingGenColors = new Color[]
    {
        new Color32(128, 128, 128, 255), new Color32(224, 180, 0, 255), new Color32(48, 160, 48, 255),
        new Color32(32, 128, 200, 255), new Color32(200, 0, 0, 255), new Color32(128, 96, 32, 255),
        new Color32(160, 32, 160, 255),
    };

    public static string GetTupoDesc()
    {
        return "你盘膝而坐，运转功法，灵气冲向瓶颈……";
    }
}
