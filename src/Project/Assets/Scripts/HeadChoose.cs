/*
 * Drives one player's character picker. RefreshHeads spawns a hidden copy of each head not flagged
 * true in ActivePlayers, shows the one at CurrentMenuItemSelectionIndex and copies its label
 * colour onto the box texts. MenuItemNextSelection turns stick input into single wrap-around steps
 * through HorizontalChoose. In online play HorizontalChoose sends the old and new index to other
 * machines, where HorizontalChooseRPC applies them to the picker with the matching OnlinePlayerId.
 * ChoosePlayer locks or unlocks the pick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeadChoose : MonoBehaviour
{
    public bool PlayerIsReady;
    /// <summary>
    /// Edge latch for stick input. It is cleared after each step and set again only when a
    /// direction of exactly zero arrives, so a held stick moves one head.
    /// </summary>
    private bool CanChoose;

    public GameObject[] HeadsArray;
    private List<GameObject> PlayersList;
    public int CurrentMenuItemSelectionIndex;
    public int CurrentBoxNumber;
    public Rewired.Player CurrentPlayer;

    /// <summary>
    /// False from RefreshHeads until InitializedHead runs 0.1 s later, and MenuItemNextSelection
    /// ignores input in between.
    /// </summary>
    private bool HeadIsInitialized;

    public Dictionary<string, bool> ActivePlayers;

    public Vector2[] CharIconPositions;

    public Vector2 SoundVolumeLimit;

    [HideInInspector]
    public int OnlinePlayerId;

    [HideInInspector]
    public bool IsItCurrentPlayerHead;

    // Use this for initialization
    void Start()
    {
        RefreshHeads();
    }

    /// <summary>
    /// Linear map of a 0–1 volume into SoundVolumeLimit, so limits (0.3, 0.9) at 0.5 give 0.3 + 0.6
    /// × 0.5 = 0.6.
    /// </summary>
    float CorrectSoundVolume(float newVolume)
    {
        float corVol = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
        return corVol;
    }

	// Update is called once per frame
	void Update ()
    {
	
	}

    public void RefreshHeads()
    {
        // The first three children are kept, and anything after them is a head from an earlier
        // refresh. Destroy takes effect at frame end, so childCount stays fixed while this loop
        // runs.
        if (this.transform.childCount > 3)
        {
            for (int childCounter = 3; childCounter < this.transform.childCount; ++childCounter)
            {
                Destroy(this.transform.GetChild(childCounter).gameObject);
            }
        }

        HeadIsInitialized = false;

        PlayersList = new List<GameObject>();

        // HeadsArray and CharIconPositions must hold at least ActivePlayers.Count entries.
        // PlayersList keeps only the unflagged heads, so its indexes differ from HeadsArray
        // indexes once any head is skipped.
        for (int counter = 0; counter < ActivePlayers.Count; ++counter)
        {
            if (ActivePlayers[HeadsArray[counter].gameObject.name] == false)
            {
                GameObject newHead = Instantiate(HeadsArray[counter], this.transform.position, Quaternion.identity) as GameObject;
                newHead.transform.SetParent(this.transform);
                newHead.transform.localPosition = CharIconPositions[counter];
                PlayersList.Add(newHead);
                // Instantiate appends "(Clone)" to the name, and resetting it keeps the clone
                // named like its ActivePlayers key.
                newHead.name = HeadsArray[counter].gameObject.name;
                newHead.SetActive(false);
            }
        }

        // Clamps the kept index when the list shrank, so index 3 with two free heads becomes 1. At
        // least one head must be free, or the index becomes -1.
        if (CurrentMenuItemSelectionIndex >= PlayersList.Count)
        {
            CurrentMenuItemSelectionIndex = PlayersList.Count - 1;
        }

        PlayersList[CurrentMenuItemSelectionIndex].SetActive(true);

        // The head's parent is this picker, so these are the picker's own first three children,
        // and each takes the colour of the head's first Text child.
        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(0).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(1).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(2).GetChild(2).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;

        //go to call a function after a time
        Invoke("InitializedHead", 0.1f);
    }

    void InitializedHead()
    {
        HeadIsInitialized = true;
    }

    void HorizontalChoose(int playerId, int index)
    {
        CanChoose = false;

        int oldIndex = CurrentMenuItemSelectionIndex;

        PlayersList[CurrentMenuItemSelectionIndex].SetActive(false);

        // Any positive index steps right and anything else steps left, wrapping at both ends. With
        // three heads, right from 2 gives 0 and left from 0 gives 2.
        if (index > 0)
        {
            CurrentMenuItemSelectionIndex++;
            if (CurrentMenuItemSelectionIndex > PlayersList.Count - 1)
            {
                CurrentMenuItemSelectionIndex = 0;
            }
        }
        else
        {
            CurrentMenuItemSelectionIndex--;
            if (CurrentMenuItemSelectionIndex < 0)
            {
                CurrentMenuItemSelectionIndex = PlayersList.Count - 1;
            }
        }

        this.transform.parent.gameObject.GetComponent<PlayerBoxSet>().PlayCharacterSelectingSound();

        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(0).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(1).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[CurrentMenuItemSelectionIndex].transform.parent.GetChild(2).GetChild(2).gameObject.GetComponent<Text>().color = PlayersList[CurrentMenuItemSelectionIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;

        PlayersList[CurrentMenuItemSelectionIndex].SetActive(true);


        if (MatchSettingsManager.OnlinePlaying)
        {
            // Buffered, so players who connect later also receive the step. It goes to others
            // only, because this machine has already applied it.
            GetComponent<NetworkView>().RPC("HorizontalChooseRPC", RPCMode.OthersBuffered, new object[] { playerId, oldIndex, CurrentMenuItemSelectionIndex, GetComponent<NetworkView>().viewID});
        }
    }

    [RPC]
    void HorizontalChooseRPC(int playerId, int previousIndex, int currentIndex, NetworkViewID viewID)
    {
        // Every tagged picker is scanned, and only the one whose OnlinePlayerId matches the
        // sender's player applies the indices.
        GameObject[] charHeadsGui = GameObject.FindGameObjectsWithTag("vikingsheadsgui");
        foreach (GameObject charHeadGui in charHeadsGui)
        {
            HeadChoose hc = charHeadGui.GetComponent<HeadChoose>();
            if (hc.OnlinePlayerId == playerId)
            {
                hc.RPCDirectChoose(previousIndex, currentIndex);
            }
        }
    }

    /// <summary>
    /// Sets absolute indices instead of stepping, so the copy ends on the same head as the sender.
    /// It plays no selecting sound.
    /// </summary>
    public void RPCDirectChoose(int previousIndex, int currentIndex)
    {
        CanChoose = false;

        PlayersList[previousIndex].SetActive(false);
        PlayersList[currentIndex].transform.parent.GetChild(0).gameObject.GetComponent<Text>().color = PlayersList[currentIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[currentIndex].transform.parent.GetChild(1).gameObject.GetComponent<Text>().color = PlayersList[currentIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;
        PlayersList[currentIndex].transform.parent.GetChild(2).GetChild(2).gameObject.GetComponent<Text>().color = PlayersList[currentIndex].transform.GetChild(0).gameObject.GetComponent<Text>().color;

        PlayersList[currentIndex].SetActive(true);
        CurrentMenuItemSelectionIndex = currentIndex;
    }

    public void MenuItemNextSelection(int playerId, float MoveDirection)
    {
        if (PlayerIsReady || !HeadIsInitialized)
        {
            return;
        }

        if (MoveDirection > 0.0f && CanChoose == true)
        {
            int rightButton = 1;
            HorizontalChoose(playerId, rightButton);
            CanChoose = false;
        }
        else if (MoveDirection < 0.0f && CanChoose == true)
        {
            int leftButton = -1;
            HorizontalChoose(playerId, leftButton);
            CanChoose = false;
        }

        if (MoveDirection == 0.0f)
        {
            CanChoose = true;
        }
    }

    public GameObject ChoosePlayer(bool ReadyFlag)
    {
        float shortVikingSize = 1.1f;

        if (ReadyFlag == true)
        {
            // Only the first ready call animates and plays the choose sound. Repeated true calls
            // while ready just return the head.
            if (PlayerIsReady == false)
            {
                PlayersList[CurrentMenuItemSelectionIndex].GetComponent<Animator>().SetTrigger("final_choose");

                PlayersList[CurrentMenuItemSelectionIndex].GetComponent<AudioSource>().volume = CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                PlayersList[CurrentMenuItemSelectionIndex].GetComponent<AudioSource>().Play();
            }
        }
        else if (ReadyFlag == false && PlayerIsReady == true)
        {
            // Cancelling resets the head to a uniform 1.1 scale and plays the cancel sound from
            // the parent PlayerBoxSet. A false call while not ready only toggles the children
            // below.
            PlayersList[CurrentMenuItemSelectionIndex].transform.localScale = new Vector3(shortVikingSize, shortVikingSize, shortVikingSize);

            this.transform.parent.gameObject.GetComponent<PlayerBoxSet>().PlayCharacterCancelSound();
        }

        PlayerIsReady = ReadyFlag;

        // Being ready hides the first three children, and cancelling shows them again.
        this.transform.GetChild(0).gameObject.SetActive(!ReadyFlag);//down arrow
        this.transform.GetChild(1).gameObject.SetActive(!ReadyFlag);//up arrow
        this.transform.GetChild(2).gameObject.SetActive(!ReadyFlag);//no player

        return PlayersList[CurrentMenuItemSelectionIndex].transform.gameObject;
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
    }
}
