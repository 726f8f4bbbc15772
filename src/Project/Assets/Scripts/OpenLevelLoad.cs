/*
 * Animates the level transition and reports its ends to the GameManager. CloseLevel and OpenLevel
 * fire animator triggers, also reachable through RPCs. LevelClosed and LevelOpened forward to
 * GameManager directly offline; online only the server forwards, and it broadcasts GameReady as a
 * buffered RPC. CloseLevelManually bypasses the animator, and Update slides the two child panels
 * together.
 */
using UnityEngine;

public class OpenLevelLoad : MonoBehaviour
{
    private GameManager gameManager;
    private Animator anim;
    private AudioSource audioSource;
    public Vector2 SoundVolumeLimit;

    /// <summary>
    /// Set by CloseLevelManually and cleared by Update once the slide finishes.
    /// </summary>
    private bool ManualCloseFlag;
    /// <summary>
    /// Units moved per frame, not per second.
    /// </summary>
    private float ManualMoveSpeed = 35.0f;

    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        anim = GetComponent<Animator>();
    }

    void Awake()
    {
    }

    /// <summary>
    /// Linear map of a 0–1 volume into SoundVolumeLimit. audioSource must already be fetched, which
    /// PlayCloseSound does first.
    /// </summary>
    void CorrectSoundVolume(float newVolume)
    {
        float corVol = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
        audioSource.volume = corVol;
    }

    // Update is called once per frame
    void Update()
    {
        if (ManualCloseFlag == true)
        {
            // Child 0 moves down and child 1 moves up by the same step. With child 0 starting at y
            // 100 it goes 65, then 30, then -5, which snaps both to y 0 on the third frame.
            this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition.x,
                this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition.y - ManualMoveSpeed, 0.0f);

            this.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(this.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition.x,
                this.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition.y + ManualMoveSpeed, 0.0f);

            // Only child 0 is tested, so both children must start equally far from 0 to meet
            // there.
            if (this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition.y <= 0.0f)
            {
                this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(this.transform.GetChild(0).gameObject.GetComponent<RectTransform>().localPosition.x, 0.0f, 0.0f);
                this.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(this.transform.GetChild(1).gameObject.GetComponent<RectTransform>().localPosition.x, 0.0f, 0.0f);

                ManualCloseFlag = false;
            }
        }
    }

    public void CloseLevelManually()
    {
        ManualCloseFlag = true;
        anim.enabled = false;
        PlayCloseSound();
    }

    public void CloseLevel()
    {
        // Skipped while layer 0 is already in LoadLevelInAnim, so a second close request does not
        // queue another trigger.
        if(anim.GetCurrentAnimatorStateInfo(0).IsName("LoadLevelInAnim") == false)
        {
            anim.SetTrigger("level_open_in");
            this.GetComponent<RectTransform>().localScale = new Vector3(2.0f, 2.0f, 2.0f);
        }
    }

    public void OpenLevel()
    {
        anim.SetTrigger("level_open_out");
        this.GetComponent<RectTransform>().localScale = new Vector3(2.0f, 2.0f, 2.0f);
    }

    [RPC]
    void OpenLevelRPC(int index)
    {
        OpenLevel();
    }

    [RPC]
    void CloseLevelRPC(int index)
    {
        CloseLevel();
    }

    protected void LevelClosed()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                // Online, only the server loads the next level from here.
                gameManager.LoadLevelAfterLevelCloses();
            }
        }
        else
        {
            gameManager.LoadLevelAfterLevelCloses();
        }
    }

    protected void LevelOpened()
    {
        if(!MatchSettingsManager.OnlinePlaying)
        {
            gameManager.GameReady();
        }
        else
        {
            if (Network.isServer)
            {
                gameManager.GetComponent<NetworkView>().RPC("GameReadyRPC", RPCMode.AllBuffered, new object[] { 0 });
            }
        }
    }

    public void PlayCloseSound()
    {
        // Fetched lazily because Start does not cache the AudioSource.
        if(!audioSource)
        {
            audioSource = GetComponent<AudioSource>();
        }

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
        audioSource.Play();
    }

    public void StopMenuMusic()
    {
    }
}
