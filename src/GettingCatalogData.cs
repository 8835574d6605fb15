/*
 * Fetches the catalog of the version given at construction; success goes to the callback, errors
 * to GameFunctions.OnAPIError.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

public class GettingCatalogData : GetDataBase
{
    private string catalogVersion;

    public GettingCatalogData(string catalogVersion)
    {
        this.catalogVersion = catalogVersion;
    }

    public override void GetCatalogData(Action<GetCatalogItemsResult> callback)
    {
        GetCatalogItemsRequest request = new GetCatalogItemsRequest { CatalogVersion = catalogVersion };
        PlayFabClientAPI.GetCatalogItems(request, callback, GameFunctions.OnAPIError);
    }
}
