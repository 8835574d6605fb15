/*
 * Rotates this object toward a target chosen by the target string and shows its tracker object
 * only while the player is at least range away from that target. "Coin" and "Base" targets are
 * found by tag, while "Enemy" trackers find their enemy through SpawnManager by their own sibling
 * index, which SpawnManager keeps equal to the enemy's list slot. Nothing runs until
 * Database.GameStartFlag is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrackerManager : MonoBehaviour
{
    [SerializeField] public string target;

    // Player Position
    public Transform player;

    // Tracker
    [SerializeField] public GameObject tracker;

    // Range
    public float range;

    // angle
    public float angle;

    // Target Position
    public Vector2 TempPosition;

    /// <summary>
    /// SpawnManager sets this static flag when a coin spawns, and PlayerScript clears it on pickup;
    /// coin trackers rotate only while it is set.
    /// </summary>
    public static bool coinOnFlag = false;

    // Start is called before the first frame update
    void Start()
    {
        // An object tagged Player must exist at Start; the tracker object stays hidden until the
        // first SetTrackerStatus call.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        tracker.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Database.GameStartFlag)
        {
            // A coin tracker keeps its last rotation while no coin is on the field; trackers for
            // other targets rotate every frame.
            if (target == "Coin")
            {
                if (coinOnFlag)
                    RotateTracker();
            }
            else
            {
                RotateTracker();
            }
            SetTrackerStatus();
        }
    }

    // RotateTracker
    void RotateTracker()
    {

        // Get Target Position and Player Position
        Vector2 dir = GetTargetPosition() - (Vector2)transform.position;

        // Get Angle
        angle = Vector2.Angle(dir, Vector2.right);

        // Vector2.Angle is unsigned (0 to 180), so a target below gets a negated angle; for
        // example, dir (1, -1) gives 45, which becomes -45.
        if (dir.y < 0)
            angle = -angle;

        // Set Rotation
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    // Get Target Position
    Vector2 GetTargetPosition()
    {
        if (target == "Enemy")
        {
            GameObject temp_Enemy = SpawnManager.FindEnemy(this.gameObject.transform.GetSiblingIndex());

            TempPosition = temp_Enemy.transform.position;
            return TempPosition;
        }
        else
        {
            // If several objects share the tag, FindWithTag returns only one of them.
            GameObject temp = GameObject.FindWithTag(target);

            TempPosition = temp.transform.position;
            return TempPosition;
        }
    }

    Vector2 GetBasePosition()
    {

        Vector3 temp = GameObject.FindWithTag("Base").transform.position;

        return temp;
    }

    Vector2 GetCoinPosition()
    {

        Vector3 temp = GameObject.FindWithTag("Coin").transform.position;

        return temp;
    }

    // Set Tracker Status
    void SetTrackerStatus()
    {
        if (target == "Base")
        {
            // Distance is measured from the player, not from this object, and the tracker object
            // hides once the player is within range.
            float distance = Vector2.Distance(GetBasePosition(), player.transform.position);
            if (distance < range)
            {

                tracker.SetActive(false);
            }
            else
            {
                tracker.SetActive(true);
            }
        }
        else if (target == "Coin")
        {
            // While a coin is carried there is nothing to fetch, so the coin tracker stays hidden
            // regardless of distance.
            if (Database.GetCoinStatus == false)
            {

                float distance = Vector2.Distance(GetCoinPosition(), player.transform.position);
                if (distance < range)
                {

                    tracker.SetActive(false);
                }
                else
                {
                    tracker.SetActive(true);
                }
            }
            else
            {
                tracker.SetActive(false);
            }
        }
        else if (target == "Enemy")
        {
            float distance = Vector2.Distance(SpawnManager.FindEnemy(this.gameObject.transform.GetSiblingIndex()).transform.position, player.transform.position);
            if (distance < range)
            {

                tracker.SetActive(false);
            }
            else
            {
                tracker.SetActive(true);
            }
        }
    }
}
