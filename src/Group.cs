using System.Collections.Generic;

public class Group
{
    public string id;
    public string name;
    public string imgStr;
    public List<Person> personList = new List<Person>();
    public List<Talk> talkList = new List<Talk>();
}
