using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    // The child named "EnemiesParent" that the waves put their enemies under (EnemyWave finds it by that name)
    public Transform EnemiesParent;
    // For each campaign level of this world (by level number): the child whose EnemyWave children (disabled until
    // their turn) are the level's waves, run one after another
    public Transform[] LevelWaves;
    // After a dying enemy plays its death sound, the others die quietly for this long
    public float ChildSoundInterval = 0.1f;

    [HideInInspector]
    public GameManager gameManagerInstance;
    [HideInInspector]
    public bool canPlayChildSound = true;

    private EnemyWave[] waves = new EnemyWave[0];
    private GameObject levelWavesCopy;
    private int currentWaveIndex;
    private bool running;
    private bool paused;

    // Starts the waves of the current campaign level from the first one
    public void Run(bool runFlag)
    {
        // Run(false) stops the waves without touching the enemies already out.
        if (!runFlag)
        {
            running = false;
            StopWaves();
            return;
        }

        // each run plays a fresh copy of the level's waves as they were made (an enabled wave scales its own fields)
        if (levelWavesCopy)
        {
            Destroy(levelWavesCopy);
        }
        // There must be an entry for every campaign level number of the world.
        GameObject levelWaves = LevelWaves[MatchSettingsManager.CurrentCampaignLevelNumber].gameObject;
        levelWavesCopy = Instantiate(levelWaves, levelWaves.transform.position, levelWaves.transform.rotation);
        levelWavesCopy.transform.SetParent(transform);
        // Waves run in hierarchy order. The copy needs at least one EnemyWave, since waves[0] is
        // enabled next.
        waves = levelWavesCopy.GetComponentsInChildren<EnemyWave>();
        currentWaveIndex = 0;
        paused = false;
        running = true;
        waves[currentWaveIndex].enabled = true;
    }

    // A wave is beaten once it has launched all its enemies and none of them is alive; then the next one starts.
    // When the last wave is beaten the level is won.
    void Update()
    {
        // Nothing advances before Run(true) or while paused.
        if (!running || paused)
            return;

        EnemyWave wave = waves[currentWaveIndex];
        if (!wave.LaunchFinished() || AliveEnemiesCount() > 0)
            return;

        wave.enabled = false;
        // Disabling a behaviour does not stop its Invoke calls, so the repeating launch is
        // cancelled as well.
        wave.CancelInvoke("CreateEnemy");
        currentWaveIndex++;

        if (currentWaveIndex < waves.Length)
        {
            waves[currentWaveIndex].enabled = true;
            return;
        }

        running = false;
        gameManagerInstance.CampaignLevelWon();
    }

    int AliveEnemiesCount()
    {
        int count = 0;

        foreach (Transform child in EnemiesParent)
        {
            Enemy enemy = child.GetComponent<Enemy>();
            // Children without an Enemy, and dead ones, do not hold a wave back.
            if (enemy && !enemy.isDead)
            {
                count++;
            }
        }

        return count;
    }

    void StopWaves()
    {
        foreach (EnemyWave wave in waves)
        {
            wave.enabled = false;
            wave.CancelInvoke("CreateEnemy");
        }
    }

    // Pausing stops the running wave's launches; resuming goes on with them
    public void PauseEnemyManager(bool pauseFlag)
    {
        // paused is kept even when not running, but Run(true) clears it.
        paused = pauseFlag;

        if (!running)
            return;

        EnemyWave wave = waves[currentWaveIndex];
        if (pauseFlag)
        {
            wave.CancelInvoke("CreateEnemy");
        }
        else
        {
            // After a resume, the first launch waits one full m_launchInterval.
            wave.InvokeRepeating("CreateEnemy", wave.m_launchInterval, wave.m_launchInterval);
        }
    }

    public void PauseEnemySounds(bool pauseFlag)
    {
        foreach (Enemy enemy in EnemiesParent.GetComponentsInChildren<Enemy>())
        {
            enemy.PauseAudio(pauseFlag);
        }
    }

    // Stops the waves and removes every enemy, ready for a new run
    public void ResetEnemyManager()
    {
        StopWaves();
        running = false;
        currentWaveIndex = 0;

        // Destroy takes effect at the end of the frame, so removing children while iterating
        // EnemiesParent does not skip any.
        foreach (Transform enemy in EnemiesParent)
        {
            Destroy(enemy.gameObject);
        }
    }

    // After a game over: the manager is no longer paused and the enemies' sounds play again
    public void RestartEnemyManager()
    {
        paused = false;
        // A pending AllowChildSound is dropped so it cannot fire after this reset.
        CancelInvoke("AllowChildSound");
        canPlayChildSound = true;
    }

    public void DestroyEnemyManager()
    {
        StopWaves();
        running = false;
        Destroy(gameObject);
    }

    public void ResetChildSoundPlayFlag()
    {
        // Sounds stay blocked until AllowChildSound runs ChildSoundInterval later. A second call
        // in that time queues another Invoke.
        canPlayChildSound = false;
        Invoke("AllowChildSound", ChildSoundInterval);
    }

    void AllowChildSound()
    {
        canPlayChildSound = true;
    }
}
