/*
 * Writes the CardIndex and Price user-data entries of the signed-in player, both as strings, since
 * PlayFab user data holds string values. Keys not in the request stay as they are. Success goes to
 * the callback, errors to GameFunctions.OnAPIError.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class UpdatingUserSetupData : UpdateDataBase
{
    private string cardIndex;
    private string price;

    public UpdatingUserSetupData(string cardIndex, string price)
    {
        this.cardIndex = cardIndex;
        this.price = price;
    }

    public override void UpdateUserData(Action<UpdateUserDataResult> callback)
    {
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                { GameConstants.DATA_CARDINDEX, cardIndex },
                { GameConstants.DATA_PRICE, price }
            }
        };
        PlayFabClientAPI.UpdateUserData(request, callback, GameFunctions.OnAPIError);
    }
}
