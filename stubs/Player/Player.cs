// Stand-in for the Unity player: builds what the scene would hold (only the repeated nodes whose
// number the code reads), adds the game's scripts, runs frames of 0.02 s and reads commands.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
    public static bool ended;

    public GameObject root;

    /// <summary>
    /// A fresh game, as a new start of the player: the engine and the archive start anew, and Random
    /// is seeded with seed (the tests' fixed one unless given).
    /// </summary>
    public static Player Load(int seed = PlayerLoop.Seed)
    {
        PlayerLoop.Reset(seed);
        typeof(Archive).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ContactAndroid.instance = null;
        ended = false;
        Resources.Register("prefabs/MapDetail", MapDetail());
        AndroidJavaClass.RegisterStatic("com.unity3d.chatgroup.MyActivity", "mActivity", new MyActivity());

        Player player = new Player();
        GameObject root = player.root = new GameObject("Canvas");
        Add(root, "BottomToggles", "Toggle", 6, typeof(Toggle));
        string contacts = "Panels/PanelContacts/GeneralContent/Content/";
        Add(root, contacts + "ContactKind", "Toggle", 3, typeof(Toggle));
        Add(root, contacts + "Contacts/PanelFriend", "Button", 8, typeof(Button));
        Add(root, contacts + "Contacts/PanelGroup", "Button", 4, typeof(Button));
        Add(root, "Panels/PanelWorld/Map", "Button", 25, typeof(Button));
        Add(root, "Panels/PanelAttributes/Details", "Text", 24, typeof(Text));
        Add(root, "Panels/PanelAttributes/WuQi/Panel", "Button", 8, typeof(Button));
        Add(root, "Panels/PanelAttributes/WuJi/Panel", "Button", 4, typeof(Button));
        Add(root, "Panels/PanelBag/ChooseToggles", "Toggle", 13, typeof(Toggle));
        Add(root, "Panels/PanelBag/LevelToggles", "Toggle", 1 + Constant.ItemLevels.Length, typeof(Toggle));
        foreach (GameObject cell in Add(root, "Panels/PanelBag/Bag/GeneralContent/Content", "Item", 20, typeof(Image)))
            Add(cell, "", "Button", 1, typeof(Button));
        foreach (GameObject card in Add(root, "Tops/NewFriendPanel/GeneralContent/Content", "Button", 5, typeof(Button)))
            Add(card, "", "AcceptButton", 1, typeof(Button));
        foreach (string panel in new[] { "Tops/SendWordsFriendPanel", "Tops/SendWordsGroupPanel" })
        {
            Add(root, panel + "/Panel/WordsKindToggles", "Toggle", 4, typeof(Toggle));
            foreach (GameObject kind in Add(root, panel + "/Panel/WordsKind", "Kind", 4))
                Add(kind, "", "Button", 6, typeof(Button));
        }
        Add(root, "Tops/GroupTalkPanel/MenuPanel/Functions/Buttons", "Button", 1, typeof(Button));
        Add(root, "Tops/ConversationPanel/Panel/Answers", "Button", 3, typeof(Button));
        foreach (GameObject cell in Add(root, "Tops/ConversationPanel/Panel/RewardPanel/Panel", "Item", 5, typeof(Image)))
            Add(cell, "", "Button", 1, typeof(Button));
        Add(root, "Tops/CultivatePanel/Panel/Border/NumArea", "InputField", 3, typeof(InputField));
        Add(root, "Tops/CultivatePanel/Panel/Border/OperateArea", "Button", 15, typeof(Button));
        Add(root, "Tops/FightPanel/Animation/ImageRole/OnFightWuQis", "Button", 8, typeof(Button));
        Add(root, "Tops/FightPanel/Animation/ImageEnemy/OnFightWuQis", "Button", 8, typeof(Button));
        Add(root, "Tops/FightPanel/WuJiArea/Wujis", "Button", 5, typeof(Button));
        Add(root, "Tops/FightPanel/WuQiArea/Wuqis", "Button", 8, typeof(Button));
        Add(root, "StartPanel/OfficialModels", "Button", 4, typeof(Button));
        Add(root, "StartPanel/ChooseName/NameButtons", "Button", 14, typeof(Button));
        root.transform.Find("ContactAndroid");

        root.AddComponent<MainController>();
        root.transform.Find("StartPanel").gameObject.AddComponent<StartPanel>();
        root.transform.Find("ContactAndroid").gameObject.AddComponent<ContactAndroid>();
        Transform tops = root.transform.Find("Tops");
        for (int i = 0; i < tops.childCount; i++)
        {
            if (tops.GetChild(i).name != "Tips") tops.GetChild(i).gameObject.SetActive(false);
        }
        root.transform.Find("Panels/PanelWorld/ConfirmGoToPanel").gameObject.SetActive(false);
        PlayerLoop.RunFrame();
        return player;
    }

    /// <summary>
    /// Makes count children under path, named as Unity names siblings (X, X (1), X (2), …), each
    /// with a component of type.
    /// </summary>
    static GameObject[] Add(GameObject parent, string path, string name, int count, Type type = null)
    {
        Transform under = path == "" ? parent.transform : parent.transform.Find(path);
        GameObject[] made = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            made[i] = new GameObject(i == 0 ? name : name + " (" + i + ")");
            made[i].transform.SetParent(under);
            if (type != null) typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(made[i], null);
        }
        return made;
    }

    /// <summary>
    /// The map's detail scene: the images it scatters, each with a blank placeholder sprite (the art
    /// is missing), and the stele that a sect's ruin shows.
    /// </summary>
    static GameObject MapDetail()
    {
        GameObject prefab = new GameObject("MapDetail");
        foreach (string group in new[] { "Mountain", "Fish", "Tree" })
        {
            foreach (GameObject image in Add(prefab, group, "Image", group == "Fish" ? 4 : 5, typeof(Image)))
                image.GetComponent<Image>().sprite = Resources.Load<Sprite>("MapDetail/" + group + "/" + image.name);
        }
        prefab.transform.Find("StelePanel").gameObject.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// The node at path. Clones all bear one name: a segment "X (n)" where no child has that name
    /// is the (n+1)-th child named X.
    /// </summary>
    public Transform Node(string path)
    {
        Transform node = root.transform;
        foreach (string part in path.Split('/'))
        {
            Match copy = Regex.Match(part, @"^(.+) \((\d+)\)$");
            int n = copy.Success ? int.Parse(copy.Groups[2].Value) : -1;
            Transform next = null;
            for (int i = 0; i < node.childCount; i++)
            {
                if (node.GetChild(i).name == part)
                {
                    next = node.GetChild(i);
                    break;
                }
                if (copy.Success && node.GetChild(i).name == copy.Groups[1].Value && n-- == 0) next = node.GetChild(i);
            }
            node = next ?? node.Find(part);
        }
        return node;
    }

    /// <summary>
    /// Clicks an active, interactable Button, or turns a Toggle on (its sibling toggles off first,
    /// as a toggle group does; a toggle with no sibling toggles flips); then runs a frame.
    /// </summary>
    public void Tap(string path)
    {
        GameObject go = Node(path).gameObject;
        if (!go.activeInHierarchy) throw new InvalidOperationException(path + " is not active");
        if (go.TryGetComponent(out Toggle toggle))
        {
            if (!toggle.interactable) throw new InvalidOperationException(path + " is not interactable");
            Transform parent = go.transform.parent;
            bool grouped = false;
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).gameObject != go && parent.GetChild(i).gameObject.TryGetComponent(out Toggle other))
                {
                    grouped = true;
                    other.isOn = false;
                }
            }
            toggle.isOn = grouped || !toggle.isOn;
        }
        else if (go.TryGetComponent(out Button button))
        {
            if (!button.interactable) throw new InvalidOperationException(path + " is not interactable");
            button.onClick.Invoke();
        }
        else
        {
            throw new InvalidOperationException(path + " has no Button or Toggle");
        }
        PlayerLoop.RunFrame();
    }

    public void Type(string path, string text)
    {
        Node(path).GetComponent<InputField>().text = text;
    }

    /// <summary>
    /// Calls a public method of a component on that node, as a button wired in the editor does.
    /// </summary>
    public void Send(string path, string method)
    {
        GameObject go = Node(path).gameObject;
        foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
        {
            MethodInfo info = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, System.Type.EmptyTypes);
            if (mb.gameObject == go && info != null)
            {
                info.Invoke(mb, null);
                return;
            }
        }
        throw new InvalidOperationException(path + " has no public method " + method);
    }

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>
    /// The active nodes under path, one a line, with their text, sprite, input text, slider value
    /// and isOn.
    /// </summary>
    public string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        Show(Node(path), 0, sb);
        return sb.ToString();
    }

    /// <summary>
    /// Leaves out the UI nodes with nothing to show below them; a bare node, such as a marker,
    /// stays.
    /// </summary>
    static void Show(Transform node, int depth, StringBuilder sb)
    {
        GameObject go = node.gameObject;
        if (!go.activeSelf) return;
        StringBuilder line = new StringBuilder();
        if (go.TryGetComponent(out Text text) && text.text != "") line.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
        if (go.TryGetComponent(out Image image) && image.sprite != null) line.Append(" sprite=").Append(image.sprite.name);
        if (go.TryGetComponent(out InputField input)) line.Append(" input=\"").Append(input.text).Append('"');
        if (go.TryGetComponent(out Slider slider)) line.Append(" value=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
        if (go.TryGetComponent(out Toggle toggle)) line.Append(" isOn=").Append(toggle.isOn);
        StringBuilder below = new StringBuilder();
        for (int i = 0; i < node.childCount; i++)
        {
            Show(node.GetChild(i), depth + 1, below);
        }
        if (line.Length == 0 && below.Length == 0 && depth > 0 && go.GetComponentsInChildren<Component>().Length > 1) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(line).AppendLine().Append(below);
    }

    /// <summary>
    /// Runs one command line: tap PATH, type PATH TEXT, send PATH METHOD, wait SECONDS, show PATH.
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        int cut = rest.LastIndexOf(' ');
        // A path may hold spaces only before a sibling number, as in "Toggle (4)".
        int split = rest.IndexOf(' ');
        while (split >= 0 && split + 1 < rest.Length && rest[split + 1] == '(') split = rest.IndexOf(' ', split + 1);
        switch (words[0])
        {
            case "tap": Tap(rest); break;
            case "type": Type(rest.Substring(0, split), rest.Substring(split + 1)); break;
            case "send": Send(rest.Substring(0, cut), rest.Substring(cut + 1)); break;
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "show": Console.Write(Show(rest)); break;
            case "": break;
            default: throw new InvalidOperationException("unknown command: " + words[0]);
        }
    }

    static void Main()
    {
        Player player = Load(Environment.TickCount);
        string line;
        while (!ended && (line = Console.ReadLine()) != null)
        {
            try
            {
                player.Run(line);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("error: " + inner.Message);
            }
        }
    }
}
