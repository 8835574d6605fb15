/*
 * Has a 2D trigger-exit callback whose body is empty, so leaving a trigger has no effect.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    private void OnTriggerExit2D(Collider2D col)
    {
    }
}
