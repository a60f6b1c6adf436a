/*
 * End-to-end tests of the title scene that drive the game through the GameTest helpers. They load
 * scenes, click named objects, send raw commands through Do and advance time with Wait, then check
 * the active scene, PlayerPrefs, visible objects, on-screen text and the host's event log. Sweep,
 * Buy, OpenShop and PlayTutorial bundle gesture and timing steps that several tests repeat.
 * Relaunch between phases shows what persists in PlayerPrefs from one launch to the next, and
 * changing Host.PrefsPath before it starts the app on a different prefs file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Makes one drag gesture from the screen position of one tutorial tile to another; when from
    /// equals to, as in Sweep(3, 3), it is a press and release on a single tile.
    /// </summary>
    static void Sweep(int from, int to)
    {
        Vector2 a = Program.ScreenPos(Find("TutorialTile" + from)), b = Program.ScreenPos(Find("TutorialTile" + to));
        Do($"press {a.x} {a.y}");
        Do($"move {b.x} {b.y}");
        Do("release");
    }

    /// <summary>
    /// An unpaid call skips LetNextPurchaseThrough, and the tests expect that purchase to be logged
    /// as "unpaid" with nothing granted; the short wait lets the purchase result be handled before
    /// the asserts.
    /// </summary>
    static void Buy(string pack, bool paid)
    {
        if (paid) UnityPurchasing.LetNextPurchaseThrough();
        Click(pack);
        Wait(0.1f);
    }

    static void OpenShop()
    {
        Click("ShopButton");
        Wait(0.6f);
    }

    static bool NoticeOnScreen()
    {
        RectTransform n = Get<RectTransform>("ExitNotice");
        return Program.ScreenPos(n.gameObject).y - n.sizeDelta.y * n.lossyScale.y / 2 < Host.ScreenHeight;
    }

    static float Scale(string name) => Find(name).transform.localScale.x;
    static bool HeardStart(string prefix) => Host.Events.Any(e => e.StartsWith(prefix));

    // The four tutorial pages: all five tiles, then 1 2 _ 4 5, then _ 2 3 4 _, then the closing page.
    static void PlayTutorial()
    {
        Wait(1);
        Sweep(1, 5);
        Wait(2);
        // The waits give each page transition time to finish; a second sweep from 1 to 5 leaves
        // page 2 showing, and only a tap on tile 3 moves on to page 3.
        Assert.True(Shown("TutorialPage2"));
        Sweep(1, 5);
        Wait(2);
        Assert.True(Shown("TutorialPage2"));
        Sweep(3, 3);
        Wait(2);
        Assert.True(Shown("TutorialPage3"));
        Sweep(2, 4);
        Wait(3);
        Assert.True(Shown("TutorialPage4"));
        Click("TutorialNext");
        Wait(3.5f);
    }

    [Fact]
    public void FirstLaunchShowsIntroThenLaterLaunchPlaysTitle()
    {
        Load("Main");
        Wait(1);
        Assert.True(Shown("Intro"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Click("SkipIntro");
        Wait(8);
        Assert.False(Shown("Intro"));
        // The first launch starts the music but shows no banner; the banner is expected only on
        // later launches, while the touch hint appears only on the first.
        Assert.True(Heard("music bgm_Main"));
        Assert.True(Shown("FirstTouchFinger"));
        Assert.Equal(1, Scale("StartButton"));
        Assert.False(Heard("banner shown"));

        Relaunch();
        Load("Main");
        Wait(1);
        Assert.False(Shown("Intro"));
        Assert.True(Heard("music bgm_Main"));
        Assert.True(Heard("banner shown"));
        Wait(5);
        Assert.Equal(1, Scale("StartButton"));
        Assert.False(Shown("FirstTouchFinger"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StartButtonLoadsListOnlyAfterFade()
    {
        ReturningPlayer();
        Load("Main");
        Wait(6);
        Click("StartButton");
        // A second click during the fade is refused, the scene is still Main at 1.8 s and is List
        // by 2.2 s, and a single "scene List" event shows the load ran once.
        Assert.Equal("StartButton does not respond", Do("click StartButton"));
        Wait(1.8f);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Wait(0.4f);
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Host.Events.Count(e => e == "scene List"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackKeyClosesPopupThenWarnsThenQuits()
    {
        ReturningPlayer();
        Load("Main");
        Wait(6);
        OpenShop();
        // The back key works in stages: the first press only closes the open shop without raising
        // the exit notice, the second raises it, and a third press while it shows quits.
        Do("key escape");
        Wait(0.6f);
        Assert.False(Shown("InAppShop"));
        Assert.False(NoticeOnScreen());

        Do("key escape");
        Wait(0.6f);
        Assert.True(NoticeOnScreen());
        Assert.False(Heard("application quits"));
        Do("key escape");
        Assert.True(Heard("application quits"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExitNoticeLeavesAfterTwoAndHalfSecondsAndDisarms()
    {
        ReturningPlayer();
        Load("Main");
        Wait(1);
        Do("key escape");
        // After the notice has slid away, the quit is disarmed, so a further back press does not
        // quit straight away.
        Wait(3.5f);
        Assert.False(NoticeOnScreen());
        Do("key escape");
        Wait(0.1f);
        Assert.False(Heard("application quits"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TutorialPagesFollowTilesAndReturnWhereOpened()
    {
        ReturningPlayer();
        Load("Main");
        Wait(6);
        Click("TutorialButton");
        Wait(0.1f);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        PlayTutorial();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        // On the map, the first chapter opened by a new player leads through the tutorial back to the map.
        Prefs(("FirstStart", 1));
        // Setting FirstStart to 1 puts the player back into the new-player state, and pressing
        // Start moves the value to 2.
        Wait(6);
        Click("StartButton");
        Wait(4);
        Assert.Equal(2, PlayerPrefs.GetInt("FirstStart"));
        Click("Chapter1");
        Wait(0.5f);
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        PlayTutorial();
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        // Finishing the tutorial from the map leaves the list scene open and sets this flag on the
        // DataBase singleton.
        Assert.True(DataBase.GetInstance.isMainTutorialGo);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinShopPaysOnlyPaidPacksAndCounterFollowsFlight()
    {
        ReturningPlayer();
        Load("Main");
        Wait(6);
        OpenShop();
        Buy("Coin40", paid: false);
        // The 40-coin pack is logged under the product name coin1; unpaid, it writes no Coin key
        // at all.
        Assert.True(Heard("purchase coin1: unpaid"));
        Assert.False(PlayerPrefs.HasKey("Coin"));

        Buy("Coin120", paid: true);
        Assert.Equal(120, PlayerPrefs.GetInt("Coin"));
        // The Coin pref is written at once, but the counter still reads 0 until the coin flight
        // lands about 3.5 s later and shows the +120 label.
        Assert.Equal("0", Text("CoinText"));
        Wait(3.5f);
        Assert.Equal("120", Text("CoinText"));
        Assert.Equal("+120", Text("PlusCoinText"));
        Assert.False(Shown("InAppShop"));
        Assert.Empty(Host.Errors);
    }

    // The 350 pack flies five coins and counts when the last lands; leaving a flight early counts at once.
    [Fact]
    public void BigPackCountsAfterLastCoinAndEarlyExitCountsAtOnce()
    {
        ReturningPlayer();
        Load("Main");
        Wait(6);
        OpenShop();
        Buy("Coin350", paid: true);
        Assert.NotNull(Host.Find("CoinEvent350(Clone)"));
        // At 3.4 s the counter is still 0, and it reads 350 by 4.0 s; by 5.5 s the flight object
        // has been destroyed.
        Wait(3.4f);
        Assert.Equal("0", Text("CoinText"));
        Wait(0.6f);
        Assert.Equal("350", Text("CoinText"));
        Wait(1.5f);
        Assert.Null(Host.Find("CoinEvent350(Clone)"));

        OpenShop();
        Buy("Coin40", paid: true);
        Wait(0.5f);
        Click("CoinEventExit");
        // Leaving the flight after 0.5 s adds the 40 to the counter at once, giving 350 + 40 =
        // 390, matching the saved pref.
        Assert.Equal("390", Text("CoinText"));
        Assert.False(Shown("InAppShop"));
        Assert.Equal(390, PlayerPrefs.GetInt("Coin"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RemoveAdsOnlyWhenPaidAndBannerStaysHidden()
    {
        ReturningPlayer();
        Load("Main");
        Wait(1);
        Assert.True(Heard("banner shown"));
        // An unpaid remove-ads purchase changes nothing: AdOff is not written, the button stays
        // and the banner stays up.
        Buy("NoAdsButton", paid: false);
        Assert.True(Heard("purchase noads: unpaid"));
        Assert.False(PlayerPrefs.HasKey("AdOff"));
        Assert.True(Shown("NoAdsButton"));
        Assert.False(Heard("banner hidden"));

        Buy("NoAdsButton", paid: true);
        Assert.Equal(1, PlayerPrefs.GetInt("AdOff"));
        Assert.True(Heard("banner hidden"));
        Assert.False(Shown("NoAdsButton"));

        Relaunch();
        // AdOff persists across the relaunch, so a later session on the map does not show the
        // banner.
        ToMap();
        Click("Chapter1");
        Wait(1);
        Assert.True(Shown("StagePanel"));
        Assert.False(Heard("banner shown"));
        Assert.Empty(Host.Errors);
    }

    // A signed-in returning player's progress goes to the cloud on a purchase; then the app starts on a new device.
    void SaveInCloudThenNewDevice()
    {
        Host.Online = true;
        Host.PlayerName = "Ann";
        ReturningPlayer();
        Prefs(("S1_1", 1));
        // A per-stage save string that must come back unchanged from the cloud.
        PlayerPrefs.SetString("Save_S1_2", "0120");
        Load("Main");
        Wait(6);
        OpenShop();
        Buy("Coin40", paid: true);
        Assert.True(HeardStart("cloud save for Ann: "));
        Assert.False(HeardStart("cloud load"));
        // Pointing prefs at a fresh file before Relaunch starts the app as on a new device, where
        // the cloud load must restore progress.
        Host.PrefsPath = Path.Combine(dir, "new-device.prefs");
        Relaunch();
        Load("Main");
        Wait(1);
    }

    [Fact]
    public void SignedInPlayerSavesProgressAndRestoresItOnFirstLaunch()
    {
        SaveInCloudThenNewDevice();
        Assert.True(HeardStart("cloud load for Ann: "));
        Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("40", Text("CoinText"));
        Assert.Equal(1, PlayerPrefs.GetInt("1_Ch"));
        Assert.Equal(1, PlayerPrefs.GetInt("S1_1"));
        Assert.Equal("0120", PlayerPrefs.GetString("Save_S1_2"));
        Assert.Equal("Logout", Text("LoginLabel"));
        Assert.Equal("Ann", Text("UserLabel"));
        string loaded = Text("DataLabel");
        // The loaded data lists entries as key=value lines; volume and pad-speed settings are not
        // part of what is restored.
        Assert.Contains("Coin=40\n", loaded);
        Assert.Contains("Save_S1_2=0120\n", loaded);
        Assert.DoesNotContain("BgmVolume", loaded);
        Assert.DoesNotContain("PadSpeed", loaded);

        Click("SkipIntro");
        // While signed in, the button signs out and resets the labels to Login and Unknown.
        Click("GPGSButton");
        Wait(0.1f);
        Assert.True(Heard("signed out"));
        Assert.Equal("Login", Text("LoginLabel"));
        Assert.Equal("Unknown", Text("UserLabel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnlineFirstLaunchWithRefusedSignInOpensTitleAndSavesNothing()
    {
        Host.Online = true;
        Load("Main");
        Wait(1);
        // Online without a PlayerName, sign-in is refused; while it is pending, the loading screen
        // hides the title and FirstStart is not written yet.
        Assert.True(Shown("Loading"));
        Assert.False(Shown("StartButton"));
        Assert.False(PlayerPrefs.HasKey("FirstStart"));
        Wait(5);
        Assert.False(Shown("Loading"));
        Assert.True(Shown("StartButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Assert.True(Heard("sign-in refused"));
        Assert.Equal("Login", Text("LoginLabel"));
        Assert.False(HeardStart("cloud load"));

        Click("SkipIntro");
        Wait(8);
        OpenShop();
        Buy("Coin40", paid: true);
        Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
        // Without a signed-in player, a purchase still grants coins but triggers no cloud save.
        Assert.False(HeardStart("cloud save"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OptionsPersistAndMuteMusicAndNextSounds()
    {
        ReturningPlayer();
        Load("Main");
        Wait(1);
        Click("OptionButton");
        Wait(0.5f);
        Click("BgmButton");
        // Each button sets its mode to 1 and its volume to 0, and the music that is already
        // playing is muted at once.
        Click("SoundButton");
        Assert.True(Heard("music bgm_Main muted"));
        Assert.Equal(1, PlayerPrefs.GetInt("BgmMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("BgmVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("EftVolume"));
        Assert.Equal("bgmOffSpr", SpriteOf("BgmButton"));

        Relaunch();
        Load("Main");
        Wait(1);
        // The saved modes are read on launch, so the music starts muted and the next button click
        // plays its effect muted.
        Assert.True(Heard("music bgm_Main (muted)"));
        Assert.Equal("bgmOffSpr", SpriteOf("BgmButton"));
        Assert.Equal("soundOffSpr", SpriteOf("SoundButton"));
        Click("OptionButton");
        Assert.True(Heard("effect eft_BtnClick (muted)"));
        Assert.Empty(Host.Errors);
    }
}
