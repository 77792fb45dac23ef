/*
 * Runs a sliding game on a 3x3 grid. The player's black pieces start on row y=0 and the computer's
 * white pieces on row y=2, and a side wins by holding the center together with any pair of cells
 * mirrored through it. Clicks reach PutChess: the first click selects a black piece and the second
 * moves it to an empty neighbour. After each player move gameOver is checked, and then enenmy
 * copies the board into ychessint, runs the maxmin search on it and applies the white move it
 * picks. The search moves pieces in ychessint in place and undoes each trial move from
 * referenceBoard, which keeps one snapshot per depth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so each Ychess can forward its clicks through it.
    /// </summary>
    public static YGameManager instance;
    public Transform ychessPaient;
    public GameObject MessageBox;
    public Text Message;
    //一号基准
    public Transform yChessReference;
    //二号基准
    public Transform yChessReference2;

    public Ychess yChessPrefab;
    /// <summary>
    /// Indexed [x, y]: initGame puts black on row y=0, leaves y=1 empty and puts white on y=2.
    /// </summary>
    public Ychess[,] ychess = new Ychess[3,3];
    /// <summary>
    /// Search copy of the board, with 1 for white, -1 for black and 0 for empty. Ai rebuilds it
    /// from ychess before every computer move, so maxmin may change it freely.
    /// </summary>
    public int[,] ychessint = new int[3,3];
    /// <summary>
    /// The black piece chosen by the last click; it only counts while HaveFirst is true.
    /// </summary>
    private Vector2Int firstCoor;
    private bool HaveFirst;
    // 标记机器下子次数
    private bool firstStep;
    // 记录机器思考后的落子点
    private Vector2Int computerResult;
    //参考棋盘
    private int[,,] referenceBoard = new int[3,3,9];
    // 无路可走
    private const int noWay = 7777;
    // 剪枝标记
    private const int cut = 8888;

    private void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        CreatChesses();
        initGame();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Restores the starting layout. ChangState also replaces any highlight sprite, so a selection
    /// left over from the last game disappears.
    /// </summary>
    void initGame() {
        //创建对应光标状态
        for (int i = 0; i < 3; i++)
        {
            ychess[i,0].ChangState(Ychess.State.Black);
        }
        for (int i = 0; i < 3; i++)
        {
            ychess[i,1].ChangState(Ychess.State.Available);
        }
        for (int i = 0; i < 3; i++)
        {
            ychess[i,2].ChangState(Ychess.State.White);
        }
        HaveFirst = false;
        firstStep = true;
    }

    public void restartGame() {
        initGame();
        MessageBox.SetActive(false);
    }

    void CreatChesses() {
        // The horizontal gap between the two reference points, truncated to an int, is used as the
        // spacing on both axes. For example, references at x=100 and x=250 give w=150.
        int w = (int)(yChessReference2.position.x - yChessReference.position.x);
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ychess[i,j] = Instantiate(yChessPrefab, Vector2.zero + new Vector2(i * w + yChessReference.position.x, j * w + yChessReference.position.y),Quaternion.identity,ychessPaient);
                ychess[i,j].yCoorInate = new Vector2Int(i, j);
            }
        }

    }

    /// <summary>
    /// A black cell becomes the selection. An empty cell is a move target, and the click is ignored
    /// unless a piece is selected and the step is legal. White cells never reach here because their
    /// buttons are disabled.
    /// </summary>
    public void PutChess(Vector2Int coor) {
        // 黑棋启动两个操作
        if (ychess[coor.x,coor.y].ychessState == Ychess.State.Black)
        {
            if (HaveFirst)
            {
                ychess[firstCoor.x,firstCoor.y].recoveLight();
            }
            firstCoor = coor;
            HaveFirst = true;
            ychess[coor.x,coor.y].highlight();
        }
        // 空棋子只有是否能落子
        else if (ychess[coor.x,coor.y].ychessState == Ychess.State.Available)
        {
            if (!HaveFirst)
            {
                return;
            }
            if (System.Math.Abs(coor.x - firstCoor.x) > 1 || System.Math.Abs(coor.y - firstCoor.y) > 1)
            {
                return;
            }
            if (!isLegalOperation(firstCoor, coor))
            {
                return;
            }
            // 落子音效
            sound_effect.musicInstance.PutChessMusic();
            // The move is made by swapping states: the target turns black, the origin turns empty,
            // and the selection is cleared.
            ychess[coor.x, coor.y].ChangState(Ychess.State.Black);
            ychess[firstCoor.x, firstCoor.y].ChangState(Ychess.State.Available);
            HaveFirst = false;
            // A nonzero result means the player's move ended the game, so the computer does not
            // answer.
            int num = gameOver();
            if (num == 0)
            {
                StartCoroutine(enenmy());
            }
            else
            {
                StartCoroutine(showMessage(num));
            }
        }
    }

    /// <summary>
    /// Waits briefly, then shows the player's win for 1 and the player's loss for 2; any other
    /// value shows nothing.
    /// </summary>
    IEnumerator showMessage(int num)
    {
        yield return new WaitForSeconds(0.4f);
        switch (num)
        {
            case 2:
                MessageBox.SetActive(true);
                Message.text = "你输了";
                break;
            case 1:
                MessageBox.SetActive(true);
                Message.text = "你赢了";
                break;
        }
    }

    /// <summary>
    /// Returns 1 when black holds the center and some other black cell's mirror is also black, 2
    /// for the same pattern in white, and 0 otherwise. Only the center's owner can win, so only one
    /// colour is checked.
    /// </summary>
    int gameOver() {
        if (ychess[1, 1].ychessState == Ychess.State.Black)
        {
            // 对称的两个棋子只能是以下列出的两种情况，其他情况游戏未结束
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (ychess[i, j].ychessState == Ychess.State.Black)
                    {
                        if (i != 1 || j != 1)
                        {
                            // Mirror of (i, j) through the center: (0, 1) pairs with (2, 1), and
                            // (0, 0) with (2, 2).
                            if (ychess[2- i, 2 - j].ychessState == Ychess.State.Black)
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
        }
        else if (ychess[1,1].ychessState == Ychess.State.White)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (ychess[i, j].ychessState == Ychess.State.White)
                    {
                        if (i != 1 || j != 1)
                        {
                            if (ychess[2- i, 2 - j].ychessState == Ychess.State.White)
                            {
                                return 2;
                            }
                        }
                    }
                }
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Applies the same rule as gameOver, but to ychessint, so the search can test boards that are
    /// never drawn.
    /// </summary>
    int gameOverInt() {
        if (ychessint[1, 1] == -1)
        {
            // 对称的两个棋子只能是以下列出的两种情况，其他情况游戏未结束
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (ychessint[i, j] == -1)
                    {
                        if (i != 1 || j != 1)
                        {
                            if (ychessint[2- i, 2 - j] == -1)
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
        }
        else if (ychessint[1,1] == 1)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (ychessint[i, j] == 1)
                    {
                        if (i != 1 || j != 1)
                        {
                            if (ychessint[2- i, 2 - j] == 1)
                            {
                                return 2;
                            }
                        }
                    }
                }
            }
        }
        
        return 0;
    }

    /// <summary>
    /// After a pause, Ai stores the origin and target cells in computerResult as x*3+y indices.
    /// Here they are decoded and applied; for example, 5 decodes to (5/3, 5%3) = (1, 2).
    /// </summary>
    IEnumerator enenmy() {
        yield return new WaitForSeconds(0.5f);
        Ai();
        Vector2Int firstC = new Vector2Int(computerResult.x / 3, computerResult.x % 3);
        Vector2Int secondC = new Vector2Int(computerResult.y / 3, computerResult.y % 3);
        ychess[firstC.x, firstC.y].ChangState(Ychess.State.Available);
        ychess[secondC.x, secondC.y].ChangState(Ychess.State.White);
        int result = gameOver();
        if (result != 0)
        {
            StartCoroutine(showMessage(result));
        }
    }

    /// <summary>
    /// Mirrors the shown board into ychessint, then picks a move: a fixed opening on the first turn
    /// and the search after that.
    /// </summary>
    void Ai() {
        // 更新对弈数组
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (ychess[i, j].ychessState == Ychess.State.White)
                {
                    ychessint[i, j] = 1;
                }
                else if (ychess[i, j].ychessState == Ychess.State.Black)
                {
                    ychessint[i, j] = -1;
                }
                else
                {
                    ychessint[i, j] = 0;
                }
            }
        }
        // 机器第一次下子
        if (firstStep)
        {
            // The opening moves a white edge piece toward the middle row: index 2 = (0,2) moves to
            // index 1 = (0,1), or, if that cell is taken, 8 = (2,2) moves to 7 = (2,1).
            if (ychessint[0,1] == 0)
            {
                computerResult = new Vector2Int(2, 1);
            }
            else if (ychessint[2,1] == 0)
            {
                computerResult = new Vector2Int(8, 7);
            }
            firstStep = false;
        }
        else
        {
            // The root starts at depth 0 with white to move. Its bound of 5000 is above any score,
            // so the root itself is never cut.
            maxmin(0, 5000);
        }
    }

    // 搜索博弈树 深度搜索和Alpha-Beta剪枝算法 返回线路结点的值
    int maxmin(int depth, int pruning) {
        // Alpha-beta search over ychessint. Even depths move white and keep the highest score; odd
        // depths move black and keep the lowest. pruning is the parent's best so far: a node
        // returns cut once it passes that value, and the parent ignores cut results. A finished
        // game scores -100 if black won and 100 if white won. value() scores moves at depth 7 and
        // positions where the side to move has no move.
        int result = gameOverInt();
        if (result == 1)
        {
            return -100;
        }
        else if (result == 2)
        {
           return 100; 
        }
        else
        {
            // These start outside every reachable score (-100 to 100), so the first real result
            // from a child always replaces them.
            int min = 5000;
            int max = -5000;
            int maxfirst = 0;
            int maxsecond = 0;
            int[,] lines = new int[8,2]{{0,1},{0,-1},{1,0},{-1,0},{1,1},{1,-1},{-1,1},{-1,-1}};
            // 标记，无路可走与剪除分支分开
            bool haveWay = false;
            // 遍历所有节点
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Side to move: depth 0 gives 1 (white), depth 1 gives -1 (black), and so on,
                    // alternating.
                    if (ychessint[i, j] == 1 - 2 * (depth % 2))
                    {
                        // 向八个方向搜索 形成博弈深度树
                        for (int count = 0; count < 8; count++)
                        {
                            Vector2Int start = new Vector2Int(i, j);
                            Vector2Int end = new Vector2Int(i + lines[count,0], j + lines[count,1]);
                            // 合理操作才搜索
                            if (IsTap(i + lines[count,0], j + lines[count,1]) && ychessint[i + lines[count,0], j + lines[count,1]] == 0 && isLegalOperation(start, end))
                            {
                                // 移动子
                                copyBoard(depth);
                                // Set before recursing, so a node whose children were all cut is
                                // still not reported as noWay.
                                haveWay = true;
                                // The snapshot taken at this depth lets recoveBoard(depth) undo
                                // this trial move. Deeper levels keep their own slots.
                                ychessint[i, j] = 0;
                                ychessint[i + lines[count,0], j + lines[count,1]] = 1 - 2 * (depth % 2);
                                // 结点取最大值
                                if (depth % 2 == 0)
                                {
                                    // Passing max as the child's bound means a min child that
                                    // drops below it can stop early, because this node would never
                                    // choose it.
                                    int calNum = maxmin(depth + 1, max);
                                    if (calNum == noWay)
                                    {
                                        calNum = value();  
                                    }
                                    if (calNum != cut)
                                    {
                                        if (calNum > max)
                                        {
                                            max = calNum;
                                            // Only the root records which move gave the best
                                            // score, as x*3+y indices. For example, (1,2) to (2,2)
                                            // is stored as 5 and 8.
                                            if (depth == 0)
                                            {
                                                maxfirst = i * 3 + j;
                                                maxsecond = (i + lines[count,0]) * 3 + j + lines[count,1];
                                            }
                                        }
                                    }
                                    // 恢复棋盘
                                    recoveBoard(depth);
                                    // 剪枝
                                    if (max > pruning)
                                    {
                                        return cut;  
                                    }
                                }
                                // 结点取最小值
                                else if (depth % 2 == 1)
                                {
                                    int calNum;
                                    // Depth cap: black's replies at depth 7 are scored by value()
                                    // rather than searched. This limits the search to eight plies
                                    // and uses referenceBoard slots 0 to 7.
                                    if (depth == 7)
                                    {
                                        calNum = value();
                                    }
                                    else
                                    {
                                        calNum = maxmin(depth + 1, min);
                                    }
                                    if (calNum == noWay) {
                                        calNum = value();
                                    }
                                    if (calNum != cut)
                                    {
                                        if (calNum < min)
                                        {
                                            min = calNum;
                                        }
                                    }
                                    // 恢复棋盘
                                    recoveBoard(depth);
                                    // 剪枝
                                    if (min < pruning)
                                    {
                                        return cut;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!haveWay)
            {
                return noWay;
            }
            if (depth == 0)
            {
                // The returned 1 is not read by Ai; the move is passed on through computerResult.
                computerResult = new Vector2Int(maxfirst, maxsecond);
                return 1;
            }
            if (depth % 2 == 0)
            {
                return max;
            }
            else
            {
                return min;
            }     
        }
    }

    /// <summary>
    /// Legal only for a different cell one step away. Orthogonal steps are always allowed, but
    /// diagonal steps need the center as the origin or the target. So (0,0) to (1,1) passes, while
    /// (0,1) to (1,2) and a cell to itself fail.
    /// </summary>
    bool isLegalOperation(Vector2Int first, Vector2Int second) {
        if (System.Math.Abs(first.x - second.x) <= 1 && System.Math.Abs(first.y - second.y) <= 1)
        {
            if (System.Math.Abs(first.x - second.x) == 1 && System.Math.Abs(first.y - second.y) == 1)
            {
                if ((first.x == 1 && first.y == 1) || (second.x == 1 && second.y == 1))
                {
                   return true; 
                }
            }
            else if (System.Math.Abs(first.x - second.x) == 1 || System.Math.Abs(first.y - second.y) == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each recursion level stores its undo copy in slot depth, and recoveBoard restores from the
    /// same slot.
    /// </summary>
    void copyBoard(int depth) {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                referenceBoard[i, j, depth] = ychessint[i, j];
            }
        }
    }

    void recoveBoard(int depth) {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ychessint[i, j] = referenceBoard[i, j, depth];
            }
        }
    }
    
    /// <summary>
    /// Static score from white's side: +2 for white holding the center (-2 for black), +5 if white
    /// owns any mirrored pair of non-center cells, and -5 if black does. For example, black on the
    /// center plus a white (0,0)/(2,2) pair gives -2+5 = 3.
    /// </summary>
    int value() {
        int num = 0;
        if (ychessint[1, 1] == 1)
        {
            num += 2;
        }
        else if (ychessint[1, 1] == -1)
        {
            num -= 2;
        }
        for (int i = 0; i < 9; i++)
        {
            if (ychessint[i / 3, i % 3] == 1)
            {
                if (i / 3 != 1 || i % 3 != 1)
                {
                    if (ychessint[2 - i / 3, 2 - i % 3] == 1)
                    {
                        num += 5;
                        // One pair is enough; the break also stops the same pair from being
                        // counted again from its mirror cell.
                        break;
                    }
                }
            }
        }
        for (int i = 0; i < 9; i++)
        {
            if (ychessint[i / 3, i % 3] == -1)
            {
                if (i / 3 != 1 || i % 3 != 1)
                {
                    if (ychessint[2 - i / 3, 2 - i % 3] == -1)
                    {
                        num -= 5;
                        break;
                    }
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Checks that (x, y) lies on the 3x3 board before ychessint is indexed there.
    /// </summary>
    bool IsTap(int x, int y) {
        if (x < 0 || x > 2)
        {
            return false;
        }
        if (y < 0 || y > 2)
        {
            return false;
        }
        return true;
    }
}
