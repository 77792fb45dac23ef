/*
 * Represents one square of the 4x4 board: ChangState stores the state and shows a black sprite, a
 * white sprite or nothing, and a click forwards the square's grid coordinate to
 * gameManger.instance.PutChess.
 */
using UnityEngine;
using UnityEngine.UI;

public class chess : MonoBehaviour
{
    public Image ChessImage;
    public Button Chessbutton;
    public Sprite Black;
    public Sprite White;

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
    /// Every call first makes the image opaque and the button locked, and only the Available branch
    /// undoes that, so a placed piece can't be clicked again.
    /// </summary>
    public void ChangState(State state)
    {
        chessState = state;
        ChessImage.color = new Color(1, 1, 1, 1);
        Chessbutton.interactable = false;
        if(state == State.Available)
        {
            ChessImage.sprite = null;
            ChessImage.color = new Color(1, 1, 1, 0);
            Chessbutton.interactable = true;
        }
        else if (state == State.Black)
        {
            ChessImage.sprite = Black;
        }
        else if(state == State.White)
        {
            ChessImage.sprite = White;
        }
    }

    public void OnClick()
    {
        gameManger.instance.PutChess(CoorInate);
    }

    public enum State {Available,Black,White}
}

/// <summary>
/// A class rather than a struct, so assigning one shares the same object.
/// </summary>
public class Vector2Int
{
    public int x;
    public int y;

    public Vector2Int(int x1,int y1)
    {
        x = x1;
        y = y1;
    }
}
