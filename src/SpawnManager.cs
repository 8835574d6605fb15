/*
 * Spawns and tracks the coin and enemy objects and exposes a static instance so that other scripts
 * can call its static helpers. Each enemy is paired with a tracker at the same position in
 * Enemy_Trackers, and other scripts look up entries in these lists and in Coins by the objects'
 * sibling index, so removal has to keep list order and hierarchy order aligned. While the game
 * runs, Update moves the enemy spawner toward the coin spawn target and counts frames, and it
 * spawns an enemy whenever the count reaches enemySpawnRateFrame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake, so the static helpers work only after a SpawnManager has awoken; if
    /// several exist, the last one to wake is kept.
    /// </summary>
    private static SpawnManager instance = null;
    public static SpawnManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    [SerializeField] public GameObject player;

    [SerializeField] public GameObject spawnerTarget_Coin;
    [SerializeField] public GameObject spawner_Coin;
    public int coin_MaxCount = 10;
    [SerializeField] public GameObject coin;
    [SerializeField] private List<GameObject> Coins;
    [SerializeField] private Transform coinsParent;
    public float coin_Time;
    public float coin_Rate;
    public float coin_Range;
    public static int coin_SpawnedCount;
    public float coin_Variance;
    public float coin_RandomRange;


    [SerializeField] public GameObject spawner_Enemy;
    [SerializeField] public GameObject spawner_Enemy_Tracker;

    public int enemy_MaxCount = 10;
    [SerializeField] public GameObject enemy;
    [SerializeField] public GameObject enemy_Tracker;
    [SerializeField] private GameObject pt_EnemyDeath;
    [SerializeField] private List<GameObject> Enemies;
    [SerializeField] private List<GameObject> Enemy_Trackers;
    [SerializeField] private Transform enemiesParent;
    public float enemy_Time;
    public float enemy_Rate;
    public float enemy_Range;
    public static int enemy_SpawnedCount;

    public bool spawnFlag = true;
    private int whileCounter;
    int rndAngle;
    int Frame;
    /// <summary>
    /// It is static so that PlayerScript can shorten it on each delivery, and Start resets it from
    /// Database.EnemySpawnRate.
    /// </summary>
    public static int enemySpawnRateFrame;
    public int enemySpawnRateIncrease;

    void Awake()
    {
        if (this != instance)
            instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        enemySpawnRateFrame = Database.EnemySpawnRate;
        SpawnCoins();
    }

    // Update is called once per frame
    void Update()
    {
        if (Database.GameStartFlag == true)
        {
            SetSpawner();
            SpawnRateManager();
        }
    }

    private void SpawnRateManager()
    {
        // Frames are counted only when timeScale is exactly 1, so a pause (scale 0) or any other
        // scale stops the spawn clock.
        if (Time.timeScale == 1)
        {
            Frame++;
            if (Database.OverClockFlag == false)
            {
                if (enemySpawnRateFrame <= Frame)
                {
                    SpawnEnemies();
                    Frame = 0;
                }
            }
            else
            {
                // During overclock the threshold is scaled by both factors; for example, 60 frames
                // × 1.5 × 0.5 means a spawn every 45 frames.
                if (enemySpawnRateFrame * Database.OverClock * GameConstants.DEFAULT_OVERCLOCK <= Frame)
                {
                    SpawnEnemies();
                    Frame = 0;
                }
            }
        }
    }

    private void SetSpawner()
    {
        // The spawner moves at most 100 units per second toward the target, so it follows the
        // target over several frames instead of jumping to it.
        spawner_Enemy.transform.position = Vector3.MoveTowards(spawner_Enemy.transform.position, GetTarget(), 100 * Time.deltaTime);

    }

    private Vector3 GetTarget()
    {
        // z is forced to 0 so that the spawner stays in the 2D plane.
        Vector3 targetPos = new Vector3(spawnerTarget_Coin.transform.position.x, spawnerTarget_Coin.transform.position.y, 0);
        return targetPos;
    }

    public static void PlayerDead()
    {

    }


    //CoinFuction
    public static void RemoveCoinArray(int index)
    {
        // The index is the coin's sibling index, which matches its list slot only while the list
        // and the hierarchy change in the same order.
        Instance.Coins.RemoveAt(index);
    }

    public static void RemoveCoinArrayAll()
    {
        Instance.Coins.Clear();
    }

    /// <summary>
    /// A coin is added only while fewer than coin_MaxCount exist; otherwise nothing happens, and
    /// GetCoinStatus and coinOnFlag are left unchanged.
    /// </summary>
    public static void SpawnCoins()
    {
        if (instance.Coins.Count < instance.coin_MaxCount)
        {
            GameObject temp = Instantiate(instance.coin, instance.SetSpawnPosition(instance.spawner_Coin.transform.localPosition), instance.spawner_Coin.transform.rotation);
            Database.GetCoinStatus = false;
            temp.transform.parent = instance.coinsParent;
            instance.Coins.Add(temp);
            // This tells the coin tracker that it has a target to point at.
            TrackerManager.coinOnFlag = true;
        }

    }


    /// <summary>
    /// Returns the coin spawner's world position plus an offset of length coin_Range, with the
    /// direction taken from rndAngle through Cos and Sin and with z set to 0.
    /// </summary>
    Vector3 SetSpawnPosition(Vector3 currentPos)
    {
        Vector3 tempPosition = new Vector3(0, 0, 0);

        // Integer Random.Range excludes its upper bound, so this yields 0 to 358; the field is
        // shared with enemy spawning.
        rndAngle = Random.Range(0, 359);
        float X = Mathf.Cos(rndAngle) * coin_Range;
        float Y = Mathf.Sin(rndAngle) * coin_Range;
        tempPosition = new Vector3(spawner_Coin.transform.position.x + X, spawner_Coin.transform.position.y + Y, 0);

        return tempPosition;
    }

    //Enemy
    public static void RemoveEnemyArray(int index)
    {
        // The enemy and the tracker at the same index are destroyed together so that both lists
        // stay the same length and stay paired.
        GameObject tempEnemy = Instance.Enemies[index];

        // The death effect is created at the enemy's pose before the enemy goes, and it removes
        // itself 3 seconds later.
        GameObject tempEnemyDeath = Instantiate(instance.pt_EnemyDeath, tempEnemy.transform.position, tempEnemy.transform.rotation);
        Destroy(tempEnemy);
        // Out of the hierarchy at once, so that sibling indices match the lists again within this frame
        tempEnemy.transform.parent = null;

        GameObject tempEnemyTracker = Instance.Enemy_Trackers[index];
        Destroy(tempEnemyTracker);
        tempEnemyTracker.transform.parent = null;

        Destroy(tempEnemyDeath, 3f);
        // Both lists shrink at the same index, which shifts later entries down by one, just as
        // unparenting shifted their sibling indices.
        Instance.Enemies.RemoveAt(index);
        Instance.Enemy_Trackers.RemoveAt(index);

    }

    public static void RemoveEnemyArrayAll()
    {
        // Unlike the single removal, nothing is unparented here, because both lists are emptied
        // right after the loop.
        for (int i = 0; i < Instance.Enemies.Count; i++)
        {
            GameObject tempEnemy = Instance.Enemies[i];
            GameObject tempEnemy_Tracker = Instance.Enemy_Trackers[i];

            GameObject tempEnemyDeath = Instantiate(instance.pt_EnemyDeath, tempEnemy.transform.position, tempEnemy.transform.rotation);
            Destroy(tempEnemy);
            Destroy(tempEnemyDeath, 3f);
            Destroy(tempEnemy_Tracker);

            // Score is added only while the game runs; for example, 3 enemies with ScoreCount 2
            // add 60 points.
            if (Database.GameStartFlag == true)
                Database.PlayerScore += (int)(10 * Database.ScoreCount);
        }
        Instance.Enemies.Clear();
        Instance.Enemy_Trackers.Clear();
    }

    public void SpawnEnemies()
    {

        // The enemy and its tracker are each appended last, so they get the same list index;
        // TrackerManager and MapSctipt rely on the sibling index matching that index.
        GameObject temp = Instantiate(enemy, SetEnemySpawnPosition(spawner_Enemy.transform.localPosition), instance.spawner_Enemy.transform.rotation);
        temp.transform.parent = enemiesParent;
        Enemies.Add(temp);

        GameObject temp2 = Instantiate(enemy_Tracker, instance.spawner_Enemy_Tracker.transform.position, instance.spawner_Enemy_Tracker.transform.rotation);
        temp2.transform.parent = spawner_Enemy_Tracker.transform;
        Enemy_Trackers.Add(temp2);
    }

    /// <summary>
    /// Draws a point at distance enemy_Range from the player and redraws it until the point lies
    /// within 9.5 units of the world origin.
    /// </summary>
    Vector3 SetEnemySpawnPosition(Vector3 currentPos)
    {
        bool flag = false;
        Vector3 tempPosition = new Vector3(0, 0, 0);

        while (flag == false)
        {
            rndAngle = Random.Range(0, 359);
            float X, Y;
            X = player.transform.position.x + Mathf.Cos(rndAngle) * enemy_Range;
            Y = player.transform.position.y + Mathf.Sin(rndAngle) * enemy_Range;


            if (Mathf.Sqrt(X * X + Y * Y) < 9.5) //맵 안에 소환됬는지 확인
            {
                tempPosition = new Vector3(X, Y, 0);
                flag = true;
            }
            else
            {
                Debug.Log("SpawnEnemyAgain");
            }
        }
        return tempPosition;
    }

    /// <summary>
    /// Maps rndAngle to a z rotation: 0 gives 0, 90 gives -90 + 180 = 90, and 200 gives -20 + 180 =
    /// 160.
    /// </summary>
    void SetEnemySpawnRotation(GameObject temp)
    {
        float tempAngle = 0;
        if (rndAngle <= 180)
        {
            tempAngle = -1 * (180 - rndAngle);
        }
        else if (rndAngle > 180)
        {
            tempAngle = 180 - rndAngle;
        }
        temp.transform.rotation = Quaternion.Euler(0, 0, tempAngle + 180);
    }

    /// <summary>
    /// The index is a tracker's sibling index, which pairs the tracker with the enemy in the same
    /// list slot; an index past the end throws.
    /// </summary>
    public static GameObject FindEnemy(int i)
    {
        GameObject tempEnemy = Instance.Enemies[i];
        return tempEnemy;
    }
}
