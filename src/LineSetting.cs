/*
 * Builds and maintains the puzzle board overlay. After one frame it copies the grid size and cell
 * colours from gameManager, marks every non-white cell as part of the answer, creates one clue
 * label per column and row plus the grid lines, then keeps the label strips aligned with the board
 * every frame. AxisXCheck and AxisYCheck rebuild a column's or row's clue text from answer and
 * gameManager.myNote, and may start an auto-fill of the remaining EMPTY cells. SetMapSize,
 * TextPosChange and LineSizeSetting re-place labels and lines after a zoom, and the two toggle
 * methods slide the label strips in and out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class LineSetting : MonoBehaviour
{

    public GameObject gameParent;
    public GameObject gamePanel;
    public GameObject gameBoard;

    public GameObject line;
    public Sprite selectLineSpr;
    public Sprite nonSelectLineSpr;

    public GameManager gameManager;


    /// <summary>
    /// Board edge length in world units; LineSettingStart computes it from three scales, while
    /// TextSetting and TextPosChange use only the panel and board scales.
    /// </summary>
    float mapSize = 0;
    int width = 0;
    int height = 0;

    /// <summary>
    /// Shared reference to gameManager.colorSet, indexed [x, y]; any cell not exactly Color.white
    /// counts as filled.
    /// </summary>
    public Color[,] colorSet = null;

    /// <summary>
    /// Solution grid indexed [x, y], true where the cell must be filled; it is sized in Start and
    /// filled in TextSetting before any clue check reads it.
    /// </summary>
    public bool[,] answer = null;


    public GameObject xTextSet;
    public GameObject yTextSet;

    public GameObject xTextObj;
    public GameObject yTextObj;

    public GameObject textLineObj;

    public Sprite[] numSpr;

    /// <summary>
    /// One clue label per column, left to right, and per row, bottom to top; the check methods
    /// write into each label's TextMesh.
    /// </summary>
    public GameObject[] xTextObjSet;
    public GameObject[] yTextObjSet;
    /// <summary>
    /// Separator markers at every fifth inner boundary, (n - 1) / 5 per axis; they stay hidden
    /// until the board is zoomed.
    /// </summary>
    public GameObject[] xTextLineObjSet;
    public GameObject[] yTextLineObjSet;

    /// <summary>
    /// Handle to the step currently running in each slide chain, so a toggle can stop the slide in
    /// progress before starting the opposite one.
    /// </summary>
    public Coroutine xTextSetPosChange = null;
    public Coroutine yTextSetPosChange = null;

    /// <summary>
    /// Direction of the next toggle: false means the next call slides the strip out, true means it
    /// slides it back.
    /// </summary>
    bool xTextSetPosChangeOn = false;
    bool yTextSetPosChangeOn = false;

    /// <summary>
    /// Holds only thin inner lines, horizontal ones in lineXSet and vertical ones in lineYSet;
    /// border lines and every fifth line are never resized by LineSizeSetting.
    /// </summary>
    public List<Transform> lineXSet = new List<Transform>();
    public List<Transform> lineYSet = new List<Transform>();

    public float lineSize; //라인 사이즈

    public Color midLineColor;

    /// <summary>
    /// Rich-text prefixes for the alternating clue numbers and for completed clues.
    /// </summary>
    string color_1 = "<color=#000000>";
    string color_2 = "<color=#000000>";
    string answerColor = "<color=#ffffff>";


    /// <summary>
    /// Waits one frame before reading gameManager. TextSetting must run before the others because
    /// it fills answer and creates the label arrays that the checks and TextObjMove use.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        lineXSet.Clear();
        lineYSet.Clear();

        width = gameManager.width;
        height = gameManager.height;

        colorSet = gameManager.colorSet;

        answer = new bool[width,height];


        TextSetting(width, height);
        LineSettingStart(width, height);
        StartCoroutine(TextObjMove());
    }

    /// <summary>
    /// Rebuilds the clue text for row yPos by scanning left to right and counting runs of
    /// consecutive answer cells, each appended after a space. Example: the pattern filled, filled,
    /// empty, filled gives " 2 1". A run whose cells are all marked TRUE turns answerColor when
    /// partNumMark is set; other runs alternate between color_1 and color_2 by run number.
    /// </summary>
    public void AxisYCheck(int yPos)
    {
        // cnt numbers the runs; textCnt and markCnt are the current run's length and its TRUE
        // marks; clearCnt counts cells whose mark agrees with the answer; checkCnt counts answer
        // cells marked TRUE.
        int cnt = 0; 
        int textCnt = 0; 
        int markCnt = 0; 
        int clearCnt = 0; 
        int checkCnt = 0;
        int answerCnt = 0; //정답의 수

        TextMesh myText = yTextObjSet[yPos].GetComponent<TextMesh>();
        myText.text = string.Empty;

        for (int i = 0; i < width; i++)
        {
            if (answer[i,yPos])
            {
                textCnt++;
                answerCnt++;

                if (gameManager.myNote[i,yPos] == GameManager.TILEINFO.TRUE)
                {
                    markCnt++;
                    clearCnt++;
                    checkCnt++;
                }
            }
            else
            {
                // A non-answer cell counts as cleared unless it is marked TRUE, so clearCnt
                // reaches width only when the whole row agrees with the answer.
                if (gameManager.myNote[i, yPos] != GameManager.TILEINFO.TRUE)
                {
                    clearCnt++;
                }
                // A run has just ended at this empty cell, so its length is flushed and the run
                // counters reset.
                if (textCnt != 0)
                {
                    cnt++;

                    myText.text += " ";

                    if (textCnt == markCnt && gameManager.partNumMark)
                    {
                        myText.text += answerColor + textCnt.ToString() + "</color>";
                    }
                    else if (cnt % 2 == 0)
                    {
                        myText.text += color_1 + textCnt.ToString() + "</color>";
                    }
                    else
                    {
                        myText.text += color_2 + textCnt.ToString() + "</color>";
                    }

                    textCnt = 0;
                    markCnt = 0;
                }
            }

            // The last cell must close any run still open, because the flush above only happens on
            // a non-answer cell.
            if (i == width - 1)
            {
                if (textCnt != 0)
                {
                    cnt++;
                    myText.text += " ";
                    if (textCnt == markCnt && gameManager.partNumMark)
                    {
                        myText.text += answerColor + textCnt.ToString() + "</color>";
                    }
                    else if (cnt % 2 == 0)
                    {
                        myText.text += color_1 + textCnt.ToString() + "</color>";
                    }
                    else
                    {
                        myText.text += color_2 + textCnt.ToString() + "</color>";
                    }

                    textCnt = 0;
                    markCnt = 0;
                }
                else if ((textCnt == 0) && (myText.text == string.Empty))
                {
                    myText.text = answerColor + "0</color>";
                }

                // Every answer cell is marked TRUE (also the case for a row with none), so all
                // tags are stripped and the whole clue is wrapped in answerColor once.
                if (answerCnt == checkCnt)
                {
                    string plainMyText = Regex.Replace(myText.text, @"<.*?>", string.Empty);
                    myText.text = answerColor + plainMyText + "</color>";
                }

                //해당 열이 채워지면 채운상태에서 비어있는 곳을 x표시로 채운다.
                if ((clearCnt == width) && gameManager.autoFillCloss && gameManager.tileFill)
                {
                    StartCoroutine(AutoFillCrossY(yPos));
                }
            }
        }
    }

    /// <summary>
    /// Waits one frame, so it runs after the current check has returned, then passes each
    /// still-EMPTY cell of the row to gameManager.CheckImageDraw; cells already marked are left
    /// alone.
    /// </summary>
    IEnumerator AutoFillCrossY(int yPos)
    {
        yield return null;
        for (int i = 0; i < width; i++)
        {
            if (gameManager.myNote[i, yPos] == GameManager.TILEINFO.EMPTY)
            {
                gameManager.CheckImageDraw(i, yPos);
            }
        }
    }

    /// <summary>
    /// Same run counting as AxisYCheck, but for column xPos. It scans from the top row (height - 1)
    /// down to 0 and puts each run on its own line, so the clue numbers read top to bottom.
    /// Example: with a height of 5 and answers at rows 4, 3 and 0, the lines are 2 then 1.
    /// </summary>
    public void AxisXCheck(int xPos)
    {
        int cnt = 0;
        int textCnt = 0; //한줄당 정답의 갯수
        int markCnt = 0; //한줄당 맞춘 갯수
        int clearCnt = 0; //CLEAR한 (입력한,X) 갯수
        int checkCnt = 0;
        int answerCnt = 0; //정답의 수


        TextMesh myText = xTextObjSet[xPos].GetComponent<TextMesh>();
        myText.text = string.Empty;

        for (int i = height - 1; i >= 0; i--)
        {
            if (answer[xPos,i])
            {
                textCnt++;

                answerCnt++;

                if (gameManager.myNote[xPos,i] == GameManager.TILEINFO.TRUE)
                {
                    markCnt++;
                    clearCnt++;
                    checkCnt++;
                }
            }
            else
            {
                if (gameManager.myNote[xPos, i] != GameManager.TILEINFO.TRUE)
                {
                    clearCnt++;
                }
           
                if (textCnt != 0)
                {
                    cnt++;
 
                    myText.text += "\n";

                    if (textCnt == markCnt && gameManager.partNumMark)
                    {
                        myText.text += answerColor + textCnt.ToString() + "</color>";
                    }
                    else if (cnt % 2 == 0)
                    {
                        myText.text += color_1 + textCnt.ToString() + "</color>";
                    }
                    else
                    {
                        myText.text += color_2 + textCnt.ToString() + "</color>";
                    }

                    textCnt = 0;
                    markCnt = 0;
                } 
            }

            // Row 0 is visited last, so any run still open is flushed here.
            if (i == 0)
            {
                if (textCnt != 0)
                {
                    cnt++;
                    myText.text += "\n";
                    if (textCnt == markCnt && gameManager.partNumMark)
                    {
                        myText.text += answerColor + textCnt.ToString() + "</color>";
                    }
                    else if (cnt % 2 == 0)
                    {
                        myText.text += color_1 + textCnt.ToString() + "</color>";
                    }
                    else
                    {
                        myText.text += color_2 + textCnt.ToString() + "</color>";
                    }

                    textCnt = 0;
                    markCnt = 0;
                }
                else if ((textCnt == 0) && (myText.text == string.Empty))
                {
                    myText.text = answerColor + "0</color>";
                }

                if (answerCnt == checkCnt)
                {
                    string plainMyText = Regex.Replace(myText.text, @"<.*?>", string.Empty);
                    myText.text = answerColor + plainMyText + "</color>";
                }

                //해당 열이 채워지면 채운상태에서 비어있는 곳을 x표시로 채운다.
                if((clearCnt == height) && gameManager.autoFillCloss && gameManager.tileFill)
                {
                    StartCoroutine(AutoFillCrossX(xPos));
                }

            }
        }
    }

    /// <summary>
    /// Column version of AutoFillCrossY, run one frame later and scanning from bottom to top.
    /// </summary>
    IEnumerator AutoFillCrossX(int xPos)
    {
        yield return null;
        for (int i = 0; i < height; i++)
        {
            if (gameManager.myNote[xPos, i] == GameManager.TILEINFO.EMPTY)
            {
                gameManager.CheckImageDraw(xPos, i);
            }
        }
    }

    void LineSettingStart(int width, int height)
    {
        mapSize = gameParent.transform.localScale.x *
            gamePanel.transform.localScale.x *
            gameBoard.transform.localScale.x;

        //라인간의 거리.
        float lineInterX = mapSize / width;
        float lineInterY = mapSize / height;

        // Thickness shrinks as screen height grows; a height of 1280 gives 0.5.
        float fixLineSize = 640.0f / Screen.height;

        for(int i = 0; i <= height; i++)
        {
            GameObject copyLine = Instantiate(line);
            // Horizontal rows are spaced by the row height, lineInterY.
            copyLine.transform.position = new Vector3(mapSize / 2, (i * lineInterY), -2f) + gameParent.transform.position;
            copyLine.transform.localScale = new Vector3(mapSize * 100, fixLineSize, 0);

            // Border lines are black, twice as thick and 0.02 lower in z. Every fifth inner line
            // uses midLineColor, is twice as thick and sits 0.01 lower. The copy has no parent
            // yet, so these localPosition changes act in world space.
            if (i == 0 || i == height)
            {
                copyLine.GetComponent<SpriteRenderer>().color = Color.black;
                copyLine.transform.localScale += new Vector3(0, fixLineSize, 0);
                copyLine.transform.localPosition -= new Vector3(0, 0, 0.02f);
            }
            else if (i % 5 == 0)
            {
                copyLine.GetComponent<SpriteRenderer>().color = midLineColor;
                copyLine.transform.localScale += new Vector3(0, fixLineSize, 0);
                copyLine.transform.localPosition -= new Vector3(0, 0, 0.01f);

            }
            else
            {
                // Only thin lines are recorded, for later resizing by LineSizeSetting.
                lineXSet.Add(copyLine.transform);
            }
            copyLine.transform.SetParent(gameBoard.transform);
        }

        // Vertical lines are spaced by the column width lineInterX and follow the same styling
        // rules.
        for (int i = 0; i <= width; i++)
        {
            GameObject copyLine = Instantiate(line);
            copyLine.transform.position = new Vector3((i * lineInterX), mapSize / 2, -2f) + gameParent.transform.position;
            copyLine.transform.localScale = new Vector3(fixLineSize, mapSize * 100, 0);

            if (i == 0 || i == width)
            {
                copyLine.GetComponent<SpriteRenderer>().color = Color.black;
                copyLine.transform.localScale += new Vector3(fixLineSize, 0, 0);
                copyLine.transform.localPosition -= new Vector3(0, 0, 0.02f);
            }
            else if (i % 5 == 0)
            {
                copyLine.GetComponent<SpriteRenderer>().color = midLineColor;
                copyLine.transform.localScale += new Vector3(fixLineSize, 0, 0);
                copyLine.transform.localPosition -= new Vector3(0, 0, 0.01f);
            }
            else
            {
                lineYSet.Add(copyLine.transform);
            }
            copyLine.transform.SetParent(gameBoard.transform);
        }
    }
    /// <summary>
    /// Zooms the board to size and gives the minimap view the inverse scale (size 2 gives 0.5). It
    /// then lets gameManager re-check the map position before the labels are re-placed.
    /// </summary>
    public void SetMapSize(float size)
    {

        gameBoard.transform.localScale = new Vector3(size, size, 1);
        gameManager.miniMapViewObj.localScale = new Vector3(1/size, 1/size, 1);
        gameManager.MapPosCheck();

        TextPosChange();
    }


    /// <summary>
    /// Re-places every clue label at its cell centre for the current zoom: column i sits at
    /// -mapSize/2 + interX*(i + 0.5). Example: mapSize 5 and width 10 put column 0 at -2.25 and
    /// column 9 at 2.25.
    /// </summary>
    public void TextPosChange()
    {
        mapSize = gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;

        float interX = mapSize / width;
        float interY = mapSize / height;

        for (int i = 0; i < width; i++)
        {
            xTextObjSet[i].transform.localPosition = new Vector3(-mapSize / 2 + interX * i + interX / 2, 0, 0);

            int count = i + 1;
            // A separator follows every fifth cell except at the last boundary; count 5 maps to
            // index 0 and count 10 to index 1. Markers show only while the board scale is not
            // exactly 1.
            if ((count % 5 == 0) && (count != width))
            {
                int index = (count / 5) - 1;
                xTextLineObjSet[index].transform.localPosition = new Vector3(-mapSize / 2 + interX * count, -0.15f, 2.5f);
                if (gameBoard.transform.localScale.x == 1)
                {
                    xTextLineObjSet[index].SetActive(false);
                }
                else
                {
                    xTextLineObjSet[index].SetActive(true);
                }
            }
        }

        for (int i = 0; i < height; i++)
        {
            yTextObjSet[i].transform.localPosition = new Vector3(0, -mapSize / 2 + interY / 2 + interY * i, 0);

            int count = i + 1;
            if ((count % 5 == 0) && (count != height))
            {
                int index = (count / 5) - 1;
                yTextLineObjSet[index].transform.localPosition = new Vector3(0.15f, -mapSize / 2 + interY * count, 2.5f);
                if (gameBoard.transform.localScale.x == 1)
                {
                    yTextLineObjSet[index].SetActive(false);
                }
                else
                {
                    yTextLineObjSet[index].SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// Creates the clue labels and separator markers under xTextSet and yTextSet, fills answer
    /// column by column and runs the first clue checks. Markers start hidden until TextPosChange
    /// shows them on zoom.
    /// </summary>
    void TextSetting(int width, int height)
    {

        mapSize = gamePanel.transform.localScale.x * gameBoard.transform.localScale.x;

        xTextObjSet = new GameObject[width];
        yTextObjSet = new GameObject[height];

        // Holds one label for each inner multiple of 5, e.g. 2 for a width of 12 or 15.
        xTextLineObjSet = new GameObject[(width - 1)/5];
        yTextLineObjSet = new GameObject[(height - 1)/5];

        float interX = mapSize / width;
        float interY = mapSize / height;

        int totalAnswerCnt = 0;

        for (int i = 0; i < width; i++)
        {
            xTextObjSet[i] = Instantiate(xTextObj);
            xTextObjSet[i].transform.SetParent(xTextSet.transform);

            xTextObjSet[i].transform.localPosition = 
                new Vector3(-mapSize / 2 + interX * i + interX / 2, 0, 0);


            // Integer division picks the scale: width 10 gives 20/10 = 2 and a scale of 0.065,
            // while widths 11 to 20 give 1 and 0.055. Above 20, a fixed 0.037 and font size 38 are
            // used instead.
            float scaleSize = 0.045f + 0.01f * (20 / width);
            if(width > 20)
            {
                scaleSize = 0.037f;
                xTextObjSet[i].GetComponent<TextMesh>().fontSize = 38;
            }

            xTextObjSet[i].transform.localScale = new Vector3(scaleSize, scaleSize, 1);


            int count = i + 1;
            if ((count % 5 == 0) && (count != width))
            {
                int index = (count / 5) - 1;
                xTextLineObjSet[index] = Instantiate(textLineObj);
                xTextLineObjSet[index].transform.SetParent(xTextSet.transform);
                xTextLineObjSet[index].transform.localPosition =
                    new Vector3(-mapSize / 2 + interX * count, -0.15f, 2f);
                // Column markers take numSpr in left-to-right order.
                xTextLineObjSet[index].GetComponent<SpriteRenderer>().sprite = numSpr[index];
                xTextLineObjSet[index].SetActive(false);
            }

            // Column i is filled just before AxisXCheck(i) reads it. The row checks in the second
            // loop depend on every column having been filled by then.
            for (int j = height-1; j >= 0; j--)
            {
                if(colorSet[i,j] != Color.white)
                {
                    totalAnswerCnt++;
                    answer[i,j] = true;
                }
            }

            AxisXCheck(i);
        }
        for(int i = 0; i < height; i++)
        {
            yTextObjSet[i] = Instantiate(yTextObj);
            yTextObjSet[i].transform.SetParent(yTextSet.transform);

            yTextObjSet[i].transform.localPosition =
                new Vector3(0, -mapSize / 2 + interY / 2 + interY * i, 0);


            float scaleSize = 0.045f + 0.01f * (20 / height);
            if (height > 20)
            {
                scaleSize = 0.037f;
                yTextObjSet[i].GetComponent<TextMesh>().fontSize = 38;
            }

            yTextObjSet[i].transform.localScale = new Vector3(scaleSize, scaleSize, 1);

            int count = i + 1;
            if ((count % 5 == 0) && (count != height))
            {
                int index = (count / 5) - 1;
                yTextLineObjSet[index] = Instantiate(textLineObj);
                yTextLineObjSet[index].transform.SetParent(yTextSet.transform);
                yTextLineObjSet[index].transform.localPosition =
                    new Vector3(0.15f, -mapSize / 2 + interY * count, 2f);
                // Row labels are numbered from the top. With a height of 15 (or 12), count 5 uses
                // numSpr[1] and count 10 uses numSpr[0].
                yTextLineObjSet[index].GetComponent<SpriteRenderer>().sprite = numSpr[yTextLineObjSet.Length - 1 - index];
                yTextLineObjSet[index].SetActive(false);
            }

            AxisYCheck(i);
        }
    }



    /// <summary>
    /// Swaps the sprite on the first child of column posX's label and of row posY's label, to show
    /// or clear the selection; nothing changes unless both labels have a child.
    /// </summary>
    public void SelectTextColorChange(int posX, int posY, bool selectColor)
    {
        Sprite sprite = null;
        if (selectColor == false)
        {
            sprite = nonSelectLineSpr;
        }
        else
        {
            sprite = selectLineSpr;
        }

        if (xTextObjSet[posX].transform.childCount != 0 && yTextObjSet[posY].transform.childCount != 0)
        {
            xTextObjSet[posX].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
            yTextObjSet[posY].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }

    /// <summary>
    /// Each frame, shifts xTextSet horizontally and yTextSet vertically to follow the board offset
    /// scaled by gamePanel, keeping the other coordinate, which the slide coroutines animate.
    /// Column labels whose shifted x is below -2.5 and row labels whose shifted y is above 2.5 are
    /// hidden. After one frame it starts a fresh copy of itself, so it runs for the life of the
    /// object.
    /// </summary>
    IEnumerator TextObjMove()
    {
        float xTextSetPosX = gameBoard.transform.localPosition.x;
        float xTextSetPosY = xTextSet.transform.localPosition.y;
        float yTextSetPosX = yTextSet.transform.localPosition.x;
        float yTextSetPosY = gameBoard.transform.localPosition.y;

        float changeXtextSetXpos = xTextSetPosX * gamePanel.transform.localScale.x;
        float changeYtextSetYpos = yTextSetPosY * gamePanel.transform.localScale.y;

        xTextSet.transform.localPosition = new Vector3(changeXtextSetXpos, xTextSetPosY, 0);
        yTextSet.transform.localPosition = new Vector3(yTextSetPosX, changeYtextSetYpos, 0);

        bool active;

        for (int i = 0; i < xTextObjSet.Length; i++)
        {
            active = (xTextObjSet[i].transform.localPosition.x + changeXtextSetXpos) < -2.5 ? false : true;
            xTextObjSet[i].SetActive(active);
        }

        for (int i = 0; i < yTextObjSet.Length; i++)
        {
            active = (yTextObjSet[i].transform.localPosition.y + changeYtextSetYpos) > 2.5 ? false : true;
            yTextObjSet[i].SetActive(active);
        }

        yield return null;
        StartCoroutine(TextObjMove());
    }

    /// <summary>
    /// Toggles the row label strip. It stops any slide in progress, starts sliding out (x toward
    /// 0.55) or back (x toward 0), and flips yTextSetPosChangeOn.
    /// </summary>
    public void YTextSetPosChangeStart()
    {
        if (!yTextSetPosChangeOn)
        {
            if (yTextSetPosChange != null)
            {
                StopCoroutine(yTextSetPosChange);
                yTextSetPosChange = null;
            }
            yTextSetPosChange = StartCoroutine(_yTextSetPosUp());
            yTextSetPosChangeOn = true;
        }
        else
        {
            if (yTextSetPosChange != null)
            {
                StopCoroutine(yTextSetPosChange);
                yTextSetPosChange = null;
            }
            yTextSetPosChange = StartCoroutine(_yTextSetPosDown());
            yTextSetPosChangeOn = false;
        }
    }

    /// <summary>
    /// Moves the strip right by Time.deltaTime * 2 per step, waits 0.02 s and restarts itself. Each
    /// restart stores the new handle, so a toggle stops the current step. At 0.55 or beyond, it
    /// clamps and ends. Example: with a deltaTime of 0.016, steps of 0.032 take 18 steps to get
    /// from 0 to 0.55.
    /// </summary>
    IEnumerator _yTextSetPosUp()
    {
        Vector3 yTextSetPos = yTextSet.transform.localPosition;

        if (yTextSetPos.x < 0.55f)
        {
            yTextSet.transform.localPosition = new Vector3(
                yTextSetPos.x + Time.deltaTime * 2, yTextSetPos.y, yTextSetPos.z);
        }
        else
        {
            yTextSet.transform.localPosition = new Vector3(0.55f, yTextSetPos.y, yTextSetPos.z);
            yTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        yTextSetPosChange = null;
        yTextSetPosChange = StartCoroutine(_yTextSetPosUp());
    }

    /// <summary>
    /// Mirror of _yTextSetPosUp, moving left until x clamps to 0.
    /// </summary>
    IEnumerator _yTextSetPosDown()
    {
        Vector3 yTextSetPos = yTextSet.transform.localPosition;

        if (yTextSetPos.x > 0)
        {
            yTextSet.transform.localPosition = new Vector3(
                yTextSetPos.x - Time.deltaTime * 2, yTextSetPos.y, yTextSetPos.z);
        }
        else
        {
            yTextSet.transform.localPosition = new Vector3(0, yTextSetPos.y, yTextSetPos.z);
            yTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        yTextSetPosChange = null;
        yTextSetPosChange = StartCoroutine(_yTextSetPosDown());
    }

    /// <summary>
    /// Same toggle for the column label strip, which slides along y.
    /// </summary>
    public void XTextSetPosChangeStart()
    {
        if (!xTextSetPosChangeOn)
        {
            if (xTextSetPosChange != null)
            {
                StopCoroutine(xTextSetPosChange);
                xTextSetPosChange = null;
            }
            xTextSetPosChange = StartCoroutine(_xTextSetPosUp());
            xTextSetPosChangeOn = true;
        }
        else
        {
            if (xTextSetPosChange != null)
            {
                StopCoroutine(xTextSetPosChange);
                xTextSetPosChange = null;
            }
            xTextSetPosChange = StartCoroutine(_xTextSetPosDown());
            xTextSetPosChangeOn = false;
        }
    }

    /// <summary>
    /// Moves the strip down by Time.deltaTime * 2 per step until y clamps to -0.55.
    /// </summary>
    IEnumerator _xTextSetPosUp()
    {
        Vector3 xTextSetPos = xTextSet.transform.localPosition;

        if (xTextSetPos.y > -0.55f)
        {
            xTextSet.transform.localPosition = new Vector3(
                xTextSetPos.x, xTextSetPos.y - Time.deltaTime * 2, xTextSetPos.z);
        }
        else
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, -0.55f, xTextSetPos.z);
            xTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        xTextSetPosChange = null;
        xTextSetPosChange = StartCoroutine(_xTextSetPosUp());
    }

    /// <summary>
    /// Moves the strip back up until y clamps to 0.
    /// </summary>
    IEnumerator _xTextSetPosDown()
    {
        Vector3 xTextSetPos = xTextSet.transform.localPosition;

        if (xTextSetPos.y < 0)
        {
            xTextSet.transform.localPosition = new Vector3(
                xTextSetPos.x, xTextSetPos.y + Time.deltaTime * 2, xTextSetPos.z);
        }
        else
        {
            xTextSet.transform.localPosition = new Vector3(xTextSetPos.x, 0, xTextSetPos.z);
            xTextSetPosChange = null;
            yield break;
        }
        yield return new WaitForSeconds(0.02f);
        xTextSetPosChange = null;
        xTextSetPosChange = StartCoroutine(_xTextSetPosDown());
    }


    /// <summary>
    /// Keeps thin lines at a constant on-screen thickness by dividing the screen-based size by the
    /// combined scale. Example: a screen height of 1280 gives 0.5, and a combined scale of 2 makes
    /// it 0.25. Only the thickness axis changes; line length is kept.
    /// </summary>
    public void LineSizeSetting()
    {
        float fixLineSize = 640.0f / Screen.height;

        fixLineSize /= gameParent.transform.localScale.x *
            gamePanel.transform.localScale.x *
            gameBoard.transform.localScale.x;


        for (int i = 0; i < lineXSet.Count; i++)
        {
            lineXSet[i].transform.localScale = new Vector3(lineXSet[i].localScale.x, fixLineSize, 0);
        }

        for (int i = 0; i < lineYSet.Count; i++)
        {
            lineYSet[i].transform.localScale = new Vector3(fixLineSize, lineYSet[i].localScale.y, 0);
        }

    }
}
