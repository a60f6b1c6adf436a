/*
 * Plays one short session through the GameTest helpers: it sets up the picture for stage S1_1,
 * walks from the map into that stage, fills the picture by dragging across the board, and then
 * checks the success panel, the saved progress and the clear count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShortSessionTests : GameTest
{
    /// <summary>
    /// Five rows of five cells, where X marks a cell to fill; the drags below cover exactly these X
    /// cells, with y counting up from the last string (y 0 is "..X..", y 4 is ".X.X.").
    /// </summary>
    static readonly string[] Heart = { ".X.X.", "XXXXX", "XXXXX", ".XXX.", "..X.." };

    [Fact]
    public void StageOfOwnPictureIsSolvedByTouch()
    {
        Picture("S1_1", 0, Heart);
        ReturningPlayer();
        ToMap();
        Click("Chapter1");
        Wait(1);
        Click("Stage1");
        Wait(4);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Drag(1, 4, 1, 4); Drag(3, 4, 3, 4);
        Drag(0, 3, 4, 3); Drag(0, 2, 4, 2); Drag(1, 1, 3, 1);
        // With every cell filled except the single bottom tip, the puzzle must not yet count as
        // solved.
        Assert.False(Shown("SuccessPanel"));
        Drag(2, 0, 2, 0);
        Wait(3);
        Assert.True(Shown("SuccessPanel"));
        Assert.Equal("Picture 1-1", Text("ClueText"));
        Assert.Equal(1, PlayerPrefs.GetInt("S1_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClearCount"));
        Assert.Empty(Host.Errors);
    }
}
