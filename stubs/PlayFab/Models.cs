// Stand-in for the PlayFab SDK (PlayFab.ClientModels, PlayFab.EntityModels): the requests and results the game uses.
using System.Collections.Generic;

namespace PlayFab.EntityModels
{
    /// <summary>
    /// Only title_player_account exists here; PlayFab's EntityTypes also has other types, such as
    /// title and character.
    /// </summary>
    public enum EntityTypes
    {
        title_player_account
    }

    public class EntityKey
    {
        public string Id;
        public EntityTypes? Type;
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithGoogleAccountRequest
    {
        public string TitleId;
        public string ServerAuthCode;
        public bool? CreateAccount;
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
        public string Email;
    }

    public class EntityTokenResponse
    {
        public EntityModels.EntityKey Entity;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public EntityTokenResponse EntityToken;
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserData;
        public bool GetUserVirtualCurrency;
        public bool GetPlayerStatistics;
    }

    public class GetPlayerCombinedInfoRequest
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, int> UserVirtualCurrency;
        public List<StatisticValue> PlayerStatistics;
    }

    public class GetPlayerCombinedInfoResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetCatalogItemsRequest
    {
        public string CatalogVersion;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class AddUserVirtualCurrencyRequest
    {
        public int Amount;
        public string VirtualCurrency;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public int Amount;
        public string VirtualCurrency;
    }

    /// <summary>
    /// PlayFab's result also gives the currency code and the change; this stub gives only the id
    /// and the balance.
    /// </summary>
    public class ModifyUserVirtualCurrencyResult
    {
        public string PlayFabId;
        public int Balance;
    }
}
