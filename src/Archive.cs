using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The one save of the game: the character, the clock and everything the player owns.
/// </summary>
public class Archive
{
    static Archive instance;

    public static Archive GetInstance()
    {
        if (instance == null) instance = new Archive();
        return instance;
    }

    //时间与人物
    public DateTime time;
    public string name;
    public string imgStr;
    public int age;
    public DateTime bornTime;
    public int ageMax;
    public int fieldIndex;
    public long lingQi;
    public int cultivateSpeed;
    public int shenshi;
    public int wuxueGanwu;
    public int tipo;
    public int tipoMax;
    public int hudun;
    public int hudunMax;
    public int moveSpeed;
    public Race race;
    public LingGen lingGen;

    //位置
    public Location currLocation;
    public Location screenLocation;

    //社交
    public List<Person> friends = new List<Person>();
    public List<Person> friendRequests = new List<Person>();
    public List<Group> myGroups = new List<Group>();
    public Person currTalkPerson;
    public Group currTalkGroup;

    //修炼与物品
    public Wuji gongFa;
    public List<WuQi> myWuQis = new List<WuQi>();
    public List<Wuji> myWujis = new List<Wuji>();
    public List<Item> itemList = new List<Item>();

    public Person enemy;

    /// <summary>
    /// Stacks onto the bag's item of the same name, or puts a copy of the item in the bag; a new
    /// 武技 item's skill is learned at once.
    /// </summary>
    public void AddItems(Item item)
    {
        Item had = itemList.Find(i => i.name == item.name);
        if (had != null)
        {
            had.num += item.num;
            return;
        }
        Item copy = JsonConvert.DeserializeObject<Item>(JsonConvert.SerializeObject(item));
        itemList.Add(copy);
        if (copy.kind == Kind.武技) myWujis.Add(copy.wuji);
    }
}
