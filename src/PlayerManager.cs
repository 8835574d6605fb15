/*
 * Steers the player. Update turns it and sets its speed from the left and right button flags, and
 * FixedUpdate sets the Rigidbody2D velocity along the transform's right axis. Start copies the
 * tuning values from Database. Holding a turn button builds angle and switches to deceleration at
 * the turn limit; releasing it resets the angle and restores acceleration. Each score change
 * raises both the speed floor and the ceiling by scoreSpeed.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    private static PlayerManager instance;

    [SerializeField]
    public Transform player;
    [SerializeField]
    public Rigidbody2D player_rb;
    [SerializeField]
    public float speed = 5.0f;
    [SerializeField]
    public float accel = 0.1f;
    [SerializeField]
    public float decel = 0.1f;
    [SerializeField]
    public float r_speed = 0.01f;
    [SerializeField]
    public float scoreSpeed = 5.0f;
    public float maxMoveSpeed = 5.0f;
    public float maxRotationSpeed = 1.0f;
    public float rotate;
    public float rotate_sum;
    public float playerAccel;
    public float playerSpeed;
    private int score;
    private Vector3 target;
    public float angle = 0f;
    public float x = 0f;
    public float y = 0f;
    public bool f_Left = false;
    public bool f_Right = false;
    public float deltaTime;
    public float getTime;

    public static PlayerManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Start()
    {
        SetPlayerData();
        playerSpeed = speed;
        playerAccel = accel;
    }

    // Update is called once per frame
    void Update()
    {
        RotatePlayer();
        SpeedController();
    }

    void FixedUpdate()
    {
        MovePlayer();
    }

    void RotatePlayer()
    {
        if (f_Left)
        {
            // angle grows by r_speed per frame, and the turn applied is angle*r_speed degrees.
            // With r_speed 0.5 and a limit of 1 the turn is 0.25, then 0.5, and then the clamp at
            // 1 switches acceleration to deceleration.
            angle += r_speed;
            if (angle > maxRotationSpeed)
            {
                angle = maxRotationSpeed;
                playerAccel = -Mathf.Abs(decel);
            }
        }
        // Holding both buttons adds and subtracts the same step, so angle stays where it is.
        if (f_Right)
        {
            angle -= r_speed;
            if (angle < -maxRotationSpeed)
            {
                angle = -maxRotationSpeed;
                playerAccel = -Mathf.Abs(decel);
            }
        }

        player.Rotate(0, 0, angle * r_speed);
        rotate = angle * r_speed;
        rotate_sum += rotate;
        // Database.PlayerRotate holds the total turn applied since start.
        Database.PlayerRotate = rotate_sum;
    }

    void SpeedController()
    {
        // score caches the last Database.PlayerScore seen, so SetMaxSpeed runs once per change
        // rather than every frame.
        if (Database.PlayerScore != score)
        {
            SetMaxSpeed();
        }
        deltaTime = Time.time - getTime;
        playerSpeed = playerSpeed + playerAccel;

        // playerSpeed stays between speed and maxMoveSpeed, and while decelerating it settles at
        // speed.
        if (playerSpeed > maxMoveSpeed)
        {
            playerSpeed = maxMoveSpeed;
        }
        else if (playerSpeed < speed)
        {
            playerSpeed = speed;
        }
        Database.PlayerSpeed = playerSpeed;
    }

    void MovePlayer()
    {
        // Velocity is assigned, not added to, so the movement comes only from playerSpeed.
        player_rb.velocity = player.right * playerSpeed;
    }

    public void OnLeftButtonDown()
    {
        f_Left = true;
        getTime = Time.time;
    }

    public void OnRightButtonDown()
    {
        f_Right = true;
        getTime = Time.time;
    }

    public void OnLeftButtonUp()
    {
        f_Left = false;
        angle = 0;
        playerAccel = Mathf.Abs(accel);
        getTime = Time.time;
    }

    public void OnRightButtonUp()
    {
        f_Right = false;
        angle = 0;
        playerAccel = Mathf.Abs(accel);
        getTime = Time.time;
    }

    void SetMaxSpeed()
    {
        maxMoveSpeed += scoreSpeed;
        Database.MaxMoveSpeed = maxMoveSpeed;
        speed += scoreSpeed;
        score = Database.PlayerScore;
    }

    void SetPlayerData()
    {
        speed = Database.Speed;
        r_speed = Database.Weight_Speed;
        accel = Database.Accel;
        decel = Database.Decel;
        maxMoveSpeed = Database.MaxMoveSpeed;
        maxRotationSpeed = Database.MaxRotationSpeed;
        scoreSpeed = Database.ScoreCount;
    }
}
