using System.Collections.Generic;

public class Dialog
{
    public string str;
    public List<Sentence> senList = new List<Sentence>();
    public List<Item> rewardList = new List<Item>();
    public bool endThere;
    public string roleImgUrl;
    public string roleName;
}

/// <summary>
/// An answer the player can give, and the index of the dialog it leads to.
/// </summary>
public class Sentence
{
    public string answer;
    public int nextDialog;
}
