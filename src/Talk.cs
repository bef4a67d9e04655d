using System;

/// <summary>
/// One line of a chat; a null person is the player's own line.
/// </summary>
public class Talk
{
    public Person person;
    public string str;
    public DateTime time;
    public bool read;
    public bool hasReplied;

    public static Talk CreateTalk(Person person, string str, DateTime time, bool read)
    {
        Talk talk = new Talk();
        talk.person = person;
        talk.str = str;
        talk.time = time;
        talk.read = read;
        return talk;
    }
}
