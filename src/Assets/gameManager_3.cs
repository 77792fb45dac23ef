/*
 * Runs a 3x3 game on the eight outer points, where the player moves black pieces along the links
 * in isLegal and the computer moves white ones. PutChess first records a selected black piece,
 * then on a linked empty target moves it, removes white pieces whose group has no empty
 * neighbouring point through updateBoard, and starts enenmy. That coroutine copies the board into
 * chess3int, runs a four-ply maxmin search with cut-offs on the copy, applies the chosen white
 * move and removes trapped black pieces. A side with no pieces left ends the game, reported by
 * showMessage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameManager_3 : MonoBehaviour
{
    public Transform chessRf_1;
    public Transform chessRf_2;

    public GameObject MessageBox;
    public Text Message;

    public chess_3 ChessPrefab;
    public Transform chessParent;

    public static gameManager_3 instance;

    /// <summary>
    /// True while a black piece is selected; firstCoor then holds its coordinate.
    /// </summary>
    bool haveFirstStep;

    Vector2Int firstCoor;

    /// <summary>
    /// Sentinel returned by maxmin when a node is pruned; parents skip any result equal to it.
    /// </summary>
    const int cut = 7827;
    const int noWay = 3932;
    /// <summary>
    /// Root move: x is the from index, y the to index, each row * 3 + column.
    /// </summary>
    Vector2Int computerResult;

    /// <summary>
    /// Indexed [x, y]; [1, 1] stays null because CreatChesses skips the centre, which is why every
    /// loop here leaves out index 4.
    /// </summary>
    chess_3[,] chess3 = new chess_3[3, 3];
    /// <summary>
    /// Search copy of the board: 1 white, -1 black, 0 empty; the centre entry is never written and
    /// stays 0.
    /// </summary>
    int[,] chess3int = new int[3, 3];
    /// <summary>
    /// Links between points by index row * 3 + column; isLegal[a, b] is true when a piece may step
    /// from a to b.
    /// </summary>
    bool[,] isLegal = new bool[9, 9];
    int[,,] referenceBoard = new int[3, 3, 5];

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        CreatChesses();
        InitGame();
        legal();
    }

    private void Update()
    {
    }

    private void CreatChesses()
    {
        int distance = (int)(chessRf_2.position.x - chessRf_1.position.x);
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (!(i == 1 && j == 1))
                {
                    chess3[i, j] = Instantiate(ChessPrefab, Vector2.zero + new Vector2(i * distance + chessRf_1.position.x, j * distance + chessRf_1.position.y), Quaternion.identity, chessParent);
                    chess3[i, j].CoorInate = new Vector2Int(i, j);
                }
            }
        }
    }
    /// <summary>
    /// Black fills y = 0, white fills y = 2, and the two side points of y = 1 start empty;
    /// ChangState also replaces any highlight sprite left from a selection.
    /// </summary>
    private void InitGame()
    {
        for (int i = 0; i < 3; i++)
        {
            chess3[i, 0].ChangState(chess_3.State.Black);
        }
        chess3[0, 1].ChangState(chess_3.State.Available);
        chess3[2, 1].ChangState(chess_3.State.Available);
        for (int i = 0; i < 3; i++)
        {
            chess3[i, 2].ChangState(chess_3.State.White);
        }

        haveFirstStep = false;

    }

    /// <summary>
    /// Builds an undirected graph over the eight points: each corner links to the two side-middle
    /// points beside it, and the four side-middle points link to each other as a diamond.
    /// </summary>
    void legal()
    {
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                isLegal[i, j] = false;
            }
        }

        // Corners (i, j) with i, j in {0, 2}: e.g. i = 0, j = 2 marks 2-1 and 2-5 both ways,
        // linking corner (0,2) to (0,1) and (1,2).
        for (int i = 0; i < 3; i += 2)
        {
            for (int j = 0; j < 3; j += 2)
            {
                isLegal[i * 3 + j, i * 3 + 1] = true;
                isLegal[i * 3 + 1, i * 3 + j] = true;
                isLegal[i * 3 + j, 3 + j] = true;
                isLegal[3 + j, i * 3 + j] = true;
            }
        }

        // Links middle point (1, i) to corners (0, i) and (2, i), repeating the first loop, and to
        // (0, 1) and (2, 1), forming the diamond.
        for (int i = 0; i < 3; i += 2)
        {
            for (int j = 0; j < 3; j += 2)
            {
                isLegal[3 + i, 3 * j + i] = true;
                isLegal[3 * j + i, 3 + i] = true;
                isLegal[3 + i, 3 * j + 1] = true;
                isLegal[3 * j + 1, 3 + i] = true;
            }
        }
    }

    public void restart()
    {
        InitGame();
        MessageBox.SetActive(false);
    }

    /// <summary>
    /// Two-click move: a click on a black piece selects it, a later click on a linked empty point
    /// moves it there. White points' buttons are disabled by chess_3.ChangState.
    /// </summary>
    public void PutChess(Vector2Int coor)
    {
        if(chess3[coor.x,coor.y].chessState == chess_3.State.Black)
        {
            if (haveFirstStep) chess3[firstCoor.x, firstCoor.y].recoveLight();
            haveFirstStep = true;
            firstCoor = coor;
            chess3[coor.x, coor.y].highlight();
        }else if(chess3[coor.x,coor.y].chessState == chess_3.State.Available)
        {
            if (!haveFirstStep) return;
            // Targets not linked to the selected point are ignored, and the selection is kept.
            if (!isLegal[firstCoor.x * 3 + firstCoor.y, coor.x * 3 + coor.y]) return;
            chess3[firstCoor.x, firstCoor.y].ChangState(chess_3.State.Available);
            chess3[coor.x, coor.y].ChangState(chess_3.State.Black);
            haveFirstStep = false;
            sound_effect.musicInstance.PutChessMusic();
            
            // The player's move captures first: white pieces with no empty neighbour in their
            // group are removed before the end check.
            updateBoard(chess_3.State.White);
            int over = gameOver();
            if (over == 0)
            {
                StartCoroutine(enenmy());
            }
            else
            {
                StartCoroutine(showMessage(over));
            }
        }
    }

    /// <summary>
    /// After 0.4 s shows the text for over == 2 (no white left) or over == 1 (no black left).
    /// </summary>
    IEnumerator showMessage(int over)
    {
        yield return new WaitForSeconds(.4f);
        if (over == 2)
        {
            MessageBox.SetActive(true);
            Message.text = "你赢了";
        }else if(over == 1)
        {
            MessageBox.SetActive(true);
            Message.text = "你输了";
        }
    }
    IEnumerator enenmy()
    {
        yield return new WaitForSeconds(.5f);
        Ai();
        Vector2Int firstC = new Vector2Int(computerResult.x / 3, computerResult.x % 3);
        Vector2Int secondC = new Vector2Int(computerResult.y / 3, computerResult.y % 3);
        Debug.Log("debug");
        chess3[firstC.x, firstC.y].ChangState(chess_3.State.Available);
        chess3[secondC.x, secondC.y].ChangState(chess_3.State.White);
        updateBoard(chess_3.State.Black);
        int over = gameOver();
        if(over != 0)
        {
            StartCoroutine(showMessage(over));
        }
    }

    int gameOver()
    {
        int blackChess = chessBoardnum(true);
        if (blackChess == 0)
        {
            return 1;
        }
        int whiteChess = chessBoardnum(false);
        if(whiteChess == 0)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the integer copy from the point states so the search never touches the scene
    /// objects; the root call stores its choice in computerResult.
    /// </summary>
    void Ai()
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (!(i * 3 + j == 4))
                {
                    if (chess3[i, j].chessState == chess_3.State.Available) chess3int[i, j] = 0;
                    else if (chess3[i, j].chessState == chess_3.State.White) chess3int[i, j] = 1;
                    else if (chess3[i, j].chessState == chess_3.State.Black) chess3int[i, j] = -1;
                }
            }
        }
        maxmin(0, 5000);
    }

    /// <summary>
    /// Four-ply minimax with cut-offs over chess3int. Even depths move white (1) and keep the
    /// largest score, odd depths move black (-1) and keep the smallest; pruning is the parent's
    /// best score so far.
    /// </summary>
    int maxmin(int depth, int pruning)
    {
        // If the side to move has no pieces the score is fixed: -90 when white is out at an even
        // depth, +90 when black is out at an odd depth.
        if(depth % 2 == 0)
        {
            if(chessnum(false) == 0)
            {
                return (2 * (depth % 2) - 1) * 90;
            }
        }
        else
        {
            if(chessnum(true) == 0)
            {
                return (2 * (depth % 2) - 1) * 90;
            }
        }

        int min = 5000;
        int max = -5000;
        int cmx = 0;
        int cmy = 0;
        for (int i = 0; i < 9; i++)
        {
            if (!(i == 4) && chess3int[i / 3, i % 3] == 1 - 2 * (depth % 2))
            {
                for (int j = 0; j < 9; j++)
                {
                    if (!(j == 4) && chess3int[j / 3, j % 3] == 0 && isLegal[i, j])
                    {
                        // Snapshot before the trial move, so recoveBoard(depth) undoes both the
                        // step and any captures.
                        copyBoard(depth);
                        chess3int[i / 3, i % 3] = 0;
                        chess3int[j / 3, j % 3] = 1 - 2 * (depth % 2);
                        updateBoardint(2 * (depth % 2) - 1);
                        if (depth % 2 == 0)
                        {
                            int calNum = maxmin(depth + 1, max);
                            if (calNum == noWay) calNum = value();
                            // Strictly greater, so among equal scores the first root move found
                            // stays in cmx, cmy; with no white move both stay 0.
                            if (calNum != cut && calNum > max)
                            {
                                if (depth == 0)
                                {
                                    cmx = i;
                                    cmy = j;
                                }
                                max = calNum;
                            }
                            recoveBoard(depth);
                            // Restored before returning cut so the caller's board is intact. E.g.
                            // a black parent holding min 0 and this node reaching max 20: black
                            // would never pick it, so the rest is skipped.
                            if (max > pruning) return cut;
                        }
                        else if (depth % 2 == 1)
                        {
                            int calNum;
                            // At depth 3 the black move is scored with value(), bounding the
                            // search to four plies.
                            if (depth == 3) calNum = value();
                            else calNum = maxmin(depth + 1, min);
                            if (calNum == noWay) calNum = value();
                            if (calNum != cut && calNum < min)
                            {
                                min = calNum;
                            }
                            recoveBoard(depth);
                            // Mirror of the white cut: e.g. white parent max 20 and this reply 0,
                            // so white drops this option.
                            if (min < pruning) return cut;
                        }
                    }
                }
            }
        }

        if(depth == 0)
        {
            computerResult = new Vector2Int(cmx, cmy);
            return 1;
        }
        return (depth % 2 == 0) ? max : min;
    }

    /// <summary>
    /// Removes pieces of colour enemy whose group has no empty linked point. From each piece it
    /// follows linked points, through a friendly neighbour to that neighbour's links, and through a
    /// second friendly piece to its links; every point reached this way is pushed, and any empty
    /// one keeps the piece.
    /// </summary>
    void updateBoard(chess_3.State enemy)
    {
        Stack<int> sta = new Stack<int>();
        int[] remove = new int[3];
        bool[] isClear = new bool[] { true, true, true };
        int removenum = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if(!(i * 3 + j == 4) && chess3[i, j].chessState == enemy)
                {
                    remove[removenum] = (i * 3 + j);
                    removenum++;
                }
            }
        }

        for(int i = 0; i < removenum; i++)
        {
            for(int j = 0; j < 9; j++)
            {
                if (isLegal[remove[i],j])
                {
                    if (chess3[j / 3, j % 3].chessState == enemy)
                    {
                        for (int k = 0; k < 9; k++)
                        {
                            if (isLegal[k, j] && k != remove[i])
                            {
                                if (chess3[k / 3, k % 3].chessState == enemy)
                                {
                                    for (int l = 0; l < 9; l++)
                                    {
                                        if (isLegal[k, l] && l != j && l != remove[i])
                                        {
                                            sta.Push(l);
                                        }
                                    }
                                }
                                else
                                {
                                    sta.Push(k);
                                }
                            }
                        }
                    }
                    else
                    {
                        sta.Push(j);
                    }
                }
            }
            // One empty point among the pushed ones marks the piece as not trapped; the stack is
            // emptied here for the next piece.
            while(sta.Count > 0)
            {
                int temp = sta.Pop();
                if (chess3[temp / 3, temp % 3].chessState == chess_3.State.Available)
                {
                    isClear[i] = false;
                }
            }
        }

        for(int i = 0; i < removenum; i++)
        {
            if (isClear[i])
            {
                chess3[remove[i] / 3, remove[i] % 3].ChangState(chess_3.State.Available);
            }
        }
    }

    /// <summary>
    /// Same capture rule as updateBoard, run on chess3int with 1, -1 and 0 in place of point
    /// states, so the search can try moves without touching the scene.
    /// </summary>
    void updateBoardint(int enemy)
    {
        Stack<int> sta = new Stack<int>();
        int[] remove = new int[3];
        bool[] isClear = new bool[] { true, true, true };
        int removenum = 0;
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (!(i * 3 + j == 4) && chess3int[i, j] == enemy)
                {
                    remove[removenum] = (i * 3 + j);
                    removenum++;
                }
            }
        }

        for (int i = 0; i < removenum; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (isLegal[remove[i], j])
                {
                    if (chess3int[j / 3, j % 3] == enemy)
                    {
                        for (int k = 0; k < 9; k++)
                        {
                            if (isLegal[k, j] && k != remove[i])
                            {
                                if (chess3int[k / 3, k % 3] == enemy)
                                {
                                    for (int l = 0; l < 9; l++)
                                    {
                                        if (isLegal[k, l] && l != j && l != remove[i])
                                        {
                                            sta.Push(l);
                                        }
                                    }
                                }
                                else
                                {
                                    sta.Push(k);
                                }
                            }
                        }
                    }
                    else
                    {
                        sta.Push(j);
                    }
                }
            }
            while (sta.Count > 0)
            {
                int temp = sta.Pop();
                if (chess3int[temp / 3, temp % 3] == 0)
                {
                    isClear[i] = false;
                }
            }
        }

        for (int i = 0; i < removenum; i++)
        {
            if (isClear[i])
            {
                chess3int[remove[i] / 3, remove[i] % 3] = 0;
            }
        }
    }

    void copyBoard(int depth)
    {
        for(int i = 0; i < 3; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                referenceBoard[i, j, depth] = chess3int[i, j];
            }
        }
    }

    void recoveBoard(int depth)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                chess3int[i, j] = referenceBoard[i, j, depth];
            }
        }
    }

    /// <summary>
    /// Material score from white's side: +20 per white piece, -20 per black; e.g. 3 white and 2
    /// black gives 20.
    /// </summary>
    int value()
    {
        int total = 0;
        for(int i = 0; i < 3; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                if (!(i * 3 + j == 4))
                {
                    if (chess3int[i, j] == 1) total += 20;
                    else if (chess3int[i, j] == -1) total -= 20;
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Counts on the search copy; chessBoardnum counts the same on the scene points.
    /// </summary>
    int chessnum(bool isBlack)
    {
        int result = 0;
        if (isBlack)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (!(i * 3 + j == 4) && chess3int[i, j] == -1)
                    {
                        result++;
                    }
                }
            }
        }else
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (!(i * 3 + j == 4) && chess3int[i, j] == 1)
                    {
                        result++;
                    }
                }
            }
        }

        return result;
    }

    int chessBoardnum(bool isBlack)
    {
        int result = 0;
        if (isBlack)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (!(i * 3 + j == 4) && chess3[i, j].chessState == chess_3.State.Black)
                    {
                        result++;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (!(i * 3 + j == 4) && chess3[i, j].chessState == chess_3.State.White)
                    {
                        result++;
                    }
                }
            }
        }

        return result;
    }
}
