/*
 * Handles the player's trigger contacts: picking up a coin, dying on an enemy or on the outline,
 * and cashing in a carried coin at the base. Whether a coin is carried lives in
 * Database.GetCoinStatus, which Update copies onto the coin child object every frame. A delivery
 * spawns the next coin, clears all enemies and shortens the enemy spawn interval through
 * SpawnManager.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    [SerializeField] GameObject pt_Death;
    [SerializeField] GameObject coin;

    // Update is called once per frame
    void Update()
    {
        if (Database.GetCoinStatus)
        {
            coin.SetActive(true);
        }
        else
        {
            coin.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Coin"))
        {
            // This must run before Destroy, because the coin's sibling index under its parent is
            // used as its slot in SpawnManager's coin list.
            SpawnManager.RemoveCoinArray(col.gameObject.transform.GetSiblingIndex());
            TrackerManager.coinOnFlag = false;

            Database.GetCoinStatus = true;
            Destroy(col.gameObject);
        }
        else if (col.CompareTag("Enemy"))
        {
            // Enemy and OutLine hits share this death sequence: clearing GameStartFlag stops
            // spawning and tracking, and the particle object is moved to the player before it is
            // shown and played.
            Database.GameStartFlag = false;
            GameManager.playerDeath = true;
            pt_Death.GetComponent<Transform>().position = this.transform.position;
            pt_Death.SetActive(true);
            pt_Death.GetComponent<ParticleSystem>().Play(true);
        }
        else if (col.CompareTag("Base"))
        {
            // Only a carried coin is cashed in; touching the base empty-handed does nothing.
            if (Database.GetCoinStatus == true)
            {
                Database.GetCoinStatus = false;
                SpawnManager.SpawnCoins();
                SpawnManager.RemoveEnemyArrayAll();
                OverClockManager.AddGauge(0.3f);
                Database.PlayerCoin += Database.CoinCount;
                // A lower frame count means enemies spawn more often, and the clamp keeps it from
                // going below the floor; for example, 60 frames minus 5 per delivery reaches a
                // floor of 30 after six deliveries.
                SpawnManager.enemySpawnRateFrame -= Database.EnemySpawnRateIncrease;
                if (SpawnManager.enemySpawnRateFrame < Database.MaxEnemySpawnRateIncrease)
                {
                    SpawnManager.enemySpawnRateFrame = Database.MaxEnemySpawnRateIncrease;
                }

            }
        }
        else if (col.CompareTag("OutLine"))
        {
            Debug.Log("Out");
            Database.GameStartFlag = false;
            GameManager.playerDeath = true;
            pt_Death.GetComponent<Transform>().position = this.transform.position;
            pt_Death.SetActive(true);
            pt_Death.GetComponent<ParticleSystem>().Play(true);

        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {

    }
}
