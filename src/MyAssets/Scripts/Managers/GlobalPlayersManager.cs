using System.Collections.Generic;

// The players who joined the match, kept between the menu and the game scenes: their controllers, teams and
// how many rounds in a row each viking stayed inactive.
public class GlobalPlayersManager
{
    private static GlobalPlayersManager instance;

    public static GlobalPlayersManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalPlayersManager();
            }
            return instance;
        }
    }

    public List<GlobalPlayer> PlayerIds = new List<GlobalPlayer>();

    //Team of each player (by player index) in the last round, -1 while not set
    public int[] LastTeamIds = new int[Globals.MaxPlayerCount];

    public int InGamePlayersCount;

    //Deaths in a row without any action, by viking name
    private Dictionary<string, int> playersActivityCounters = new Dictionary<string, int>();

    private GlobalPlayersManager()
    {
        Reset();
    }

    public void Reset()
    {
        PlayerIds.Clear();
        for (int i = 0; i < LastTeamIds.Length; i++)
        {
            LastTeamIds[i] = -1;
        }
        InGamePlayersCount = 0;
        playersActivityCounters.Clear();
    }

    public int GetPlayersActivityCounter(string vikingName)
    {
        int counter;
        playersActivityCounters.TryGetValue(vikingName, out counter);
        return counter;
    }

    public void UpdatePlayersActivity(string vikingName, bool isActive)
    {
        playersActivityCounters[vikingName] = isActive ? 0 : GetPlayersActivityCounter(vikingName) + 1;
    }
}
