/*
 * Writes one value to the HighScores statistic of the signed-in player. GameManager builds it with
 * the round score only when that score beats Database.HighScore, and continues in the success
 * callback.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class UpdatingStatisticsData : UpdateDataBase
{
    private int highScore;

    public UpdatingStatisticsData(int highScore)
    {
        this.highScore = highScore;
    }

    public override void UpdateStatisticData(Action<UpdatePlayerStatisticsResult> callback)
    {
        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate>
            {
                new StatisticUpdate { StatisticName = GameConstants.STAT_HIGHSCORES, Value = highScore }
            }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(request, callback, GameFunctions.OnAPIError);
    }
}
