// The Game scene (the puzzle board) built in code: the camera, the board's world objects (panel,
// board, hint bars, minimap, background), the line, hint, tile and heart prefabs, and the UI: the
// fill and cross buttons, the pad, the pen, the life panel, the option bar, the selection count,
// the success and fail panels and the zoom tutorial.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Builds one hint number as a world object: a TextMesh at font size 48 over a child backing
    /// sprite. World first names the child's blank sprite HintBack, and the next step swaps it for
    /// one named nonSelectLineSpr. Prefab then leaves the object with no parent and passes it to
    /// Host.MakeAsset.
    /// </summary>
    static GameObject HintPrefab(string name)
    {
        GameObject hint = World(name, null, 0, 0);
        hint.AddComponent<TextMesh>().fontSize = 48;
        World("HintBack", hint.transform, 0, 0, 1, true).GetComponent<SpriteRenderer>().sprite = Sprite.Blank("nonSelectLineSpr");
        return Prefab(hint);
    }

    /// <summary>
    /// Order matters here. The camera and board exist before the managers that point at them.
    /// NewCanvas runs before any Ui call, because the cancel tip at the end passes a null parent
    /// and so lands under Build.Canvas. Each Blank call comes after its component's fields are set,
    /// so it only fills Sprite fields that are still null.
    /// </summary>
    static void BuildGame()
    {
        // Without an EventSystem in the scene, the UI buttons and pointer handlers built below
        // receive no input.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject cam = World("Main Camera", null, 0, 0);
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 4;

        // The board: 5 world units wide at zoom 1, its centre at the root's origin.
        GameObject root = World("GameRoot", null, 0, 0);
        // Worked through: GameParent sits at (-2.5, -2.5) and GamePanel at (2.5, 2.5) inside it,
        // so the panel lands on the root's origin. The panel's scale of 5 makes the board's local
        // -0.5..0.5 span world -2.5..2.5, and GameParent's origin is the board's lower-left
        // corner.
        GameObject parent = World("GameParent", root.transform, -2.5f, -2.5f);
        GameObject panel = World("GamePanel", parent.transform, 2.5f, 2.5f, 5);
        GameObject board = World("GameBoard", panel.transform, 0, 0);
        GameObject xBar = World("XHintBar", root.transform, 0, 2.9f);
        GameObject yBar = World("YHintBar", root.transform, -2.9f, 0);
        GameObject miniMap = World("MiniMap", root.transform, -5.2f, 2.2f, 1.2f, true);
        // The background has no parent, so it stays put when GameRoot moves. With its scale of 20,
        // a hill at local (-0.2, -0.3) with scale 0.3 ends up at world (-4, -6) with scale 6.
        GameObject background = World("GameBackground", null, 0, 0, 20, true);
        World("BackgroundHill1", background.transform, -0.2f, -0.3f, 0.3f, true);
        World("BackgroundHill2", background.transform, 0.2f, -0.3f, 0.3f, true);

        var gm = World("GameManager", null, 0, 0).AddComponent<GameManager>();
        var lines = World("LineSetting", null, 0, 0).AddComponent<LineSetting>();
        gm.lineSetting = lines;
        gm.gamePanel = panel.transform;
        gm.gameBoard = board.transform;
        // ViewMin and MaxPos are board children at local x -0.5 and 0.5, its left and right edges
        // (world -2.5 and 2.5 at zoom 1), so they move and scale with the board.
        gm.viewMinObj = World("ViewMin", board.transform, -0.5f, 0).transform;
        gm.maxPos = World("MaxPos", board.transform, 0.5f, 0).transform;
        gm.cursorObj = World("Cursor", board.transform, 0, 0, 1, true);
        gm.miniMapViewObj = World("MiniMapView", miniMap.transform, 0, 0, 1, true).transform;
        gm.tileObj = Prefab(World("Tile", null, 0, 0, 1, true));
        GameObject heart = World("LostHeart", null, 0, 0, 1, true);
        heart.AddComponent<LostHeartAni>().myImg = heart.GetComponent<SpriteRenderer>();
        gm.lostHeartObj = Prefab(heart);
        Blank(gm);

        lines.gameManager = gm;
        lines.gameParent = parent; lines.gamePanel = panel; lines.gameBoard = board;
        lines.xTextSet = World("XTextSet", xBar.transform, 0, 0);
        lines.yTextSet = World("YTextSet", yBar.transform, 0, 0);
        lines.line = Prefab(World("Line", null, 0, 0, 1, true));
        lines.xTextObj = HintPrefab("XText");
        lines.yTextObj = HintPrefab("YText");
        lines.textLineObj = Prefab(World("LineNum", null, 0, 0, 1, true));
        lines.numSpr = Sprites("numSpr", 5);
        lines.midLineColor = new Color(0.4f, 0.4f, 0.4f, 1);
        Blank(lines);

        // NewCanvas scales by Screen.height / 720. On a 2400x1080 screen s is 1.5, so the canvas
        // is 1600x720 in its own units, and it is stored in Build.Canvas.
        Transform canvas = NewCanvas();
        GameObject uiObj = Ui("GameUI", canvas, 0, 0, 1280, 720, false);
        var ui = uiObj.AddComponent<GameUImanager>();
        gm.gameUImanager = ui;
        ui.gameManager = gm;
        ui.gameBoardObj = root;
        ui.cameraPos = cam.transform;
        ui.backGroundObj = background;
        // The LineSetting method is named by a string, so the compiler does not catch a rename of
        // XTextSetPosChangeStart or YTextSetPosChangeStart.
        Btn("XHintButton", uiObj.transform, -590, 200, lines, "XTextSetPosChangeStart", w: 60);
        Btn("YHintButton", uiObj.transform, -590, 130, lines, "YTextSetPosChangeStart", w: 60);

        // The fill, cross and pad-drag buttons, anchored at three quarters of the width.
        GameObject btnSet = Ui("SelectBtnSet", uiObj.transform, 850, -100, 120, 300, false);
        ui.selectBtnSet = ui.btnSetPos = R(btnSet);
        // The anchors change after Ui has set the position, so the x of 850 counts from the anchor
        // point. On the 1280-wide GameUI, that point lies 320 right of its centre.
        R(btnSet).anchorMin = R(btnSet).anchorMax = new Vector2(0.75f, 0.5f);
        // Touch makes a pointer-catching image with a PadTouch that knows both managers. Passing
        // true marks the fill button and false the cross button. The pen's two buttons below are
        // made the same way but are not stored.
        PadTouch Touch(string name, Transform p, float x, float y, bool fill)
        {
            var t = Ui(name, p, x, y, 100, 60, true, true).AddComponent<PadTouch>();
            t.gameManager = gm; t.gameUIManager = ui; t.tileFillMode = fill;
            t.GetComponent<Image>().sprite = Sprite.Blank(name);
            return t;
        }
        ui.selectBtnImg = Touch("FillButton", btnSet.transform, 0, 110, true).GetComponent<Image>();
        ui.checkBtnImg = Touch("CrossButton", btnSet.transform, 0, 0, false).GetComponent<Image>();
        ui.selectBtn = R(ui.selectBtnImg); ui.checkBtn = R(ui.checkBtnImg);
        Button drag = Btn("PadDragButton", btnSet.transform, 0, -70, gm, "UsePadDrag");
        ui.padDragObj = drag.image; ui.dragBtn = R(drag);

        // The direction pad, anchored at the left edge.
        GameObject padSet = Ui("PadControllerSet", uiObj.transform, 145, -800, 300, 300, false);
        ui.padControllerSet = R(padSet);
        // With the anchor at the left middle, the x of 145 counts from the left edge and the y of
        // -800 from the vertical middle.
        R(padSet).anchorMin = R(padSet).anchorMax = new Vector2(0, 0.5f);
        // NoTouchZone is fully transparent but still a raycast target, so it catches the pointer
        // over the 300x300 pad area. The arrows are made later as siblings, so they are drawn
        // above it.
        GameObject noTouch = Ui("NoTouchZone", padSet.transform, 0, 0, 300, 300, true, true);
        noTouch.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        ui.noTouchZone = R(noTouch);
        ui.bigJoystick = Img("BigJoystick", padSet.transform, 0, 0, 260, 260, false).gameObject;
        Sprite[] on = Sprites("touchOnSprSet", 4), off = Sprites("touchOffSprSet", 4);
        // Arrow picks its first sprite with off[(int)dir - 1], so each direction passed needs a
        // value from 1 to 4, or the index falls outside the four-sprite arrays. All four arrows
        // share the same on and off arrays.
        Image Arrow(string name, float x, float y, GameManager.DIRECTION dir)
        {
            GameObject a = Ui(name, padSet.transform, x, y, 80, 80, true, true);
            var pc = a.AddComponent<PadController>();
            pc.myImage = a.GetComponent<Image>(); pc.myImage.sprite = off[(int)dir - 1];
            pc.gameManager = gm; pc.dir = dir; pc.touchOnSprSet = on; pc.touchOffSprSet = off;
            return pc.myImage;
        }
        ui.padUpBtnImg = Arrow("PadUp", 0, 90, GameManager.DIRECTION.UP);
        ui.padDownBtnImg = Arrow("PadDown", 0, -90, GameManager.DIRECTION.DOWN);
        ui.padLeftBtnImg = Arrow("PadLeft", -90, 0, GameManager.DIRECTION.LEFT);
        ui.padRightBtnImg = Arrow("PadRight", 90, 0, GameManager.DIRECTION.RIGHT);

        // The pen: dragged by its body, drawing at its tip, with its own buttons.
        GameObject penSet = Ui("PenControllerSet", uiObj.transform, 0, 0, 1280, 720, false);
        // A zero scale hides the pen controls while they stay active, and the layout under them is
        // left unchanged.
        penSet.transform.localScale = Vector3.zero;
        ui.penControllerSet = R(penSet);
        GameObject pen = Ui("Pen", penSet.transform, 60, -60, 60, 60, true, true);
        var penMove = pen.AddComponent<PenMove>();
        penMove.gameManager = gm; penMove.penObj = pen;
        // PenMin and PenMax are the board's corners, local (-0.5, -0.5) and (0.5, 0.5), which is
        // world (-2.5, -2.5) and (2.5, 2.5) at zoom 1. As board children, they follow it.
        penMove.minPos = World("PenMin", board.transform, -0.5f, -0.5f).transform;
        penMove.maxPos = World("PenMax", board.transform, 0.5f, 0.5f).transform;
        gm.penPoint = pen.transform;
        var penDraw = Ui("PenDrawButton", penSet.transform, 500, -250, 120, 80, true, true).AddComponent<PenDrag>();
        penDraw.gameManager = gm;
        Touch("PenFillButton", penSet.transform, 500, -60, true);
        Touch("PenCrossButton", penSet.transform, 500, -140, false);

        GameObject life = Ui("LifePanel", uiObj.transform, -57, -200, 100, 60, false);
        // The anchor is the bottom-right corner, so -57 and -200 count left and down from that
        // corner.
        R(life).anchorMin = R(life).anchorMax = new Vector2(1, 0);
        ui.lifePanel = R(life); ui.LifePanelObj = life;
        ui.lifeImg = Img("LifeHeart", life.transform, -20, 0, 50, 50);
        ui.lifeNumImg = Img("LifeNum", life.transform, 25, 0, 30, 40);
        ui.lifeNum = Sprites("lifeNum", 10);
        ui.coinPanel = R(Img("CoinPanel", uiObj.transform, -480, 310, 200, 60));
        ui.coinPanel.localScale = Vector3.zero;

        Options(uiObj.transform, ui, true);
        Button back = Btn("BackButton", uiObj.transform, -590, 310, gm, "BackBtnClick", w: 80, h: 80);
        back.transform.localScale = Vector3.zero;
        ui.backBtn = back.gameObject;
        ui.optionOnOffAni.backBtn = R(back);

        Image count = Img("SelectNum", uiObj.transform, 0, 0, 80, 80, false);
        ui.selectNumViewObj = count.gameObject; ui.selectNumViewImg = count;
        ui.selectNumText = Label("SelectNumText", count.transform, 0, 0, "", 80);

        GameObject tutorialObj = Ui("ZoomTutorial", uiObj.transform, 0, 0, 300, 300, false);
        var tutorial = tutorialObj.AddComponent<TutorialObj>();
        tutorial.gamePanel = panel; tutorial.gameBoard = board; tutorial.gameManager = gm;
        tutorial.objSet = R(Ui("TutorialSet", tutorialObj.transform, 0, 0, 300, 300, false));
        // Makes eight images in one row, from x -140 in steps of 40 (-140, -100 ... 140). The next
        // two lines hand them out by index, so the order of fields there decides which picture is
        // which.
        Image[] t = Images("TutorialImage", tutorial.objSet, 8, -140, 40);
        tutorial.handImg = t[0]; tutorial.zoomOutImg1 = t[1]; tutorial.zoomOutImg2 = t[2]; tutorial.zoomInImg1 = t[3];
        tutorial.zoomInImg2 = t[4]; tutorial.movePointerImg = t[5]; tutorial.zoomText = t[6]; tutorial.moveText = t[7];
        Blank(tutorial);

        // NoTouchPanel covers the whole UI, starts inactive and catches the pointer. It is made
        // after the controls, so it is drawn over them, while the fail and success panels made
        // later sit above it.
        GameObject noTouchPanel = Ui("NoTouchPanel", uiObj.transform, 0, 0, 1280, 720, true, true, false);
        ui.noTouchPanel = noTouchPanel;
        GameObject fail = Img("FailPanel", uiObj.transform, 0, 0, 600, 400, false).gameObject;
        Btn("FailButton", fail.transform, 0, -120, gm, "GoListScene", w: 200);
        ui.failObj = fail;

        GameObject success = Ui("SuccessPanel", uiObj.transform, 0, 0, 1280, 720, false, false, false);
        var sam = success.AddComponent<GameSuccessAnimationManager>();
        sam.gameManager = gm; sam.gameUIManager = ui;
        sam.smokeImg = Img("SuccessSmoke", success.transform, 0, 0, 600, 600);
        sam.panelObj = R(Img("SuccessBoard", success.transform, 0, 0, 700, 500));
        sam.clueImgObj = Img("ClueImage", sam.panelObj, 0, 50, 200, 200);
        sam.clueTextObj = Label("ClueText", sam.panelObj, 0, -100, "", 400);
        sam.charactorAniObj = Img("SuccessWitch", success.transform, 600, 30, 200, 300);
        sam.charactorHandAniObj = Img("SuccessWitchHand", sam.charactorAniObj.transform, 40, 0, 80, 80);
        sam.failSmokeSpr = Sprites("failSmokeSpr", 5);
        sam.witchHeadSpr = Sprites("witchHeadSpr", 3);
        sam.witchHandSpr = Sprites("witchHandSpr", 4);
        sam.listBtn = Btn("SuccessListButton", sam.panelObj, 0, -200, gm, "GoListScene", w: 200).gameObject;
        ui.SuccessObj = success; ui.SuccessBtn = sam.listBtn;
        ui.clueImage = sam.clueImgObj; ui.clueText = sam.clueTextObj;

        // The cancel tip shown once; its close button hides the copy it belongs to.
        GameObject tip = Ui("CancelTip", null, 0, 0, 1, 1);
        Img("CancelTipImage", tip.transform, 0, 0, 600, 300);
        Btn("CancelTipClose", tip.transform, 270, 120, tip, "SetActive", false, 60);
        // Prefab detaches the tip from the canvas that the null parent placed it under.
        ui.cancelTipObj = Prefab(tip);
        Blank(ui);
    }
}
