using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    [System.Serializable]
    public class LevelSettings
    {
        // The level itself (a prefab or an inactive template): its ground, its "Flag", bonus spawns and a child
        // named "CharacterSpawnPoints" whose children are the vikings' spawn points
        public GameObject LevelObject;
        public bool IsBossLevel;
        public bool HasSpecialSettings;
        public bool PlayersGotJetpackAtStart;
        public bool PlayersStartWithArmor;
    }

    // The levels of this game scene, in order (in the campaign, the level number of MatchSettingsManager is the index)
    public LevelSettings[] Levels;
    // The world (planet) of this game scene: 1 for GameScene_1 ... (MusicManager.MusicClips[WorldNumber] is its music)
    public int WorldNumber;

    [HideInInspector]
    public GameManager gameManager;
    [HideInInspector]
    public GameObject CharacterSpawnPointsObject;
    [HideInInspector]
    public bool PlayersStartWithArmor;

    /// <summary>
    /// At -1, the first versus load gives index 0.
    /// </summary>
    private int currentLevelIndex = -1;
    private GameObject currentLevelObject;

    public bool IsBossLevel
    {
        get { return Levels[currentLevelIndex].IsBossLevel; }
    }

    public bool LevelHasSpecialSettings
    {
        get { return Levels[currentLevelIndex].HasSpecialSettings; }
    }

    public bool PlayersGotJetpackAtStart
    {
        get { return Levels[currentLevelIndex].PlayersGotJetpackAtStart; }
    }

    // Puts the next level in place of the current one and starts it:
    // in the campaign the level of MatchSettingsManager.CurrentCampaignLevelNumber (the next one once the current is won),
    // in versus the next level that is not a boss level, round and round.
    public void LoadNextLevel()
    {
        if (MatchSettingsManager.IsCampaign)
        {
            if (gameManager.GameHasWon)
            {
                // The number grows before it is read, so a won level loads the following one and a
                // lost one loads itself again.
                MatchSettingsManager.CurrentCampaignLevelNumber++;
            }

            currentLevelIndex = MatchSettingsManager.CurrentCampaignLevelNumber;
        }
        else
        {
            // Needs at least one non-boss level, or this never ends. With 3 levels and level 1 a
            // boss, the order is 0, 2, 0, 2.
            do
            {
                currentLevelIndex = (currentLevelIndex + 1) % Levels.Length;
            }
            while (Levels[currentLevelIndex].IsBossLevel);
        }

        // online, the server's level change reaches the clients, which never run LevelClosed
        if (MatchSettingsManager.OnlinePlaying && Network.isServer && currentLevelObject)
            NetworkManager.instance.LoadNextLevelOnClients();

        // Characters go before the level object does.
        RemoveCharactersOfLastLevel();

        if (currentLevelObject)
        {
            // Destroy only happens at the end of the frame. Deactivating first stops the old
            // level's scripts and colliders now, before the new one appears.
            currentLevelObject.SetActive(false);
            Destroy(currentLevelObject);
        }

        GameObject levelObject = Levels[currentLevelIndex].LevelObject;
        currentLevelObject = Instantiate(levelObject, levelObject.transform.position, levelObject.transform.rotation);
        currentLevelObject.transform.SetParent(transform);
        currentLevelObject.SetActive(true);

        // The level must have this child; otherwise .gameObject throws.
        CharacterSpawnPointsObject = currentLevelObject.transform.FindChild("CharacterSpawnPoints").gameObject;
        PlayersStartWithArmor = Levels[currentLevelIndex].PlayersStartWithArmor;

        // the game manager sets the level up once every object of the scene has started
        Invoke("InitLevelGame", 0f);
    }

    void InitLevelGame()
    {
        gameManager.InitGame();

        // online, each peer puts its own viking in
        if (MatchSettingsManager.OnlinePlaying)
            NetworkManager.instance.PutOwnVikingInMatch();
    }

    // The vikings (and what they left: ghosts, RIP stones) of the level that ends; the game manager makes new ones.
    // Online the match's networked vikings and ghosts, and the items of the level's bonus spawns (not their children
    // online), go on every peer by the server's Network.Destroy.
    void RemoveCharactersOfLastLevel()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            foreach (Item item in FindObjectsOfType<Item>())
            {
                if (item.bonusSpawnParent)
                    RemoveLevelObject(item.gameObject);
            }
        }

        // Online, every object tagged Player is taken, not only this manager's list.
        List<GameObject> characters = MatchSettingsManager.OnlinePlaying ? new List<GameObject>(GameObject.FindGameObjectsWithTag("Player")) : gameManager.AllCharactersInGame;
        if (characters == null)
            return;

        foreach (GameObject character in characters)
        {
            VikingsController viking = character.GetComponent<VikingsController>();
            // Each character must carry a VikingsController.
            if (viking.ghostControllerObj)
            {
                RemoveLevelObject(viking.ghostControllerObj);
            }
            if (viking.RipObject)
            {
                // The RIP stone is destroyed locally even online.
                Destroy(viking.RipObject);
            }

            // The character is hidden at once, because online the server's destroy reaches it
            // later and clients never call it themselves.
            character.SetActive(false);
            RemoveLevelObject(character);
        }
    }

    void RemoveLevelObject(GameObject obj)
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            // Only the server sends the RPC, and the object needs a NetworkView. On clients
            // nothing is removed here.
            if (Network.isServer)
                gameManager.GetComponent<NetworkView>().RPC("DestroyNetworkObjectInPool", RPCMode.All, obj.GetComponent<NetworkView>().viewID);
        }
        else
            Destroy(obj);
    }

    // After a restart: versus starts again from the first level, the campaign plays the same level again
    public void RestartLevelManager()
    {
        if (!MatchSettingsManager.IsCampaign)
        {
            currentLevelIndex = -1;
        }
    }

    // Saves the next campaign level of this world as unlocked for the current difficulty (the key the level select reads)
    public void UnlockNextLevel()
    {
        // After the last level (nextLevelNumber == Levels.Length) nothing is saved. Level 1 of
        // world 2 saves <key>2_2 = 1.
        int nextLevelNumber = MatchSettingsManager.CurrentCampaignLevelNumber + 1;

        if (nextLevelNumber < Levels.Length)
        {
            string levelUnlockKey = Globals.CampaignLevelUnlockKeys[(int)MatchSettingsManager.GameDifficulty];
            SavesManager.SetInt(levelUnlockKey + MatchSettingsManager.CurrentWorldNumber.ToString() + "_" + nextLevelNumber.ToString(), 1);
        }
    }
}
