public class Item
{
    public string name;
    public Kind kind;
    public int level;
    public string imgUrl;
    public int num;
    public string desc;
    /// <summary>
    /// The technique of a 功法 item or the skill of a 武技 item.
    /// </summary>
    public Wuji wuji;
}
