using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The puzzle board: it takes the stage's picture from the atlas, keeps the state of every cell,
/// turns touches, the pad and the pen into fills and crosses, counts lives, and ends the stage in
/// success or failure. y = 0 is the bottom row, as in the atlas texture.
/// </summary>
public class GameManager : MonoBehaviour {

	public enum TILEINFO { EMPTY, TRUE, CROSS }
	// In ControlMode's order: 0 touch and mouse, 1 pad, 2 pen.
	public enum CONTROLLERTYPE { TOUCH, PAD, PEN }
	// Starts at 1, since PadController indexes its sprites with dir - 1.
	public enum DIRECTION { UP = 1, DOWN, LEFT, RIGHT }

	public GameUImanager gameUImanager;
	public LineSetting lineSetting;
	public Transform gamePanel;
	public Transform gameBoard;

	public GameObject tileObj;
	public Sprite emptyTileSpr;
	public Sprite fillTileSpr;
	public Sprite crossTileSpr;
	public Color selectTileColor = new Color (0.75f, 0.85f, 1f, 1f);
	public GameObject lostHeartObj;
	public GameObject cursorObj;
	public Transform penPoint;

	public Transform miniMapViewObj;
	public Transform viewMinObj;
	public Transform maxPos;
	public float maxMapSize = 3;

	public int width;
	public int height;
	public Color[,] colorSet;
	public TILEINFO[,] myNote;
	public string imageName;

	public bool partNumMark;
	public bool autoFillCloss;
	public bool tileFill = true;
	public bool hpBarOn;
	public int life = 5;

	public CONTROLLERTYPE controllerType;
	public bool padDragOn;
	public bool padClickOn;
	public List<GameObject> dragList = new List<GameObject> ();

	GameObject[,] tiles;
	string stageKey;
	bool finished;
	Vector2 boardMin, boardMax;

	// The cell the pad cursor or the pen is on, and where the current selection or stroke began.
	int curX, curY, startX, startY;
	bool touchDrag, padStroke, penDrawing;
	TILEINFO strokeFrom, strokeTo;
	bool strokeOn;
	float padSpeed = 0.2f;
	Coroutine padMove;

	float pinchStartDist, pinchStartSize;
	Vector3 pinchLastMid;
	bool pinchOn;

	void Start () {
		StageLoad ();
		TileSetting ();
		MapPosCheck ();
	}

	/// <summary>
	/// Reads the stage's cells from its atlas rect; a big map's zone n is the size x size square n
	/// of its rect, counted row by row from the top-left.
	/// </summary>
	void StageLoad () {
		DataBase db = Singleton<DataBase>.GetInstance;
		DataBase.MapData data = db.curStageData;
		Texture2D atlas;
		int left = data.xPos;
		int top = data.yPos;

		if (!data.bigMap) {
			atlas = db.normalMapAtlas;
			width = data.width;
			height = data.height;
			stageKey = db.curStage;
		} else {
			atlas = db.bigMapAtlas;
			width = data.size;
			height = data.size;
			int zone = db.bigMapZoneNum - 1;
			int zonePerRow = data.width / data.size;
			left += (zone % zonePerRow) * data.size;
			top += (zone / zonePerRow) * data.size;
			stageKey = db.curStage + "_" + db.bigMapZoneNum.ToString ();
		}

		// The atlas rect is measured from the top, the texture's rows from the bottom.
		int bottom = atlas.height - top - height;
		colorSet = new Color[width, height];
		myNote = new TILEINFO[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				colorSet [x, y] = atlas.GetPixel (left + x, bottom + y);
			}
		}

		if (Application.systemLanguage == SystemLanguage.Korean) {
			imageName = data.name_kr;
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			imageName = data.name_ja;
		} else {
			imageName = data.name;
		}

