/*
 * Runs a round's bookkeeping: Start resets the shared round fields in Database, and Update waits
 * for the static playerDeath flag. On death, if the score beats the stored high score, it posts
 * the score as the new high score first. It then adds the round's coins, re-reads the account and
 * loads the main scene, each step running in the previous step's success callback.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives the scene; Start clears it for each round.
    /// </summary>
    public static bool playerDeath;
    private bool roundOver;

    void Start()
    {
        Database.GameStartFlag = true;
        playerDeath = false;
        Database.PlayerScore = 0;
        Database.PlayerCoin = 0;
        Database.OverClockFlag = false;
        Database.OverClockGaugeFlag = true;
    }

    void Update()
    {
        if (playerDeath && !roundOver)
        {
            // Set at once, so later frames send nothing again while the calls are still pending.
            roundOver = true;
            if (Database.PlayerScore > Database.HighScore)
            {
                UpdateDataBase statistics_class = new UpdatingStatisticsData(Database.PlayerScore);
                statistics_class.UpdateStatisticData((UpdatePlayerStatisticsResult _result) => AddCoin2Server());
            }
            else
            {
                AddCoin2Server();
            }
        }
    }

    // The round's coins go to the account, then the main screen shows the new values
    void AddCoin2Server()
    {
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest
        {
            Amount = Database.PlayerCoin,
            VirtualCurrency = GameConstants.CURRENCY_COIN
        };
        PlayFabClientAPI.AddUserVirtualCurrency(request, (ModifyUserVirtualCurrencyResult result) =>
        {
            GetDataBase get_class = new GettingAccountInfoData(result.PlayFabId);
            get_class.GetAccountInfoData((GetPlayerCombinedInfoResult _result) =>
            {
                Database.Info = _result.InfoResultPayload;
                SceneManager.LoadScene(GameConstants.SCENE_MAIN);
            });
        }, GameFunctions.OnAPIError);
    }
}
