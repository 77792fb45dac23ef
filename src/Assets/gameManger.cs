/*
 * Runs a 4x4 placing game: the player (black) clicks an empty square, PutChess places the piece
 * and applies the capture rules in UpdateBoard, and unless the board is full the enenmy coroutine
 * places a white piece half a second later. Captures are checked only along the two lines through
 * the new piece and clear opponent pieces from that line. wiseAI copies the board into chessint
 * and runs a four-ply maxmin with cut-offs, using updateChessInt as the integer twin of
 * UpdateBoard. A full board of 16 ends the game and the larger count wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class gameManger : MonoBehaviour
{
    public GameObject MessageBox;
    public GameObject error;
    public Text Message;

    public Text BlackScore;
    public Text WhiteScore;
    public Text NowChess;


    public Transform ChessParent;
    public chess ChessPrefab;

    public Transform ChessReference;
    public Transform ChessReference2;

    /// <summary>
    /// True on the player's turn; it also decides which colour UpdateBoard treats as the mover.
    /// </summary>
    public bool NowIsBlack;
    /// <summary>
    /// Picks wiseAI when true, randomAI when false; InitGame sets it to true.
    /// </summary>
    public bool enemyLevel;

    public static gameManger instance;

    private void Awake()
    {
        instance = this;
    }

    chess[,] _chess = new chess[4, 4];

    /// <summary>
    /// Search copy: 1 white, -1 black, 0 empty.
    /// </summary>
    int[,] chessint = new int[4, 4];

    /// <summary>
    /// One saved board per search depth, used to undo trial moves.
    /// </summary>
    int[,,] ectype = new int[4, 4, 5];

    int blackChess;
    int whiteChess;

    /// <summary>
    /// maxmin returns noWay when no square is empty and cut when a node is pruned; both are
    /// sentinels, not scores.
    /// </summary>
    const int noWay = 7777;
    const int cut = 8888;

    private void Start()
    {
        CreatChesses();
        InitGame();
    }

    private void Update()
    {
        if (NowIsBlack) NowChess.text = "请玩家落子";
        else NowChess.text = "电脑正在思考";
    }

    private void CreatChesses()
    {
        // Square (i, j) sits at ChessReference plus (i, j) times the truncated x gap to
        // ChessReference2.
        int distance = (int)(ChessReference2.position.x - ChessReference.position.x);
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                _chess[i, j] = Instantiate(ChessPrefab, Vector2.zero + new Vector2(i * distance + ChessReference.position.x, j * distance + ChessReference.position.y), Quaternion.identity, ChessParent);
                _chess[i, j].CoorInate = new Vector2Int(i, j);
            }
        }
    }

    private void InitGame()
    {
        enemyLevel = true;
        NowIsBlack = true;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                _chess[i, j].ChangState(chess.State.Available);
            }
        }

        UpdateChessNum();
    }
    /// <summary>
    /// Called from a square click; places a piece of the side to move.
    /// </summary>
    public void PutChess(Vector2Int ChessCoor)
    {
        sound_effect.musicInstance.PutChessMusic();

        if (NowIsBlack == true)
        {
            _chess[ChessCoor.x, ChessCoor.y].ChangState(chess.State.Black);
        }
        else
        {
            _chess[ChessCoor.x, ChessCoor.y].ChangState(chess.State.White);
        }
        // Captures are resolved before counting, so the full-board test sees the board after
        // removals.
        UpdateBoard(ChessCoor);
        
        UpdateChessNum();
        // Sixteen pieces means no empty square is left.
        if(blackChess + whiteChess == 16)
        {
            StartCoroutine(showResult());
        }
        else
        {
            // Flipping before the coroutine makes UpdateBoard inside enenmy treat white as the
            // mover.
            NowIsBlack = NowIsBlack ? false : true;
            StartCoroutine(enenmy());
        }
    }

    IEnumerator showResult()
    {
        yield return new WaitForSeconds(.5f);
        MessageBox.SetActive(true);
        Message.text = (blackChess > whiteChess) ? "你赢了" : ((blackChess < whiteChess) ? "你输了" : "平 局");
    }
    IEnumerator enenmy()
    {
        yield return new WaitForSeconds(.5f);
        Vector2Int ChessCoor;
        // Either AI already writes the white piece onto its square; this coroutine only resolves
        // captures, recounts and hands the turn back.
        if (enemyLevel)
        {
            ChessCoor = wiseAI();
        }
        else
        {
            ChessCoor = randomAI();
        }

        UpdateBoard(ChessCoor);
        UpdateChessNum();
        // The turn flips back here even when the board is full; InitGame resets it on restart.
        if(blackChess + whiteChess == 16)
        {
            StartCoroutine(showResult());
        }
        NowIsBlack = NowIsBlack ? false : true;
    }

    /// <summary>
    /// Recounts from the squares rather than tracking changes, so captures need no extra
    /// bookkeeping.
    /// </summary>
    void UpdateChessNum()
    {
        int blackN = 0;
        int whiteN = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (_chess[i, j].chessState == chess.State.Black) blackN++;
                else if (_chess[i, j].chessState == chess.State.White) whiteN++;
            }
        }
        BlackScore.text = blackN.ToString();
        WhiteScore.text = whiteN.ToString();
        blackChess = blackN;
        whiteChess = whiteN;
    }

    /// <summary>
    /// Applies the capture rules to the line along y through coor (fixed x), then to the line along
    /// x (fixed y). The counts of the mover's and opponent's pieces in a line pick one of three
    /// patterns, each clearing every opponent piece in that line.
    /// </summary>
    void UpdateBoard(Vector2Int coor)
    {
        int sameState = 0;
        int diffenceState = 0;
        chess.State Mystate;
        chess.State Anstate;
        if (NowIsBlack)
        {
            Mystate = chess.State.Black;
            Anstate = chess.State.White;
        }
        else
        {
            Mystate = chess.State.White;
            Anstate = chess.State.Black;
        }

        for (int i = 0; i < 4; i++)
        {
            if (_chess[coor.x, i].chessState == Mystate) sameState++;
            else if (_chess[coor.x, i].chessState == Anstate) diffenceState++;
        }
        // Full line with the mover at an end and three opponents; e.g. whites at y = 1..3 and
        // black placed at y = 0 clears all three.
        if(sameState == 1 && diffenceState == 3)
        {
            if(coor.y == 0 || coor.y == 3)
            {
                clear(coor.x, true, Anstate);
            }
        }else if(sameState == 2 && diffenceState == 1)
        {
            // Two of the mover's, one opponent, one empty: the new piece must touch another of its
            // own along the line, and the pair must touch the opponent through the new piece or
            // either neighbour. E.g. B B W _ with black placed at y = 1 clears the white at y = 2.
            if (IsAdioin(coor.x, coor.y, Mystate, true))
            {
                if (IsAdioin(coor.x, coor.y, Anstate, true)
                    || coor.y > 0 && _chess[coor.x, coor.y - 1].chessState == Mystate && IsAdioin(coor.x, coor.y - 1, Anstate, true)
                    || coor.y < 3 && _chess[coor.x, coor.y + 1].chessState == Mystate && IsAdioin(coor.x, coor.y + 1, Anstate, true))
                {
                    clear(coor.x, true, Anstate);
                }
            }
        }else if(sameState == 2 && diffenceState == 2)
        {
            // Full line, two each: y + 1 - y % 2 * 2 gives the partner in pair (0,1) or (2,3),
            // e.g. y = 2 gives 3; if the partner is the mover's, the opponents fill the other pair
            // and are cleared.
            if(_chess[coor.x,coor.y + 1 - coor.y % 2 * 2].chessState == Mystate)
            {
                clear(coor.x, true, Anstate);
            }
        }

        // Reset so the second line is judged on its own.
        sameState = 0;
        diffenceState = 0;

        for (int i = 0; i < 4; i++)
        {
            if (_chess[i, coor.y].chessState == Mystate) sameState++;
            else if (_chess[i, coor.y].chessState == Anstate) diffenceState++;
        }
        if (sameState == 1 && diffenceState == 3)
        {
            if (coor.x == 0 || coor.x == 3)
            {
                clear(coor.y, false, Anstate);
            }
        }
        else if (sameState == 2 && diffenceState == 1)
        {
            if (IsAdioin(coor.x, coor.y, Mystate, false))
            {
                if (IsAdioin(coor.x, coor.y, Anstate, false)
                    || coor.x > 0 && _chess[coor.x - 1, coor.y].chessState == Mystate && IsAdioin(coor.x - 1, coor.y, Anstate, false)
                    || coor.x < 3 && _chess[coor.x + 1, coor.y].chessState == Mystate && IsAdioin(coor.x + 1, coor.y, Anstate, false))
                {
                    clear(coor.y, false, Anstate);
                }
            }
        }
        else if (sameState == 2 && diffenceState == 2)
        {
            if (_chess[coor.x + 1 - coor.x % 2 * 2,coor.y].chessState == Mystate)
            {
                clear(coor.y, false, Anstate);
            }
        }
    }

    /// <summary>
    /// dir true clears along y at x = xory, false clears along x at y = xory; only squares in the
    /// given state change.
    /// </summary>
    void clear(int xory, bool dir, chess.State state)
    {
        if (dir)
        {
            for (int i = 0; i < 4; i++)
            {
                if (_chess[xory, i].chessState == state) _chess[xory, i].ChangState(chess.State.Available);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                if (_chess[i, xory].chessState == state) _chess[i, xory].ChangState(chess.State.Available);
            }
        }
    }

    /// <summary>
    /// Whether the neighbour one step along the line (y when dir is true, x when false) holds
    /// state; IsTap keeps indices inside 0..3.
    /// </summary>
    bool IsAdioin(int x, int y, chess.State state, bool dir)
    {
        if (dir)
        {
            if (IsTap(x, y + 1) && _chess[x, y + 1].chessState == state) return true;
            if (IsTap(x, y - 1) && _chess[x, y - 1].chessState == state) return true;
        }
        else
        {
            if (IsTap(x + 1, y) && _chess[x + 1, y].chessState == state) return true;
            if (IsTap(x - 1, y) && _chess[x - 1, y].chessState == state) return true;
        }
        return false;
    }

    bool IsTap(int x,int y)
    {
        if (x < 0 || x > 3) return false;
        if (y < 0 || y > 3) return false;
        return true;
    }

    public void RestarGame()
    {
        InitGame();
        MessageBox.SetActive(false);
    }

    /// <summary>
    /// enenmy is only started while fewer than 16 squares are filled, so an empty square exists for
    /// the retry loop to hit.
    /// </summary>
    Vector2Int randomAI()
    {
        int ranx = Random.Range(0, 4);
        int rany = Random.Range(0, 4);
        while(_chess[ranx, rany].chessState != chess.State.Available)
        {
            ranx = Random.Range(0, 4);
            rany = Random.Range(0, 4);
        }
        _chess[ranx, rany].ChangState(chess.State.White);

        return new Vector2Int(ranx, rany);
    }

    /// <summary>
    /// Copies the squares into chessint, lets maxmin choose a square index 4 * x + y (e.g. 9 is (2,
    /// 1)), and writes the white piece there; error is shown if that square is already taken.
    /// </summary>
    Vector2Int wiseAI()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (_chess[i, j].chessState == chess.State.Available)
                {
                    chessint[i, j] = 0;
                }else if(_chess[i,j].chessState == chess.State.Black)
                {
                    chessint[i, j] = -1;
                }else
                {
                    chessint[i, j] = 1;
                }
            }
        }
        int choiceInt = maxmin(0, 5000);
        if (_chess[choiceInt / 4, choiceInt % 4].chessState != chess.State.Available)
        {
            error.SetActive(true);
        }
        _chess[choiceInt / 4, choiceInt % 4].ChangState(chess.State.White);

        return new Vector2Int(choiceInt / 4, choiceInt % 4);
    }

    /// <summary>
    /// Two-ply search: for each white placement, takes the worst value() over black replies, or the
    /// position's own value when no reply is left, and returns the best square as i * 4 + j.
    /// </summary>
    int searchTwoDepth()
    {
        int Max = -5000;
        int maxchoice = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (chessint[i, j] == 0)
                {
                    copyBoard(0);
                    chessint[i, j] = 1;
                    Vector2Int choice = new Vector2Int(i, j);
                    updateChessInt(choice, 1, -1);
                    int Min = 5000;
                    bool move = false;
                    for (int si = 0; si < 4; si++)
                    {
                        for (int sj = 0; sj < 4; sj++)
                        {
                            if (chessint[si, sj] == 0)
                            {
                                copyBoard(1);
                                move = true;
                                chessint[si, sj] = -1;
                                Vector2Int endChoose = new Vector2Int(si, sj);
                                updateChessInt(endChoose, -1, 1);

                                int tempMin = value();
                                if (tempMin < Min)
                                {
                                    Min = tempMin;
                                }
                                recoveBoard(1);
                            }
                        }
                    }
                    if (move == false)
                    {
                        int endState = value();
                        if(endState > Max)
                        {
                            Max = endState;
                            maxchoice = i * 4 + j;
                        }
                    }
                    else if (Min > Max)
                    {
                        Max = Min;
                        maxchoice = i * 4 + j;
                    }

                    recoveBoard(0);
                }
            }
        }
        return maxchoice;
    }

    /// <summary>
    /// Four-ply minimax with cut-offs: even depths place white (1) and maximise value(), odd depths
    /// place black (-1) and minimise; pruning is the parent's best so far. Depth 0 returns a square
    /// index, not a score.
    /// </summary>
    int maxmin(int depth, int pruning)
    {
        int min = 5000;
        int max = -5000;
        int maxchoice = 0;
        bool move = false;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (chessint[i,j] == 0)
                {
                    copyBoard(depth);
                    chessint[i,j] = 1 - 2 * (depth % 2);
                    Vector2Int start = new Vector2Int(i, j);
                    // Captures are resolved for the mover against the other colour before
                    // searching deeper.
                    updateChessInt(start, 1 - 2 * (depth % 2), 2 * (depth % 2) - 1);
                    move = true;
                    if (depth % 2 == 0)
                    {
                        int tempMax = maxmin(depth + 1, max);
                        // A full board below this node scores as the position itself.
                        if (tempMax == noWay) tempMax = value();
                        if (tempMax != cut && tempMax > max)
                        {
                            max = tempMax;
                            // Strictly greater, so ties keep the first square in scan order.
                            if (depth == 0)
                            {
                                maxchoice = 4 * i + j;
                            }
                        }
                        // Restored before the cut return so the parent's board is unchanged.
                        // Scores lie in -16..16, so the root's 5000 bound never triggers; deeper,
                        // a black parent holding min -2 and this node reaching 0 means black won't
                        // choose it.
                        recoveBoard(depth);
                        if (max > pruning) return cut;
                    }
                    else if(depth % 2 == 1)
                    {
                        int tempMin;
                        // Black's reply at depth 3 is scored directly, capping the search at four
                        // plies.
                        if (depth == 3) tempMin = value();
                        else tempMin = maxmin(depth + 1, min);
                        if (tempMin == noWay) tempMin = value();
                        if(tempMin != cut && tempMin < min)
                        {
                            min = tempMin;
                        }
                        recoveBoard(depth);
                        if (min < pruning) return cut;
                    }
                }
            }
        }
        // No empty square at this depth; the caller substitutes value().
        if (!move) return noWay;
        if (depth == 0) return maxchoice;
        return (depth % 2 == 0) ? max : min;
    }

    /// <summary>
    /// True when chessint has no empty square.
    /// </summary>
    bool isOver()
    {
        bool isOver = true;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (chessint[i, j] == 0) isOver = false;
            }
        }
        return isOver;
    }

    void copyBoard(int depth)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                ectype[i, j, depth] = chessint[i, j];
            }
        }
    }

    void recoveBoard(int depth)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                chessint[i, j] = ectype[i, j, depth];
            }
        }
    }

    /// <summary>
    /// Sum of all squares, so white count minus black count; e.g. 6 white and 4 black gives 2.
    /// </summary>
    int value()
    {
        int total = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                total += chessint[i, j];
            }
        }
        return total;
    }

    /// <summary>
    /// Integer twin of UpdateBoard with mover and opponent passed as 1 or -1 instead of read from
    /// NowIsBlack, so search moves never touch the squares.
    /// </summary>
    void updateChessInt(Vector2Int coor, int mystate, int enemystate)
    {
        int sameState = 0;
        int diffenceState = 0;

        for (int i = 0; i < 4; i++)
        {
            if (chessint[coor.x, i] == mystate) sameState++;
            else if (chessint[coor.x, i] == enemystate) diffenceState++;
        }
        if (sameState == 1 && diffenceState == 3)
        {
            if (coor.y == 0 || coor.y == 3)
            {
                clearint(coor.x, true, enemystate);
            }
        }
        else if (sameState == 2 && diffenceState == 1)
        {
            if (IsAdioinInt(coor.x, coor.y, mystate, true))
            {
                if (IsAdioinInt(coor.x, coor.y, enemystate, true)
                    || coor.y > 0 && chessint[coor.x, coor.y - 1] == mystate && IsAdioinInt(coor.x, coor.y - 1, enemystate, true)
                    || coor.y < 3 && chessint[coor.x, coor.y + 1] == mystate && IsAdioinInt(coor.x, coor.y + 1, enemystate, true))
                {
                    clearint(coor.x, true, enemystate);
                }
            }
        }
        else if (sameState == 2 && diffenceState == 2)
        {
            if (chessint[coor.x, coor.y + 1 - coor.y % 2 * 2] == mystate)
            {
                clearint(coor.x, true, enemystate);
            }
        }

        sameState = 0;
        diffenceState = 0;

        for (int i = 0; i < 4; i++)
        {
            if (chessint[i, coor.y] == mystate) sameState++;
            else if (chessint[i, coor.y] == enemystate) diffenceState++;
        }
        if (sameState == 1 && diffenceState == 3)
        {
            if (coor.x == 0 || coor.x == 3)
            {
                clearint(coor.y, false, enemystate);
            }
        }
        else if (sameState == 2 && diffenceState == 1)
        {
            if (IsAdioinInt(coor.x, coor.y, mystate, false))
            {
                if (IsAdioinInt(coor.x, coor.y, enemystate, false)
                    || coor.x > 0 && chessint[coor.x - 1, coor.y] == mystate && IsAdioinInt(coor.x - 1, coor.y, enemystate, false)
                    || coor.x < 3 && chessint[coor.x + 1, coor.y] == mystate && IsAdioinInt(coor.x + 1, coor.y, enemystate, false))
                {
                    clearint(coor.y, false, enemystate);
                }
            }
        }
        else if (sameState == 2 && diffenceState == 2)
        {
            if (chessint[coor.x + 1 - coor.x % 2 * 2,coor.y] == mystate)
            {
                clearint(coor.y, false, enemystate);
            }
        }
    }

    /// <summary>
    /// Integer twin of clear: matching cells become 0.
    /// </summary>
    void clearint(int xory, bool dir, int state)
    {
        if (dir)
        {
            for (int i = 0; i < 4; i++)
            {
                if (chessint[xory, i] == state) chessint[xory, i] = 0;
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                if (chessint[i, xory] == state) chessint[i, xory] = 0;
            }
        }
    }

    /// <summary>
    /// Integer twin of IsAdioin.
    /// </summary>
    bool IsAdioinInt(int x, int y, int state, bool dir)
    {
        if (dir)
        {
            if (IsTap(x, y + 1) && chessint[x, y + 1] == state) return true;
            if (IsTap(x, y - 1) && chessint[x, y - 1] == state) return true;
        }
        else
        {
            if (IsTap(x + 1, y) && chessint[x + 1, y] == state) return true;
            if (IsTap(x - 1, y) && chessint[x - 1, y] == state) return true;
        }
        return false;
    }
}
