/*
 * Enumerations of game categories; none sets explicit values, so each member's integer is its
 * declaration position starting at 0.
 */
using UnityEngine;

public enum DrawArea
{
    //a
    全图,
    //b
    上2分之1, 上2分之2, 上半区,
    下2分之1, 下2分之2, 下半区,
    //c
    左上,
    右上,
    左下,
    右下,
}

//灵根
public enum LingGen
{
    //五行
    无灵根,

    金灵根,
    木灵根,
    水灵根,
    火灵根,
    土灵根,

    五灵根,
}

//种族
public enum Race
{
    //五大种族
    人族,
    妖族,
    魔族,
    龙族,
    虫族,
}

public enum TeZhi
{
    天生神魂, 炼体精通, 悟性奇高, 经脉无障,
}

public enum WuXing
{
    金, 木, 水, 火, 土, 混合
}

public enum MaterialKind { 空, 灵植, 动物, 矿石, 灵液, 气态 };

public enum WuQiKind
{//法宝,武器
    攻击, 防御,
}

/// <summary>
/// Kind continues on the next line as one enum, so 信物 is value 11.
/// </summary>
public enum Kind { 材料, 丹药, 武器, 功法, 武技,
    炼炉, 火种, 丹方, 图纸, 阵法, 灵石, 信物 };//集合

public enum FaceKind { 剧情, 男性同辈, 男性长辈, 女性同辈, 女性长辈, npc }

public enum DeviceKind { 联群型, 图鉴型, 探测型 }

public enum FriendSource { 精确查找, 探险队友, 通过群添加 }
