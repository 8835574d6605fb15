/*
 * Signs the player in and loads their game data before switching to the main scene. Awake sets up
 * Google Play Games, and Start resets the progress display and begins Google authentication. A
 * successful sign-in passes the server auth code to OnSignInButtonClicked for a PlayFab login.
 * After login, account info is fetched, the price and card index entries are parsed into the
 * static Database, card items are filtered out of the catalog and the main scene loads. An account
 * without a card index entry first gets starting currency, user data and statistics, and is then
 * fetched again.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.EntityModels;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LoginManager : MonoBehaviour {

    [SerializeField]
    private InputField
        loginUsername,
        loginPassword;

    [SerializeField]
    private InputField
        registerUsername,
        registerEmail,
        registerPassword,
        registerConfirmPassword;

    [SerializeField]
    private List<GameObject>
        menus = new List<GameObject>();
    
    [SerializeField]
    private Text progressNum;

    [SerializeField]
    private Slider progressGauge;
    /// <summary>
    /// Loading progress in percent. Each step adds to it and mirrors it to progressNum and
    /// progressGauge, divided by 100 for the slider, so 60 shows as "60%" and a gauge value of 0.6.
    /// </summary>
    public float progressValue;
    public Button SignInButton;
    public Text GoogleStatusText;
    public Text Log;

    public GetPlayerCombinedInfoRequestParams InfoRequestParams;

    private void Awake()
    {
        // The server auth code is requested here, without forcing a refresh, because GoogleLogin
        // later reads it with GetServerAuthCode for the PlayFab call.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                                              .RequestServerAuthCode(false)
                                              .RequestIdToken()
                                              .Build();
        // InitializeInstance must come before Activate so that the activated platform uses this
        // configuration. Activate makes Play Games the handler behind the Social.localUser calls
        // in GoogleLogin.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();
    }

    private void Start()
    {
        // Progress restarts at zero on each scene start, so the later increments count up from 0%.
        progressValue = 0.0f;
        progressNum.text = progressValue.ToString() + "%";
        progressGauge.value = progressValue / 100.0f;
        Log.text = "Start";
        // Google sign-in starts at once, without waiting for any input.
        GoogleLogin();
    }

    private void GoogleLogin()
    {
        // Authenticate reports through the callback. On failure the method calls itself again, so
        // authentication is retried right away, with no delay, until it succeeds.
        Social.localUser.Authenticate((bool success) =>
        {
            if (!success)
            {
                Log.text += "\n Login Fail";
                GoogleLogin();
                return;
            }

            GoogleStatusText.text = "Google Signed In";
            string serverAuthCode = string.Empty;
            // First 20-point step, from 0 to 20, once Google sign-in is done.
            progressValue += 20.0f;
            progressNum.text = progressValue.ToString() + "%";
            progressGauge.value = progressValue / 100.0f;
            serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();

            Debug.Log("server auth code received");
            Log.text += "\n serverAuthCode received";
            // The cast relies on Social.localUser being the Play Games user that Activate in Awake
            // set up.
            Log.text += "\n Email : " + ((PlayGamesLocalUser)Social.localUser).Email;
            // OnSignInButtonClicked is reached from here, after authentication has succeeded.
            OnSignInButtonClicked(serverAuthCode);
        });
    }

    // 로그인
    public void Login()
    {
        // Email login with the typed username and password. The third argument, which Register
        // fills with the email, is left empty.
        LoginBase login_class = new EmailLogin(loginUsername.text,loginPassword.text,"");
        // Only a success callback is passed here. The login result feeds both the account info
        // request and the entity key built below.
        login_class.Login((LoginResult result) =>
        {
            Debug.Log("로그인 성공!");
            GetDataBase get_class = new GettingAccountInfoData(result.PlayFabId);
            get_class.GetAccountInfoData((GetPlayerCombinedInfoResult _result) => 
            {
                Debug.Log("계정 정보 획득!");
                // The full payload is stored before parsing so that other code can read it from
                // Database.
                Database.Info = _result.InfoResultPayload;

                UserDataRecord record;
                // Price and card index are optional: a missing key leaves the Database value
                // unchanged. int.Parse throws on a non-numeric value, which ends this callback
                // before the catalog request.
                if (Database.Info.UserData.TryGetValue(GameConstants.DATA_PRICE, out record))
                {
                    Database.Price = int.Parse(record.Value);
                }
                if (Database.Info.UserData.TryGetValue(GameConstants.DATA_CARDINDEX, out record))
                {
                    Database.CardIndex = int.Parse(record.Value);
                }
                // The catalog request starts only after account info arrives, so the scene load
                // waits for both.
                GetDataBase get1_class = new GettingCatalogData(GameConstants.CATALOG_CARDS);
                get1_class.GetCatalogData((GetCatalogItemsResult _card_result) =>
                {
                    for (int i = 0; i < _card_result.Catalog.Count; i++)
                    {
                        // Only items whose ItemClass equals the cards class are appended to
                        // CatalogCards; nothing here clears the list first.
                        if(_card_result.Catalog[i].ItemClass == GameConstants.ITEM_CARDS)
                        {
                            Database.CatalogCards.Add(_card_result.Catalog[i]);
                        }
                    }
                    // SetCardData is called only once the filtered card list is complete.
                    Database.SetCardData();
                    Debug.Log("카드 데이터 획득!");

                    // The scene load is the last step and is reached only through both success
                    // callbacks.
                    SceneManager.LoadScene(GameConstants.SCENE_MAIN);
                });
                
            });

            // The entity key is built inside the login callback without waiting for the account
            // info response.
            EntityTypes? entityType = null;
            try
            {
                // The type string is parsed into the EntityTypes enum. A null type, or a name
                // Enum.Parse cannot match, leaves entityType null, because the empty catch
                // swallows the exception.
                entityType = (result.EntityToken.Entity.Type != null) ? (EntityTypes?)System.Enum.Parse(typeof(EntityTypes), result.EntityToken.Entity.Type.ToString()) : null;
            }
            catch (System.Exception)
            {
            }
            EntityKey key = new EntityKey
            {
                Id = result.EntityToken.Entity.Id,
                Type = entityType
            };
            Database.EntityKey = key;
            
        });
    }
    // 회원가입
    public void Register() {
        // A mismatched confirmation stops here, before any request is sent.
        if (registerPassword.text != registerConfirmPassword.text)
        {
            Debug.Log("Passwords do not match");
            return;
        }
        LoginBase register_class = new EmailLogin(registerUsername.text, registerPassword.text, registerEmail.text);
        // On success, four requests go out back to back without waiting for each other, so their
        // callbacks may arrive in any order.
        register_class.Register((RegisterPlayFabUserResult result) => {
            Debug.Log("Registered with : " + result.PlayFabId);
            // 초기 계정 생성
            UpdateDataBase setting_class = new UpdatingUserSetupData(GameConstants.SETUP_CARDINDEX,GameConstants.SETUP_PRICE);
            setting_class.UpdateUserData((UpdateUserDataResult _result) =>
            {
                Debug.Log("초기값 등록!");
            });
            // 통계 업데이트
            UpdateDataBase statistics_class = new UpdatingStatisticsData(GameConstants.SETUP_HIGHSCORES);
            statistics_class.UpdateStatisticData((UpdatePlayerStatisticsResult _result) =>
            {
                Debug.Log("통계 등록!");
            });
            // 재화 추가
            Add2Server(GameConstants.SETUP_COIN, GameConstants.CURRENCY_COIN);
            // Coin and money are granted by separate currency requests, and each result only logs.
            Add2Server(GameConstants.SETUP_MONEY, GameConstants.CURRENCY_MONEY);
        });
    }

    public void Add2Server(int amount,string currency)
    {
        // The amount is added to the named virtual currency of the signed-in player. A PlayFab
        // error goes to GameFunctions.OnAPIError instead of OnAddUser.
        var request = new AddUserVirtualCurrencyRequest{Amount = amount, VirtualCurrency = currency};
      
        PlayFabClientAPI.AddUserVirtualCurrency(request, OnAddUser, GameFunctions.OnAPIError);
    }

    private void OnAddUser(ModifyUserVirtualCurrencyResult result)
    {
        Debug.Log("Update Currency");
    }

    // 메뉴 간 이동
    public void ChangeMenu(int i) {
        // The list is copied to a new array on every call and passed, with the index, to
        // GameFunctions.ChangeMenu.
        GameFunctions.ChangeMenu(menus.ToArray(), i);
    }

    /// <summary>
    /// On sign in button clicked.
    /// </summary>
    /// <param name="serverAuthCode">Server auth code.</param>
    private void OnSignInButtonClicked(string serverAuthCode)
    {
        // With CreateAccount set to true, PlayFab creates an account when none is linked to this
        // Google account, so first-time players also reach the success callback. TitleId comes
        // from the project's PlayFab settings.
        PlayFabClientAPI.LoginWithGoogleAccount(
            new LoginWithGoogleAccountRequest
        {
            TitleId = PlayFabSettings.TitleId,
            ServerAuthCode = serverAuthCode,
            CreateAccount = true
        },
            (LoginResult result) =>
            {
                // The status text is replaced by the PlayFabId, and the same id is handed to the
                // UserInfo singleton.
                GoogleStatusText.text= result.PlayFabId;
                SingletoneBase<UserInfo>.Instance.SetUser(result.PlayFabId);
                Log.text += "\n playfabid : " + result.PlayFabId;

                Debug.Log("로그인 성공!");

                Log.text += "\n 로그인 성공";
                // Second step: from 20 to 40 after the PlayFab login.
                progressValue += 20.0f;
                progressNum.text = progressValue.ToString() + "%";
                progressGauge.value = progressValue / 100.0f;
                GetDataBase get_class = new GettingAccountInfoData(result.PlayFabId);
                get_class.GetAccountInfoData((GetPlayerCombinedInfoResult _result) =>
                {
                    Debug.Log("계정 정보 획득!");
                    Database.Info = _result.InfoResultPayload;

                    // Third step: from 40 to 60 once account info arrives.
                    progressValue += 20.0f;
                    progressNum.text = progressValue.ToString() + "%";
                    progressGauge.value = progressValue / 100.0f;

                    UserDataRecord record;
                    if (Database.Info.UserData.TryGetValue(GameConstants.DATA_PRICE, out record))
                    {
                        Database.Price = int.Parse(record.Value);
                    }
                    // The card index entry decides the branch: if it is present the account is
                    // treated as existing, and if it is absent initial setup runs.
                    if (Database.Info.UserData.TryGetValue(GameConstants.DATA_CARDINDEX, out record))
                    {
                        Database.CardIndex = int.Parse(record.Value);
                        // Fourth step, from 60 to 80. The catalog callback adds the last 20 to
                        // reach 100% right before the scene load.
                        progressValue += 20.0f;
                        progressNum.text = progressValue.ToString() + "%";
                        progressGauge.value = progressValue / 100.0f;

                        GetDataBase get1_class = new GettingCatalogData(GameConstants.CATALOG_CARDS);
                        get1_class.GetCatalogData((GetCatalogItemsResult _card_result) =>
                        {
                            for (int i = 0; i < _card_result.Catalog.Count; i++)
                            {
                                if (_card_result.Catalog[i].ItemClass == GameConstants.ITEM_CARDS)
                                {
                                    Database.CatalogCards.Add(_card_result.Catalog[i]);
                                }
                            }
                            Database.SetCardData();
                            Debug.Log("카드 데이터 획득!");
                            progressValue += 20.0f;
                            progressNum.text = progressValue.ToString() + "%";
                            progressGauge.value = progressValue / 100.0f;
                            SceneManager.LoadScene(GameConstants.SCENE_MAIN);
                        });
                    }
                    else // 데이터없으면 초기 계정 생성
                    {
                        // The log text is replaced, not appended, so earlier log lines are cleared
                        // at this point.
                        Log.text = "계정등록 실행";
                        // New-account setup sends both currency grants, the user data and the
                        // statistics without waiting for each other. The user data, statistics,
                        // re-fetch and catalog callbacks each add 10, taking progress from 60 to
                        // 100 once all four have run.
                        Add2Server(GameConstants.SETUP_COIN, GameConstants.CURRENCY_COIN);
                        Add2Server(GameConstants.SETUP_MONEY, GameConstants.CURRENCY_MONEY);

                        UpdateDataBase setting_class = new UpdatingUserSetupData(GameConstants.SETUP_CARDINDEX, GameConstants.SETUP_PRICE);
                        setting_class.UpdateUserData((UpdateUserDataResult __result) =>
                        {
                            Log.text += "\n 초기값 등록 성공";
                            progressValue += 10.0f;
                            progressNum.text = progressValue.ToString() + "%";
                            progressGauge.value = progressValue / 100.0f;
                        });
                        // 통계 업데이트
                        UpdateDataBase statistics_class = new UpdatingStatisticsData(GameConstants.SETUP_HIGHSCORES);
                        // Only the statistics callback starts the re-fetch, so the user data write
                        // is not awaited before account info is read again.
                        statistics_class.UpdateStatisticData((UpdatePlayerStatisticsResult __result) =>
                        {
                            Log.text += "\n 통계 등록 성공";
                            progressValue += 10.0f;
                            progressNum.text = progressValue.ToString() + "%";
                            progressGauge.value = progressValue / 100.0f;
                            
                            //데이터 재획득
                            GetDataBase get_class = new GettingAccountInfoData(result.PlayFabId);
                            // Account info is fetched again so that Database picks up the price
                            // and card index just written.
                            get_class.GetAccountInfoData((GetPlayerCombinedInfoResult ___result) =>
                            {
                                Debug.Log("계정 정보 획득!");
                                Log.text += "계정 정보 획득";
                                progressValue += 10.0f;
                                progressNum.text = progressValue.ToString() + "%";
                                progressGauge.value = progressValue / 100.0f;
                                Database.Info = ___result.InfoResultPayload;
                                UserDataRecord record1;
                                if (Database.Info.UserData.TryGetValue(GameConstants.DATA_PRICE, out record1))
                                {
                                    Database.Price = int.Parse(record1.Value);
                                }
                                // If the re-fetched data still has no card index entry, no catalog
                                // request is made and the scene does not change.
                                if (Database.Info.UserData.TryGetValue(GameConstants.DATA_CARDINDEX, out record1))
                                {
                                    Database.CardIndex = int.Parse(record1.Value);
                                    GetDataBase get1_class = new GettingCatalogData(GameConstants.CATALOG_CARDS);
                                    get1_class.GetCatalogData((GetCatalogItemsResult _card_result) =>
                                    {
                                        for (int i = 0; i < _card_result.Catalog.Count; i++)
                                        {
                                            if (_card_result.Catalog[i].ItemClass == GameConstants.ITEM_CARDS)
                                            {
                                                Database.CatalogCards.Add(_card_result.Catalog[i]);
                                            }
                                        }
                                        Database.SetCardData();
                                        Debug.Log("카드 데이터 획득!");
                                        Log.text += "카드 데이터 획득";
                                        progressValue += 10.0f;
                                        progressNum.text = progressValue.ToString() + "%";
                                        progressGauge.value = progressValue / 100.0f;
                                        SceneManager.LoadScene(GameConstants.SCENE_MAIN);
                                    });
                                }

                            });
                        });
                    }
                });

                // The entity key is derived the same way as in Login and is set without waiting
                // for the account info response.
                EntityTypes? entityType = null;
                try
                {
                    entityType = (result.EntityToken.Entity.Type != null) ? (EntityTypes?)System.Enum.Parse(typeof(EntityTypes), result.EntityToken.Entity.Type.ToString()) : null;
                }
                catch (System.Exception)
                {
                }
                EntityKey key = new EntityKey
                {
                    Id = result.EntityToken.Entity.Id,
                    Type = entityType
                };
                Database.EntityKey = key;
            },
            (PlayFabError error) =>
        {
            // Login failures are only reported; no retry or fallback follows.
            OnPlayFabError(error);
        });
    }

    private void OnPlayFabError(PlayFabError error)
    {
        // The error report is generated twice: once for the Unity console and once to append to
        // the on-screen log.
        Debug.LogError(error.GenerateErrorReport());
        Log.text += "\n error : " + error.GenerateErrorReport();
    }
}
