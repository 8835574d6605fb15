/*
 * Provides a tuning screen. Start writes each Database value into its InputField, and
 * ClickGameStart parses the assigned Text references back into Database and then loads the game
 * scene. SetPlayerData reads only the Text references; the InputFields are only written to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingManager : MonoBehaviour
{
    private static SettingManager instance;

    [SerializeField]
    private Text 
        speed,
        r_Speed,
        accel,
        decel,
        maxMoveSpeed,
        maxRotationSpeed,
        scoreSpeed,
        enemySpeed,
        enemyRate,
        enemyMaxSpeed,
        enemySpawnRate,
        enemySpawnRateIncrease,
        maxEnemySpawnRateIncrease;

    [SerializeField]
    private InputField
        in_speed,
        in_r_Speed,
        in_accel,
        in_decel,
        in_maxMoveSpeed,
        in_maxRotationSpeed,
        in_scoreSpeed,
        in_Enemyspeed,
        in_EnemyRate,
        in_EnemyMaxspeed,
        in_EnemySpawnRate,
        in_EnemySpawnRateIncrease,
        in_MaxEnemySpawnRateIncrease;

    [SerializeField]
    private Button btnGameStart;

    public static SettingManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Start()
    {
        // string.Format uses the current culture, so decimal separators match what float.Parse
        // expects on the same device.
        in_speed.text = string.Format("{0}", Database.Speed);
        in_r_Speed.text = string.Format("{0}", Database.Weight_Speed);
        in_accel.text = string.Format("{0}", Database.Accel);
        in_decel.text = string.Format("{0}", Database.Decel);
        in_maxMoveSpeed.text = string.Format("{0}", Database.MaxMoveSpeed);
        in_maxRotationSpeed.text = string.Format("{0}", Database.MaxRotationSpeed);
        in_scoreSpeed.text = string.Format("{0}", Database.ScoreCount);
        in_Enemyspeed.text = string.Format("{0}", Database.EnemySpeed);
        in_EnemyRate.text = string.Format("{0}", Database.EnemyRate);
        in_EnemyMaxspeed.text = string.Format("{0}", Database.EnemyMaxSpeed);
        in_EnemySpawnRate.text = string.Format("{0}", Database.EnemySpawnRate);
        in_EnemySpawnRateIncrease.text = string.Format("{0}", Database.EnemySpawnRateIncrease);
        in_MaxEnemySpawnRateIncrease.text = string.Format("{0}", Database.MaxEnemySpawnRateIncrease);
    }

    void SetPlayerData()
    {
        // Each parse throws on empty or non-numeric text, which leaves the earlier values already
        // written and skips the scene load.
        Database.Speed = float.Parse(speed.text);
        Database.Weight_Speed = float.Parse(r_Speed.text);
        Database.Accel = float.Parse(accel.text);
        Database.Decel = float.Parse(decel.text);
        Database.MaxMoveSpeed = float.Parse(maxMoveSpeed.text);
        Database.MaxRotationSpeed = float.Parse(maxRotationSpeed.text);
        Database.ScoreCount = float.Parse(scoreSpeed.text);
        Database.EnemySpeed = float.Parse(enemySpeed.text);
        Database.EnemyRate = float.Parse(enemyRate.text);
        Database.EnemyMaxSpeed = float.Parse(enemyMaxSpeed.text);
        // The three spawn-rate values use int.Parse, so text such as 1.5 throws here.
        Database.EnemySpawnRate = int.Parse(enemySpawnRate.text);
        Database.EnemySpawnRateIncrease = int.Parse(enemySpawnRateIncrease.text);
        Database.MaxEnemySpawnRateIncrease = int.Parse(maxEnemySpawnRateIncrease.text);
    }

    public void ClickGameStart()
    {
        // Parsing runs before the load, so a parse failure keeps the player on this screen.
        SetPlayerData();
        // The settings reach the game scene only through Database's static members, which remain
        // after the scene change.
        SceneManager.LoadScene(GameConstants.SCENE_GAME);
    }
}
