// Stand-in for the PlayFab service and its client API (PlayFab): a small server that keeps players (in memory, or
// in the JSON file named by PLAYFAB_DATA) and serves the catalog file that ships with the game. It answers at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = "";
    }

    public class PlayFabError
    {
        public string ErrorMessage;

        /// <summary>
        /// Only the message, unlike PlayFab's report, which also includes the error's details.
        /// </summary>
        public string GenerateErrorReport() => ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        public class Player
        {
            public string PlayFabId, Username, Email, Password, GoogleAccount;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Currency = new Dictionary<string, int>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        private static readonly string path = Environment.GetEnvironmentVariable("PLAYFAB_DATA");
        private static readonly List<Player> players = File.Exists(path) ? JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(path), json) : new List<Player>();
        private static Player current;

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Player player = players.FirstOrDefault(p => p.Username == request.Username);
            if (player == null || player.Password != request.Password)
            {
                errorCallback(new PlayFabError { ErrorMessage = "Invalid username or password" });
                return;
            }
            resultCallback(SignIn(player));
        }

        // The server auth code of the Google Play Games stand-in is the account's address.
        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Player player = players.FirstOrDefault(p => p.GoogleAccount == request.ServerAuthCode);
            if (player == null && request.CreateAccount != true)
            {
                errorCallback(new PlayFabError { ErrorMessage = "User not found" });
                return;
            }
            resultCallback(SignIn(player ?? Create(new Player { GoogleAccount = request.ServerAuthCode })));
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Only the minimum lengths are checked here, while PlayFab also caps usernames at 20
            // and passwords at 100 characters.
            string refusal = (request.Username ?? "").Length < 3 ? "Username must be at least 3 characters"
                : (request.Password ?? "").Length < 6 ? "Password must be at least 6 characters"
                : players.Any(p => p.Username == request.Username) ? "Username not available"
                : null;
            if (refusal != null)
            {
                errorCallback(new PlayFabError { ErrorMessage = refusal });
                return;
            }
            Player player = Create(new Player { Username = request.Username, Password = request.Password, Email = request.Email });
            resultCallback(new RegisterPlayFabUserResult { PlayFabId = SignIn(player).PlayFabId });
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Player player = request.PlayFabId == null ? current : players.FirstOrDefault(p => p.PlayFabId == request.PlayFabId);
            if (Refused(player, errorCallback))
            {
                return;
            }
            GetPlayerCombinedInfoRequestParams wanted = request.InfoRequestParameters;
            resultCallback(new GetPlayerCombinedInfoResult
            {
                PlayFabId = player.PlayFabId,
                InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                {
                    UserData = wanted.GetUserData ? player.Data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value }) : null,
                    UserVirtualCurrency = wanted.GetUserVirtualCurrency ? new Dictionary<string, int>(player.Currency) : null,
                    PlayerStatistics = wanted.GetPlayerStatistics ? player.Statistics.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() : null
                }
            });
        }

        // The catalog is the file named after its version, beside the program.
        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!Refused(current, errorCallback))
            {
                // A null version reads a file named only .json here, whereas PlayFab would return
                // the title's primary catalog.
                resultCallback(JsonSerializer.Deserialize<GetCatalogItemsResult>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, request.CatalogVersion + ".json")), json));
            }
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!Refused(current, errorCallback))
            {
                foreach (var pair in request.Data)
                {
                    current.Data[pair.Key] = pair.Value;
                }
                Save();
                resultCallback(new UpdateUserDataResult());
            }
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!Refused(current, errorCallback))
            {
                request.Statistics.ForEach(s => current.Statistics[s.StatisticName] = s.Value);
                Save();
                resultCallback(new UpdatePlayerStatisticsResult());
            }
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            ChangeCurrency(request.VirtualCurrency, request.Amount, resultCallback, errorCallback);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            ChangeCurrency(request.VirtualCurrency, -request.Amount, resultCallback, errorCallback);
        }

        private static void ChangeCurrency(string currency, int change, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!Refused(current, errorCallback))
            {
                current.Currency.TryGetValue(currency, out int balance);
                current.Currency[currency] = balance + change;
                Save();
                resultCallback(new ModifyUserVirtualCurrencyResult { PlayFabId = current.PlayFabId, Balance = balance + change });
            }
        }

        private static bool Refused(Player player, Action<PlayFabError> errorCallback)
        {
            if (player == null)
            {
                errorCallback(new PlayFabError { ErrorMessage = current == null ? "Must be logged in to call this method" : "Player not found" });
            }
            return player == null;
        }

        private static Player Create(Player player)
        {
            player.PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            players.Add(player);
            Save();
            return player;
        }

        private static LoginResult SignIn(Player player)
        {
            current = player;
            return new LoginResult
            {
                PlayFabId = player.PlayFabId,
                EntityToken = new EntityTokenResponse { Entity = new EntityModels.EntityKey { Id = player.PlayFabId, Type = EntityModels.EntityTypes.title_player_account } }
            };
        }

        private static void Save()
        {
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(players, json));
            }
        }
    }
}
