/*
 * Builds the detail view for a map location, picks location images by name, and walks the Location
 * father chain for full names and ancestor checks. It also fills the bag grid and item detail
 * panel from the Archive singleton's item list, and starts a fight and animates the player's basic
 * attack. The bag grid, detail panel and fight buttons share the chosenItem, MapDetail and
 * posiPuGong fields on this partial class. ShowItemsInBagByCondition must set chosenItem before
 * ShowItemDescPanel reads it, and Fight must set archive.enemy before the attack callbacks use it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class MainController : MonoBehaviour
{
    /// <summary>
    /// Shows the detail view for lc, scattering images by keywords in its name. Reopening the same
    /// location reuses the existing MapDetail, so its random layout stays the same. Any other
    /// location destroys the old view and builds a new one from the prefab.
    /// </summary>
    void ShowDetailLocation(Location lc)
    {
        ConfirmGoToPanel.SetActive(false);
        // The cache hit needs both the same location and a live MapDetail. Without this return, a
        // rebuild would reshuffle every image.
        if (lastDetailLocation==lc&&MapDetail!=null)
        {
            MapDetail.SetActive(true);
            return;
        }

        Destroy(MapDetail);
        MapDetail = Instantiate(Constant.MapDetailPrefab,Detail.transform);
        lastDetailLocation = lc;
        // These arrays map a tier or direction to a child position under the prefab's Mountain,
        // Fish and Tree nodes. For example, mountain tier 4 uses imgMounts[mountainIndex[4]],
        // which is imgMounts[4], while tier 0 uses imgMounts[1].
        int[] mountainIndex = new int[] {1, 2, 0, 3, 4};
        int[] fishIndex = new int[] {3, 0, 2, 1};
        int[] treeIndex = new int[] {1, 0, 4, 3, 2};
        // GetComponentsInChildren returns the Images in hierarchy order, so the index arrays above
        // depend on how the prefab's children are ordered.
        Image[] imgMounts = MapDetail.transform.Find("Mountain").GetComponentsInChildren<Image>();
        Image[] imgFish = MapDetail.transform.Find("Fish").GetComponentsInChildren<Image>();
        Image[] imgTrees = MapDetail.transform.Find("Tree").GetComponentsInChildren<Image>();
        // The last character of the name picks the stele branch below. That branch is reached only
        // when the name contains none of the mountain, water or forest keywords.
        string lastChar = lc.name[lc.name.Length - 1].ToString();
        HashSet<string> sectEndings = new HashSet<string>() {"山", "门", "派", "宗", "谷", "教", "盟", "寺"};
        if (lc.name.Contains("山脉"))
        {
            if (lc.name.Contains("核心区"))
            {
                // Each mountain tier fills the top half with two bands of mountains and the bottom
                // half with two bands of trees. The band just above the centre uses 12 mountains
                // scaled by 1.4, so they are drawn at 140 by 140.
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[4]], 4, 4, DrawArea.上2分之1);
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[3]], 12, 12, DrawArea.上2分之2, 1.4f);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[4]], 24, 24, DrawArea.下2分之1);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[4]], 8, 8, DrawArea.下2分之2);
            }
            else if (lc.name.Contains("中心区") && !lc.name.Contains("次中心区"))
            {
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[3]], 4, 4, DrawArea.上2分之1);
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[2]], 12, 12, DrawArea.上2分之2, 1.4f);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[3]], 24, 24, DrawArea.下2分之1);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[3]], 8, 8, DrawArea.下2分之2);
            }
            else if (lc.name.Contains("次中心区"))
            {
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[3]], 4, 4, DrawArea.上2分之1);
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[2]], 12, 12, DrawArea.上2分之2, 1.4f);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[2]], 24, 24, DrawArea.下2分之1);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[2]], 8, 8, DrawArea.下2分之2);
            }
            else if (lc.name.Contains("次外围"))
            {
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[2]], 4, 4, DrawArea.上2分之1);
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[1]], 12, 12, DrawArea.上2分之2, 1.4f);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[1]], 24, 24, DrawArea.下2分之1);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[1]], 8, 8, DrawArea.下2分之2);
            }
            else if (lc.name.Contains("最外围"))
            {
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[1]], 4, 4, DrawArea.上2分之1);
                CreateNumOfImgs(MapDetail.transform, imgMounts[mountainIndex[0]], 12, 12, DrawArea.上2分之2, 1.4f);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[0]], 24, 24, DrawArea.下2分之1);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[0]], 8, 8, DrawArea.下2分之2);
            }
        }
        else if (lc.name.Contains("水域"))
        {
            // The directions are tested in the order north, east, west, south. A name with more
            // than one direction character takes the first match, and a name with none adds no
            // fish.
            if (lc.name.Contains("北"))
            {
                CreateNumOfImgs(MapDetail.transform, imgFish[fishIndex[0]], 3, 6, DrawArea.全图);
            }
            else if (lc.name.Contains("东"))
            {
                CreateNumOfImgs(MapDetail.transform, imgFish[fishIndex[1]], 3, 6, DrawArea.全图);
            }
            else if (lc.name.Contains("西"))
            {
                CreateNumOfImgs(MapDetail.transform, imgFish[fishIndex[2]], 3, 6, DrawArea.全图);
            }
            else if (lc.name.Contains("南"))
            {
                CreateNumOfImgs(MapDetail.transform, imgFish[fishIndex[3]], 3, 6, DrawArea.全图);
            }
        }
        else if (lc.name.Contains("森林"))
        {
            if (lc.name.Contains("北"))
            {
                // Each forest direction scatters two tree kinds over the whole view, 8 of each,
                // for 16 images.
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[0]], 8, 8, DrawArea.全图);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[4]], 8, 8, DrawArea.全图);
            }
            else if (lc.name.Contains("东"))
            {
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[1]], 8, 8, DrawArea.全图);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[3]], 8, 8, DrawArea.全图);
            }
            else if (lc.name.Contains("西"))
            {
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[2]], 8, 8, DrawArea.全图);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[3]], 8, 8, DrawArea.全图);
            }
            else if (lc.name.Contains("南"))
            {
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[1]], 8, 8, DrawArea.全图);
                CreateNumOfImgs(MapDetail.transform, imgTrees[treeIndex[2]], 8, 8, DrawArea.全图);
            }
        }
        else if(sectEndings.Contains(lastChar))
        {
            // Shows the stele panel, titles it with the name plus a suffix, and fills the fixed
            // notice text. No terrain images are added in this case.
            MapDetail.transform.Find("StelePanel").gameObject.SetActive(true);
            MapDetail.transform.Find("StelePanel/Name").GetComponent<Text>().text = lc.name + "旧址";
            MapDetail.transform.Find("StelePanel/Text").GetComponent<Text>().text = lc.name +
                "已于20XX年赛博电子化，原宗门旧址作废。因各种原因错过通知的弟子，可寻你的师父或师兄弟来拉你入宗门群。今后修炼资源一概通过线上电子发放，请自行前往天机阁购买一张嵌入式修仙卡，以便接收资源。";
        }
        
    }

     /// <summary>
     /// Clones img between min and max times, both inclusive, under trans. Each clone gets a random
     /// local position: x is drawn from -460 to 460, and y from the vertical band chosen by area.
     /// When rate is given, its first value scales a 100-unit square.
     /// </summary>
     void CreateNumOfImgs(Transform trans, Image img, int min, int max, DrawArea area,params float[] rate)
    {
        float ymax = 510f; //很久没写过这么粗糙的代码了，有一种逼死强迫症的快乐
        float ymin = -ymax;
        // The bands split -510 to 510 into quarters or halves. The areas are mutually exclusive,
        // so at most one of these ifs applies. Any area not listed, such as 全图, keeps the full
        // -510 to 510 range.
        if (area == DrawArea.上2分之1)
        {
            ymax = 510f;
            ymin = 255f;
        }
        if (area == DrawArea.上2分之2)
        {
            ymax = 255f;
            ymin = 0f;
        }
        if (area == DrawArea.上半区)
        {
            ymax = 510f;
            ymin = 0f;
        }
        if (area == DrawArea.下2分之1)
        {
            ymax = 0f;
            ymin = -255f;
        }
        if (area == DrawArea.下2分之2)
        {
            ymax = -255f;
            ymin = -510f;
        }
        if (area == DrawArea.下半区)
        {
            ymax = 0f;
            ymin = -510f;
        }

        // The integer overload of Random.Range excludes its upper bound, so max + 1 makes max
        // reachable. For example, min 3 and max 6 yields 3 to 6 copies.
        int num = Random.Range(min, max + 1);
        for (int i = 0; i < num; i++)
        {
            GameObject go = Instantiate(img.gameObject, trans);
            go.transform.localPosition = new Vector3(Random.Range(-460f, 460f), Random.Range(ymax, ymin), 0f);
            if (rate!= null && rate.Length > 0)
            {
                // For example, rate 1.4 gives a sizeDelta of 140 by 140. Values after the first
                // are ignored.
                go.GetComponent<RectTransform>().sizeDelta=new Vector2(100f*rate[0],100f*rate[0]);
            }
        }
    }
    /// <summary>
    /// Returns the Euclidean distance between the two locations' XY values, truncated to an int.
    /// For example, (0,0) to (3,4) gives sqrt(25) = 5, and (0,0) to (1,1) gives 1.41, which becomes
    /// 1.
    /// </summary>
    int CalculateDistance(Location lc1, Location lc2)
    {
        float sum =Mathf.Pow(lc1.GetXY()[0] - lc2.GetXY()[0], 2) + Mathf.Pow(lc1.GetXY()[1] - lc2.GetXY()[1], 2);
        return (int) Mathf.Pow(sum, 0.5f);
    }
    /// <summary>
    /// Returns the index of the last element equal to i, because later matches overwrite earlier
    /// ones. It returns -1 when there is no match or the list is empty.
    /// </summary>
    int whichRankOfList(List<int> list,int i)
    {
        int index = -1;
        for (int lp = 0; lp < list.Count; lp++)
        {
            if (list[lp]==i)
            {
                index = lp;
            }
        }
        return index;
    }
    /// <summary>
    /// Resolves a Resources path for a location image in three stages. Exact names are checked
    /// first, then the name's last character, then keyword substrings. It returns an empty string
    /// when nothing matches.
    /// </summary>
    private string GetLocationImgUrl(string name)
    {
        switch (name)
        {
            case "北辰大陆":
                return "location/北辰大陆";
            case "南荒大陆":
                return "location/南荒大陆";
            case "混沌海域":
                return "location/水";
            case "东极群岛":
                return "location/群岛";
            case "乱魔海":
                return "location/水";
            case "神兽山":
                return "location/建筑5";
        }
        string lastChar = "";
        // An empty name leaves lastChar empty, so the second switch matches nothing.
        if (name != null && name.Length > 0) lastChar = name[name.Length - 1].ToString();
        switch (lastChar)
        {
            case "州": return "location/地形2";
            case "山": return "location/山";
            case "脉": return "location/山";
            case "林": return "location/森林";
            case "岛": return "location/岛屿";
            case "洋": return "location/水";
            case "泽": return "location/地形19";
            case "湖": return "location/水";
            case "城": return "location/城池";
            case "阁": return "location/建筑5";
            case "派": return "location/建筑5";
            case "门": return "location/建筑5";
            case "宗": return "location/建筑5";
            case "谷": return "location/建筑5";
            case "教": return "location/建筑5";
            case "盟": return "location/建筑5";
            case "寺": return "location/建筑5";

        }
        // These checks are reached only when the last character matched no case above. For
        // example, a name ending in "脉" returns the mountain image before any "区域" test runs.
        if (name.IndexOf("北部水域")>-1)
        {
            return "location/鱼-1";
        }
        if (name.IndexOf("西部水域")>-1)
        {
            return "location/鱼-3";
        }
        if (name.IndexOf("东部水域")>-1)
        {
            return "location/鱼-4";
        }
        if (name.IndexOf("南部水域")>-1)
        {
            return "location/鱼-2";
        }
        if (name.IndexOf("森林")>-1&&name.IndexOf("部")>-1)
        {
            return "location/森林内部";
        }
        if (name.IndexOf("核心区域")>-1)
        {
            return "location/山脉5";
        }
        // As in ShowDetailLocation, the centre test must exclude "次中心区域", which contains "中心区域".
        // The mountain checks here look for "区域", not "区".
        if (name.IndexOf("中心区域")>-1&&name.IndexOf("次中心区域")==-1)
        {
            return "location/山脉4";
        }
        if (name.IndexOf("次中心区域")>-1)
        {
            return "location/山脉1";
        }
        if (name.IndexOf("次外围区域")>-1)
        {
            return "location/山脉3";
        }
        if (name.IndexOf("最外围区域")>-1)
        {
            return "location/山脉2";
        }
        return "";
    }
    /// <summary>
    /// Builds the full path from the topmost location down to lc, joined by "-". For example, C
    /// with father B and grandfather A yields "A-B-C".
    /// </summary>
    private string GetWholeNameOfLocation(Location lc)
    {
        string sum = lc.name;
        Location currLc = lc;
        while (currLc.father!=null)
        {
            currLc = currLc.father;
            sum = currLc.name + "-" + sum;
        }

        return sum;
    }
    /// <summary>
    /// Returns true when lc1 appears in lc2's ancestor list. That list begins with lc2 itself, so
    /// the method is also true when lc1 and lc2 are the same location.
    /// </summary>
    private bool ifItsAncestor(Location lc1, Location lc2)
    {
        bool result = false;
        List<Location> list = GetAncestorsOfLocation(lc2);
        for (int i = 0; i < list.Count; i++)
        {
            if (lc1==list[i])
            {
                result = true;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the location one step below lc1 on the chain from lc2 upward. For example, if lc2 is
    /// C with fathers B and A, the list is [C, B, A]; lc1 = A is found at j = 2, so the method
    /// returns list[1] = B.
    /// </summary>
    private Location GetSonOfThisLine(Location lc1, Location lc2)
    {
        List<Location> list = GetAncestorsOfLocation(lc2);
        int j = 1;
        // If lc1 is not in the list, j stays at 1 and list[0], which is lc2, is returned. If lc1
        // is lc2, j = 0 is clamped, and lc2 is returned as well.
        for (int i = 0; i < list.Count; i++)
        {
            if (lc1==list[i])
            {
                j = i;
            }
        }

        return list[j - 1 < 0 ? 0 : j - 1];
    }
    /// <summary>
    /// Returns lc first, then its fathers walking upward, nearest first, up to the topmost
    /// location, whose father is null.
    /// </summary>
    private List<Location> GetAncestorsOfLocation(Location lc)
    {
        List<Location> list=new List<Location>();
        list.Add(lc);
        if (lc.father==null)
        {
            return list;
        }
        else
        {
            Location currLc = lc.father;
            while (currLc!=null)
            {
                list.Add(currLc);
                currLc = currLc.father;
            }
            
            return list;
        }
    }

    /// <summary>
    /// Refills the bag grid from the filtered, level-sorted item list. It shows one slot per item
    /// up to the number of BagGridButtons and hides the rest. The selection mark is hidden because
    /// the list may have changed under it.
    /// </summary>
    void ShowItemsInBagByCondition()
    {
        ItemChooseMark.SetActive(false);
        List<Item> currList = GetItemsByCondition(bagKind, bagLevel);
        for (int lp = 0; lp < BagGridButtons.Length; lp++)
        {
            if (currList.Count > lp)
            {
                BagGridButtons[lp].transform.parent.gameObject.SetActive(true);
                // The slot's parent Image is the level-coloured frame, and the button's own Image
                // shows the item.
                BagGridButtons[lp].transform.parent.GetComponent<Image>().color = Constant.LevelColors[currList[lp].level];
                if (currList[lp].kind==Kind.武器)
                {
                    BagGridButtons[lp].GetComponent<Image>().sprite =
                        Resources.Load<Sprite>(currList[lp].imgUrl);
                    // Weapon sprites keep their aspect ratio inside a 100-unit box. They first
                    // take their native size, and the longer side is then set to 100. For example,
                    // a 200 by 50 sprite becomes 100 by 25.
                    BagGridButtons[lp].GetComponent<Image>().SetNativeSize();
                    Vector2 size = BagGridButtons[lp].GetComponent<RectTransform>().sizeDelta;
                    if (size.x>=size.y)
                    {
                        BagGridButtons[lp].GetComponent<RectTransform>().sizeDelta=new Vector2(100f,100f*size.y/size.x);
                    }
                    else
                    {
                        BagGridButtons[lp].GetComponent<RectTransform>().sizeDelta=new Vector2(100f*size.x/size.y,100f);
                    }
                }
                else
                {
                    // Sprites for all other kinds are stretched to a fixed 100 by 100.
                    BagGridButtons[lp].GetComponent<RectTransform>().sizeDelta=new Vector2(100f,100f);
                    BagGridButtons[lp].GetComponent<Image>().sprite =
                        Resources.Load<Sprite>(currList[lp].imgUrl);
                }
                BagGridButtons[lp].transform.parent.Find("Name").GetComponent<Text>().text = currList[lp].name;
                BagGridButtons[lp].transform.parent.Find("Num").GetComponent<Text>().text = SimpNum(currList[lp].num).ToString();
                // The listener needs its own copy of lp. The lambda captures currList and temp, so
                // each button selects the item at its own index in this call's list.
                int temp = lp;
                // Clearing first keeps listeners from stacking each time the grid is refreshed.
                BagGridButtons[lp].onClick.RemoveAllListeners();
                BagGridButtons[lp].onClick.AddListener(() =>
                {
                    // chosenItem must be set before ShowItemDescPanel, which reads it.
                    chosenItem = currList[temp];
                    ItemChooseMark.SetActive(true);
                    ItemChooseMark.transform.position = BagGridButtons[temp].transform.position;
                    float y = BagGridButtons[temp].transform.position.y;
                    // Slots whose world y is below 380 open the description at local y 150; higher
                    // slots open it at -400.
                    y = y < 380f ? 150f : -400f;
                    ShowItemDescPanel(y);
                });
            }
            else
            {
                BagGridButtons[lp].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the item description panel for chosenItem, with its ItemDesc placed at local y posiY.
    /// Clicking the Bg button hides the panel again.
    /// </summary>
    void ShowItemDescPanel(float posiY)
    {
        Archive archive = Archive.GetInstance();
        GameObject ItemDescPanel = transform.Find("Tops/ItemDescPanel").gameObject;
        ItemDescPanel.SetActive(true);
        Transform trans = transform.Find("Tops/ItemDescPanel/ItemDesc");
        Vector3 p = ItemDescPanel.transform.Find("ItemDesc").localPosition;
        ItemDescPanel.transform.Find("ItemDesc").localPosition = new Vector3(p.x, posiY, p.z);
        ItemDescPanel.transform.Find("Bg").GetComponent<Button>().onClick.RemoveAllListeners();
        ItemDescPanel.transform.Find("Bg").GetComponent<Button>().onClick.AddListener(() =>
        {
            ItemDescPanel.SetActive(false);
        });
        trans.Find("ImageBg").GetComponent<Image>().color =
            Constant.LevelColors[chosenItem.level]; 
        trans.Find("ImageBg/Image").GetComponent<Image>().sprite =
            Resources.Load<Sprite>(chosenItem.imgUrl);
        // Weapons use the same aspect-preserving fit into a 100-unit box as the bag grid, and
        // other kinds are set to 100 by 100.
        if (chosenItem.kind==Kind.武器)
        {
            trans.Find("ImageBg/Image").GetComponent<Image>().SetNativeSize();
            Vector2 size = trans.Find("ImageBg/Image").GetComponent<RectTransform>().sizeDelta;
            if (size.x>=size.y)
            {
                trans.Find("ImageBg/Image").GetComponent<RectTransform>().sizeDelta=new Vector2(100f,100f*size.y/size.x);
            }
            else
            {
                trans.Find("ImageBg/Image").GetComponent<RectTransform>().sizeDelta=new Vector2(100f*size.x/size.y,100f);
            }
        }
        else
        {
            trans.Find("ImageBg/Image").GetComponent<RectTransform>().sizeDelta=new Vector2(100f,100f);
        }
        trans.Find("ImageBg/Num").GetComponent<Text>().text = chosenItem.num.ToString();
        trans.Find("Name").GetComponent<Text>().text = chosenItem.name;
        trans.Find("Level").GetComponent<Image>().color =
            Constant.LevelColors[chosenItem.level];
        trans.Find("Level/Text").GetComponent<Text>().color =
            Constant.LevelColors[chosenItem.level];
        trans.Find("Level/Text").GetComponent<Text>().text =
            Constant.ItemLevels[chosenItem.level];
        string desc = chosenItem.desc;
        // For 功法 and 武技 items, the per-layer values in wuji.powers are appended to the
        // description, each followed by "， ". The level label is replaced with the WuJiLevels
        // name.
        if (chosenItem.kind == Kind.功法)
        {
            desc += "\n此功法每层提供修炼速度：\n";
            foreach (var pow in chosenItem.wuji.powers)
            {
                desc += pow+"， ";
            }
            trans.Find("Level/Text").GetComponent<Text>().text = Constant.WuJiLevels[chosenItem.level];
        }
        if (chosenItem.kind == Kind.武技)
        {
            desc += "\n此武技每层提供攻击力：\n";
            foreach (var pow in chosenItem.wuji.powers)
            {
                desc += pow+"， ";
            }
            trans.Find("Level/Text").GetComponent<Text>().text = Constant.WuJiLevels[chosenItem.level];
        }
        trans.Find("Desc/Text").GetComponent<Text>().text = desc;
        Button gfButton = trans.Find("GongFaButton").GetComponent<Button>();
        // The equip button appears only for a 功法 item while archive.gongFa is empty. Once clicked,
        // the button hides and stays hidden for later items until gongFa is cleared elsewhere.
        if (chosenItem.kind == Kind.功法&&archive.gongFa == null)
        {
            gfButton.gameObject.SetActive(true);
            gfButton.onClick.RemoveAllListeners();
            gfButton.onClick.AddListener(() =>
            {
                // The lambda reads chosenItem when the button is clicked, not when the panel was
                // opened.
                archive.gongFa = chosenItem.wuji;
                gfButton.gameObject.SetActive(false);
            });
        }
        else
        {
            gfButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns archive items matching kind and level, sorted by level from highest to lowest. A
    /// negative kind or level disables that filter, so (-1, -1) returns every item.
    /// </summary>
    List<Item> GetItemsByCondition(int kind,int level)
    {
        Archive archive = Archive.GetInstance();
        List<Item> result=new List<Item>();
        if (kind>-1)
        {
            for (int lp = 0; lp < archive.itemList.Count; lp++)
            {
                if ((int)archive.itemList[lp].kind==kind)
                {
                    if (level>-1)
                    {
                        if (archive.itemList[lp].level == level)
                        {
                            result.Add(archive.itemList[lp]);
                        }
                    }
                    else
                    {
                        result.Add(archive.itemList[lp]);
                    }
                }
            }
        }
        else
        {
            if (level>-1)
            {
                for (int lp = 0; lp < archive.itemList.Count; lp++) 
                    if (archive.itemList[lp].level==level)
                    {
                        result.Add(archive.itemList[lp]);
                    }
            }
            else
            {
                for (int lp = 0; lp < archive.itemList.Count; lp++)
                {
                    result.Add(archive.itemList[lp]);
                }
            }
            
        }

            // This bubble sort swaps only when the left level is strictly lower. Items of equal
            // level therefore keep their archive order. For example, levels [1, 3, 2] become [3,
            // 2, 1].
            for (int i = 0; i < result.Count - 1; i++)
            {
                for (int j = 0; j < result.Count - 1 - i; j++)
                {
                    if (result[j].level < result[j + 1].level)
                    {
                        Item temp = result[j];
                        result[j] = result[j + 1];
                        result[j + 1] = temp;
                    }
                }
            }
        return result;
    }

    /// <summary>
    /// Opens the fight panel against enemy. It stores enemy in the archive for the attack
    /// callbacks, fills both info panels, resets shields, body and texts, and wires the basic
    /// attack, skill and weapon buttons.
    /// </summary>
    void Fight(Person enemy)
    {
        FightPanel.SetActive(true);
        Archive archive = Archive.GetInstance();
        archive.enemy = enemy;
        //角色信息
        ShowCertainFace(archive.imgStr,FightPanel.transform.Find("TopInfo/Role/Photo").gameObject,200);
        // Each field colour is shared by four consecutive field indices. For example, fieldIndex 9
        // selects fieldColors[2].
        FightPanel.transform.Find("TopInfo/Role/Name").GetComponent<Text>().text = archive.name;
        FightPanel.transform.Find("TopInfo/Role/Race").GetComponent<Image>().color =
            PersonConst.RaceColors[(int) archive.race];
        FightPanel.transform.Find("TopInfo/Role/Race/Text").GetComponent<Text>().color =
            PersonConst.RaceColors[(int) archive.race];
        FightPanel.transform.Find("TopInfo/Role/Race/Text").GetComponent<Text>().text = archive.race.ToString();
        FightPanel.transform.Find("TopInfo/Role/Field").GetComponent<Image>().color =
            PersonConst.fieldColors[archive.fieldIndex/4];
        FightPanel.transform.Find("TopInfo/Role/Field/Text").GetComponent<Text>().text =
            PersonConst.fieldTextArr[archive.fieldIndex];
        HudunSliderR.value = 100f;
        TipoSliderR.value = 100f;
        //敌方信息
        ShowCertainFace(enemy.imgStr,FightPanel.transform.Find("TopInfo/Enemy/Photo").gameObject,200);
        FightPanel.transform.Find("TopInfo/Enemy/Name").GetComponent<Text>().text = enemy.name;
        FightPanel.transform.Find("TopInfo/Enemy/Race").GetComponent<Image>().color =
            PersonConst.RaceColors[(int) enemy.race];
        FightPanel.transform.Find("TopInfo/Enemy/Race/Text").GetComponent<Text>().color =
            PersonConst.RaceColors[(int) enemy.race];
        FightPanel.transform.Find("TopInfo/Enemy/Race/Text").GetComponent<Text>().text = enemy.race.ToString();
        FightPanel.transform.Find("TopInfo/Enemy/Field").GetComponent<Image>().color =
            PersonConst.fieldColors[enemy.field/4];
        FightPanel.transform.Find("TopInfo/Enemy/Field/Text").GetComponent<Text>().text =
            PersonConst.fieldTextArr[enemy.field];
        HudunSliderE.value = 100f;
        TipoSliderE.value = 100f;
        //护盾与体魄
        posiPuGongRole = posiBefore;
        // Both basic-attack end positions start at posiBefore. The player's switches to posiAfter
        // once the enemy's shield breaks.
        posiPuGongEnemy = posiBefore;
        // The player's shield is recomputed from lingQi every fight, truncated to an int. For
        // example, lingQi 1250 gives 125. The enemy's shield and body are simply restored to their
        // maximums.
        archive.hudunMax = (int)(archive.lingQi / 10);
        archive.hudun = archive.hudunMax;
        archive.tipo = archive.tipoMax;
        enemy.hudun = enemy.hudunMax;
        enemy.tipo = enemy.tipoMax;
        ShowHudunTipoRole();
        ShowHudunTipoEnemy();
        //武器展示
        ShowOnFightWuQisRole();
        ShowOnFightWuQisEnemy();
        //战斗描述
        RoleTexts.Clear();
        // The logs are cleared before the shield messages so a new fight starts with only those
        // lines.
        EnemyTexts.Clear();
        ShowRoleText("你凝气成盾，形成<color=#0000CD>" + archive.hudunMax + "</color>点护盾值");
        ShowEnemyText("敌方凝气成盾，形成<color=#ff2121>" + enemy.hudunMax + "</color>点护盾值");
        //武技展示
        WuJiArea.SetActive(true);
        // Button 0 is the basic attack, with damage lingQi / 100 truncated. For example, lingQi
        // 1250 gives 12. Hiding WuJiArea keeps further choices closed until it is shown again.
        WujiButtons[0].onClick.RemoveAllListeners();
        WujiButtons[0].onClick.AddListener(() =>
        {
            WuJiArea.SetActive(false);
            CalculatePuGongDamageRole((int)(archive.lingQi / 100));
        });
        List<Wuji> wjList = GetOnUseWujiList();
        for (int i = 1; i < WujiButtons.Length; i++)
        {
            // Button i shows skill i - 1 from the in-use list. Buttons with no skill are hidden,
            // and each skill's cooldown overlay starts hidden.
            if (wjList.Count>i-1)
            {
                WujiButtons[i].gameObject.SetActive(true);
                WujiButtons[i].transform.Find("Image").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>(wjList[i - 1].imgUrl);
                WujiButtons[i].transform.Find("Text").GetComponent<Text>().text = wjList[i - 1].name;
                WujiButtons[i].transform.Find("Cool").gameObject.SetActive(false);
                // The listener needs its own copy of i to pick its skill. Damage is the skill's
                // power at currLayer, and currRound is set to coolRound + 1 only after the damage
                // call.
                int index = i;
                WujiButtons[i].onClick.RemoveAllListeners();
                WujiButtons[i].onClick.AddListener(() =>
                {
                    WuJiArea.SetActive(false);
                    CalculateWuJiDamageRole(wjList[index-1].powers[wjList[index-1].currLayer],wjList[index-1]);
                    wjList[index-1].currRound = wjList[index-1].coolRound + 1;
                });
            }
            else
            {
                WujiButtons[i].gameObject.SetActive(false);
            }
        }
        //切换武器
        Button openWuQiButton = FightPanel.transform.Find("WuJiArea/OpenWuQiButton").GetComponent<Button>();
        // The weapon switch button gets its listener cleared first, so repeated fights do not open
        // the weapon area twice.
        openWuQiButton.onClick.RemoveAllListeners();
        openWuQiButton.onClick.AddListener(() =>
        {
            OpenWuQiArea();
        });
    }

    //角色发起普攻
    private void CalculatePuGongDamageRole(int damage)
    {
        // Plays the player's basic attack, then applies damage. GeneralR slides to posiPuGongRole
        // over 0.5 seconds and is then parked at x 3000. The enemy image is punched 15 units
        // sideways for 1 second. Damage, the log entry and EnemyRound follow only when that punch
        // finishes, so the enemy turn waits for both animations.
        Archive archive = Archive.GetInstance();
        GeneralR.transform.localPosition = new Vector3(-220f, 500f, 0f);
        Tweener generalMove = GeneralR.transform.DOLocalMoveX(posiPuGongRole, 0.5f);
        generalMove.OnComplete(() =>
        {
            GeneralR.transform.localPosition = new Vector3(3000f, 500f, 0f);
            // The damage used from here on is the value ShowDamageTextRole returns, not the
            // argument passed in.
            damage = ShowDamageTextRole(damage);
            //判断敌方受到击打时的反应
            Tweener move = ImageEnemy.transform.DOPunchPosition(new Vector3(15f, 0f), 1f, 10, 1f);
            move.OnComplete(() =>
            {
                string str = "";
                // While the shield lasts, damage hits only the shield, and any excess does not
                // spill into the body. For example, shield 5 and damage 12 leave shield 0 and tipo
                // unchanged.
                if (archive.enemy.hudun > 0)
                {
                    archive.enemy.hudun -= damage;
                    if (archive.enemy.hudun < 0) archive.enemy.hudun = 0;
                    // The break is handled once, guarded by hasEnemyHudunBroken. It adds the log
                    // suffix, hides the shield image and moves later attacks' end point to
                    // posiAfter.
                    if (archive.enemy.hudun == 0 && !hasEnemyHudunBroken)
                    {
                        hasEnemyHudunBroken = true;
                        str = ",击破了敌方的护盾";
                        ImageEnemy.transform.Find("Shield").gameObject.SetActive(false);
                        posiPuGongRole = posiAfter;
                    }
                }
                else
                {
                    archive.enemy.tipo -= damage;
                    // Body damage is clamped at 0 so tipo never goes negative.
                    if (archive.enemy.tipo < 0) archive.enemy.tipo = 0;
                    
                }
                ShowHudunTipoEnemy();
                ShowRoleText("你打出一记普攻，对敌方造成\n<color=#0000CD>" + damage + "</color>点伤害" + str);
                EnemyRound();
            });
            
        });
    }

    
}
