/*
 * Drives one board cell's button and image. ChangState sets the state and the matching look,
 * highlight and recoveLight swap only the sprite for selection, and a click passes the cell's
 * coordinate to YGameManager.PutChess.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ychess : MonoBehaviour
{
    public enum State
    {
        Available,
        Black,
        White
    }
    public Image ChessImage;
    public Button Chessbutton;
    public Sprite Black;
    public Sprite White;
    public Sprite highLight;
    //棋盘横竖坐标
    public Vector2Int yCoorInate;
    public State ychessState;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangState(State state)
    {
        ychessState = state;
        // Every state starts opaque and clickable, and the cases below then hide the image or
        // disable the button.
        ChessImage.color = new Color(1, 1, 1, 1);
        Chessbutton.interactable = true;
        switch (ychessState)
        {
            // 无棋子
            case State.Available:
                ChessImage.sprite = null;
                // An empty cell is transparent but stays clickable, so it can be a move target.
                ChessImage.color = new Color(1, 1, 1, 0);
                break;
            case State.Black:
                ChessImage.sprite = Black;
                break;
            // 机器白棋不能点击
            case State.White:
                Chessbutton.interactable = false;
                ChessImage.sprite = White;
                break;
        }
    }

    public void highlight()
    {
        ChessImage.sprite = highLight;
    }

    public void recoveLight()
    {
        ChessImage.sprite = Black;
    }

    public void OnClick()
    {
        YGameManager.instance.PutChess(yCoorInate);
    }
}
