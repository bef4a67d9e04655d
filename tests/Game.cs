using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reads what a fresh game loaded through the Player shows.
/// </summary>
static class Game
{
    public static string Text(this Player p, string path) => p.Node(path).GetComponent<Text>().text;

    public static bool Shown(this Player p, string path) => p.Node(path).gameObject.activeInHierarchy;

    public static string Sprite(this Player p, string path) => p.Node(path).GetComponent<Image>().sprite?.name;

    /// <summary>
    /// Calls one of MainController's own methods, for a rule that the screen does not spell out.
    /// </summary>
    public static object Call(this Player p, string method, params object[] args) =>
        typeof(MainController).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(p.root.GetComponent<MainController>(), args);

    public static Item CatalogueItem(string name) => Constant.AllItems.Find(i => i.name == name);

    /// <summary>
    /// Accepts the first friend request and opens that friend's chat from the profile.
    /// </summary>
    public static void OpenNewFriendChat(this Player p)
    {
        p.Tap("Panels/PanelContacts/GeneralContent/Content/NewFriend");
        p.Tap("Tops/NewFriendPanel/GeneralContent/Content/Button/AcceptButton");
        p.Tap("Tops/NewFriendPanel/CloseButton");
        p.Tap("Panels/PanelContacts/GeneralContent/Content/Contacts/PanelFriend/Button");
        p.Tap("Tops/ProfilePanel/Functions/SendMessageButton");
    }

    /// <summary>
    /// How many images the place's scene scattered.
    /// </summary>
    public static int SceneCopies(this Player p)
    {
        Transform scene = p.Node("Panels/PanelWorld/Detail/MapDetail(Clone)");
        int n = 0;
        for (int i = 0; i < scene.childCount; i++) if (scene.GetChild(i).name.EndsWith("(Clone)")) n++;
        return n;
    }

    /// <summary>
    /// Goes from the start to the slot of the start's sibling and confirms.
    /// </summary>
    public static void TravelTo(this Player p, string slot)
    {
        p.Tap("Panels/PanelWorld/Map/" + slot);
        p.Tap("Panels/PanelWorld/ConfirmGoToPanel/ConfirmButton");
    }
}
