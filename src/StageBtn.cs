/*
 * Sets up one stage button from the map data stored under a key, and sends the player to the game
 * scene when it is pressed. BtnSetting gives the button one of two looks. If PlayerPrefs holds the
 * key itself, it shows a name board in the system language and a sprite cut from the shared map
 * atlas. Otherwise it shows a blank name, an opaque button image, and a save marker when a "Save_"
 * key exists. OnClick and UnlockStage both write the chosen stage into DataBase before asking
 * ListManager to change scene; only OnClick plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class StageBtn : MonoBehaviour
{
    public ListManager listManager;

    public GameObject nameBoard;
    public Text imageName;
    public Image btnImg;
    public Image saveImg;
    public Image clrImg;

    public DataBase.MapData mapData;
    public GameObject unlockBtn;
    GameObject unlockObj;
    string mapKey;

    /// <summary>
    /// Can be called again on the same button; both branches destroy any existing unlockObj first.
    /// </summary>
    public void BtnSetting(string key)
    {
        mapData = DataBase.GetInstance.mapData[key];
        mapKey = key;

        if (PlayerPrefs.HasKey(key))
        {
            if (unlockObj != null)
            {
                Destroy(unlockObj);
                unlockObj = null;
            }
            nameBoard.SetActive(true);
            #region 각 언어 적용(ko, ja recommended)
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    {
                        imageName.text = mapData.name_kr;
                    }
                    break;
                case SystemLanguage.Japanese:
                    {
                        imageName.text = mapData.name_ja;
                    }
                    break;
                default:
                    {
                        imageName.text = mapData.name;
                    }
                    break;
            }
            #endregion

            saveImg.enabled = false;
            btnImg.enabled = true;
            btnImg.color = new Color(0, 0, 0, 0);
            clrImg.enabled = true;
            int atlasHeight = DataBase.GetInstance.normalMapAtlas.height;
            // The atlas Y is flipped because mapData.yPos counts from the top while the
            // Sprite.Create rect counts from the bottom; for example, atlas height 1024, yPos 100
            // and height 200 give rect y 724.
            Rect rect = new Rect(new Vector2(mapData.xPos, atlasHeight - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
            clrImg.sprite = Sprite.Create(DataBase.GetInstance.normalMapAtlas, rect, new Vector2(0.5f, 0.5f), 1);
        }
        else
        {
            if (unlockObj != null)
            {
                Destroy(unlockObj);
                unlockObj = null;
            }
            imageName.text = string.Empty;
            nameBoard.SetActive(false);
            string saveKey = "Save_" + key;
            if (PlayerPrefs.HasKey(saveKey))
            {
                saveImg.enabled = true;
            }
            else
            {
                saveImg.enabled = false;
            }
            btnImg.enabled = true;
            btnImg.color = new Color(1, 1, 1, 1);
            clrImg.enabled = false;
        }


    }

    public void OnClick()
    {
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
		DataBase.GetInstance.curStage = mapKey;
        DataBase.GetInstance.curStageData = mapData;
		DataBase.GetInstance.bigMapZoneNum = 0;
        listManager.GoGameScene();
    }

	public void UnlockStage()
	{
		DataBase.GetInstance.curStage = mapKey;
		DataBase.GetInstance.curStageData = mapData;
		DataBase.GetInstance.bigMapZoneNum = 0;
		listManager.GoGameScene();
	}


}
