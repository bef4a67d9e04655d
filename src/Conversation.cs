using System.Collections.Generic;
using Storage;

/// <summary>
/// An event: the place where it happens and its dialogs.
/// </summary>
public class Conversation
{
    public static List<Conversation> eventConList = JsonStore.LoadList<Conversation>("data/events");

    public string location;
    public List<Dialog> dialogList;
}
