/*
 * Plain data holder pairing a Rewired player with its latest vertical and horizontal input values
 * and a keyboard flag; it reads no input itself, so callers must write the axis values before
 * others read them.
 */
using UnityEngine;

public class PlayersData
{
    private Rewired.Player currentPlayer;
    private float currentVerticalInput;
    private float currentHorizontalInput;
    private bool isKeyboardEnabled;

    public PlayersData(Rewired.Player player)
    {
        currentPlayer = player;
    }

    public Rewired.Player CurrentPlayer
    {
        get { return currentPlayer; }
        set { currentPlayer = value; }
    }

    public float CurrentVerticalInput
    {
        get { return currentVerticalInput; }
        set { currentVerticalInput = value; }
    }

    public float CurrentHorizontalInput
    {
        get { return currentHorizontalInput; }
        set { currentHorizontalInput = value; }
    }

    public bool IsKeyboardEnabled
    {
        get { return isKeyboardEnabled; }
        set { isKeyboardEnabled = value; }
    }
}
