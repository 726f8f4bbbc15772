// The local peer's identity in an online match, kept between the menu and the game scenes.
public class OnlineGlobalPlayersManager
{
    private static OnlineGlobalPlayersManager _instance;

    public static OnlineGlobalPlayersManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OnlineGlobalPlayersManager();
            }
            return _instance;
        }
    }

    //Index of this peer in the match: 0 for the server, the order of joining for the clients (set by NetworkManager)
    public int CurrentPlayerId;
    //Index of the viking this peer chose
    public int CurrentCharacterPlayerId;
    public int CurrentTeamIndex;
    //The connection to the server was lost: the main menu shows the message once
    public bool DisconnectedFromServerFlag;
}
