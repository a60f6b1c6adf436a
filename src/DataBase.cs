using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state the scenes hand each other, and the stage list and atlases, loaded once from
/// Resources (MapData.csv, NormalMapAtlas.png, BigMapAtlas.png).
/// </summary>
public class DataBase : Singleton<DataBase> {

	public delegate void popupOnDelegate ();
	// The open popup's close handler; the Android back key calls it once and clears it.
	public popupOnDelegate pupUpDelegate;

	/// <summary>
	/// One line of MapData.csv. xPos and yPos are measured from the atlas's top-left. A big map is
	/// cut into size x size zones, numbered from 1 row by row from the top-left; the zones in
	/// completeDivision need no clearing.
	/// </summary>
	[System.Serializable]
	public class MapData {
		public string name;
		public string name_kr;
		public string name_ja;
		public int xPos;
		public int yPos;
		public int width;
		public int height;
		public int size;
		public bool bigMap;
		public List<int> completeDivision = new List<int> ();
	}

	public Dictionary<string, MapData> mapData = new Dictionary<string, MapData> ();
	public Texture2D normalMapAtlas;
	public Texture2D bigMapAtlas;

	public int adTimeCount;
	public int adClearCount;
	public GameObject curUiObj;

	public bool returnMain;
	public bool returnList;
	public bool listIntroOn;
	public bool listFadeInEffectOn;
	public bool stagePanelOn;
	public bool isMainTutorialGo = true;

	public int curChapter;
	public string[] curChapterNormalKeyArr;
	public string curChapterBigmapKey;
	public int bigMapZoneNum;
	public string curStage;
	public MapData curStageData;

	public CoinView coinView;

	protected override void Awake () {
		base.Awake ();
		if (GetInstance == this) {
			LoadMapData ();
		}
	}

	void LoadMapData () {
		normalMapAtlas = Resources.Load<Texture2D> ("NormalMapAtlas");
		bigMapAtlas = Resources.Load<Texture2D> ("BigMapAtlas");

		// key,name,name_kr,name_ja,xPos,yPos,width,height,size,bigMap,completeDivision
		string[] lines = Resources.Load<TextAsset> ("MapData").text.Split ('\n');
		for (int i = 1; i < lines.Length; i++) {
			string[] col = lines [i].Trim ().Split (',');
			if (col.Length < 11) {
				continue;
			}
			MapData data = new MapData ();
			data.name = col [1];
			data.name_kr = col [2];
			data.name_ja = col [3];
			data.xPos = int.Parse (col [4]);
			data.yPos = int.Parse (col [5]);
			data.width = int.Parse (col [6]);
			data.height = int.Parse (col [7]);
			data.size = int.Parse (col [8]);
			data.bigMap = col [9] == "1";
			foreach (string zone in col [10].Split (' ')) {
				if (zone != string.Empty) {
					data.completeDivision.Add (int.Parse (zone));
				}
			}
			mapData [col [0]] = data;
		}
	}
}
