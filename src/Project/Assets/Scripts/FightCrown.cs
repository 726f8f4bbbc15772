/*
 * Runs the start-of-fight countdown. EnableFightCounting fires the animator trigger.
 * PlayCountingSound steps through FightAnimAudioClips on the first AudioSource and starts the
 * second source on the last clip. FightCountintIsEnded resets that step and starts the game. Start
 * sets both volumes from the global sound level.
 */
using UnityEngine;

public class FightCrown : MonoBehaviour
{
    public GameObject GameManagerObj;

    private GameManager gameManager;
    private Animator anim;
    private int fightAudioClipCounter;
    private AudioSource[] audioSources;
    public Vector2 SoundLimitOf_321;
    public Vector2 FightCrownSoundLimit;
    public AudioClip[] FightAnimAudioClips;

	// Use this for initialization
	void Start ()
    {
        GameManagerObj = GameObject.Find("GameManager");
        gameManager = GameManagerObj.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        audioSources = GetComponents<AudioSource>();

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
    }

    /// <summary>
    /// Each source gets a linear map of the 0–1 volume into its own limits, so limits (0.2, 0.6) at
    /// 0.5 give 0.2 + 0.4 × 0.5 = 0.4.
    /// </summary>
    public void CorrectSoundVolume(float newVolume)
    {
        float corVol = SoundLimitOf_321.x + ((SoundLimitOf_321.y - SoundLimitOf_321.x) * newVolume);
        audioSources[0].volume = corVol;

        corVol = FightCrownSoundLimit.x + ((FightCrownSoundLimit.y - FightCrownSoundLimit.x) * newVolume);
        audioSources[1].volume = corVol;
    }

    // Update is called once per frame
    void Update()
    {
	}

    public void EnableFightCounting()
    {
        anim.SetTrigger("run_Fight_Crown");
    }

    void FightCountintIsEnded()
    {
        // Reset so the next countdown starts again from clip 0.
        fightAudioClipCounter = 0;

        if (!MatchSettingsManager.OnlinePlaying)
        {
            gameManager.GameStart();
        }
        else
        {
            if (Network.isServer)
            {
                // Online clients start only when this RPC from the server reaches them.
                gameManager.GetComponent<NetworkView>().RPC("GameStartRPCCall", RPCMode.All, new object[] { 0.1f });
            }
        }
    }

    void PlayCountingSound()
    {
        if (FightAnimAudioClips.Length > 0)
        {
            // With four clips, the fourth call sees counter 3, starts the final sound on source 1
            // and still plays clip 3 on source 0.
            if (fightAudioClipCounter == FightAnimAudioClips.Length - 1)
            {
                PlayFinalFightSound();
            }

            audioSources[0].clip = FightAnimAudioClips[fightAudioClipCounter++];
            audioSources[0].Play();
        }
    }

    void PlayFinalFightSound()
    {
        audioSources[1].Play();
    }
}
