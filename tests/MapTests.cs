/*
 * Drives the chapter map scene ("List") through the shared base class. Each test seeds
 * PlayerPrefs, walks from the title to the map, taps objects by name and advances simulated time.
 * It then checks UI state, prefs and recorded events. The small static helpers read a component of
 * a named object. OpenChapter, BigMapPage and ClearAllOf bundle the taps and pref writes that
 * several tests repeat. Most tests end by asserting that Host.Errors is empty, so any error logged
 * during the flow fails them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Read on each call, so it reflects any scene load that happened during the last Wait.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;
    static Color ColorOf(string name) => Get<Image>(name).color;
    static bool Interactable(string name) => Get<Button>(name).interactable;
    static bool Enabled(string name) => Get<Image>(name).enabled;
    /// <summary>
    /// Marks on a big-map zone are counted as child objects: zero children means unmarked.
    /// </summary>
    static bool HasMark(string zone) => Find(zone).transform.childCount > 0;

    /// <summary>
    /// The one-second wait lets the tap play out before the caller asserts on the result.
    /// </summary>
    static void OpenChapter(int c)
    {
        Click("Chapter" + c);
        Wait(1);
    }

    /// <summary>
    /// Turns the stage panel to its second page, which holds the big map's zones; 1.5 seconds
    /// covers the page scroll.
    /// </summary>
    static void BigMapPage()
    {
        Click("NextPage");
        Wait(1.5f);
    }

    [Fact]
    public void LockedChapterUnlocksOnTapAndOpenChapterShowsItsStages()
    {
        ReturningPlayer();
        ToMap();
        // A bubble at scale 0 means chapter 2 is still locked, because ReturningPlayer only opens
        // chapter 1.
        Assert.Equal(0, Find("Bubble2").transform.localScale.x);
        // The first tap on a locked chapter only unlocks it (2_Ch = 1, bubble grown, clear count
        // 0); the panel stays closed until the second tap.
        OpenChapter(2);
        Assert.Equal(1, PlayerPrefs.GetInt("2_Ch"));
        Assert.Equal(1, Find("Bubble2").transform.localScale.x);
        Assert.Equal("numSpr[0]", SpriteOf("ClearNum2"));
        Assert.False(Shown("StagePanel"));

        OpenChapter(2);
        Assert.True(Shown("StagePanel"));
        Assert.Equal("normalChapterNumImgSet[1]", SpriteOf("NormalChapterNum"));
        Assert.Equal("Big picture 2", Text("BigMapName"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurChapter"));

        // A cleared chapter's button hidden and shown again opens its panel once, with its 10 stages.
        ClearAllOf(3);
        // 3_Clr is set so chapter 3 already counts as cleared and does not play its clear on this
        // visit.
        Prefs(("3_Clr", 1));
        Do("key escape");
        Wait(1);
        ToMap();
        // Deactivating and reactivating the button reruns its enable handling; counting the click
        // effect before and after one tap checks that the tap still plays exactly one effect.
        Find("Chapter3").SetActive(false);
        Find("Chapter3").SetActive(true);
        Wait(0.1f);
        int clicks = Host.Events.Count(e => e == "effect eft_BtnClick");
        OpenChapter(3);
        Assert.Equal(clicks + 1, Host.Events.Count(e => e == "effect eft_BtnClick"));
        Assert.Equal("stageClearNumImgSet[10]", SpriteOf("StageClearNum"));
        Assert.Empty(Host.Errors);
    }

    // The map opens centred on the current chapter, within its ends; a drag follows the finger and stops at them.
    [Fact]
    public void MapOpensOnCurrentChapterAndScrollsOnlyBetweenItsEnds()
    {
        ReturningPlayer();
        Prefs(("CurChapter", 15));
        ToMap();
        // Screen x of a named object, used to measure how far the map moved.
        float X(string name) => Program.ScreenPos(Find(name)).x;
        // CurChapter 15 centres Chapter15 on the 1920-wide screen, at x 960.
        Assert.Equal(960, X("Chapter15"), 1);
        // The position is sampled after a first 100 px move, so the check covers only the next
        // drag, from 860 to 560: a 300 px shift.
        Do("press 960 300"); Do("move 860 300");
        float x = X("Chapter15");
        Do("move 560 300"); Do("release");
        Assert.Equal(x - 300, X("Chapter15"), 1);

        // A 1700 px drag overshoots the right end, so Chapter30 stops at 1800 rather than
        // following the finger.
        Do("press 1800 300"); Do("move 100 300"); Do("release");
        Assert.Equal(1800, X("Chapter30"), 1);
        // Two long drags to the right are needed to reach the left end, where Chapter1 rests at
        // 60.
        Do("press 100 300"); Do("move 1800 300"); Do("release");
        Do("press 100 300"); Do("move 1800 300"); Do("release");
        Assert.Equal(60, X("Chapter1"), 1);
    }

    [Fact]
    public void StagePanelShowsClearedSavedStagesZonesAndSwitchesPages()
    {
        ReturningPlayer();
        // The prefs unlock chapter 3, clear stage 3, save stage 4 and clear big-map zone 2.
        Prefs(("3_Ch", 1), ("S3_3", 1), ("Save_S3_4", 1), ("B3_2", 1));
        ToMap();
        OpenChapter(3);
        Assert.True(Enabled("ClearImage3"));
        Assert.Equal("Picture 3-3", Text("StageName3"));
        // A cleared stage shows its clear image and name without a save mark; a saved stage shows
        // only the save mark.
        Assert.False(Enabled("SaveMark3"));
        Assert.True(Enabled("SaveMark4"));
        Assert.False(Enabled("ClearImage4"));
        Assert.False(Shown("NameBoard4"));

        // B3: zones 1 and 16 are in completeDivision, zone 2 is cleared.
        Assert.Equal(0, ColorOf("Zone2").a);
        Assert.False(HasMark("Zone2"));
        Assert.True(HasMark("Zone3"));
        // A completeDivision zone is opaque black and cannot be tapped.
        Assert.Equal(new Color(0, 0, 0, 1), ColorOf("Zone1"));
        Assert.False(Interactable("Zone1"));
        Assert.False(HasMark("Zone16"));

        BigMapPage();
        Assert.True(Get<Toggle>("PageToggle2").isOn);
        Assert.False(Get<Toggle>("PageToggle1").isOn);
        Click("PrevPage");
        Wait(1.5f);
        Assert.True(Get<Toggle>("PageToggle1").isOn);
        Assert.True(Shown("NextPage"));
        // A quick swipe left between the rows of buttons turns the page too.
        Do("press 1400 510"); Do("move 1000 510"); Do("release");
        Wait(1.5f);
        Assert.True(Get<Toggle>("PageToggle2").isOn);

        // Shown again while a big-map zone is chosen, the panel stays on the big map's page; a scene without a Next arrow runs too.
        float bigX = Program.ScreenPos(Find("BigMap")).x;
        // Set before the panel is re-enabled, so its enable path sees a chosen zone and keeps the
        // big-map page in place.
        DataBase.GetInstance.bigMapZoneNum = 2;
        Find("StagePanel").SetActive(false);
        Find("StagePanel").SetActive(true);
        // The Next arrow is removed after reactivation, so the remaining frames run without it.
        Get<ScrollViewOption>("StageScroll").NextButton = null;
        Wait(0.5f);
        Assert.Equal(bigX, Program.ScreenPos(Find("BigMap")).x, 1);
        Assert.Empty(Host.Errors);
    }

    // The closed panel is inactive when the next chapter's big map is set: the marks shown before still go.
    [Fact]
    public void BigMapOfAnotherChapterKeepsNoMarksOfTheOneBefore()
    {
        ReturningPlayer();
        // Zone 2 of chapter 1 gets two marks (cleared and saved). Chapter 2, opened next with only
        // B2_2 cleared, must show none on zone 2.
        Prefs(("B1_1", 1), ("Save_B1_2", 1), ("2_Ch", 1), ("B2_2", 1));
        ToMap();
        OpenChapter(1);
        Assert.Equal(2, Find("Zone2").transform.childCount);
        Click("BackButton");
        Wait(1);
        OpenChapter(2);
        // The tuple compares both child counts in one assertion: zone 2 empty, zone 3 with one
        // mark.
        Assert.Equal((0, 1), (Find("Zone2").transform.childCount, Find("Zone3").transform.childCount));
    }

    [Fact]
    public void StageUnlockSpendsACoinAndStartsTheStageOrOpensTheShop()
    {
        ReturningPlayer();
        ToMap();
        OpenChapter(1);
        // With no coins the tap opens the shop and leaves Coin at 0.
        Click("StageUnlock");
        Wait(1);
        Assert.True(Shown("InAppShop"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Do("key escape");
        Wait(1);
        Assert.False(Shown("InAppShop"));

        Prefs(("Coin", 2));
        Click("StageUnlock");
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        // The pref key comes from the button's own key field, so the check follows whichever stage
        // the button unlocks.
        Assert.Equal(1, PlayerPrefs.GetInt(Get<UnLockBtn>("StageUnlock").key + "_Unlock"));
        Wait(1);
        Assert.Equal("Game", Scene);
        Assert.Equal("Picture 1-10", Board.imageName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackClosesStagePanelThenLeavesMapForTitle()
    {
        ReturningPlayer();
        ToMap();
        OpenChapter(1);
        // Escape closes only the panel and clears stagePanelOn. The back button does the same, and
        // a second tap on it leaves the map for the title.
        Do("key escape");
        Wait(1);
        Assert.False(Shown("StagePanel"));
        Assert.False(DataBase.GetInstance.stagePanelOn);

        OpenChapter(1);
        Click("BackButton");
        Wait(1);
        Assert.False(Shown("StagePanel"));
        Assert.Equal("List", Scene);
        Click("BackButton");
        Wait(0.1f);
        Assert.Equal("Main", Scene);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Unlocks chapter c and clears all ten stages, plus only the listed big-map zones; with no
    /// zones given, the big map stays uncleared.
    /// </summary>
    static void ClearAllOf(int c, params int[] zones)
    {
        Prefs(($"{c}_Ch", 1));
        for (int s = 1; s <= 10; s++) Prefs(($"S{c}_{s}", 1));
        foreach (int z in zones) Prefs(($"B{c}_{z}", 1));
    }

    [Fact]
    public void ClearedChapterPlaysClearThenEndingWhenAllThirtyAreCleared()
    {
        ReturningPlayer();
        // All 16 zones are cleared, and chapters 2 to 30 are already cleared, so clearing chapter
        // 1 completes all thirty.
        ClearAllOf(1, Enumerable.Range(1, 16).ToArray());
        for (int c = 2; c <= 30; c++) Prefs(($"{c}_Ch", 1), ($"{c}_Clr", 1));
        ToMap();
        Assert.True(Shown("ChapterClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("1_Clr"));
        Assert.False(PlayerPrefs.HasKey("AllClear"));
        // After 15 seconds the chapter clear has ended and the ending is playing with AllClear
        // stored; 12 more seconds end it.
        Wait(15);
        Assert.False(Shown("ChapterClear"));
        Assert.True(Shown("Ending"));
        Assert.Equal(1, PlayerPrefs.GetInt("AllClear"));
        Assert.True(Heard("music eft_List_Ending"));
        Wait(12);
        Assert.False(Shown("Ending"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RatePopupAtThirteenClearsRatesOrWaitsForNextTime()
    {
        ReturningPlayer();
        // A ClearCount of 13 brings up the rate popup on reaching the map. "Next time" stores
        // RatePopupOn 0 and "Rate" stores 1; ClearCount is reset before the second visit.
        Prefs(("ClearCount", 13));
        ToMap();
        Assert.True(Shown("RatePopup"));
        Click("NextTimeButton");
        Wait(1);
        Assert.False(Shown("RatePopup"));
        Assert.Equal(0, PlayerPrefs.GetInt("RatePopupOn"));

        Prefs(("ClearCount", 13));
        ToMap();
        Click("RateButton");
        Wait(1);
        Assert.False(Shown("RatePopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("RatePopupOn"));
        Assert.Contains(Host.Events, e => e.StartsWith("open url https://play.google.com/store/apps/details?id="));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstLaunchPlaysMapIntroThenTipPanelShowsBothTips()
    {
        // Without ReturningPlayer, FirstStart is unset, so the title plays its intro (skipped
        // here) and the map then shows its own intro.
        Load("Main");
        Wait(1);
        Click("SkipIntro");
        Wait(7);
        Click("StartButton");
        Wait(3);
        Assert.Equal("List", Scene);
        Assert.True(Shown("ListIntro"));
        Click("SkipListIntro");
        Wait(1);
        Assert.False(Shown("ListIntro"));
        Assert.False(DataBase.GetInstance.listIntroOn);

        // A tip tapped while the panel still grows: the panel ends at full size.
        Click("TipButton");
        // Only 0.1 seconds after opening, the panel is still growing when the tip is tapped.
        Wait(0.1f);
        Click("CancelTipButton");
        Wait(1);
        Assert.True(Shown("TipPanel"));
        Assert.Equal(1, Find("TipPanel").transform.localScale.x);
        Assert.False(Shown("CancelTipButton"));
        Assert.True(Shown("AutoFillTipButton"));
        Click("AutoFillTipButton");
        Wait(1);
        Assert.False(Shown("AutoFillTipButton"));
        Assert.True(Shown("CancelTipButton"));
        Click("TipClose");
        Wait(1);
        Assert.False(Shown("TipPanel"));
        // The clouds keep looping between their ends.
        Wait(60);
        // Anchored x between -900 and 900 after a minute shows the cloud has not drifted past its
        // ends.
        Assert.InRange(Get<RectTransform>("TipCloud2").anchoredPosition.x, -900, 900);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A 5x5 hollow square: 16 picture cells.
    /// </summary>
    static readonly string[] Frame = { "XXXXX", "X...X", "X...X", "X...X", "XXXXX" };

    [Fact]
    public void BigMapZoneSolvedShowsClearedOnReturnToBigMapPage()
    {
        Picture("B1", 2, Frame);
        ReturningPlayer();
        ToMap();
        OpenChapter(1);
        BigMapPage();
        Click("Zone2");
        Wait(4);
        Assert.Equal("Game", Scene);
        // The top row is y 4 and the bottom row y 0; the side columns cover y 1 to 3. That gives 5
        // + 5 + 3 + 3 = 16 cells, the whole frame.
        Drag(0, 4, 4, 4); Drag(0, 0, 4, 0); Drag(0, 1, 0, 3); Drag(4, 1, 4, 3);
        Wait(4);
        Assert.True(Shown("SuccessPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("B1_2"));
        Click("SuccessListButton");
        Wait(2);
        Assert.Equal("List", Scene);
        Assert.True(Shown("StagePanel"));
        // Returning from a solved zone reopens the panel on the big map's page, with zone 2 shown
        // as cleared.
        Assert.True(Get<Toggle>("PageToggle2").isOn);
        Assert.Equal(0, ColorOf("Zone2").a);
        Assert.False(HasMark("Zone2"));
        Assert.True(HasMark("Zone1"));
        Assert.Empty(Host.Errors);
    }

    // Zone n is the size x size square n of the map, row by row from the top-left.
    [Fact]
    public void BigMapZoneReadsItsOwnSquareOfTheMap()
    {
        // Only zone 2's square is painted, with three cells. Blank zones 1 and 3 show that each
        // zone reads its own offset square, as (zone - 1) % perRow * size moves zone 2 one square
        // right.
        Picture("B1", 2, "X....", "XX");
        bool Blank() => Board.colorSet.Cast<Color>().All(c => c == Color.white);
        StartStage("B1", 1);
        Assert.True(Blank());
        StartStage("B1", 3);
        Assert.True(Blank());
        StartStage("B1", 2);
        Assert.Equal(3, Board.colorSet.Cast<Color>().Count(c => c != Color.white));
        // colorSet is indexed [x, y] with y from the bottom. The first row "X...." gives (0,4),
        // the second row "XX" gives (0,3) and (1,3), and (1,4) stays white.
        Assert.NotEqual(Color.white, Board.colorSet[0, 4]);
        Assert.NotEqual(Color.white, Board.colorSet[1, 3]);
        Assert.Equal(Color.white, Board.colorSet[1, 4]);
        Assert.Empty(Host.Errors);
    }

    // 10 stages + 1 for the big map; completeDivision zones need no key; 10 stages alone are no clear.
    [Fact]
    public void ChapterClearNeedsTenStagesAndBigMapSkippingCompleteDivision()
    {
        ReturningPlayer();
        ClearAllOf(1);
        ToMap();
        // All ten stages show a clear count of 10, yet without the big map there is no chapter
        // clear and no 1_Clr.
        Assert.Equal("numSpr[10]", SpriteOf("ClearNum1"));
        Assert.False(Shown("ChapterClear"));
        Assert.False(PlayerPrefs.HasKey("1_Clr"));

        // Zones 2 to 15 (14 keys) plus completeDivision zones 1 and 16 cover all 16, so chapter 3
        // clears and becomes CurChapter.
        ClearAllOf(3, Enumerable.Range(2, 14).ToArray());
        ToMap();
        Assert.True(Shown("ChapterClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("3_Clr"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurChapter"));
        Assert.Empty(Host.Errors);
    }

    // Big map costs 5: 4 coins open the shop, exactly 5 pay.
    [Fact]
    public void BigMapUnlockCostsFiveCoins()
    {
        ReturningPlayer();
        // Four coins, one short of the cost, open the shop and leave the balance unchanged.
        Prefs(("Coin", 4));
        ToMap();
        OpenChapter(1);
        BigMapPage();
        Click("BigMapUnlock");
        Wait(1);
        Assert.True(Shown("InAppShop"));
        Assert.Equal(4, PlayerPrefs.GetInt("Coin"));
        Do("key escape");
        Wait(1);

        Prefs(("Coin", 5));
        Click("BigMapUnlock");
        Wait(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt(Get<UnLockBtn>("BigMapUnlock").key + "_Unlock"));
        Assert.False(Interactable("BigMapUnlock"));
        // An empty reply is the same check Click makes, so zone 1 is now shown, responding and not
        // covered.
        Assert.Equal("", Do("click Zone1"));
        Assert.Empty(Host.Errors);
    }
}
