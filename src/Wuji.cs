/// <summary>
/// A technique (功法) or a martial skill (武技), learned layer by layer.
/// </summary>
public class Wuji
{
    public string name;
    public string imgUrl;
    public string desc;
    public int level;
    public int layers;
    public int currLayer;
    /// <summary>
    /// By layer: cultivation speed for a technique, attack for a skill.
    /// </summary>
    public int[] powers;
    /// <summary>
    /// By layer: the 武学感悟 that the step to the next layer costs.
    /// </summary>
    public int[] needWxgw;
    public bool onUse;
    public int coolRound;
    public int currRound;
}
