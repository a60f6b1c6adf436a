// The Main scene (title) built in code: the singletons that live across scenes, the title with
// its intro, the options, the coin counter and shop, the remove-ads and sign-in buttons, and the
// decorations. Blank sprites stand in for the missing art.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// DataBase is created first. Its Awake (in DataBase.cs) loads the map list and atlases only
    /// when that object becomes the instance. The other three managers follow, each on its own
    /// GameObject named after its type.
    /// </summary>
    static void Singletons()
    {
        new GameObject("DataBase").AddComponent<DataBase>();
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        // Every public AudioClip field of SoundManager is filled by reflection with a clip named
        // after the field. This way a call such as playEFT(eft_BtnClick) is handed a clip rather
        // than null.
        foreach (FieldInfo f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, AudioClip.Create(f.Name));
        new GameObject("GPGSMng").AddComponent<GPGSMng>();
        var purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
        // The array index is the pack number. Purchaser's coinEventAniSet[1] is therefore the
        // 120-coin flight built by CoinEvent(1).
        purchaser.coinEventAniSet = new[] { CoinEvent(0), CoinEvent(1), CoinEvent(2) };
    }

    // The coin flight of one pack (0: 40, 1: 120, 2: 350 coins), a prefab the Purchaser spawns.
    static GameObject CoinEvent(int pack)
    {
        int[] coins = { 40, 120, 350 };
        // The coin count only names the root, so pack 2 gives "CoinEvent350". A pack outside 0 to
        // 2 throws IndexOutOfRangeException on coins[pack].
        GameObject root = Ui("CoinEvent" + coins[pack], null, 0, 0, 1280, 720, false);
        var ani = root.AddComponent<InAppEventAni>();
        ani.humanAniImg = Img("CoinEventHuman", root.transform, 0, -700, 300, 400);
        // The human image starts fully transparent, 700 below the centre.
        ani.humanAniImg.color = new Color(1, 1, 1, 0);
        // Each of the three result objects is active only for its own pack. With pack 0, for
        // example, Get120Coin and Get350Coin start inactive.
        ani.Get40CoinObj = Img("Get40Coin", root.transform, 0, -100, active: pack == 0).gameObject;
        ani.Get120CoinObj = Img("Get120Coin", root.transform, 0, -100, active: pack == 1).gameObject;
        ani.Get350CoinObj = Ui("Get350Coin", root.transform, 0, 0, image: false, active: pack == 2);
        // The five coins sit 100 apart at x -200, -100, 0, 100 and 200. All are at y -1200 under
        // Get350Coin, so they are shown or hidden with it.
        ani.Get350CoinObjSet = Enumerable.Range(0, 5).Select(i => Img("Coin350_" + (i + 1), ani.Get350CoinObj.transform, -200 + 100 * i, -1200).gameObject).ToArray();
        // aniObj picks the same object that the active flags above switched on for this pack.
        ani.aniObj = new[] { ani.Get40CoinObj, ani.Get120CoinObj, ani.Get350CoinObj }[pack];
        Btn("CoinEventExit", root.transform, 0, -300, ani, "EventExit", w: 200);
        return Prefab(root);
    }

    /// <summary>
    /// This builds the option bar for both the title and the game. The widgets are always made, but
    /// their references are handed only to an OptionManager or a GameUImanager. Any other manager
    /// type gets none.
    /// </summary>
    static void Options(Transform canvas, MonoBehaviour manager, bool game)
    {
        // The back board closes the bar; it lies under the bar so the bar's buttons stay on top.
        GameObject backBoard = Btn("OptionBackBoard", canvas, 0, 0, manager, "OptionBarOff", w: 1280, h: 720, active: false).gameObject;
        // Alpha 0 makes the full-screen board invisible while it keeps its Image and its 1280x720
        // size behind the bar.
        backBoard.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        // At the top-right corner, where the success layout keeps it (anchored x -50).
        Image optionBtn = Btn("OptionButton", canvas, 0, 0, manager, "OptionBarOn", w: 80, h: 80).image;
        // With both anchors at (1, 1), the anchored position is measured from the canvas's
        // top-right corner. (-50, -50) puts the button 50 in from the right and 50 down from the
        // top.
        R(optionBtn).anchorMin = R(optionBtn).anchorMax = Vector2.one;
        R(optionBtn).anchoredPosition = new Vector2(-50, -50);
        GameObject bar = Ui("OptionBar", canvas, 0, 250, 1000, 120, false);
        var ani = bar.AddComponent<OptionOnOffAni>();
        // Both rows start at the same local y of 120 above the bar. moveObjSet hands them to
        // OptionOnOffAni, which owns their movement.
        RectTransform row1 = R(Ui("OptionRow1", bar.transform, 0, 120, 1000, 60, false));
        RectTransform row2 = R(Ui("OptionRow2", bar.transform, 0, 120, 1000, 60, false));
        ani.moveObjSet = new[] { row1, row2 };
        // Every option button sits at y 0 in its row. When tapped, it calls the named method on
        // the manager with the given argument.
        Image B(string name, Transform row, float x, string method, object arg) => Btn(name, row, x, 0, manager, method, arg).image;

        // The eight buttons of row 1 step 120 apart, from x -450 to 390. The first six pass true
        // to their setting methods.
        Image bgm = B("BgmButton", row1, -450, "BgmModeSetting", true);
        Image sound = B("SoundButton", row1, -330, "SoundModeSetting", true);
        Image life = B("LifeButton", row1, -210, "LifeModeSetting", true);
        Image autoCheck = B("AutoCheckButton", row1, -90, "AutoCheckModeSetting", true);
        Image autoFill = B("AutoFillButton", row1, 30, "AutoFillModeSetting", true);
        Image uiChange = B("UIChangeButton", row1, 150, "UIModeSetting", true);
        // Both control buttons call ControlModeChange and differ only in the mode number they
        // pass: 1 for the pad, 2 for the pen.
        Image pad = B("ControlPadButton", row1, 270, "ControlModeChange", 1);
        Image pen = B("PenPadButton", row1, 390, "ControlModeChange", 2);
        GameObject speed = Ui("PadSpeedController", row2, 0, -60, 400, 60, false);
        // PadSpeed0, PadSpeed1 and PadSpeed2 sit at x -120, 0 and 120. Each passes its own index
        // to PadSpeedChange.
        Transform[] speedBtns = Enumerable.Range(0, 3).Select(i => B("PadSpeed" + i, speed.transform, -120 + 120 * i, "PadSpeedChange", i).transform).ToArray();
        // The selection frame starts as a child of the middle speed button, index 1.
        Transform speedSelect = Img("SpeedSelect", speedBtns[1], 0, 0, 110, 70).transform;
        ani.padSpeedController = R(speed);

        // Only the GameUImanager branch receives the bar itself, through optionBar. The
        // OptionManager branch gets everything else that GameUImanager gets, plus the Blank call.
        if (manager is OptionManager o)
        {
            o.optionOnOffAni = ani; o.optionBarBackBoard = backBoard; o.optionBtnImg = optionBtn;
            o.bgmBtnImg = bgm; o.soundBtnImg = sound; o.lifeBtnImg = life; o.autoCheckBtnImg = autoCheck;
            o.autoFillBtnImg = autoFill; o.uiChangeBtnImg = uiChange; o.controlPadBtnImg = pad; o.penPadBtnImg = pen;
            o.padSpeedController = speed; o.padSpeedBtnSet = speedBtns; o.speedSelectObj = speedSelect;
            Blank(o);
        }
        else if (manager is GameUImanager g)
        {
            g.optionOnOffAni = ani; g.optionBarBackBoard = backBoard; g.optionBtnImg = optionBtn; g.optionBar = bar;
            g.bgmBtnImg = bgm; g.soundBtnImg = sound; g.lifeBtnImg = life; g.autoCheckBtnImg = autoCheck;
            g.autoFillBtnImg = autoFill; g.uiChangeBtnImg = uiChange; g.controlPadBtnImg = pad; g.penPadBtnImg = pen;
            g.padSpeedController = speed; g.padSpeedBtnSet = speedBtns; g.speedSelectObj = speedSelect;
        }
    }

    static CoinView Coins(Transform canvas)
    {
        // The counter sits near the top-left of the canvas. Its icon is 60 left of the counter's
        // centre, the number 40 right of it, and the "+num" text 40 below the number.
        GameObject counter = Ui("CoinView", canvas, -480, 310, 200, 60, false);
        // CoinView's Awake stores this view in DataBase.coinView. That is why BuildMain can drop
        // the return value of Coins.
        var view = counter.AddComponent<CoinView>();
        view.coinPos = R(Img("CoinIcon", counter.transform, -60, 0, 50, 50));
        view.coinText = Label("CoinText", counter.transform, 40, 0);
        view.plusCoinText = Label("PlusCoinText", counter.transform, 40, -40);

        GameObject shop = Ui("InAppShop", canvas, 0, 0, 1280, 720, true, true, false);
        // Black at alpha 0.5 dims everything behind the full-screen shop.
        shop.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        var inAppShop = shop.AddComponent<InAppShop>();
        inAppShop.shopBgImg = R(Img("ShopBoard", shop.transform, 0, 0, 800, 500));
        inAppShop.myObj = Rects("Pack", inAppShop.shopBgImg, 3, -250, 250, 50);
        // The three buy buttons at x -250, 0 and 250 call Coin40Get, Coin120Get and Coin350Get by
        // name. This follows the pack order 0, 1, 2 used for the coin flights.
        Btn("Coin40", inAppShop.shopBgImg, -250, -100, inAppShop, "Coin40Get");
        Btn("Coin120", inAppShop.shopBgImg, 0, -100, inAppShop, "Coin120Get");
        Btn("Coin350", inAppShop.shopBgImg, 250, -100, inAppShop, "Coin350Get");
        Btn("RewardAd", inAppShop.shopBgImg, 0, -200, inAppShop, "RewardAdOn");
        Btn("ShopClose", inAppShop.shopBgImg, 370, 220, inAppShop, "ClosePanel", w: 60);
        // InAppShopOn in CoinView activates this root, so the shop opens from the counter's view.
        view.inAppShop = shop;
        return view;
    }

    static void BuildMain()
    {
        // Singletons runs first, so DataBase exists before any scene object reaches it through
        // Singleton<DataBase>.GetInstance, as CoinView does.
        Singletons();
        // This EventSystem is also handed to MainManager below.
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = NewCanvas();

        // UI siblings draw in creation order, later ones on top. The background and scenery come
        // first, and the intro and fade layers come last.
        Img("MainBackground", canvas, 0, 0, 1280, 720);
        RectTransform background = R(Img("MainScenery", canvas, 0, -100, 1280, 400));
        RectTransform[] mountains = Rects("Mountain", canvas, 3, -400, 400, -250);

        var cloud = Img("Cloud1", canvas, 0, 250, 200, 80).gameObject.AddComponent<CloudAnimation>();
        // The cloud travels from x 800 to -800. Both ends lie beyond the 640 half-width of the
        // 1280-wide canvas.
        cloud.aniStartXpos = 800; cloud.aniEndXPos = -800; cloud.aniSpeed = 40;
        GameObject balloon = Img("Balloon", canvas, 450, 100, 80, 120).gameObject;
        var balloonTween = balloon.AddComponent<DOTweenAnimation>();
        // A relative move of 30 up over 2 seconds, with 2 Yoyo loops, rises and comes back in 4
        // seconds. onComplete then calls RestartAni.
        balloonTween.endValueV3 = new Vector3(0, 30, 0); balloonTween.isRelative = true; balloonTween.duration = 2;
        balloonTween.loops = 2; balloonTween.loopType = LoopType.Yoyo;
        balloonTween.onComplete.AddPersistentListener(balloon.AddComponent<GameObjAni>(), "RestartAni");
        GameObject bird = Img("Bird", canvas, -700, 200, 60, 40).gameObject;
        var path = bird.AddComponent<DOTweenPath>();
        // The bird follows three waypoints over 12 seconds. On completion it calls PathReset on
        // its gameObjectAni.
        path.wps = new List<Vector3> { new Vector3(0, 250, 0), new Vector3(700, 200, 0), new Vector3(-700, 200, 0) };
        path.duration = 12;
        path.onComplete.AddPersistentListener(bird.AddComponent<gameObjectAni>(), "PathReset");

        GameObject mainObj = Ui("MainManager", canvas, 0, 0, 10, 10, false);
        var main = mainObj.AddComponent<MainManager>();
        main.eventSystem = events;
        main.backGroundObj = background;
        // The three mountains are handed over in the order Rects returns them.
        main.mountine1 = mountains[0]; main.mountine2 = mountains[1]; main.mountine3 = mountains[2];

        GameObject titleObj = Ui("Title", canvas, 0, 150, 600, 200, false);
        var title = titleObj.AddComponent<TitleAnimation>();
        title.myAniObj = Rects("TitlePiece", titleObj.transform, 4, -150, 100, 500);
        title.myHatObj = R(Img("TitleHat", titleObj.transform, 0, 560));
        title.mainManager = main;
        // The title animation waits 0.5 seconds before starting.
        title.startDelayTime = 0.5f;
        title.introExplosionObj = Img("Explosion", canvas, 0, 100, 400, 400, active: false).gameObject;
        title.explosionAnimalObj = Rects("ExplosionAnimal", title.introExplosionObj.transform, 3, -100, 100, 100);
        // There is one target position per explosion animal, matched by index: left (-400, 200),
        // top (0, 300), right (400, 200).
        title.explosionAnimalPos = new[] { new Vector2(-400, 200), new Vector2(0, 300), new Vector2(400, 200) };

        main.startBtn = Btn("StartButton", canvas, 0, -150, main, "StartBtnClickEvent", w: 240, h: 80).gameObject;
        RectTransform tutorial = R(Btn("TutorialButton", canvas, -400, -300, main, "GoTutorial"));
        RectTransform shopBtn = R(Btn("ShopButton", canvas, 400, -300, main, "GoInAppShop"));
        RectTransform achievement = R(Btn("AchievementButton", canvas, -520, -300, main, "ShowAchievement"));
        // The start, tutorial, shop and achievement buttons are collected for MainManager's start
        // animation. All four start at scale 0. Program's click command reports a zero-scale
        // button as not shown, so none can be clicked until something scales it up.
        main.startAniObjSet = new[] { R(main.startBtn), tutorial, shopBtn, achievement };
        foreach (RectTransform rt in main.startAniObjSet) rt.localScale = Vector3.zero;
        // The first-touch effect and the finger start inactive, placed on and just below-right of
        // the start button at (0, -150).
        main.firstStartTouchEftObj = Img("FirstTouchEffect", canvas, 0, -150, active: false).gameObject;
        main.firstStartTouchFingerObj = Img("FirstTouchFinger", canvas, 40, -190, active: false).gameObject;

        GameObject loading = Ui("Loading", canvas, 0, -150, 400, 80, false, false, false);
        var load = loading.AddComponent<LoadingObj>();
        RectTransform[] letters = Rects("LoadingLetter", loading.transform, 10, -180, 40);
        // The ten letters are assigned by index: L, O, A, D, I, N, G, then the three commas.
        load.img_L = letters[0]; load.img_O = letters[1]; load.img_A = letters[2]; load.img_D = letters[3]; load.img_I = letters[4];
        load.img_N = letters[5]; load.img_G = letters[6]; load.img_comma1 = letters[7]; load.img_comma2 = letters[8]; load.img_comma3 = letters[9];
        main.loadingImgSet = loading;

        GameObject noAds = Ui("NoAdsButton", canvas, 520, -200, 100, 60, true, true);
        var noAdsItem = noAds.AddComponent<BuyNoAdsItem>();
        // The button's onClick calls BuyNoAdsItem.OnClick. BuyNoAdsItem's Update deactivates the
        // whole button as soon as PlayerPrefs AdOff is 1.
        noAds.AddComponent<Button>().onClick.AddPersistentListener(noAdsItem, "OnClick");
        main.noAdsBuyCheck = noAdsItem;

        GameObject gpgs = Ui("GPGSButton", canvas, -520, -200, 160, 60, true, true);
        var gpgsBtn = gpgs.AddComponent<GPGSBtn>();
        gpgs.AddComponent<Button>().onClick.AddPersistentListener(gpgsBtn, "ClickEvent");
        // The four labels stack at y 0, 40, 80 and 120. The data label alone gets an empty text
        // and a 400x200 area.
        gpgsBtn.Login_Label = Label("LoginLabel", gpgs.transform, 0, 0);
        gpgsBtn.User_Label = Label("UserLabel", gpgs.transform, 0, 40);
        gpgsBtn.Debug_Label = Label("DebugLabel", gpgs.transform, 0, 80);
        gpgsBtn.Data_Label = Label("DataLabel", gpgs.transform, 0, 120, "", 400, 200);
        gpgsBtn.User_Texture = Img("User_Texture", gpgs.transform, -100, 40, 40, 40);
        gpgsBtn.DB = Ui("GPGSData", gpgs.transform, 0, 0, 1, 1, false).AddComponent<GPGSDataBase>();

        // Passing an OptionManager takes the OptionManager branch of Options.
        Options(canvas, Ui("OptionManager", canvas, 0, 0, 10, 10, false).AddComponent<OptionManager>(), false);
        Coins(canvas);

        // The intro is built after the title, the buttons and the shop, so its full-screen layer
        // draws over them.
        GameObject introObj = Ui("Intro", canvas, 0, 0, 1280, 720, true, true, false);
        var intro = introObj.AddComponent<MainIntroManager>();
        intro.titleAnimation = title;
        // The intro background is 2600 wide, more than twice the 1280 canvas.
        intro.bgImg = R(Img("IntroBackground", introObj.transform, 0, 0, 2600, 720));
        GameObject witch = Img("Witch", introObj.transform, 0, -100, 200, 300).gameObject;
        var witchAni = witch.AddComponent<UISpriteAnimation>();
        witchAni.aniImage = witch.GetComponent<Image>();
        // The witch has three frames shown 0.2 seconds apart. The animation stays disabled until
        // something enables it.
        witchAni.aniSpr = Sprites("witchAniSpr", 3);
        witchAni.aniTime = 0.2f;
        witchAni.enabled = false;
        intro.witchImg = witchAni;
        RectTransform[] bubbles = Rects("Bubble", introObj.transform, 3, -150, 150, 150);
        // The three bubbles, and the fire below, start at scale 0.
        foreach (RectTransform b in bubbles) b.localScale = Vector3.zero;
        intro.bubble1 = bubbles[0]; intro.bubble2 = bubbles[1]; intro.bubble3 = bubbles[2];
        intro.fireImg = R(Img("Fire", introObj.transform, 200, -50));
        intro.fireImg.localScale = Vector3.zero;
        intro.smokeImgSet = Images("Smoke", introObj.transform, 3, -100, 100, 50);
        intro.fadeImg = Img("IntroFade", introObj.transform, 0, 0, 1280, 720);
        // The intro fade starts as opaque black over the whole canvas.
        intro.fadeImg.color = Color.black;
        Btn("SkipIntro", introObj.transform, 560, -300, intro, "SkipIntroBtn");
        // The title keeps the intro object, and the intro keeps the title, so each can reach the
        // other.
        title.introObj = introObj;

        // The exit notice hangs from the top edge: MainManager slides it to y -50 and back to 50.
        RectTransform finish = R(Img("ExitNotice", canvas, 0, 50, 500, 60));
        finish.anchorMin = finish.anchorMax = new Vector2(0.5f, 1);
        Label("ExitNoticeText", finish, 0, 0, "Press back again to quit", 500);
        main.finishObj = finish.gameObject;
        main.fadeOutObj = Img("FadeOut", canvas, 0, 0, 1280, 720);
        // The fade-out layer is black at alpha 0, invisible until its alpha is raised.
        main.fadeOutObj.color = new Color(0, 0, 0, 0);
    }
}
