/*
 * Runs the character-creation screen. A face is a dash-separated string of nine numbers: field 1
 * is always written as 0 and the rest are indices for the eight parts in organName. The arrow
 * buttons, the presets and the random button each produce such a string and pass it to
 * CreateFaceByStr. That method has MainController render the face, then writes the indices back
 * into faceList and the part labels. The next-step button stores the typed name and the re-encoded
 * faceList in the archive, then hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
    MainController mc;

    GameObject FaceImage;
    /// <summary>
    /// One UI row per part, indexed like organName; the scene children are named in a different
    /// order, so Awake maps each one explicitly.
    /// </summary>
    GameObject[] organArr = new GameObject[8];

    /// <summary>
    /// The current choice for each part; for part 0, the value 4 means no 披发.
    /// </summary>
    List<int> faceList = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Presets for the OfficialModels buttons, where button n uses entry n, so there must be no
    /// more buttons than entries.
    /// </summary>
    List<string> offiList = new List<string>()
    {
        "2-0-26-8-1-0-5-0-1",
        "0-0-15-0-1-9-6-0-2",
        "4-0-8-1-6-4-1-9-3",
        "3-0-2-0-8-9-0-8-7"
    };
    List<string> organName = new List<string>() { "披发", "衣服", "脸型", "发型", "眉毛", "眼睛", "鼻子", "嘴巴" };
    /// <summary>
    /// The number of choices per part, used both as the arrows' wrap limit and as the number of
    /// sprite paths built in Awake.
    /// </summary>
    List<int> organNum = new List<int>() { 5, 30, 10, 10, 10, 10, 10, 10 };
    /// <summary>
    /// urlList[part][choice] holds the Resources path of that choice's sprite.
    /// </summary>
    List<List<string>> urlList = new List<List<string>>();

    void Awake()
    {
        mc = transform.parent.GetComponent<MainController>();

        FaceImage = transform.Find("Border/Image").gameObject;
        organArr[0] = transform.Find("Organs/Organ (7)").gameObject;
        organArr[1] = transform.Find("Organs/Organ").gameObject;
        organArr[2] = transform.Find("Organs/Organ (5)").gameObject;
        organArr[3] = transform.Find("Organs/Organ (6)").gameObject;
        organArr[4] = transform.Find("Organs/Organ (1)").gameObject;
        organArr[5] = transform.Find("Organs/Organ (2)").gameObject;
        organArr[6] = transform.Find("Organs/Organ (3)").gameObject;
        organArr[7] = transform.Find("Organs/Organ (4)").gameObject;

        OffiButtons = transform.Find("OfficialModels").GetComponentsInChildren<Button>();
        NameButtons = transform.Find("ChooseName/NameButtons").GetComponentsInChildren<Button>();

        for (int n = 0; n < organName.Count; n++)
        {
            List<string> urls = new List<string>();
            for (int k = 0; k < organNum[n]; k++)
            {
                // Clothing comes in groups of three: k = 0, 1, 2 give 1, 1a, 1b, k = 3 gives 2,
                // and so on, so 30 entries cover styles 1 to 10.
                if (n == 1)
                {
                    string temp = (k / 3 + 1).ToString();
                    if (k % 3 == 1) temp += "a";
                    if (k % 3 == 2) temp += "b";
                    urls.Add("face/male/" + organName[n] + "/male" + organName[n] + temp);
                }
                else
                {
                    // Other parts number their sprites from 1, so the third 眉毛 sprite loads
                    // face/male/眉毛/male眉毛3.
                    urls.Add("face/male/" + organName[n] + "/male" + organName[n] + (k + 1));
                }
            }
            urlList.Add(urls);
        }

        for (int n = 0; n < organArr.Length; n++)
        {
            int n0 = n;
            organArr[n0].transform.Find("Right").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The right arrow steps forward and wraps from the last choice to 0; for clothing,
                // 29 goes to 0.
                if (faceList[n0] < organNum[n0] - 1)
                {
                    faceList[n0]++;
                }
                else
                {
                    faceList[n0] = 0;
                }
                // When 发型 lands on choice 0, 披发 is set to 4, which PutStringInOrgans shows as
                // none.
                if (n0 == 3 && faceList[n0] == 0) faceList[0] = 4;
                string face = TranFaceListToString();
                CreateFaceByStr(face);
            });
            organArr[n0].transform.Find("Left").GetComponent<Button>().onClick.AddListener(() =>
            {
                if (faceList[n0] > 0)
                {
                    faceList[n0]--;
                }
                else
                {
                    // The left arrow wraps from 0 to the last choice; for clothing, that is 29.
                    faceList[n0] = organNum[n0] - 1;
                }
                if (n0 == 3 && faceList[n0] == 0) faceList[0] = 4;
                string face = TranFaceListToString();
                CreateFaceByStr(face);
            });
        }

        for (int n = 0; n < OffiButtons.Length; n++)
        {
            int n0 = n;
            OffiButtons[n].onClick.AddListener(() =>
            {
                CreateFaceByStr(offiList[n0]);
                // This must run after CreateFaceByStr, because that call clears all preset
                // highlights first.
                OffiButtons[n0].GetComponent<Image>().color = Constant.MyBlue;
            });
        }
        // Clicking the first preset at startup gives the screen an initial face and highlight.
        OffiButtons[0].onClick.Invoke();

        transform.Find("RandomFaceButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            var faceString = mc.RandomFaceStr();
            CreateFaceByStr(faceString);
        });

        transform.Find("ChooseName/RandomNameButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The integer Random.Range excludes its top, so the second argument is 2 or 3.
            transform.Find("ChooseName/InputField").GetComponent<InputField>().text = Constant.GetRandomName(0, Random.Range(2, 4));
        });
        transform.Find("ChooseName/InputField").GetComponent<InputField>().text = nameArr[0];
        // Names come from nameArr by position, so more than 14 name buttons would index past its
        // end.
        for (int n = 0; n < NameButtons.Length; n++)
        {
            int n0 = n;
            NameButtons[n].transform.Find("Text").GetComponent<Text>().text = nameArr[n0];
            NameButtons[n].GetComponent<Button>().onClick.AddListener(() =>
            {
                transform.Find("ChooseName/InputField").GetComponent<InputField>().text = nameArr[n0];
            });
        }

        transform.Find("NextStepButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            Archive archive = Archive.GetInstance();
            archive.name = transform.Find("ChooseName/InputField").GetComponent<InputField>().text;
            // The face is re-encoded from faceList, so field 1 is saved as 0 whatever string was
            // last rendered.
            archive.imgStr = TranFaceListToString();
            mc.ShowRolePhotos();
            gameObject.SetActive(false);
        });
    }

    void CreateFaceByStr(string str)
    {
        // Renders first, then syncs faceList and the part rows, then clears preset highlights.
        mc.ShowCertainFace(str, FaceImage, 400);
        PutStringInOrgans(str);
        CancelOffiButtonSelected();
    }

    void PutStringInOrgans(string str)
    {
        // Field 1 is skipped and later fields shift down one, so field 2 sets part 1 (clothing)
        // and field 8 sets part 7; non-numeric fields make Convert.ToInt32 throw.
        string[] fields = str.Split('-');
        for (int n = 0; n < fields.Length; n++)
        {
            int k = n;
            if (n == 1) continue;
            if (n >= 2) k = n - 1;
            faceList[k] = System.Convert.ToInt32(fields[n]);
            int temp = System.Convert.ToInt32(fields[n]);
            // 披发 value 4 has no sprite; every other value indexes urlList, so it must be below
            // that part's organNum.
            if (n == 0 && temp == 4)
            {
                organArr[k].transform.Find("Bg/Image").GetComponent<Image>().sprite = null;
                organArr[k].transform.Find("Bg/Text").GetComponent<Text>().text = "无披发";
            }
            else
            {
                organArr[k].transform.Find("Bg/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(urlList[k][temp]);
                string num = (temp + 1).ToString();
                // Field 2 is clothing, and its label shows style and variant: index 4 gives 2-b,
                // and index 9 gives 4-a.
                if (n == 2)
                {
                    num = (temp / 3 + 1).ToString();
                    if (temp % 3 == 0) num += "-a";
                    if (temp % 3 == 1) num += "-b";
                    if (temp % 3 == 2) num += "-c";
                }
                organArr[k].transform.Find("Bg/Text").GetComponent<Text>().text = organName[k] + num;
            }
        }
    }

    void CancelOffiButtonSelected()
    {
        for (int n = 0; n < OffiButtons.Length; n++)
        {
            OffiButtons[n].GetComponent<Image>().color = Color.white;
        }
    }

    string TranFaceListToString()
    {
        // For example, faceList {2,26,8,1,0,5,0,1} encodes to 2-0-26-8-1-0-5-0-1, the same format
        // as offiList.
        string str = faceList[0] + "-0";//假发自动加0也一样的效果
        for (int n = 1; n < faceList.Count; n++)
        {
            str += "-" + faceList[n];
        }
        return str;
    }

    Button[] OffiButtons;
    string[] nameArr = new string[14] { "张三", "李四", "王五", "赵六", "马七", "孙八", "周九", "韩立", "萧炎", "张伟", "李伟", "王伟", "姜智瀚", "李梓轩" };
    Button[] NameButtons;
}
