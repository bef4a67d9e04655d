using System.Collections.Generic;

public class Location
{
    public string name;
    public Location father;
    public List<Location> sonList = new List<Location>();
    /// <summary>
    /// The place's offset from its father, in 里.
    /// </summary>
    public int x;
    public int y;

    public Location(string name, int x, int y, params Location[] sons)
    {
        this.name = name;
        this.x = x;
        this.y = y;
        foreach (Location son in sons)
        {
            son.father = this;
            sonList.Add(son);
        }
    }

    /// <summary>
    /// The place's position in 里: its fathers' offsets added to its own.
    /// </summary>
    public int[] GetXY()
    {
        if (father == null) return new int[] { x, y };
        int[] xy = father.GetXY();
        return new int[] { xy[0] + x, xy[1] + y };
    }
}
