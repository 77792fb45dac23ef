/*
 * Represents one outer point of the 3x3 board used by gameManager_3: ChangState sets the state and
 * sprite, highlight and recoveLight swap the sprite of a selected black piece, and a click sends
 * the point's coordinate to gameManager_3.instance.PutChess.
 */
using UnityEngine;
using UnityEngine.UI;

public class chess_3 : MonoBehaviour
{
    public Image ChessImage;
    public Button Chessbutton;
    public Sprite Black;
    public Sprite White;
    public Sprite highLight; 

    public Vector2Int CoorInate;

    public State chessState;
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unlike chess, the button stays enabled for empty and black points, so the player can pick a
    /// black piece and then an empty target; only white points are locked.
    /// </summary>
    public void ChangState(State state)
    {
        chessState = state;
        ChessImage.color = new Color(1, 1, 1, 1);
        Chessbutton.interactable = true;
        if(state == State.Available)
        {
            ChessImage.sprite = null;
            ChessImage.color = new Color(1, 1, 1, 0);
        }
        else if (state == State.Black)
        {
            ChessImage.sprite = Black;
        }
        else if(state == State.White)
        {
            Chessbutton.interactable = false;
            ChessImage.sprite = White;
        }
    }

    public void highlight()
    {
        ChessImage.sprite = highLight;
    }

    /// <summary>
    /// Puts the plain black sprite back, so it only suits black pieces.
    /// </summary>
    public void recoveLight()
    {
        ChessImage.sprite = Black;
    }

    public void Onclick()
    {
        gameManager_3.instance.PutChess(CoorInate);
    }

    public enum State { Available, Black, White }
}
