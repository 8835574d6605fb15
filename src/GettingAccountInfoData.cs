/*
 * Reads one player's combined info for the id given at construction, asking for user data, virtual
 * currencies and statistics. The callback runs only on success; errors go to
 * GameFunctions.OnAPIError.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

public class GettingAccountInfoData : GetDataBase
{
    private string playFabId;

    public GettingAccountInfoData(string playFabId)
    {
        this.playFabId = playFabId;
    }

    public override void GetAccountInfoData(Action<GetPlayerCombinedInfoResult> callback)
    {
        GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest
        {
            PlayFabId = playFabId,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
            {
                GetUserData = true,
                GetUserVirtualCurrency = true,
                GetPlayerStatistics = true
            }
        };
        PlayFabClientAPI.GetPlayerCombinedInfo(request, callback, GameFunctions.OnAPIError);
    }
}
