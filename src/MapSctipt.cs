/*
 * Enemies touching this trigger are removed through SpawnManager, with their sibling index used as
 * their list slot.
 */
using UnityEngine;

public class MapSctipt : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            SpawnManager.RemoveEnemyArray(col.gameObject.transform.GetSiblingIndex());
        }
    }
}
