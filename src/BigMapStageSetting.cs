/*
 * Builds the zone grid for one big map: it crops the map picture out of a shared atlas, then sets
 * each zone button's color, clickability and marker icons from the map's completeDivision list and
 * PlayerPrefs keys. BigMapSettingStart must run first, because it loads mapData and key and picks
 * the cleared or not-cleared layout. The not-cleared layout counts finished zones, and when all
 * are done it stores the map key and fades the covers and grid lines out. OnClick later passes
 * key, mapData and the zone number to DataBase.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigMapStageSetting : MonoBehaviour
{
    private string key;
    private DataBase.MapData mapData;
    /// <summary>
    /// Element i-1 is zone i, so this array needs at least as many entries as the map has zones.
    /// </summary>
    public GameObject[] bigMapBtnSet;
    public Image bigMapBgImg;
    public Text mapName;
    public GameObject questionMarkObj;
    public GameObject saveMarkObj;
    public ListManager listManager;
    public RectTransform[] heightLineSet;
    public RectTransform[] widthLineSet;
    public GameObject bigMapObj;
    public GameObject unlockBtn;
    private GameObject unlockObj;

    public void BigMapSettingStart(string _key)
    {
        if (Singleton<DataBase>.GetInstance == null) { return; }

        bigMapObj.SetActive(true);
        // Lines and buttons are reset before the new map loads, so colors, fades and marker
        // children left by a previous map do not carry over.
        LineSizeSet();
        MapObjReset();

        mapData = Singleton<DataBase>.GetInstance.mapData[_key];
        key = _key;

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            mapName.text = mapData.name_kr;
        }else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            mapName.text = mapData.name_ja;
        }else
        {
            mapName.text = mapData.name;
        }

        float atlasHeight = Singleton<DataBase>.GetInstance.bigMapAtlas.height;
        // Atlas data measures yPos from the top, while Texture2D rects start at the bottom, so y
        // is flipped. With an atlas 2048 high, yPos 100 and height 300, the rect starts at y 1648.
        Rect bgRect = new Rect(new Vector2(mapData.xPos, atlasHeight - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
        bigMapBgImg.sprite = Sprite.Create(Singleton<DataBase>.GetInstance.bigMapAtlas, bgRect, new Vector2(0.5f, 0.5f), 1);

        // This is the zone count from the cell size. A 640x960 area with size 160 gives 4x6 = 24
        // zones, numbered 1 to 24.
        var bigMapSize = mapData.height * mapData.width / (mapData.size * mapData.size);

        if(unlockObj != null)
        {
            Destroy(unlockObj);
            unlockObj = null;
        }

        // The map key is written only once every zone is done, so its presence selects the cleared
        // layout.
        if (PlayerPrefs.HasKey(key))
        {
            //이미 클리어 한 맵
            ClearBigMapSetting(bigMapSize);
        }
        else
        { 
            //아직 클리어 못한 맵
            NonClearBigMapSetting(bigMapSize);
        }
    }

    /// <summary>
    /// Every cover is made fully transparent so the whole picture shows. Zones in completeDivision
    /// are disabled, and all others stay clickable.
    /// </summary>
    void ClearBigMapSetting(int bigMapSize)
    {
        //완클 맵 정보로 설정
        for (int i = 1; i <= bigMapSize; i++)
        {
            bool isComplete = false;
            for (int j = 0; j < mapData.completeDivision.Count; j++)
            {
                int num = mapData.completeDivision[j];

                if (i == num)
                {
                    bigMapBtnSet[i-1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                    bigMapBtnSet[i-1].GetComponent<Button>().interactable = false;
                    isComplete = true;
                    break;
                }
            }

            if (isComplete) continue;

            bigMapBtnSet[i-1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
            bigMapBtnSet[i-1].GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// completeDivision zones get an opaque black cover and are disabled. Zones with a key_N entry
    /// are uncovered. The rest keep the white cover from MapObjReset and get a question mark, plus
    /// a save mark if Save_key_N exists. count adds up the first two groups.
    /// </summary>
    void NonClearBigMapSetting(int bigMapSize)
    {
        //완클 맵
        int count = 0;
        for (int i = 1; i <= bigMapSize; i++)
        {
            bool isComplete = false;
            for (int j = 0; j < mapData.completeDivision.Count; j++)
            {
                int num = mapData.completeDivision[j];

                if (i == num)
                {
                    bigMapBtnSet[i - 1].GetComponent<Image>().color = new Color(0, 0, 0, 1);
                    bigMapBtnSet[i - 1].GetComponent<Button>().interactable = false;
                    count++;
                    isComplete = true;
                    break;
                }
            }

            if (isComplete) continue;

            //키값 없으면 해금 이미지
            string k = key + "_" + i.ToString();
            if (PlayerPrefs.HasKey(k))
            {
                bigMapBtnSet[i - 1].GetComponent<Image>().color = new Color(0, 0, 0, 0);
                count++;
            }
            else
            {
                GameObject quesObj = Instantiate(questionMarkObj);
                // SetParent keeps the world position, so local position and scale are reset to
                // center the mark on the button.
                quesObj.transform.SetParent(bigMapBtnSet[i - 1].transform);
                quesObj.transform.localPosition = Vector3.zero;
                quesObj.transform.localScale = new Vector3(1f, 1f, 1f);

                //저장 슬롯 이미지
                string savekey = "Save_" + k;
                if (PlayerPrefs.HasKey(savekey))
                {
                    GameObject saveObj = Instantiate(saveMarkObj);
                    saveObj.transform.SetParent(bigMapBtnSet[i - 1].transform);
                    saveObj.transform.localPosition = Vector3.zero;
                    saveObj.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }

        //클리어 체크
        if (count == bigMapSize)
        {
            // For example, 24 zones with 4 in completeDivision and 20 solved keys make count 24.
            // Storing the key switches this map to the cleared layout on the next call, and the
            // tweens below fade covers and lines out over 3 seconds.
            PlayerPrefs.SetInt(key, 1);
            //모두 해금 완료
            for (int i = 0; i < mapData.completeDivision.Count; i++)
            {
                int num = mapData.completeDivision[i];
                bigMapBtnSet[num - 1].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3f);
            }

            for (int h = 0; h < heightLineSet.Length; h++)
            {
                heightLineSet[h].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3f);
            }

            for (int w = 0; w < widthLineSet.Length; w++)
            {
                widthLineSet[w].GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 3f);
            }
        }
    }

    void LineSizeSet()
    {
        // Line thickness is 640 / screen height, so a 1280-pixel screen gives 0.5. The gray color
        // undoes the fade to transparent from an earlier clear.
        float ratio = 640f / Screen.height;

        for (int i = 0; i < heightLineSet.Length; i++)
        {
            heightLineSet[i].GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            heightLineSet[i].sizeDelta = new Vector2(ratio, heightLineSet[i].sizeDelta.y);
        }

        for (int i = 0; i < widthLineSet.Length; i++)
        {
            widthLineSet[i].GetComponent<Image>().color = new Color32(125, 125, 125, 255);
            widthLineSet[i].sizeDelta = new Vector2(widthLineSet[i].sizeDelta.x, ratio);
        }
    }

    /// <summary>
    /// Restores every button to white and clickable and removes the marks added earlier, so
    /// repeated calls do not stack question or save marks.
    /// </summary>
    void MapObjReset()
    {
        for (int i = 0; i < bigMapBtnSet.Length; i++)
        {
            bigMapBtnSet[i].GetComponent<Button>().interactable = true;
            bigMapBtnSet[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);

            if (bigMapBtnSet[i].transform.childCount != 0)
            {
                // The returned array holds the button's own transform first, which is why the loop
                // starts at 1. Inactive children are included too.
                Transform[] childs = bigMapBtnSet[i].GetComponentsInChildren<Transform>(true);
                for (int j = 1; j < childs.Length; j++)
                {
                    Destroy(childs[j].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Stores the current map, its data and the clicked zone number in DataBase before the scene
    /// change, so BigMapSettingStart must have run first.
    /// </summary>
    public void OnClick(int num)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<DataBase>.GetInstance.curStage = key;
        Singleton<DataBase>.GetInstance.curStageData = mapData;
        Singleton<DataBase>.GetInstance.bigMapZoneNum = num;
        listManager.GoGameScene();
    }
}
