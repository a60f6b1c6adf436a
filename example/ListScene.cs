// The List scene (chapter map) built in code: 30 chapter buttons on a scrolling map, the intro
// and fade-in, the stage panel with its two pages (10 stages, the big map's zones), the unlock
// buttons, the chapter-clear and ending animations, the rate popup, the tip panel, the options
// and the coin counter.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Builds the List scene under one canvas, whose children are drawn in the order made. The map
    /// comes first, the stage panel, clear and ending panels, rate popup and intro lie above it,
    /// and the fade-in, made last, lies over all of them.
    /// </summary>
    static void BuildList()
    {
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = NewCanvas();
        GameObject managerObj = Ui("ListManager", canvas, 0, 0, 10, 10, false);
        var list = managerObj.AddComponent<ListManager>();
        list.eventSystem = events;

        // The map: a screen-wide scroll view, which takes the drag, whose content holds the chapters,
        // with a parallax background. The content is stretched over the view, so its sizeDelta
        // (set by ScrollViewSizeSet) is its scroll range; it rests at y 640, where ScrollViewSizeSet
        // puts it back when it clamps, so the chapters sit 640 below its middle, placed from its left
        // edge: chapter 1 shows at the map's start and chapter 30 at its end.
        GameObject mapView = Ui("MapView", canvas, 0, 0, 0, 0, true, true);
        mapView.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        // The background is a child of MapView, not of the content, so the ScrollRect does not
        // move it. Only ListBgPosSetting can, and it is given the content as its target.
        RectTransform mapBg = R(Img("MapBackground", mapView.transform, 0, 0, 2000, 720));
        GameObject content = Ui("MapContent", mapView.transform, 0, 0, 1450, 840, false);
        foreach (RectTransform r in new[] { R(mapView), R(content) })
        {
            r.anchorMin = Vector2.zero; r.anchorMax = Vector2.one;
        }
        // The left-middle pivot pins the left edges of the content and the background at their
        // anchored x, so a larger width extends each one to the right.
        R(content).pivot = mapBg.pivot = new Vector2(0, 0.5f);
        mapBg.anchorMin = mapBg.anchorMax = new Vector2(0, 0.5f);
        R(content).anchoredPosition = new Vector2(0, 640);
        var scroll = mapView.AddComponent<ScrollRect>();
        scroll.content = R(content);
        var parallax = mapBg.gameObject.AddComponent<ListBgPosSetting>();
        parallax.myRectTransform = mapBg; parallax.targetRectTransform = R(content); parallax.movePerNum = 0.5f;
        var sizeSet = content.AddComponent<ScrollViewSizeSet>();
        sizeSet.centerObjPos = Ui("MapCenter", canvas, 0, 0, 1, 1, false).transform;

        Sprite[] unclear = Sprites("animalUnclearImgSet", 30), clear = Sprites("animalClearImgSet", 30), nums = Sprites("numSpr", 12);
        Sprite[] idle = Sprites("idleAniImgSet", 2), action = Sprites("actionAniImgset1", 2), clearAni = Sprites("clearAniImgSet", 3);
        sizeSet.animalObjPos = new Transform[30];
        for (int c = 1; c <= 30; c++)
        {
            // Chapters step 80 along x from 40: chapter 1 sits at 40 and chapter 30 at 40 + 29 *
            // 80 = 2360. They zigzag in y, with even chapters at -540 and odd ones 200 lower at
            // -740.
            GameObject chapter = Ui("Chapter" + c, content.transform, 40 + (c - 1) * 80, c % 2 == 0 ? -540 : -740, 44, 80, true, true);
            // Anchoring at the content's left middle, after Ui has placed the chapter, makes those
            // x values count from the content's left edge.
            R(chapter).anchorMin = R(chapter).anchorMax = new Vector2(0, 0.5f);
            chapter.AddComponent<Button>();
            var btn = chapter.AddComponent<GoChapterBtn>();
            btn.listManager = list;
            btn.chapterNum = c;
            // Each chapter gets ten stage keys: for c = 3 they run S3_1 to S3_10, and its big map
            // key is B3.
            btn.stageKey = Enumerable.Range(1, 10).Select(s => $"S{c}_{s}").ToArray();
            btn.bigMapKey = "B" + c;
            btn.chapterNumImg = Img("ChapterNum" + c, chapter.transform, 0, -50, 30, 20);
            btn.bubbleImage = Img("Bubble" + c, chapter.transform, 0, 60, 40, 30);
            btn.numObjImage = Img("ClearNum" + c, btn.bubbleImage.transform, 0, 0, 30, 20);
            btn.animalUnclearImgSet = unclear; btn.animalClearImgSet = clear; btn.numSpr = nums;
            btn.idleAniImgSet = idle; btn.actionAniImgset1 = action; btn.actionAniImgSet2 = new Sprite[0]; btn.clearAniImgSet = clearAni;
            sizeSet.animalObjPos[c - 1] = chapter.transform;
        }
        // The finger pointer lives inside the content, so it scrolls with the chapters, and it
        // starts hidden.
        list.fingerObj = Img("MapFinger", content.transform, 0, 0, active: false).gameObject;
        Btn("BackButton", canvas, -590, 310, list, "backBtnClick", w: 80, h: 80);

        // StagePanel is built before the clear and ending panels, so they are drawn above it.
        StagePanel(canvas, list);

        // Chapter clear and ending: siblings, since the clear panel hides itself at its end.
        // Both cover the screen and catch the taps meant for the map under them.
        GameObject clearObj = Ui("ChapterClear", canvas, 0, 0, 1280, 720, true, true, false);
        clearObj.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        var clearAnimation = clearObj.AddComponent<ClearAnimation>();
        clearAnimation.scrollViewSizeSet = sizeSet;
        clearAnimation.lightImg = Img("ClearLight", clearObj.transform, 0, 0, 600, 600);
        clearAnimation.fadeInImg = Img("ClearFade", clearObj.transform, 0, 0, 1280, 720);
        clearAnimation.bgObj = R(Img("ClearBackground", clearObj.transform, 0, 0, 1280, 720));
        RectTransform[] trees = Rects("ClearTree", clearObj.transform, 3, -400, 400, -200);
        clearAnimation.treeObj1 = trees[0]; clearAnimation.treeObj2 = trees[1]; clearAnimation.treeObj3 = trees[2];
        clearAnimation.animalObj = R(Ui("ClearAnimal", clearObj.transform, 0, 390, 100, 100, false));
        clearAnimation.animalImg = Img("ClearAnimalImage", clearAnimation.animalObj, 0, 0);
        clearAnimation.playerObj = R(Img("ClearPlayer", clearObj.transform, -200, 0, 300, 300));
        clearAnimation.textObj = R(Img("ClearText", clearObj.transform, 0, 250, 500, 100));
        clearAnimation.clearAnimalImg = Img("ClearAnimalBig", clearAnimation.playerObj, 0, 0);
        clearAnimation.ChapterImg = Img("ClearChapter", clearAnimation.textObj, 0, 0);
        clearAnimation.ChapterImgSet = Sprites("ChapterImgSet", 30);
        list.gameClearPanel = clearObj;

        GameObject endingObj = Ui("Ending", canvas, 0, 0, 1280, 720, true, true, false);
        endingObj.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        var ending = endingObj.AddComponent<EndingAnimation>();
        ending.scrollViewSizeSet = sizeSet;
        ending.textAniImgSet = Images("EndingText", endingObj.transform, 3, -200, 200, -600);
        clearAnimation.allClearObj = endingObj;

        GameObject rateObj = Ui("RatePopup", canvas, 0, 0, 600, 400, true, true, false);
        var rate = rateObj.AddComponent<RatePopUP>();
        rate.rateObj = rateObj;
        // With a null target, Btn adds no listener, so neither rate button gets a click call from
        // here.
        rate.rateBtn = Btn("RateButton", rateObj.transform, -120, -120, null, null);
        rate.nextTimeBtn = Btn("NextTimeButton", rateObj.transform, 120, -120, null, null);
        rate.textImg = Img("RateText", rateObj.transform, 0, 60, 500, 150);
        rate.rateBtnSprSet = Sprites("rateBtnSprSet", 3); rate.nextTimeBtnSprSet = Sprites("nextTimeBtnSprSet", 3); rate.textImgSprSet = Sprites("textImgSprSet", 3);
        list.ratePupupObj = rateObj;

        TipPanel(canvas);
        // The options get a new OptionManager on its own empty object, plus false. The Game scene
        // passes its GameUImanager and true instead.
        Options(canvas, Ui("OptionManager", canvas, 0, 0, 10, 10, false).AddComponent<OptionManager>(), false);
        Coins(canvas);

        // The intro covers the screen, starts inactive and catches taps while shown.
        GameObject introObj = Ui("ListIntro", canvas, 0, 0, 1280, 720, true, true, false);
        var intro = introObj.AddComponent<ListIntroManager>();
        // The background is 2600 wide and centred 380 left, so it spans from -1680 to 920 around
        // the screen centre.
        intro.bgObj = R(Img("ListIntroBackground", introObj.transform, -380, 0, 2600, 720));
        intro.witchImg = Img("ListIntroWitch", introObj.transform, 0, -100, 200, 300);
        intro.witchSprSet = Sprites("witchSprSet", 9);
        intro.fadeImg = Img("ListIntroFade", introObj.transform, 0, 0, 1280, 720);
        Btn("SkipListIntro", introObj.transform, 560, -300, intro, "SkipIntroBtn");
        list.introObj = introObj;
        // The fade-in is a sprite animation that hides itself after its last frame.
        GameObject fadeIn = Img("FadeIn", canvas, 0, 0, 1280, 720, active: false).gameObject;
        var fade = fadeIn.AddComponent<UISpriteAnimation>();
        fade.aniImage = fadeIn.GetComponent<Image>();
        fade.aniSpr = Sprites("fadeInSpr", 5);
        fade.aniTime = 0.1f;
        fade.loop = false;
        intro.globalFadeInObj = fadeIn;
        list.fadeInObj = fadeIn;
    }

    /// <summary>
    /// Builds the stage panel, inactive at first and 20 below centre. It is a two-page scroll view
    /// with ten stage buttons on the first page and a 4x4 big map on the second, plus the unlock
    /// buttons, pagination and paging arrows.
    /// </summary>
    static void StagePanel(Transform canvas, ListManager list)
    {
        GameObject panel = Ui("StagePanel", canvas, 0, -20, 1000, 600, true, true, false);
        list.stagePanel = panel;
        list.normalChapterNumImg = Img("NormalChapterNum", panel.transform, -400, 260, 80, 40);
        list.bigmapChapterNumImg = Img("BigMapChapterNum", panel.transform, -300, 260, 80, 40);
        list.stageClearNumImg = Img("StageClearNum", panel.transform, 400, 260, 80, 40);
        list.normalChapterNumImgSet = Sprites("normalChapterNumImgSet", 30);
        list.bigmapChapterNumImgSet = Sprites("bigmapChapterNumImgSet", 30);
        list.stageClearNumImgSet = Sprites("stageClearNumImgSet", 11);

        // The view takes the swipe between the two pages, wherever it starts.
        GameObject view = Ui("StageScroll", panel.transform, 0, 0, 900, 480, true, true);
        view.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        var scroll = view.AddComponent<ScrollRect>();
        // The pages object is stretched with zero sizeDelta, so it is exactly the size of the
        // 900x480 view. Its left pivot keeps its left edge fixed.
        GameObject pages = Ui("StagePages", view.transform, 0, 0, 0, 0, false);
        R(pages).anchorMin = Vector2.zero; R(pages).anchorMax = Vector2.one; R(pages).pivot = new Vector2(0, 0.5f);
        scroll.content = R(pages);
        // With left-middle anchors and pivots, NormalStages spans 0 to 900 from the pages' left
        // edge and BigMapStage spans 900 to 1800, one page per view width.
        GameObject normal = Ui("NormalStages", pages.transform, 0, 0, 900, 480, false);
        GameObject bigPage = Ui("BigMapStage", pages.transform, 900, 0, 900, 480, false);
        foreach (RectTransform page in new[] { R(normal), R(bigPage) })
        {
            page.pivot = new Vector2(0, 0.5f);
            page.anchorMin = page.anchorMax = new Vector2(0, 0.5f);
        }
        list.normalStageObj = normal.transform;
        list.bigmapStageObj = bigPage.transform;

        list.stageBtnSet = new StageBtn[10];
        for (int i = 0; i < 10; i++)
        {
            // Two rows of five: column i % 5 gives x -360, -180, 0, 180 or 360, and y is 110 for i
            // below 5, else -110. Stage 8 (i = 7) lands at (0, -110). Btn adds no listener with a
            // null target, so the StageBtn's OnClick is wired next.
            Button b = Btn("Stage" + (i + 1), normal.transform, -360 + (i % 5) * 180, i < 5 ? 110 : -110, null, null, w: 150, h: 150);
            var stage = b.gameObject.AddComponent<StageBtn>();
            b.onClick.AddPersistentListener(stage, "OnClick");
            stage.listManager = list;
            stage.btnImg = b.image;
            stage.clrImg = Img("ClearImage" + (i + 1), b.transform, 0, 0, 140, 140);
            stage.saveImg = Img("SaveMark" + (i + 1), b.transform, 50, 50, 40, 40);
            stage.nameBoard = Img("NameBoard" + (i + 1), b.transform, 0, -90, 160, 30).gameObject;
            stage.imageName = Label("StageName" + (i + 1), stage.nameBoard.transform, 0, 0);
            list.stageBtnSet[i] = stage;
        }
        GameObject coinIcon = Img("PanelCoin", panel.transform, 300, 260, 40, 40).gameObject;

        // A coin-paid button on the last stage slot, and one over the big map.
        Button unlockStage = Btn("StageUnlock", list.stageBtnSet[9].transform, 0, 50, null, null, w: 80, h: 40);
        var stageUnlock = unlockStage.gameObject.AddComponent<UnLockBtn>();
        unlockStage.onClick.AddPersistentListener(stageUnlock, "OnClick");
        stageUnlock.stageBtn = list.stageBtnSet[9];
        stageUnlock.key = "StageSlot10";

        GameObject big = Ui("BigMap", bigPage.transform, 0, 0, 900, 480, false);
        var bigMap = big.AddComponent<BigMapStageSetting>();
        bigMap.listManager = list;
        list.bigMapStageSetting = bigMap;
        bigMap.bigMapObj = Ui("BigMapBoard", big.transform, 0, 0, 400, 400, false);
        bigMap.bigMapBgImg = Img("BigMapPicture", bigMap.bigMapObj.transform, 0, 0, 400, 400);
        bigMap.mapName = Label("BigMapName", big.transform, 0, 220);
        bigMap.bigMapBtnSet = new GameObject[16];
        for (int z = 0; z < 16; z++)
        {
            // A 4x4 grid in 100-unit steps: x is -150 + (z % 4) * 100 and y is 150 - (z / 4) * 100
            // with integer division, so z = 5 lands at (-50, 50). Each zone calls OnClick with z +
            // 1, numbering the zones 1 to 16 row by row from the top left.
            Button zone = Btn("Zone" + (z + 1), bigMap.bigMapObj.transform, -150 + (z % 4) * 100, 150 - (z / 4) * 100, bigMap, "OnClick", z + 1, 100, 100);
            bigMap.bigMapBtnSet[z] = zone.gameObject;
        }
        // The grid lines sit on the zone borders: vertical ones at x -100, 0 and 100, and
        // horizontal ones at y 100, 0 and -100, all crossing the board's centre.
        bigMap.heightLineSet = Rects("BigMapLineV", bigMap.bigMapObj.transform, 3, -100, 100);
        bigMap.widthLineSet = Enumerable.Range(0, 3).Select(i => R(Img($"BigMapLineH{i + 1}", bigMap.bigMapObj.transform, 0, 100 - 100 * i))).ToArray();
        // With a null parent, these two images are first placed under Build.Canvas, then Prefab
        // detaches them.
        bigMap.questionMarkObj = Prefab(Img("QuestionMark", null, 0, 0, 60, 60).gameObject);
        bigMap.saveMarkObj = Prefab(Img("BigMapSaveMark", null, 20, 20, 40, 40).gameObject);
        // Paying plays its opening at the board's middle, then it fades away.
        Button unlockBig = Btn("BigMapUnlock", big.transform, 330, -170, null, null, w: 120, h: 120);
        var bigUnlock = unlockBig.gameObject.AddComponent<UnLockBtn>();
        unlockBig.onClick.AddPersistentListener(bigUnlock, "OnClick");
        // bigMapObj set to true and the key BigMapSlot mark this button for the big map. Only this
        // one gets bigMapAniImgSet.
        bigUnlock.bigMapObj = true;
        bigUnlock.key = "BigMapSlot";
        bigUnlock.bigMapAniImgSet = Sprites("bigMapAniImgSet", 4);
        bigMap.unlockBtn = unlockBig.gameObject;
        // Both unlock buttons share the one coin icon, but each gets its own cost image and its
        // own six sprites, num[0] to num[5], because Sprites runs once per pass.
        foreach (UnLockBtn u in new[] { stageUnlock, bigUnlock })
        {
            u.coinObj = R(coinIcon);
            u.numImg = Img("UnlockCost", u.transform, 0, -20, 30, 20);
            u.num = Sprites("num", 6);
        }

        var mode = Img("ModeChangeButton", normal.transform, 430, 0, 60, 60).gameObject.AddComponent<StageModeChangeBtn>();
        mode.maxPos = -40; mode.minPos = -57;
        GameObject pagination = Ui("Pagination", panel.transform, 0, -270, 100, 30, false);
        for (int i = 0; i < 2; i++) Ui("PageToggle" + (i + 1), pagination.transform, -20 + 40 * i, 0, 20, 20).AddComponent<Toggle>();
        // ScrollViewOption sits on the scroll view. The previous-page arrow starts inactive and
        // the next-page arrow active.
        var pager = view.AddComponent<ScrollViewOption>();
        pager.Pagination = pagination;
        pager.NextButton = Btn("NextPage", panel.transform, 470, 0, null, null, w: 50).gameObject;
        pager.PrevButton = Btn("PrevPage", panel.transform, -470, 0, null, null, w: 50, active: false).gameObject;
        var ani = panel.AddComponent<StagePanelAniPlay>();
        ani.jungleMainImageSet = ani.islandMainImageSet = ani.southpoleMainImageSet = new Image[0];
        // The stage finger starts hidden, in stage 1's column, 50 below that button's centre.
        list.stageFingerObj = Img("StageFinger", normal.transform, -360, 60, active: false).gameObject;
    }

    /// <summary>
    /// Builds the tip button and its full-screen, tap-catching panel, inactive at first. The button
    /// calls OpenPanel, the popup's close button calls ClosePanel, and its two tab buttons start
    /// the cancel and auto-fill tips.
    /// </summary>
    static void TipPanel(Transform canvas)
    {
        Button open = Btn("TipButton", canvas, 590, 210, null, null, w: 80, h: 80);
        GameObject panelObj = Ui("TipPanel", canvas, 0, 0, 1280, 720, true, true, false);
        var tip = panelObj.AddComponent<TipPanel>();
        open.onClick.AddPersistentListener(tip, "OpenPanel");
        tip.tipPopupSize = R(Img("TipPopup", panelObj.transform, 0, 0, 900, 600));
        Transform popup = tip.tipPopupSize;
        Btn("TipClose", popup, 420, 270, tip, "ClosePanel", w: 60);
        tip.cancelBtn = Btn("CancelTipButton", popup, -200, 250, tip, "StartCancelTip", w: 200).gameObject;
        tip.autofillBtn = Btn("AutoFillTipButton", popup, 200, 250, tip, "StartAutoFillTip", w: 200).gameObject;

        // Set makes a 300x200 image inside the popup. The four sets go at x -200 and 200, with y
        // 50 for the cancel pair and -180 for the auto-fill pair.
        GameObject Set(string name, float x, float y) => Img(name, popup, x, y, 300, 200).gameObject;
        tip.cancelFirstImgSet = Set("CancelFirst", -200, 50);
        tip.cancelSecondImgSet = Set("CancelSecond", 200, 50);
        tip.cancelChangeFingerImg = Img("CancelFinger", tip.cancelFirstImgSet.transform, 0, 0);
        tip.cancelPointerImg = Img("CancelPointer", tip.cancelFirstImgSet.transform, 50, 0);
        tip.touchImg = Img("CancelTouch", tip.cancelFirstImgSet.transform, -50, 0);
        tip.cancelNameImg = Img("CancelName", tip.cancelSecondImgSet.transform, 0, 60);
        tip.cancelFillImg1 = Img("CancelFill1", tip.cancelSecondImgSet.transform, -40, 0);
        tip.cancelFillImg2 = Img("CancelFill2", tip.cancelSecondImgSet.transform, 40, 0);
        tip.autoFillFirstImgSet = Set("AutoFillFirst", -200, -180);
        tip.autoFillSecondImgSet = Set("AutoFillSecond", 200, -180);
        tip.autoFillPointerImg = Img("AutoFillPointer", tip.autoFillFirstImgSet.transform, 0, 0);
        tip.autoFillImg1 = Img("AutoFill1", tip.autoFillFirstImgSet.transform, -60, 0);
        tip.autoFillImg2 = Img("AutoFill2", tip.autoFillFirstImgSet.transform, 60, 0);
        tip.autoFillImg3 = Img("AutoFill3", tip.autoFillSecondImgSet.transform, -60, 0);
        tip.autoFillImg4 = Img("AutoFill4", tip.autoFillSecondImgSet.transform, 60, 0);
        tip.autoFillCheckImg1 = Img("AutoFillCheck1", tip.autoFillSecondImgSet.transform, -60, 50);
        tip.autoFillCheckImg2 = Img("AutoFillCheck2", tip.autoFillSecondImgSet.transform, 60, 50);
        tip.autoFillFingerImg = Img("AutoFillFinger", tip.autoFillSecondImgSet.transform, 0, -50);
        tip.autoFillClickImg = Img("AutoFillClick", tip.autoFillSecondImgSet.transform, 0, -80);
        tip.autoFillCheckText = Label("AutoFillCheckText", tip.autoFillSecondImgSet.transform, 0, 80, "Auto-fill");
        // Both colours share one RGB value; the fade-out one only drops alpha from 1 to 0.2.
        tip.autoFillColor = new Color(0.3f, 0.5f, 1f, 1f);
        tip.autoFillFadeOutColor = new Color(0.3f, 0.5f, 1f, 0.2f);
        // Places two clouds at x 800 - 700 * i, which is 100 for the first and -600 for the
        // second, both at y 300. They are children of the canvas, not the panel, so they stay
        // visible while the panel is hidden, and as later siblings they draw above it.
        tip.cloudAniSet = Enumerable.Range(1, 2).Select(i =>
        {
            var cloud = Img("TipCloud" + i, canvas, 800 - 700 * i, 300, 300, 120).gameObject.AddComponent<CloudAnimation>();
            cloud.aniStartXpos = 900; cloud.aniEndXPos = -900; cloud.aniSpeed = 30;
            return cloud;
        }).ToArray();
        Blank(tip);
    }
}