		// A board left unsolved earlier is restored, one digit a cell.
		string save = PlayerPrefs.GetString ("Save_" + stageKey);
		if (save.Length == width * height) {
			for (int i = 0; i < save.Length; i++) {
				myNote [i % width, i / width] = (TILEINFO)(save [i] - '0');
			}
		}
	}

	/// <summary>
	/// One tile a cell, placed on LineSetting's grid (which spans mapSize world units from
	/// gameParent) and then kept under the board, so it zooms and pans with the lines.
	/// </summary>
	void TileSetting () {
		Transform gameParent = lineSetting.gameParent.transform;
		float mapSize = gameParent.localScale.x * gamePanel.localScale.x * gameBoard.localScale.x;
		boardMin = gameBoard.InverseTransformPoint (gameParent.position);
		boardMax = gameBoard.InverseTransformPoint (gameParent.position + new Vector3 (mapSize, mapSize, 0));

		tiles = new GameObject[width, height];
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				GameObject tile = Instantiate (tileObj);
				tile.name = "Tile_" + x + "_" + y;
				tile.transform.position = gameParent.position + new Vector3 ((x + 0.5f) * mapSize / width, (y + 0.5f) * mapSize / height, -1f);
				tile.transform.localScale = new Vector3 (mapSize / width, mapSize / height, 1);
				tile.transform.SetParent (gameBoard);
				tiles [x, y] = tile;
				TileImage (x, y);
			}
		}
		curX = 0;
		curY = height - 1;
		cursorObj.transform.SetParent (gameBoard);
		cursorObj.SetActive (false);
	}

	bool Ready {
		get { return !finished && lineSetting.yTextObjSet != null && lineSetting.yTextObjSet.Length == height; }
	}

	void Update () {
		if (!Ready) {
			return;
		}
		ZoomAndPan ();

		if (controllerType == CONTROLLERTYPE.TOUCH) {
			TouchControl ();
		} else if (controllerType == CONTROLLERTYPE.PAD) {
			if (padClickOn && !padStroke) {
				padStroke = true;
				StrokeStart (curX, curY);
				StrokeCell (curX, curY);
			} else if (!padClickOn && padStroke) {
				TouchEnd ();
			}
		} else if (controllerType == CONTROLLERTYPE.PEN) {
			PenControl ();
		}
	}

	// ---------- cells ----------

	bool CellAt (Vector3 screenPos, bool clamp, out int x, out int y) {
		Vector3 local = gameBoard.InverseTransformPoint (Camera.main.ScreenToWorldPoint (screenPos));
		x = Mathf.FloorToInt ((local.x - boardMin.x) / (boardMax.x - boardMin.x) * width);
		y = Mathf.FloorToInt ((local.y - boardMin.y) / (boardMax.y - boardMin.y) * height);
		bool inside = x >= 0 && y >= 0 && x < width && y < height;
		if (clamp) {
			x = Mathf.Clamp (x, 0, width - 1);
			y = Mathf.Clamp (y, 0, height - 1);
		}
		return inside;
	}

	void TileImage (int x, int y) {
		SpriteRenderer sr = tiles [x, y].GetComponent<SpriteRenderer> ();
		if (myNote [x, y] == TILEINFO.TRUE) {
			sr.sprite = fillTileSpr;
		} else if (myNote [x, y] == TILEINFO.CROSS) {
			sr.sprite = crossTileSpr;
		} else {
			sr.sprite = emptyTileSpr;
		}
	}

	/// <summary>
	/// Crosses an empty cell; LineSetting calls it for the rest of a finished line.
	/// </summary>
	public void CheckImageDraw (int x, int y) {
		if (myNote [x, y] == TILEINFO.EMPTY) {
			myNote [x, y] = TILEINFO.CROSS;
			TileImage (x, y);
		}
	}

	/// <summary>
	/// The first cell of a stroke picks what the stroke does: in fill mode an empty cell is filled
	/// and a filled one emptied, in cross mode an empty cell is crossed and a crossed one emptied.
	/// </summary>
	void StrokeStart (int x, int y) {
		TILEINFO first = myNote [x, y];
		TILEINFO mark = tileFill ? TILEINFO.TRUE : TILEINFO.CROSS;
		strokeOn = first == TILEINFO.EMPTY || first == mark;
		strokeFrom = first;
		strokeTo = first == TILEINFO.EMPTY ? mark : TILEINFO.EMPTY;
	}

	void StrokeCell (int x, int y) {
		StrokeMark (x, y);
		ClearCheck ();
	}

	void StrokeMark (int x, int y) {
		if (strokeOn && !finished && myNote [x, y] == strokeFrom) {
			ChangeTile (x, y, strokeTo);
		}
	}

	/// <summary>
	/// Sets a cell and rebuilds its row and column hints. With lives on, a fill outside the
	/// picture costs a life and crosses the cell instead; at no lives left the stage fails.
	/// </summary>
	void ChangeTile (int x, int y, TILEINFO state) {
		SoundManager sound = Singleton<SoundManager>.GetInstance;
		if (state == TILEINFO.TRUE && hpBarOn && colorSet [x, y] == Color.white) {
			state = TILEINFO.CROSS;
			life--;
			GameObject heart = Instantiate (lostHeartObj);
			heart.transform.SetParent (tiles [x, y].transform, false);
			heart.transform.localPosition = Vector3.zero;
			gameUImanager.LifeAniPlay (life);
			if (life <= 0) {
				finished = true;
				SelectClear ();
				gameUImanager.FailPanelOn ();
			}
		}
		myNote [x, y] = state;
		TileImage (x, y);
		lineSetting.AxisYCheck (y);
		lineSetting.AxisXCheck (x);
		if (state == TILEINFO.TRUE) {
			sound.playEFT (sound.eft_Game_TileTouch1);
		} else if (state == TILEINFO.CROSS) {
			sound.playEFT (sound.eft_Game_TileTouch2);
		} else {
			sound.playEFT (sound.eft_Game_TileTouch3);
		}
	}

	/// <summary>
	/// Solved when every cell of the picture is filled and no other cell is.
	/// </summary>
	void ClearCheck () {
		if (finished) {
			return;
		}
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				if ((colorSet [x, y] != Color.white) != (myNote [x, y] == TILEINFO.TRUE)) {
					return;
				}
			}
		}
		finished = true;
		SelectClear ();
		cursorObj.SetActive (false);
		PlayerPrefs.SetInt (stageKey, 1);
		PlayerPrefs.DeleteKey ("Save_" + stageKey);
		PlayerPrefs.SetInt ("ClearCount", PlayerPrefs.GetInt ("ClearCount") + 1);
		PlayerPrefs.Save ();
		gameUImanager.SuccessPanelOn ();
	}

	// ---------- selection ----------

	/// <summary>
	/// Selects the cells from the start cell to (x, y) along the start's row or column, whichever
	/// the move is longer on.
	/// </summary>
	void SelectLine (int x, int y, Vector2 viewPos) {
		SelectClear ();
		if (Mathf.Abs (x - startX) >= Mathf.Abs (y - startY)) {
			y = startY;
		} else {
			x = startX;
		}
		int stepX = x > startX ? 1 : x < startX ? -1 : 0;
		int stepY = y > startY ? 1 : y < startY ? -1 : 0;
		for (int i = 0; i <= Mathf.Max (Mathf.Abs (x - startX), Mathf.Abs (y - startY)); i++) {
			GameObject tile = tiles [startX + stepX * i, startY + stepY * i];
			tile.GetComponent<SpriteRenderer> ().color = selectTileColor;
			dragList.Add (tile);
		}
		gameUImanager.SelectNumViewOn (dragList.Count, viewPos);
	}

	void SelectFromCursor () {
		startX = curX;
		startY = curY;
		SelectLine (curX, curY, CursorScreenPos ());
	}

	void SelectClear () {
		foreach (GameObject tile in dragList) {
			tile.GetComponent<SpriteRenderer> ().color = Color.white;
		}
		dragList.Clear ();
		gameUImanager.SelectNumViewOn (0, Vector2.zero);
	}

	/// <summary>
	/// Applies the start cell's action to every selected cell, then checks for a solve.
	/// </summary>
	void SelectApply () {
		List<GameObject> selected = new List<GameObject> (dragList);
		SelectClear ();
		StrokeStart (startX, startY);
		foreach (GameObject tile in selected) {
			string[] pos = tile.name.Split ('_');
			StrokeMark (int.Parse (pos [1]), int.Parse (pos [2]));
		}
		ClearCheck ();
	}

	// ---------- touch and mouse ----------

	void TouchControl () {
		if (Input.touchCount >= 2 && touchDrag) {
			// A second finger cancels the drag; nothing is applied when the fingers lift.
			touchDrag = false;
			SelectClear ();
		}
		int x, y;
		if (Input.GetMouseButtonDown (0)) {
			bool overUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject ();
			if (!overUI && Input.touchCount < 2 && CellAt (Input.mousePosition, false, out x, out y)) {
				touchDrag = true;
				startX = x;
				startY = y;
				SelectLine (x, y, Input.mousePosition);
			}
		} else if (touchDrag && Input.GetMouseButton (0)) {
			CellAt (Input.mousePosition, true, out x, out y);
			SelectLine (x, y, Input.mousePosition);
		} else if (touchDrag && Input.GetMouseButtonUp (0)) {
			touchDrag = false;
			SelectApply ();
		}
	}

	/// <summary>
	/// Two fingers pinch to zoom and move to pan; the mouse wheel zooms too.
	/// </summary>
	void ZoomAndPan () {
		float wheel = Input.mouseScrollDelta.y;
		if (wheel != 0) {
			MapSizeChange (gameBoard.localScale.x + wheel * 0.1f);
		}
		if (Input.touchCount < 2) {
			pinchOn = false;
			return;
		}
		Vector2 p0 = Input.GetTouch (0).position;
		Vector2 p1 = Input.GetTouch (1).position;
		float dist = Vector2.Distance (p0, p1);
		Vector3 mid = Camera.main.ScreenToWorldPoint ((p0 + p1) / 2);
		if (!pinchOn) {
			pinchOn = true;
			pinchStartDist = Mathf.Max (dist, 1);
			pinchStartSize = gameBoard.localScale.x;
		} else {
			Vector3 move = (mid - pinchLastMid) / gamePanel.lossyScale.x;
			gameBoard.localPosition += new Vector3 (move.x, move.y, 0);
			MapSizeChange (pinchStartSize * dist / pinchStartDist);
		}
		pinchLastMid = mid;
	}

	void MapSizeChange (float size) {
		lineSetting.SetMapSize (Mathf.Clamp (size, 1, maxMapSize));
		lineSetting.LineSizeSetting ();
	}

	/// <summary>
	/// Keeps the zoomed board over the whole view, places the minimap's view frame, and lets the
	/// button set fade where it lies over the board.
	/// </summary>
	public void MapPosCheck () {
		float size = gameBoard.localScale.x;
		float limit = (size - 1) / 2;
		Vector3 pos = gameBoard.localPosition;
		gameBoard.localPosition = new Vector3 (Mathf.Clamp (pos.x, -limit, limit), Mathf.Clamp (pos.y, -limit, limit), pos.z);
		miniMapViewObj.localPosition = new Vector3 (-gameBoard.localPosition.x / size, -gameBoard.localPosition.y / size, 0);
		gameUImanager.BtnSetFadeFunc (viewMinObj.position.x, maxPos.position.x);
	}

	// ---------- pad ----------

	void CursorSet (int x, int y) {
		if (Ready) {
			lineSetting.SelectTextColorChange (curX, curY, false);
		}
		curX = Mathf.Clamp (x, 0, width - 1);
		curY = Mathf.Clamp (y, 0, height - 1);
		cursorObj.transform.localPosition = tiles [curX, curY].transform.localPosition - new Vector3 (0, 0, 0.5f);
		cursorObj.transform.localScale = tiles [curX, curY].transform.localScale;
		if (Ready) {
			lineSetting.SelectTextColorChange (curX, curY, true);
		}
	}

	Vector2 CursorScreenPos () {
		return Camera.main.WorldToScreenPoint (tiles [curX, curY].transform.position);
	}

	void PadMove (DIRECTION dir) {
		int x = curX, y = curY;
		if (dir == DIRECTION.UP) {
			y++;
		} else if (dir == DIRECTION.DOWN) {
			y--;
		} else if (dir == DIRECTION.LEFT) {
			x--;
		} else {
			x++;
		}
		CursorSet (x, y);
		if (padStroke) {
			StrokeCell (curX, curY);
		} else if (padDragOn) {
			SelectLine (curX, curY, CursorScreenPos ());
		}
	}

	public void StartPadMove (DIRECTION dir) {
		if (!Ready) {
			return;
		}
		StopPadMove ();
		PadMove (dir);
		padMove = StartCoroutine (PadMoveRepeat (dir));
	}

	IEnumerator PadMoveRepeat (DIRECTION dir) {
		while (true) {
			yield return new WaitForSeconds (padSpeed);
			if (!Ready) {
				yield break;
			}
			PadMove (dir);
		}
	}

	public void StopPadMove () {
		if (padMove != null) {
			StopCoroutine (padMove);
			padMove = null;
		}
	}

	/// <summary>
	/// Ends a stroke of the held fill or cross button.
	/// </summary>
	public void TouchEnd () {
		padStroke = false;
	}

	/// <summary>
	/// On, cursor moves select a line from where it is now; off, the selection is applied.
	/// </summary>
	public void UsePadDrag () {
		padDragOn = !padDragOn;
		gameUImanager.padDragObj.sprite = padDragOn ? gameUImanager.padDragOnSpr : gameUImanager.padDragOffSpr;
		if (!Ready) {
			return;
		}
		if (padDragOn) {
			SelectFromCursor ();
		} else {
			SelectApply ();
		}
	}

	public void PadSpeedControl (float speed) {
		padSpeed = speed;
	}

	// ---------- pen ----------

	void PenControl () {
		int x, y;
		if (!CellAt (penPoint.position, false, out x, out y) || (x == curX && y == curY && dragList.Count > 0)) {
			return;
		}
		CursorSet (x, y);
		if (penDrawing) {
			SelectLine (curX, curY, CursorScreenPos ());
		} else {
			SelectClear ();
			dragList.Add (tiles [curX, curY]);
		}
	}

	/// <summary>
	/// On, the cells the pen passes are selected; off, the selection is applied.
	/// </summary>
	public void UsePenDrag () {
		if (!Ready) {
			return;
		}
		penDrawing = !penDrawing;
		if (penDrawing) {
			SelectFromCursor ();
		} else {
			SelectApply ();
			dragList.Add (tiles [curX, curY]);
		}
	}

	// ---------- options ----------

	public void ChangeNumMark (bool on) {
		partNumMark = on;
		if (!Ready) {
			return;
		}
		for (int x = 0; x < width; x++) {
			lineSetting.AxisXCheck (x);
		}
		for (int y = 0; y < height; y++) {
			lineSetting.AxisYCheck (y);
		}
	}

	public void AutoFillClossMode (bool on) {
		autoFillCloss = on;
	}

	public void ChangeFillMode (bool fill) {
		tileFill = fill;
	}

	public void hpBarOnMode (bool on) {
		hpBarOn = on;
		if (on) {
			gameUImanager.LifeAniPlay (life);
		}
	}

	/// <summary>
	/// 0 touch, 1 pad, 2 pen. Any selection is dropped; the cursor shows only in pad mode.
	/// </summary>
	public void SelectControllerType (int mode) {
		StopPadMove ();
		SelectClear ();
		touchDrag = padStroke = penDrawing = padClickOn = false;
		if (padDragOn) {
			UsePadDrag ();
		}
		if (Ready) {
			lineSetting.SelectTextColorChange (curX, curY, false);
		}
		controllerType = (CONTROLLERTYPE)mode;
		cursorObj.SetActive (controllerType == CONTROLLERTYPE.PAD);
		if (controllerType == CONTROLLERTYPE.PAD) {
			CursorSet (curX, curY);
		}
	}

	// ---------- leaving ----------

	/// <summary>
	/// The success and fail panels' button: back to the chapter's stage list.
	/// </summary>
	public void GoListScene () {
		Singleton<SoundManager>.GetInstance.playEFT (Singleton<SoundManager>.GetInstance.eft_BtnClick);
		Singleton<DataBase>.GetInstance.returnList = true;
		Singleton<DataBase>.GetInstance.stagePanelOn = true;
		SceneManager.LoadScene ("List");
	}

	/// <summary>
	/// The option bar's back button: an unsolved board with marks is saved, then the stage list
	/// opens.
	/// </summary>
	public void BackBtnClick () {
		if (!finished) {
			StringBuilder save = new StringBuilder ();
			bool marked = false;
			for (int i = 0; i < width * height; i++) {
				TILEINFO note = myNote [i % width, i / width];
				save.Append ((char)('0' + (int)note));
				marked |= note != TILEINFO.EMPTY;
			}
			if (marked) {
				PlayerPrefs.SetString ("Save_" + stageKey, save.ToString ());
			} else {
				PlayerPrefs.DeleteKey ("Save_" + stageKey);
			}
			PlayerPrefs.Save ();
		}
		GoListScene ();
	}
}
