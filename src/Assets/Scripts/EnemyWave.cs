/*
 * Spawns enemy prefabs from a weighted pool on a repeating timer, scaled by game difficulty and by
 * the number of players. OnEnable restores the inspector interval and scene cap, then adjusts them
 * and the life and speed percentages for the difficulty. It then builds the index pool and starts
 * InvokeRepeating on CreateEnemy, which runs SpawnEnemy. Each spawn draws one pool entry and
 * places the enemy on a free matching special point or on a plain point. Spawned enemies report
 * back through ChildDied, which lowers the on-scene count and frees special points, and
 * LaunchFinished tells callers when the full count has been launched.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public class EnemyWave : MonoBehaviour {
    // << Editor değişkenleri
    public GameObject[] m_enemyPrefabs;
    /// <summary>
    /// Each prefab's share of the base launch count, in percent, read by the same index as
    /// m_enemyPrefabs, so it needs at least as many entries.
    /// </summary>
    public int[] m_enemiesWavePercentage;
    /// <summary>
    /// Optional per-prefab life override, read by the same index. An empty array, or a value of 0
    /// or less, leaves the prefab's own life before percentage scaling.
    /// </summary>
    public float[] EnemyLivesinWave;
    public int m_launchCount;
    public bool m_isInfinite;
    public float m_launchInterval;
    /// <summary>
    /// Number of enemies from this launcher that are alive now. It rises on each spawn, falls in
    /// ChildDied and is compared with m_maxCountOnScene.
    /// </summary>
    private int m_createdCount;
    [HideInInspector]
    public float m_scaleFactor = 1f;
    public float m_maxCountOnScene;
    /// <summary>
    /// Total spawned since the last enable or restart. Deaths never lower it, so it is what
    /// LaunchFinished and the stop check compare with m_launchCount.
    /// </summary>
    private int m_fullLaunchCount;
    private int fullPercentageCount = 100;
    private float enemyLifePercentage;
    private float enemySpeedPercentage;
    public GameObject EnemySpawnPointsArrayObject;
    private GameObject EnemiesParentObject;
    private List<Transform> specialEnemiesSpawnPointsList;
    /// <summary>
    /// Pool of prefab indices in which each index appears once per launch planned for that prefab.
    /// Random draws therefore weight prefabs by their counts, and each spawn removes one entry.
    /// </summary>
    private List<int> enemiesIndicesRandomer;
    private GameManager gameManager;
    /// <summary>
    /// Inspector values captured in Awake, so each OnEnable starts from them instead of compounding
    /// the previous difficulty adjustment.
    /// </summary>
    private float m_baseLaunchInterval, m_baseMaxCountOnScene;
    private int m_baseLaunchCount;

    void Awake()
    {
        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
        m_baseLaunchInterval = m_launchInterval;
        m_baseMaxCountOnScene = m_maxCountOnScene;
        m_baseLaunchCount = m_launchCount;
    }
    void OnEnable()
    {
        // Restoring before scaling matters: without it, every re-enable, including
        // RestartEnemyLauncher, would shrink the interval and raise the cap again.
        m_launchInterval = m_baseLaunchInterval;
        m_maxCountOnScene = m_baseMaxCountOnScene;
        UpdateVariablesViaGameDifficulty(gameManager.gameDifficulty);
        BuildEnemiesRandomerList(gameManager.gameDifficulty);

        EnemiesParentObject = GameObject.Find("EnemiesParent");

        m_createdCount = 0;
        m_fullLaunchCount = 0;

        // The difficulty-adjusted interval sets both the first delay and the repeat. The target is
        // named by a string, so renaming CreateEnemy stops spawning with no compile error.
        InvokeRepeating("CreateEnemy", m_launchInterval, m_launchInterval);
    }

    /// <summary>
    /// Example with an interval of 2, a cap of 10 and a 20 percent setting: the interval drops by
    /// 0.4 to 1.6, and the cap rises by 10*20/100 = 2 to 12. The cap delta casts the cap to int
    /// before the integer division.
    /// </summary>
    private void UpdateVariablesViaGameDifficulty(GameManager.GameDifficulty gameDifficulty)
    {
        float deltaLaunchInterval = 0;
        int deltaMaxCountOnScene = 0;
        int multiplayerIncreasedEnemyLife = 0;
        int playersCount = GlobalPlayersManager.Instance.InGamePlayersCount;
        switch (gameDifficulty)
        {
            case GameManager.GameDifficulty.Easy:
                deltaLaunchInterval = m_launchInterval * gameManager.EasyModeLaunchCountPercentage / 100.0f;
                deltaMaxCountOnScene = (int)m_maxCountOnScene * gameManager.EasyModeLaunchCountPercentage / 100;
                enemyLifePercentage = gameManager.EasyModeEnemyLifePercentage;
                enemySpeedPercentage = gameManager.EasyModeEnemySpeedPercentage;

                if (playersCount > 1)
                {
                    // The multiplayer tables start at two players: playersCount - 2 maps 2 players
                    // to entry 0, so each table needs an entry for every supported count above
                    // one.
                    multiplayerIncreasedEnemyLife = gameManager.EasyModeMultiplayerEnemyLifePercentage[playersCount - 2];
                }
                break;
            case GameManager.GameDifficulty.Medium:
                deltaLaunchInterval = m_launchInterval * gameManager.MediumModeLaunchCountPercentage / 100.0f;
                deltaMaxCountOnScene = (int)m_maxCountOnScene * gameManager.MediumModeLaunchCountPercentage / 100;
                enemyLifePercentage = gameManager.MediumModeEnemyLifePercentage;
                enemySpeedPercentage = gameManager.MediumModeEnemySpeedPercentage;

                if (playersCount > 1)
                {
                    multiplayerIncreasedEnemyLife = gameManager.MediumModeMultiplayerEnemyLifePercentage[playersCount - 2];
                }
                break;
            case GameManager.GameDifficulty.Hard:
                deltaLaunchInterval = m_launchInterval * gameManager.HardModeLaunchCountPercentage / 100.0f;
                deltaMaxCountOnScene = (int)m_maxCountOnScene * gameManager.HardModeLaunchCountPercentage / 100;
                enemyLifePercentage = gameManager.HardModeEnemyLifePercentage;
                enemySpeedPercentage = gameManager.HardModeEnemySpeedPercentage;
                if (playersCount > 1)
                {
                    multiplayerIncreasedEnemyLife = gameManager.HardModeMultiplayerEnemyLifePercentage[playersCount - 2];
                }
                break;
            case GameManager.GameDifficulty.Insanity:
                deltaLaunchInterval = m_launchInterval * gameManager.ExtremeModeLaunchCountPercentage / 100.0f;
                deltaMaxCountOnScene = (int)m_maxCountOnScene * gameManager.ExtremeModeLaunchCountPercentage / 100;
                enemyLifePercentage = gameManager.ExtremeModeEnemyLifePercentage;
                enemySpeedPercentage = gameManager.ExtremeModeEnemySpeedPercentage;
                if (playersCount > 1)
                {
                    multiplayerIncreasedEnemyLife = gameManager.ExtremeModeMultiplayerEnemyLifePercentage[playersCount - 2];
                }
                break;
        }

        m_maxCountOnScene += deltaMaxCountOnScene;
        m_launchInterval -= deltaLaunchInterval;
        if (playersCount > 1)
        {
            // The multiplayer bonus adds percentage points to the difficulty value, e.g. 100 plus
            // 25 gives 125.
            enemyLifePercentage += multiplayerIncreasedEnemyLife;
        }
    }

    /// <summary>
    /// Rebuilds the special spawn point list and the weighted pool, then sets m_launchCount to the
    /// pool size. Each prefab's count is its share of the base launch count, rounded by the tenths
    /// digit. Base 9 at 30 percent is 2.7, whose tenths digit 7 gives 3 entries; base 7 at 30
    /// percent is 2.1, which gives 2. A share below one still gets one entry.
    /// </summary>
    private void BuildEnemiesRandomerList(GameManager.GameDifficulty gameDifficulty)
    {
        int deltalaunchCount = 0;
        specialEnemiesSpawnPointsList = new List<Transform>();
        enemiesIndicesRandomer = new List<int>();
        int extraPerception = 0;
        int playersCount = GlobalPlayersManager.Instance.InGamePlayersCount;

        foreach (Transform child in EnemySpawnPointsArrayObject.transform)
        {
            if (child.GetComponent<EnemySpawnPoint>())
            {
                specialEnemiesSpawnPointsList.Add(child);
            }
        }

        for (int i = 0; i < m_enemyPrefabs.Length; i++)
        {
            int fullDividerDigit = 10;
            int indexAvailableCount = -1;
            int cachedCountValue = m_baseLaunchCount * m_enemiesWavePercentage[i] / 100;
            int modDeterminer = (int)Mathf.Round((m_baseLaunchCount * m_enemiesWavePercentage[i] / 100f * fullDividerDigit));
            modDeterminer = modDeterminer % fullDividerDigit;

            if (modDeterminer <= 5)
            {
                // Multiplying and dividing by ten leaves the integer floor unchanged, so this
                // equals cachedCountValue.
                indexAvailableCount = (cachedCountValue * fullDividerDigit) / fullDividerDigit;
                indexAvailableCount = indexAvailableCount == 0 ? 1 : indexAvailableCount;
            }
            else
            {
                indexAvailableCount = (cachedCountValue * fullDividerDigit) / fullDividerDigit;
                indexAvailableCount++;
            }

            // Only prefabs that are neither rocket nor bomber enemies get the difficulty bonus,
            // computed from the truncated count. For example, 7 at a 20 percent setting adds
            // 7*20/100 = 1.
            if (!m_enemyPrefabs[i].GetComponent<Enemy>().RocketEnemy && !m_enemyPrefabs[i].GetComponent<Enemy>().BomberEnemy)
            {
                switch (gameDifficulty)
                {
                    case GameManager.GameDifficulty.Easy:
                        deltalaunchCount = cachedCountValue * gameManager.EasyModeLaunchCountPercentage / 100;

                        if (playersCount > 1)
                        {
                            extraPerception = gameManager.EasyModeMultiplayerEnemyLaunchCountPercentage[playersCount - 2];
                        }
                        break;
                    case GameManager.GameDifficulty.Medium:
                        deltalaunchCount = cachedCountValue * gameManager.MediumModeLaunchCountPercentage / 100;

                        if (playersCount > 1)
                        {
                            extraPerception = gameManager.MediumMultiplayerEnemyLaunchCountPercentage[playersCount - 2];
                        }
                        break;
                    case GameManager.GameDifficulty.Hard:
                        deltalaunchCount = cachedCountValue * gameManager.HardModeLaunchCountPercentage / 100;

                        if (playersCount > 1)
                        {
                            extraPerception = gameManager.HardMultiplayerEnemyLaunchCountPercentage[playersCount - 2];
                        }
                        break;
                    case GameManager.GameDifficulty.Insanity:
                        deltalaunchCount = cachedCountValue * gameManager.ExtremeModeLaunchCountPercentage / 100;

                        if (playersCount > 1)
                        {
                            extraPerception = gameManager.ExtremeMultiplayerEnemyLaunchCountPercentage[playersCount - 2];
                        }
                        break;
                }

                indexAvailableCount += deltalaunchCount;
            }

            for (int j = 0; j < indexAvailableCount; j++)
            {
                enemiesIndicesRandomer.Add(i);
            }
        }

        // The launch total is the pool size, so it already includes the rounding and the
        // difficulty bonuses.
        m_launchCount = enemiesIndicesRandomer.Count;
    }

	void Update () {
        
	}

     /// <summary>
     /// Called by a spawned enemy through ParentEnemyLauncher. For rocket, bomber and falling
     /// enemies it clears the occupied flag on their spawn point, so another special enemy of that
     /// type can use it.
     /// </summary>
     public void ChildDied(Enemy enemy)
     {
         m_createdCount--;
         if (enemy.RocketEnemy || enemy.BomberEnemy || enemy.FallingEnemy)
         {
             if (enemy.SpawnPoint.GetComponent<EnemySpawnPoint>())
             {
                 enemy.SpawnPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = false;
             }
         }
     }

    /// <summary>
    /// Counts launches, not deaths. With m_isInfinite set, the timer keeps spawning after this
    /// turns true.
    /// </summary>
    public bool LaunchFinished()
    {
        return m_fullLaunchCount >= m_launchCount;
    }

    /// <summary>
    /// Runs on each timer tick, and the order of checks matters. A full scene only skips this tick,
    /// while reaching the launch total stops the timer unless the wave is infinite.
    /// </summary>
    private void SpawnEnemy(bool updateArea = true)
    {
        if (m_createdCount >= m_maxCountOnScene)
        {
            return;
        }
        

        if (m_fullLaunchCount >= m_launchCount && !m_isInfinite)
        {
            CancelInvoke("CreateEnemy");
            return;
        }
        

        int index = 0;
        
        // The pool only empties after every entry has been drawn. In infinite mode this refills
        // it, which also resets m_launchCount to the new pool size.
        if (enemiesIndicesRandomer.Count == 0)
        {
            BuildEnemiesRandomerList(gameManager.gameDifficulty);
        }
        // Prefabs with more entries are proportionally more likely, e.g. 3 entries out of 4 gives
        // a 75 percent chance.
        index = enemiesIndicesRandomer[UnityEngine.Random.Range(0, enemiesIndicesRandomer.Count)];

        // Fallback position is any child of the spawn point parent. Plain enemies keep it only
        // when no plain point exists, and special enemies until a matching special point replaces
        // it.
        Transform sp = EnemySpawnPointsArrayObject.transform.GetChild(Random.Range(0, EnemySpawnPointsArrayObject.transform.childCount));

        Vector3 pos = sp.position;
        Transform newSp = sp;

        Enemy tempEnemy = m_enemyPrefabs[index].GetComponent<Enemy>();

        bool isRandom = true;
        bool isSpecialEnemyType = false;
        List<Transform> availableSpecialSpawnPoints = new List<Transform>();
        // Special enemies only spawn on special points whose configured enemy is this same prefab
        // and that are not already occupied.
        if (tempEnemy.RocketEnemy || tempEnemy.BomberEnemy || tempEnemy.FallingEnemy)
        {
            isSpecialEnemyType = true;

            foreach (Transform specialPoint in specialEnemiesSpawnPointsList)
            {
                Enemy tempEnemyspecialPoint = specialPoint.GetComponent<EnemySpawnPoint>().SpecialEnemyToSpawn.GetComponent<Enemy>();
                if (!specialPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned && tempEnemyspecialPoint == tempEnemy)
                {
                    availableSpecialSpawnPoints.Add(specialPoint);
                    isRandom = false;
                }
            }
        }
        else
        {
            newSp = GetNonSpecialEnemySpawnPoint();
            if (newSp) pos = newSp.position;
        }

        // With no free matching special point, this tick is skipped without counting or removing
        // the pool entry, so the same enemy can be drawn again later.
        if (isRandom && isSpecialEnemyType) return;

        if (availableSpecialSpawnPoints.Count != 0)
        {
            Transform availableSp = availableSpecialSpawnPoints[UnityEngine.Random.Range(0, availableSpecialSpawnPoints.Count)];
            if (tempEnemy.RocketEnemy || tempEnemy.BomberEnemy)
            {
                // Rocket and bomber enemies also wait out the chosen point's cooldown, and the
                // pool entry is kept.
                if (availableSp.gameObject.GetComponent<EnemySpawnPoint>().SpawnPointCooldown) return;
            }
            
            // The point stays occupied until ChildDied clears the flag.
            availableSp.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = true;
            pos = availableSp.position;
            newSp = availableSp;
        }

        GameObject newEnemy = Instantiate(m_enemyPrefabs[index],
                                   pos,
                                   Quaternion.identity) as GameObject;

        Enemy newEnemyScript = newEnemy.GetComponent<Enemy>();

        newEnemyScript.ParentEnemyLauncher = this;
        newEnemyScript.SpawnPoint = newSp;

        // The override is indexed by prefab index, so a non-empty array must cover every prefab.
        if (EnemyLivesinWave.Length > 0 && EnemyLivesinWave[index] > 0)
        {
            newEnemyScript.RefreshLife(EnemyLivesinWave[index]);
        }
        // Percentages are applied after any override, so the difficulty also scales an overridden
        // life.
        newEnemyScript.RefreshLifeWithPercentage(enemyLifePercentage);
        newEnemyScript.RefreshMovespeedWithnewPercentage(enemySpeedPercentage);

        newEnemy.transform.SetParent(EnemiesParentObject.transform);
        newEnemy.transform.position = pos;
        m_createdCount++;
        m_fullLaunchCount++;
        // List.Remove deletes one occurrence of the prefab index, lowering that prefab's remaining
        // weight by one.
        enemiesIndicesRandomer.Remove(index);
    }

    /// <summary>
    /// Returns a random child of the spawn point parent that has no EnemySpawnPoint component, or
    /// null when every child has one.
    /// </summary>
    private Transform GetNonSpecialEnemySpawnPoint()
    {
        Transform nonSpecialEnemySpawnPoint = null;
        List<Transform> availableNonSpecialSpawnPoints = new List<Transform>();
        foreach(Transform child in EnemySpawnPointsArrayObject.transform) 
        {
            if (!child.GetComponent<EnemySpawnPoint>())
            {
                availableNonSpecialSpawnPoints.Add(child);
            }
        }

        int count = availableNonSpecialSpawnPoints.Count > 0 ? availableNonSpecialSpawnPoints.Count : 0;
        if (count != 0)
        {
            nonSpecialEnemySpawnPoint = availableNonSpecialSpawnPoints[UnityEngine.Random.Range(0, count)];
        }

        return nonSpecialEnemySpawnPoint;
    }

    /// <summary>
    /// Public target that InvokeRepeating calls by name.
    /// </summary>
    public void CreateEnemy()
    {
        SpawnEnemy();	
    }

    /// <summary>
    /// The repeating call is cancelled before the toggle, so OnEnable (which resets the counts,
    /// rebuilds the pool and restarts the timer) does not leave two timers running.
    /// </summary>
    public void RestartEnemyLauncher()
    {
        enabled = false;
        CancelInvoke("CreateEnemy");
        m_createdCount = 0;
        m_fullLaunchCount = 0;
        enabled = true;
    }
}
