using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BoardTests : GameTest
{
    static readonly string[] Heart = { ".X.X.", "XXXXX", "XXXXX", ".XXX.", "..X.." };
    static readonly string[] Hints = { "XX.X.", ".....", "XXXXX", "X...X", ".XXX." };

    // A board row from the left: O filled, x crossed, . empty.
    static string Row(int y) => string.Concat(Enumerable.Range(0, Board.width).Select(x => ".Ox"[(int)Cell(x, y)]));
    static string YHint(int y) => Board.lineSetting.yTextObjSet[y].GetComponent<TextMesh>().text;
    static string XHint(int x) => Board.lineSetting.xTextObjSet[x].GetComponent<TextMesh>().text;
    static Transform GameBoard => Find("GameBoard").transform;
    static int Ads => Host.Events.Count(e => e == "interstitial shown");

    static void CursorOn(int x, int y)
    {
        Vector3 c = Find("Cursor").transform.localPosition, t = Find($"Tile_{x}_{y}").transform.localPosition;
        Assert.Equal((t.x, t.y), (c.x, c.y));
    }

    static void Option(string button)
    {
        Click("OptionButton"); Wait(0.5f);
        Click(button); Wait(0.1f);
        Click("OptionButton"); Wait(1);
    }

    static void PenTo(int x, int y)
    {
        Vector2 a = Program.ScreenPos(Find("Pen")), b = CellPos(x, y);
        Do($"press {a.x} {a.y}"); Do($"move {b.x} {b.y}"); Do("release");
    }

    [Fact] // Pad: arrows move the cursor at once then every PadSpeed, a held fill button fills as it goes, the drag button applies a line.
    public void PadMovesCursorAndFills()
    {
        Picture("S1_1", 0, Heart);
        StartStage("S1_1");
        Option("ControlPadButton");
        Assert.Equal(1, PlayerPrefs.GetInt("ControlMode"));
        Assert.True(Shown("Cursor"));
        CursorOn(0, 4);
        Do("down PadDown"); Do("up PadDown");
        CursorOn(0, 3);
        Do("down FillButton");
        Assert.Equal("O....", Row(3));
        Do("down PadRight");
        CursorOn(1, 3);
        Wait(0.1f);
        CursorOn(1, 3);
        Wait(0.15f);
        CursorOn(2, 3);
        Do("up PadRight"); Do("up FillButton"); Wait(0.5f);
        Assert.Equal("OOO..", Row(3));

        Do("down PadDown"); Do("up PadDown");
        Click("PadDragButton");
        Do("down PadLeft"); Wait(0.25f); Do("up PadLeft");
        CursorOn(0, 2);
        Assert.Equal("3", Text("SelectNumText"));
        Assert.Equal(".....", Row(2));
        Click("PadDragButton");
        Assert.Equal("OOO..", Row(2));
        Assert.Empty(Host.Errors);
    }

    [Fact] // Pen: dragging the pen marks its cell; the draw button selects the cells it passes, a second press fills them.
    public void PenDrawsAndFillsALine()
    {
        Picture("S1_1", 0, Heart);
        StartStage("S1_1");
        Option("PenPadButton");
        Assert.Equal(2, PlayerPrefs.GetInt("ControlMode"));
        PenTo(0, 3);
        Assert.Equal("selectLineSpr", Board.lineSetting.xTextObjSet[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("selectLineSpr", Board.lineSetting.yTextObjSet[3].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new[] { "Tile_0_3" }, Board.dragList.Select(t => t.name));

        Do("down PenDrawButton");
        PenTo(3, 3);
        Assert.All(Enumerable.Range(0, 4), x => Assert.Equal(Board.selectTileColor, Find($"Tile_{x}_3").GetComponent<SpriteRenderer>().color));
        Assert.Equal("4", Text("SelectNumText"));
        Assert.Equal(".....", Row(3));
        Do("down PenDrawButton");
        Assert.Equal("OOOO.", Row(3));
        Assert.Empty(Host.Errors);
    }

    [Fact] // The option bar's pad, UI side, pad speed and life buttons.
    public void InGameOptionsToggle()
    {
        StartStage("S1_1");
        Assert.True(Shown("ZoomTutorial"));
        Click("OptionButton"); Wait(0.5f);
        Click("ControlPadButton"); Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("ControlMode"));
        Assert.Equal("controlPadOnSpr", SpriteOf("ControlPadButton"));
        Assert.False(Shown("ZoomTutorial"));
        for (int s = 0; s < 3; s++)
        {
            Click("PadSpeed" + s);
            Assert.Equal(s, PlayerPrefs.GetInt("PadSpeed"));
            Assert.Equal("PadSpeed" + s, Find("SpeedSelect").transform.parent.name);
        }
        Do("down PadDown"); Wait(0.25f); Do("up PadDown");
        CursorOn(0, 1);
        Click("PadSpeed0");
        Do("down PadRight"); Wait(0.25f); Do("up PadRight");
        CursorOn(1, 1);
        Click("ControlPadButton"); Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
        Assert.False(Shown("Cursor"));

        Click("UIChangeButton"); Wait(1);
        Assert.Equal(2, PlayerPrefs.GetInt("UIMode"));
        Assert.Equal("leftUISpr", SpriteOf("UIChangeButton"));
        Assert.Equal(-2.6f, Find("Main Camera").transform.position.x, 3);
        Click("UIChangeButton"); Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("UIMode"));
        Assert.Equal("rightUISpr", SpriteOf("UIChangeButton"));
        Assert.Equal(1.15f, Find("Main Camera").transform.position.x, 3);

        Click("LifeButton");
        Assert.Equal((1, false, "lifeOffSpr"), (PlayerPrefs.GetInt("LifeMode"), Board.hpBarOn, SpriteOf("LifeButton")));
        Click("LifeButton");
        Assert.Equal((0, true, "lifeOnSpr"), (PlayerPrefs.GetInt("LifeMode"), Board.hpBarOn, SpriteOf("LifeButton")));
        Assert.Empty(Host.Errors);
    }

    [Fact] // The wheel and a pinch zoom within 1..3, two fingers pan, and the board is kept over the view with the minimap following.
    public void ZoomAndPanStayInBounds()
    {
        StartStage("S1_1");
        Do("scroll 5");
        Assert.Equal(1.5f, GameBoard.localScale.x, 3);
        Do("scroll 30");
        Assert.Equal(3f, GameBoard.localScale.x, 3);
        Do("scroll -30");
        Assert.Equal(1f, GameBoard.localScale.x, 3);

        Do("press 800 500"); Do("touch2 1000 500");
        Do("move 600 500");
        Assert.Equal(2f, GameBoard.localScale.x, 2);
        Do("touch2 1800 500"); Do("move 1400 500");
        Do("release"); Wait(0.1f);
        Assert.Equal(2f, GameBoard.localScale.x, 2);
        Assert.Equal(0.5f, GameBoard.localPosition.x, 3);
        Assert.Equal(-0.25f, Find("MiniMapView").transform.localPosition.x, 3);
        Assert.Equal(0.5f, Find("MiniMapView").transform.localScale.x, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact] // Leaving by the option bar's back button saves the board, the stage panel shows the save mark, reopening restores it.
    public void LeftStageIsSavedAndResumed()
    {
        Picture("S1_1", 0, Heart);
        ReturningPlayer();
        ToMap();
        Click("Chapter1"); Wait(1);
        Click("Stage1"); Wait(4);
        Drag(0, 3, 2, 3);
        Do("down CrossButton"); Do("up CrossButton");
        Drag(4, 0, 4, 0);
        Click("OptionButton"); Wait(0.5f);
        Click("BackButton"); Wait(2);
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.Equal("0000200000000001110000000", PlayerPrefs.GetString("Save_S1_1"));
        Assert.True(Shown("StagePanel"));
        Assert.True(Get<Image>("SaveMark1").enabled);
        Click("Stage1"); Wait(4);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("OOO..", Row(3));
        Assert.Equal("....x", Row(0));
        Assert.Empty(Host.Errors);
    }

    [Fact] // After a solve the list button responds once the ad rule has run, and leads to the map with the stage panel open.
    public void SuccessPanelReturnsToStagePanel()
    {
        Picture("S1_1", 0, "X");
        StartStage("S1_1");
        DataBase.GetInstance.adTimeCount = 60;
        DataBase.GetInstance.adClearCount = 3;
        Drag(0, 4, 0, 4);
        Wait(2);
        Assert.True(Shown("SuccessPanel"));
        Assert.False(Get<Button>("SuccessListButton").interactable);
        Assert.False(Heard("interstitial shown"));
        Wait(3);
        Assert.True(Heard("interstitial shown"));
        Click("SuccessListButton"); Wait(2);
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.True(Shown("StagePanel"));
        Assert.True(Get<Image>("ClearImage1").enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact] // Hints: runs separated, "0" for an empty line, completed runs white while AutoCheck is on, a finished line all white.
    public void HintTextsFollowTheBoard()
    {
        Picture("S1_1", 0, Hints);
        StartStage("S1_1");
        Assert.Equal(" <color=#000000>2</color> <color=#000000>1</color>", YHint(4));
        Assert.Equal("<color=#ffffff>0</color>", YHint(3));
        Assert.Equal("\n<color=#000000>1</color>\n<color=#000000>2</color>", XHint(0));
        Drag(0, 4, 1, 4);
        Assert.Equal(" <color=#ffffff>2</color> <color=#000000>1</color>", YHint(4));
        Assert.Equal("\n<color=#ffffff>1</color>\n<color=#000000>2</color>", XHint(0));
        Option("AutoCheckButton");
        Assert.Equal(1, PlayerPrefs.GetInt("AutoCheckMode"));
        Assert.Equal(" <color=#000000>2</color> <color=#000000>1</color>", YHint(4));
        Drag(3, 4, 3, 4);
        Assert.Equal("<color=#ffffff> 2 1</color>", YHint(4));
        Assert.Empty(Host.Errors);
    }

    [Fact] // A finished line gets its empty cells crossed with AutoFill on, and not with it off.
    public void FinishedLineIsCrossedOnlyWithAutoFill()
    {
        Picture("S1_1", 0, Hints);
        StartStage("S1_1");
        Drag(0, 4, 1, 4); Drag(3, 4, 3, 4); Wait(0.1f);
        Assert.Equal("OOxOx", Row(4));
        Option("AutoFillButton");
        Assert.Equal(1, PlayerPrefs.GetInt("AutoFillMode"));
        Drag(0, 1, 0, 1); Drag(4, 1, 4, 1); Wait(0.1f);
        Assert.Equal("O...O", Row(1));
        Assert.Empty(Host.Errors);
    }

    [Fact] // Lives off: a wrong fill stays. Lives on: a wrong fill costs a life and is crossed; at 0 the fail panel leads to the map.
    public void WrongFillsCostLivesUntilFailure()
    {
        Picture("S1_1", 0, Heart);
        Prefs(("LifeMode", 1));
        StartStage("S1_1");
        Drag(0, 4, 0, 4);
        Assert.Equal("O....", Row(4));
        Assert.Equal(5, Board.life);
        Option("LifeButton");
        Drag(2, 4, 2, 4);
        Assert.Equal("O.x..", Row(4));
        Assert.Equal("lifeNum[4]", SpriteOf("LifeNum"));
        Drag(4, 4, 4, 4); Drag(0, 0, 0, 0); Drag(1, 0, 1, 0);
        Assert.False(Shown("FailPanel"));
        Drag(3, 0, 3, 0);
        Assert.Equal("xx.x.", Row(0));
        Assert.Equal("lifeNum[0]", SpriteOf("LifeNum"));
        Wait(1.5f);
        Assert.True(Shown("FailPanel"));
        Click("FailButton"); Wait(2);
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.True(Shown("StagePanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact] // A diagonal drag keeps to the start's row or column and shows its count; a second finger cancels a drag.
    public void DragSelectsOneLineAndSecondFingerCancels()
    {
        Picture("S1_1", 0, Heart);
        Prefs(("AutoFillMode", 1));
        StartStage("S1_1");
        Vector2 a = CellPos(1, 3), b = CellPos(3, 2);
        Do($"press {a.x} {a.y}"); Do($"move {b.x} {b.y}");
        Assert.True(Shown("SelectNum"));
        Assert.Equal("3", Text("SelectNumText"));
        Do("release");
        Assert.Equal((".OOO.", "....."), (Row(3), Row(2)));
        Drag(2, 2, 1, 0);
        Assert.Equal(("..O..", "..O..", "..O.."), (Row(2), Row(1), Row(0)));

        a = CellPos(0, 2); b = CellPos(4, 2);
        Do($"press {a.x} {a.y}"); Do($"move {b.x} {b.y}");
        Do("touch2");
        Assert.False(Shown("SelectNum"));
        Do("release"); Wait(0.1f);
        Assert.Equal("..O..", Row(2));
        Assert.Empty(Host.Errors);
    }

    [Fact] // The first cell decides: cross mode crosses empties and clears crosses, fill mode clears fills, other marks stay.
    public void FirstCellDecidesTheStroke()
    {
        Picture("S1_1", 0, Heart);
        StartStage("S1_1");
        Drag(0, 3, 1, 3);
        Do("down CrossButton"); Do("up CrossButton");
        Assert.Equal(("selectBtnUnselectSpr", "checkBtnSelectSpr"), (SpriteOf("FillButton"), SpriteOf("CrossButton")));
        Drag(0, 3, 4, 3);
        Assert.Equal("OO...", Row(3));
        Drag(2, 3, 4, 3);
        Assert.Equal("OOxxx", Row(3));
        Drag(3, 3, 0, 3);
        Assert.Equal("OO..x", Row(3));
        Do("down FillButton"); Do("up FillButton");
        Drag(4, 3, 0, 3);
        Assert.Equal("OO..x", Row(3));
        Drag(0, 3, 3, 3);
        Assert.Equal("....x", Row(3));
        Assert.Empty(Host.Errors);
    }

    [Fact] // Pen mode hides the pad and buttons; pressing pen again returns to touch, and pad mode in UIMode 2 swaps sides.
    public void ControlModesSwitchLayout()
    {
        Picture("S1_1", 0, Heart);
        StartStage("S1_1");
        Option("PenPadButton");
        Assert.False(Shown("SelectBtnSet"));
        Assert.Equal(1f, Find("PenControllerSet").transform.localScale.x, 3);
        Option("PenPadButton");
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
        Assert.True(Shown("SelectBtnSet"));
        Assert.Equal(0f, Find("PenControllerSet").transform.localScale.x, 3);
        Drag(0, 3, 1, 3);
        Assert.Equal("OO...", Row(3));

        // The pad lands where a stage started in pad mode puts it, on the side the UI mode gives.
        RectTransform pad = Get<RectTransform>("PadControllerSet");
        Option("ControlPadButton");
        Assert.Equal((0f, 145f, -112f), (pad.anchorMin.x, pad.anchoredPosition.x, pad.anchoredPosition.y));
        Option("UIChangeButton");
        Assert.Equal((0.25f, 1f, -145f), (Get<RectTransform>("SelectBtnSet").anchorMin.x, pad.anchorMin.x, pad.anchoredPosition.x));
        Assert.Equal(-0.5f, Find("Main Camera").transform.position.x, 3);
        Option("UIChangeButton");
        Assert.Equal((0.75f, 0f, 145f), (Get<RectTransform>("SelectBtnSet").anchorMin.x, pad.anchorMin.x, pad.anchoredPosition.x));
        Assert.Empty(Host.Errors);
    }

    [Fact] // The grid has a line per row and column edge, spaced by row height and column width, also when the board is not square.
    public void GridLinesFollowRowsAndColumns()
    {
        StartStage("S2_10");
        Assert.Equal((10, 5), (Board.width, Board.height));
        Transform parent = Board.lineSetting.gameParent.transform;
        var lines = Find("GameBoard").GetComponentsInChildren<SpriteRenderer>().Where(r => r.sprite.name == "Line").Select(r => r.transform).ToList();
        var rows = lines.Where(t => t.lossyScale.x > t.lossyScale.y).Select(t => (t.position - parent.position).y).OrderBy(y => y);
        var columns = lines.Where(t => t.lossyScale.x < t.lossyScale.y).Select(t => (t.position - parent.position).x).OrderBy(x => x);
        Assert.Equal(new[] { 0f, 1, 2, 3, 4, 5 }, rows.Select(y => Mathf.Round(y * 100) / 100));
        Assert.Equal(Enumerable.Range(0, 11).Select(i => i * 0.5f), columns.Select(x => Mathf.Round(x * 100) / 100));
        Assert.Empty(Host.Errors);
    }

    [Fact] // A 15x15 board, and a 12x12 one of a player's own list, has labels at lines 5 and 10, the row labels counted from the top, shown only when zoomed.
    public void FifthLineLabelsShowWhenZoomed()
    {
        Picture("S2_1", 0);
        string csv = Path.Combine(Host.ResourcesPath, "MapData.csv");
        File.WriteAllText(csv, File.ReadAllText(csv).Replace("S2_1,Picture 2-1,그림 2-1,絵 2-1,0,15,10,10,", "S2_1,Picture 2-1,그림 2-1,絵 2-1,0,15,12,12,"));
        foreach (string key in new[] { "S2_1", "S16_1" })
        {
            StartStage(key);
            Assert.Equal(new[] { "numSpr[0]", "numSpr[1]" }, Board.lineSetting.xTextLineObjSet.Select(l => l.GetComponent<SpriteRenderer>().sprite.name));
            Assert.Equal(new[] { "numSpr[1]", "numSpr[0]" }, Board.lineSetting.yTextLineObjSet.Select(l => l.GetComponent<SpriteRenderer>().sprite.name));
        }
        LineSetting lines = Board.lineSetting;
        Assert.DoesNotContain(lines.xTextLineObjSet.Concat(lines.yTextLineObjSet), l => l.activeSelf);
        Do("scroll 5");
        Assert.All(lines.xTextLineObjSet.Concat(lines.yTextLineObjSet), l => Assert.True(l.activeSelf));
        Do("scroll -20");
        Assert.DoesNotContain(lines.xTextLineObjSet.Concat(lines.yTextLineObjSet), l => l.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact] // The interstitial needs 60 s of play and either 4 clears (this one included) or 600 s.
    public void InterstitialFollowsTimeAndClears()
    {
        Picture("S1_1", 0, "X");
        foreach (var (time, clears, shown) in new[] { (30, 10, false), (60, 2, false), (60, 3, true), (600, 0, true) })
        {
            StartStage("S1_1");
            DataBase.GetInstance.adTimeCount = time;
            DataBase.GetInstance.adClearCount = clears;
            int before = Ads;
            Drag(0, 4, 0, 4);
            Wait(5);
            Assert.True(Get<Button>("SuccessListButton").interactable);
            Assert.Equal(shown ? before + 1 : before, Ads);
        }
        // An ad restarts both counts, so the next clear shows none; with ads off nothing is shown or restarted.
        StartStage("S1_1");
        Drag(0, 4, 0, 4);
        Wait(5);
        Assert.Equal(2, Ads);
        Prefs(("AdOff", 1));
        DataBase.GetInstance.adTimeCount = 600;
        StartStage("S1_1");
        Drag(0, 4, 0, 4);
        Wait(5);
        Assert.Equal((2, 2), (Ads, DataBase.GetInstance.adClearCount));
        Assert.Empty(Host.Errors);
    }
}
