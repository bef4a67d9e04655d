public static class PersonInfo
{
    /// <summary>
    /// Marks every line of this person's chat read.
    /// </summary>
    public static void ClearPersonNotReadNum(Person person)
    {
        foreach (Talk talk in person.talkList)
        {
            talk.read = true;
        }
    }

    /// <summary>
    /// Puts the weapon among the player's, highest level first; one of equal level goes after
    /// those already there.
    /// </summary>
    public static void AddWuQiAndSort(WuQi wuQi)
    {
        var list = Archive.GetInstance().myWuQis;
        int n = 0;
        while (n < list.Count && list[n].level >= wuQi.level) n++;
        list.Insert(n, wuQi);
    }
}
