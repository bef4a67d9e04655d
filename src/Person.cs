using System.Collections.Generic;

public class Person
{
    public string id;
    public string imgStr;
    public string name;
    public string nickName;
    public int age;
    public int field;
    public Race race;
    public string sign;

    //好友请求
    public string helloWords;
    public FriendSource source;
    public bool hasAgreed;

    public List<Talk> talkList = new List<Talk>();

    //战斗
    public List<WuQi> aWuQiList = new List<WuQi>();
    public List<WuQi> dWuQiList = new List<WuQi>();
    public int hudun;
    public int hudunMax;
    public int tipo;
    public int tipoMax;

    public static Person CreatePerson(string id, string imgStr, string name, string nickName, int age, int field, Race race, string sign)
    {
        Person person = new Person();
        person.id = id;
        person.imgStr = imgStr;
        person.name = name;
        person.nickName = nickName;
        person.age = age;
        person.field = field;
        person.race = race;
        person.sign = sign;
        return person;
    }

    public Person RequestInfo(string helloWords, FriendSource source)
    {
        this.helloWords = helloWords;
        this.source = source;
        return this;
    }

    public Person AddPower(int hudunMax, int tipoMax)
    {
        this.hudunMax = hudunMax;
        this.tipoMax = tipoMax;
        return this;
    }

    /// <summary>
    /// The weapons this person fights with: the attack ones, then the defence ones.
    /// </summary>
    public List<WuQi> GetWuQiOnFight()
    {
        List<WuQi> list = new List<WuQi>(aWuQiList);
        list.AddRange(dWuQiList);
        return list;
    }
}
