/*
 * Caches references to UI objects and components in this object's hierarchy into private fields,
 * so the rest of the partial class can use them without searching the scene again. One method
 * walks fixed child paths with Transform.Find and stores either a single GameObject, a single
 * Toggle, Button, Text, Slider or Image, or arrays of these. Several lookups start from a panel
 * that was stored a few lines earlier, so the order of the assignments matters. The method must
 * run before any code reads these fields, or those reads get null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Storage;
using Newtonsoft.Json.Linq;

public partial class MainController : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and it is set in the Inspector rather than by the lookup
    /// method below.
    /// </summary>
    public GameObject TestObj;

    // --------------- 选项卡
    private Toggle[] BottomToggles;
    /// <summary>
    /// Not assigned by the lookup method; it holds state and is not a cached UI reference.
    /// </summary>
    private Item chosenItem;

    //以下是4个panel
    private GameObject PanelMessages;
    private GameObject PanelContacts;

    //分析下Contacts
    //有3个按钮组
    private Toggle[] ContactKindToggles; //手动区分不同面板
    private Button NewFriendButton;
    /// <summary>
    /// Declared but not assigned in the lookup method, so it stays null unless other code fills it.
    /// </summary>
    private Button[] RequestButtons;
    //3个Panel：Friends,Groups,Devices
    private GameObject PanelFriend;
    private GameObject PanelGroup;
    private GameObject PanelDevice;
    private Button[] FriendButtons;
    private Button[] GroupButtons;
    private Button[] DeviceButtons;

    private GameObject ProfilePanel;

    private GameObject PanelMoments;
    private GameObject PanelWorld;
    /// <summary>
    /// These two Location fields hold state and are not assigned in the lookup method.
    /// </summary>
    private Location chosenLocation;
    private Location lastDetailLocation;
    private Text LocationText;
    private Button[] LocationButtons;
    private Button UpperButton;
    private GameObject CurrMarker;
    private GameObject DestiMarker;
    private GameObject ConfirmGoToPanel;
    private GameObject Detail;
    private GameObject MapDetail;

    private GameObject PanelAttributes;
    private Text[] valueTexts;
    private Button[] wqImages;
    private Button[] wjImages;
    private Button TupoButton;
    private Text TupoDescText;
    private Text TupoResultText;

    private GameObject PanelBag;
    private Toggle[] ChooseToggles;
    private Toggle[] LevelToggles;
    private Button[] BagGridButtons;
    private GameObject ItemChooseMark;

    private GameObject GroupTalkPanel;
    private GameObject SendWordsGroupPanel;
    private Toggle[] WordsKindGroupToggles;
    private Button[] SendWordsGroupButtons;

    private GameObject GroupMenuPanel;
    private Button[] GroupFunctionButtons;
    private Button[] GroupDeviceButtons;
    private GameObject GroupMembersPanel;
    
    private GameObject FriendTalkPanel;
    private GameObject SendWordsFriendPanel;
    private Toggle[] WordsKindToggles;
    private Button[] SendWordsButtons;
    private GameObject ConversationPanel;
    private Button[] AnswerButtons;

    private GameObject FightPanel;
    private Image ImageRole;
    private Image ImageEnemy;
    /// <summary>
    /// Per-fight flags for both sides; they are not touched by the lookup method.
    /// </summary>
    private bool hasRoleHudunBroken;
    private bool hasEnemyHudunBroken;
    private Text DamageTextRole1;
    private Text DamageTextRole2;
    private Text DamageTextRole3;
    private Text DamageTextRole4;
    private Text DamageTextEnemy1;
    private Text DamageTextEnemy2;
    private Text DamageTextEnemy3;
    private Text DamageTextEnemy4;
    private Text WuJiTextRole;
    private Button[] OnFightWuQisRole;
    private Button[] OnFightWuQisEnemy;
    private Slider HudunSliderR;
    private Text HudunTextR;
    private Slider TipoSliderR;
    private Text TipoTextR;
    private Slider HudunSliderE;
    private Text HudunTextE;
    private Slider TipoSliderE;
    private Text TipoTextE;
    private Text DescR;
    private Text DescE;
    private GameObject WuJiArea;
    private GameObject WuQiArea;
    private Button[] WujiButtons;
    private Button[] WuqiButtons;
    private GameObject GeneralR;
    private GameObject GeneralE;

    private GameObject Tips;

    /// <summary>
    /// Takes no parameters, so it overloads the GetComponent methods inherited from MonoBehaviour
    /// instead of replacing them; the generic calls inside it run on found transforms, not on this
    /// component. Each Find that returns null makes the following .gameObject or GetComponent call
    /// throw, so renaming or moving any node in the hierarchy breaks this method at that line.
    /// </summary>
    private void GetComponent(){
        // GetComponentsInChildren also returns the root's own component, walks the hierarchy depth
        // first, and by default skips inactive objects. Array indexes therefore follow the order
        // of the children in the hierarchy, and only toggles active at this moment are included.
        BottomToggles = transform.Find("BottomToggles").GetComponentsInChildren<Toggle>();
        PanelMessages = transform.Find("Panels/PanelMessages").gameObject;
        PanelContacts = transform.Find("Panels/PanelContacts").gameObject;
        ContactKindToggles = transform.Find("Panels/PanelContacts/GeneralContent/Content/ContactKind").GetComponentsInChildren<Toggle>();
        NewFriendButton = transform.Find("Panels/PanelContacts/GeneralContent/Content/NewFriend").GetComponent<Button>();
        PanelFriend = transform.Find("Panels/PanelContacts/GeneralContent/Content/Contacts/PanelFriend").gameObject;
        PanelGroup = transform.Find("Panels/PanelContacts/GeneralContent/Content/Contacts/PanelGroup").gameObject;
        PanelDevice = transform.Find("Panels/PanelContacts/GeneralContent/Content/Contacts/PanelDevice").gameObject;
        // These three reads use the panels found just above. Buttons on a panel that is inactive
        // at this point are left out of its array.
        FriendButtons = PanelFriend.GetComponentsInChildren<Button>();
        GroupButtons = PanelGroup.GetComponentsInChildren<Button>();
        DeviceButtons = PanelDevice.GetComponentsInChildren<Button>();
        
        ProfilePanel = transform.Find("Tops/ProfilePanel").gameObject;

        PanelMoments = transform.Find("Panels/PanelMoments").gameObject;
        PanelWorld = transform.Find("Panels/PanelWorld").gameObject;
        // Searches from PanelWorld, so it must come after the line that sets PanelWorld.
        LocationText = PanelWorld.transform.Find("LocationText").GetComponent<Text>();
        // Each button under the map becomes one array entry; inserting or reordering map children
        // shifts the indexes that other code uses.
        LocationButtons = transform.Find("Panels/PanelWorld/Map").GetComponentsInChildren<Button>();
        UpperButton = PanelWorld.transform.Find("UpperButton").GetComponent<Button>();
        CurrMarker = transform.Find("Panels/PanelWorld/Mark/CurrMarker").gameObject;
        DestiMarker = transform.Find("Panels/PanelWorld/Mark/DestiMarker").gameObject;
        ConfirmGoToPanel = transform.Find("Panels/PanelWorld/ConfirmGoToPanel").gameObject;
        Detail = transform.Find("Panels/PanelWorld/Detail").gameObject;
        MapDetail = transform.Find("Panels/PanelWorld/Detail/MapDetail").gameObject;

        PanelAttributes = transform.Find("Panels/PanelAttributes").gameObject;
        // Collects every active Text under Details, labels included if they are Text components,
        // so indexes match the hierarchy order and not any attribute order.
        valueTexts = transform.Find("Panels/PanelAttributes/Details").GetComponentsInChildren<Text>();
        // Paths here are relative to PanelAttributes, which must already be set.
        wqImages = PanelAttributes.transform.Find("WuQi/Panel").GetComponentsInChildren<Button>();
        wjImages = PanelAttributes.transform.Find("WuJi/Panel").GetComponentsInChildren<Button>();
        TupoButton = PanelAttributes.transform.Find("FieldBg/TupoButton").GetComponent<Button>();
        // The tupo texts live under Tops, not under PanelAttributes, so they are searched from
        // this object's root.
        TupoDescText = transform.Find("Tops/TupoPanel/Panel/Desc").GetComponent<Text>();
        TupoResultText = transform.Find("Tops/TupoPanel/Panel/Result/Text").GetComponent<Text>();

        PanelBag = transform.Find("Panels/PanelBag").gameObject;
        ChooseToggles = transform.Find("Panels/PanelBag/ChooseToggles").GetComponentsInChildren<Toggle>();
        LevelToggles = transform.Find("Panels/PanelBag/LevelToggles").GetComponentsInChildren<Toggle>();
        // The bag grid slots are the Buttons under the scroll content, in hierarchy order; slots
        // that are inactive at this moment are missing from the array.
        BagGridButtons = transform.Find("Panels/PanelBag/Bag/GeneralContent/Content").GetComponentsInChildren<Button>();
        ItemChooseMark = transform.Find("Panels/PanelBag/Bag/ItemChooseMark").gameObject;

        GroupTalkPanel = transform.Find("Tops/GroupTalkPanel").gameObject;
        SendWordsGroupPanel = transform.Find("Tops/SendWordsGroupPanel").gameObject;
        WordsKindGroupToggles = transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKindToggles").GetComponentsInChildren<Toggle>();
        SendWordsGroupButtons = transform.Find("Tops/SendWordsGroupPanel/Panel/WordsKind").GetComponentsInChildren<Button>();

        // Menu and members panels are children of GroupTalkPanel, so this block depends on
        // GroupTalkPanel being assigned first.
        GroupMenuPanel = GroupTalkPanel.transform.Find("MenuPanel").gameObject;
        GroupFunctionButtons = GroupMenuPanel.transform.Find("Functions/Buttons").GetComponentsInChildren<Button>();
        GroupDeviceButtons = GroupMenuPanel.transform.Find("Devices/Buttons").GetComponentsInChildren<Button>();
        GroupMembersPanel = GroupTalkPanel.transform.Find("MembersPanel").gameObject;

        FriendTalkPanel = transform.Find("Tops/FriendTalkPanel").gameObject;
        SendWordsFriendPanel = transform.Find("Tops/SendWordsFriendPanel").gameObject;
        WordsKindToggles = transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKindToggles").GetComponentsInChildren<Toggle>();
        SendWordsButtons = transform.Find("Tops/SendWordsFriendPanel/Panel/WordsKind").GetComponentsInChildren<Button>();
        ConversationPanel = transform.Find("Tops/ConversationPanel").gameObject;
        // Answer buttons are gathered once, so answers added later at runtime are not in this
        // array.
        AnswerButtons = transform.Find("Tops/ConversationPanel/Panel/Answers").GetComponentsInChildren<Button>();

        // Every fight reference below is searched from FightPanel, so this line must stay first in
        // the block.
        FightPanel = transform.Find("Tops/FightPanel").gameObject;
        ImageRole = FightPanel.transform.Find("Animation/ImageRole").GetComponent<Image>();
        ImageEnemy = FightPanel.transform.Find("Animation/ImageEnemy").GetComponent<Image>();
        HudunSliderR = FightPanel.transform.Find("TopInfo/Role/Hudun").GetComponent<Slider>();
        HudunTextR = FightPanel.transform.Find("TopInfo/Role/Hudun/Text").GetComponent<Text>();
        TipoSliderR = FightPanel.transform.Find("TopInfo/Role/Tipo").GetComponent<Slider>();
        TipoTextR = FightPanel.transform.Find("TopInfo/Role/Tipo/Text").GetComponent<Text>();
        HudunSliderE = FightPanel.transform.Find("TopInfo/Enemy/Hudun").GetComponent<Slider>();
        HudunTextE = FightPanel.transform.Find("TopInfo/Enemy/Hudun/Text").GetComponent<Text>();
        TipoSliderE = FightPanel.transform.Find("TopInfo/Enemy/Tipo").GetComponent<Slider>();
        TipoTextE = FightPanel.transform.Find("TopInfo/Enemy/Tipo/Text").GetComponent<Text>();
        DamageTextRole1 = FightPanel.transform.Find("Effects/DamageTextRole1").GetComponent<Text>();
        // Role damage texts 2 to 4 are children of DamageTextRole1, so deactivating or moving the
        // first one also affects the other three.
        DamageTextRole2 = FightPanel.transform.Find("Effects/DamageTextRole1/DamageTextRole2").GetComponent<Text>();
        DamageTextRole3 = FightPanel.transform.Find("Effects/DamageTextRole1/DamageTextRole3").GetComponent<Text>();
        DamageTextRole4 = FightPanel.transform.Find("Effects/DamageTextRole1/DamageTextRole4").GetComponent<Text>();
        DamageTextEnemy1 = FightPanel.transform.Find("Effects/DamageTextEnemy1").GetComponent<Text>();
        // The enemy damage texts are nested in the same way, under DamageTextEnemy1.
        DamageTextEnemy2 = FightPanel.transform.Find("Effects/DamageTextEnemy1/DamageTextEnemy2").GetComponent<Text>();
        DamageTextEnemy3 = FightPanel.transform.Find("Effects/DamageTextEnemy1/DamageTextEnemy3").GetComponent<Text>();
        DamageTextEnemy4 = FightPanel.transform.Find("Effects/DamageTextEnemy1/DamageTextEnemy4").GetComponent<Text>();
        WuJiTextRole = FightPanel.transform.Find("Effects/WuJiTextRole").GetComponent<Text>();
        // Weapon buttons for each side sit under that side's fight image, so they inherit its
        // position and visibility.
        OnFightWuQisRole = FightPanel.transform.Find("Animation/ImageRole/OnFightWuQis").GetComponentsInChildren<Button>();
        OnFightWuQisEnemy = FightPanel.transform.Find("Animation/ImageEnemy/OnFightWuQis").GetComponentsInChildren<Button>();
        DescR = FightPanel.transform.Find("TextArea/TextR").GetComponent<Text>();
        DescE = FightPanel.transform.Find("TextArea/TextE").GetComponent<Text>();
        WuJiArea = FightPanel.transform.Find("WuJiArea").gameObject;
        // Skill and weapon choice buttons come from their areas; entries that are inactive when
        // this runs are not in the arrays.
        WujiButtons = FightPanel.transform.Find("WuJiArea/Wujis").GetComponentsInChildren<Button>();
        WuQiArea = FightPanel.transform.Find("WuQiArea").gameObject;
        WuqiButtons = FightPanel.transform.Find("WuQiArea/Wuqis").GetComponentsInChildren<Button>();
        GeneralR = FightPanel.transform.Find("Effects/GeneralR").gameObject;
        GeneralE = FightPanel.transform.Find("Effects/GeneralE").gameObject;

        // Tips is looked up by its path under Tops and stored as a GameObject only.
        Tips = transform.Find("Tops/Tips").gameObject;
    }
}
