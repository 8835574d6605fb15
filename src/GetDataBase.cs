/*
 * Base for PlayFab reads; a method that is not overridden does nothing and never calls back.
 */
using System;
using PlayFab.ClientModels;

public abstract class GetDataBase
{
    public virtual void GetAccountInfoData(Action<GetPlayerCombinedInfoResult> callback)
    {
    }

    public virtual void GetCatalogData(Action<GetCatalogItemsResult> callback)
    {
    }
}
