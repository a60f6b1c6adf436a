// The Tutorial scene built in code: a row of five tiles (layer 8) and four pages that each wait
// for a pattern on them, with the pointer, the filling lines and their periodic reset.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void BuildTutorial()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = NewCanvas();
        var manager = Ui("TutorialManager", canvas, 0, 0, 10, 10, false).AddComponent<TutorialManager>();
        GameObject popupObj = Ui("TutorialPopup", canvas, 0, 0, 1280, 720, false);
        var popup = popupObj.AddComponent<FirstTutorialPopup>();
        popup.tutorialManager = manager;
        popup.fadeOutImg = Images("TutorialBoard", popupObj.transform, 4, -300, 200, -200);

        // The tiles come first so they wake before the pages reset them.
        popup.tileSet = Enumerable.Range(0, 5).Select(i =>
        {
            // The five tiles sit 100 apart from x -200 to 200, each 100x100. Their images are
            // transparent.
            GameObject tile = Ui("TutorialTile" + (i + 1), popupObj.transform, -200 + 100 * i, 0, 100, 100, true, true);
            tile.layer = 8;
            tile.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            return tile.AddComponent<FirstTutorialTile>();
        }).ToArray();

        // There is one entry per tile, matched by index, and the fourth page gets an empty array.
        // On page 2, for example, tiles 1, 2, 4 and 5 are true and the middle one is false.
        bool[][] patterns =
        {
            new[] { true, true, true, true, true },
            new[] { true, true, false, true, true },
            new[] { false, true, true, true, false },
            new bool[0],
        };
        popup.tutorialObjSet = new GameObject[4];
        popup.textImgSet = new Image[4];
        for (int p = 0; p < 4; p++)
        {
            GameObject page = Ui("TutorialPage" + (p + 1), popupObj.transform, 0, 0, 1280, 720, false, false, p == 0);
            var step = page.AddComponent<Step1Scr>();
            step.firstTutorialPopup = popup;
            // myStepNum is zero-based and matches the page's index in tutorialObjSet and
            // textImgSet.
            step.myStepNum = p;
            step.isSuccess = patterns[p];
            step.textImg = Img("PageText" + (p + 1), page.transform, 0, 250, 800, 100);
            step.numObj = Img("PageHint" + (p + 1), page.transform, -300, 0, 60, 100);
            step.touchObj = Img("PageTouch" + (p + 1), page.transform, 0, -120);
            step.checkImg = new[] { Img("PageCheck" + (p + 1), page.transform, 300, 0) };
            popup.tutorialObjSet[p] = page;
            popup.textImgSet[p] = step.textImg;
        }
        Image[] lines = Enumerable.Range(1, 2).Select(i =>
        {
            // The two lines sit under page 1 at y -80 and -100, with fillDelayTime 1 and 2
            // respectively.
            Image line = Img("TutorialFillLine" + i, popup.tutorialObjSet[0].transform, 0, -60 - 20 * i, 500, 10);
            line.sprite = Sprite.Blank("howto(line)");
            line.type = Image.Type.Filled;
            line.fillMethod = Image.FillMethod.Horizontal;
            var fill = line.gameObject.AddComponent<FillImgObj>();
            fill.fillDelayTime = i; fill.remove = true; fill.removeDelayTime = 1;
            return line;
        }).ToArray();

        popup.pointerObj = Img("TutorialPointer", popupObj.transform, -200, -60, 60, 60).gameObject;
        var pointer = popup.pointerObj.AddComponent<PointerImgObj>();
        // The start position matches where the pointer image is placed, (-200, -60).
        pointer.myStartPos = new Vector2(-200, -60); pointer.myMovePos = new Vector2(400, 0);
        pointer.animTime = 1.5f; pointer.loopNum = -1; pointer.delayTime = 0.5f;
        var reset = Ui("TutorialReset", popupObj.transform, 0, 0, 1, 1, false).AddComponent<GameObjReset>();
        // GameObjReset receives the two fill lines.
        reset.gameObj = lines.Select(l => l.gameObject).ToArray();

        popup.prevBtn = R(Btn("TutorialPrev", popupObj.transform, -560, -300, popup, "PrevStage"));
        popup.nextBtn = R(Btn("TutorialNext", popupObj.transform, 560, -300, popup, "ClearStage"));
        // Each of the seven languages gets four sprites, one per page.
        popup.text_set_de = Sprites("text_set_de", 4); popup.text_set_en = Sprites("text_set_en", 4);
        popup.text_set_es = Sprites("text_set_es", 4); popup.text_set_fr = Sprites("text_set_fr", 4);
        popup.text_set_ja = Sprites("text_set_ja", 4); popup.text_set_kr = Sprites("text_set_kr", 4);
        popup.text_set_ru = Sprites("text_set_ru", 4);
    }

    /// <summary>
    /// Each scene name maps to its builder. Program calls this before it loads "Main".
    /// </summary>
    public static void Register()
    {
        UnityEngine.SceneManagement.SceneManager.Register("Main", BuildMain);
        UnityEngine.SceneManagement.SceneManager.Register("List", BuildList);
        UnityEngine.SceneManagement.SceneManager.Register("Game", BuildGame);
        UnityEngine.SceneManagement.SceneManager.Register("Tutorial", BuildTutorial);
    }
}
