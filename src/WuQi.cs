public class WuQi
{
    public string name;
    public string imgUrl;
    public string desc;
    public int level;
    public WuQiKind kind;
    /// <summary>
    /// Flat damage added (攻击) or taken off (防御).
    /// </summary>
    public int number;
    /// <summary>
    /// Share of the damage added or taken off, 0 to 1.
    /// </summary>
    public float percent;
    public int needShenshi;
    public bool onUse;
    public bool onFight;

    /// <summary>
    /// A copy the player owns apart from the catalogue's.
    /// </summary>
    public static WuQi Clone(WuQi wuQi)
    {
        return (WuQi)wuQi.MemberwiseClone();
    }
}
