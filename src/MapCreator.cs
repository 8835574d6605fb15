/*
 * Builds a ring of copies of block at Start, parented under blockParent, centred on the world
 * origin in the XY plane, with map_Gap as the angle in degrees between neighbours and map_Radian
 * as the ring's radius.
 */
using UnityEngine;

public class MapCreator : MonoBehaviour
{
    [SerializeField] private GameObject block;
    [SerializeField] private Transform blockParent;

    public float map_Radian;
    public float map_Gap;

    int blockCount;

    // Start is called before the first frame update
    void Start()
    {
        SetBlocks();
    }

    void SetBlocks()
    {
        // The count is truncated: a gap of 7 gives (int)51.43 = 51 blocks, the last at 350°, so
        // the final step back to 0° is 10° wide.
        blockCount = (int)(360 / map_Gap);
        for (int i = 0; i < blockCount; i++)
        {
            GameObject temp = Instantiate(block, SetBlockPosition(i), transform.rotation);
            temp.transform.parent = blockParent;
        }
    }

    Vector3 SetBlockPosition(int count)
    {
        Vector3 tempPosition = new Vector3(0, 0, 0);

        float temp_Degree = map_Gap * count;

        // Degrees are converted to radians for Cos and Sin; radius 5, gap 10 and count 9 give 90°
        // and about (0, 5, 0).
        tempPosition = new Vector3(map_Radian * Mathf.Cos(temp_Degree * Mathf.Deg2Rad), map_Radian * Mathf.Sin(temp_Degree * Mathf.Deg2Rad), 0);
        return tempPosition;
    }
}
