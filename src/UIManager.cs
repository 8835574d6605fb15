/*
 * Runs the lobby screen: it shows the coin, money and high score taken from the account data in
 * Database.Info, lets the player sell coins for money at a falling market price, and lets the
 * player pick a card whose stats are drawn as gauges. Local Database values change first, and
 * PlayFab virtual-currency calls follow. Each currency call clears serverResult, its completion or
 * error sets it again, and the start button is interactable only while it is set. Starting a run
 * fills a loading bar in 25% steps across a chain of server callbacks and then loads the game
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    private static UIManager instance;
    public static UIManager Instance
    {
        get { return instance; }
        set { instance = value; }
    }
    [SerializeField] private Button btnGameStart;
    [SerializeField] private GameObject btnAD_Money;
    [SerializeField] private GameObject btnAD_Coin;
    [SerializeField] private GameObject sellCoinText;
    [SerializeField] private GameObject getCoinText;
    [SerializeField] private GameObject getMoneyText;
    [SerializeField] private GameObject priceDOWN;
    [SerializeField] private GameObject floatingTextParent;
    [SerializeField] Text marketPrice;
    [SerializeField] Text price;
    [SerializeField] Text coin;
    [SerializeField] Text money;
    [SerializeField] Text highScore;
    [SerializeField] List<GameObject> gauge_Speed;
    [SerializeField] List<GameObject> gauge_Cooler;
    [SerializeField] List<GameObject> gauge_OverClock;
    [SerializeField] List<GameObject> gauge_HeatSpeed;
    [SerializeField] Text coinCount;
    [SerializeField] Text scoreCount;
    [SerializeField] CardStats selectedCard;

    [SerializeField] GameObject loadingPanel;
    [SerializeField] Text progressNum;
    [SerializeField] private Slider progressGauge;
    public float progressValue;

    /// <summary>
    /// counter times the initial hold and _counter times the repeats; with 20 and 2, holding sells
    /// one coin at once, the next 20 frames later, then one every third frame.
    /// </summary>
    private int _counter = 6;
    int counter_value = 20;
    int _counter_value = 2;
    int counter;
    bool sellCoinFlag;
    bool serverResult = true;

    /// <summary>
    /// These are the values last shown, and any difference from Database produces a floating +/-
    /// text.
    /// </summary>
    private int bf_coin;
    private int bf_money;

    void Start()
    {
        // These are seeded before SetPlayerInfo, so server values loaded there show up as a change
        // when they differ.
        bf_coin = Database.Coin;
        bf_money = Database.Money;
        progressValue = 0;
        counter = 0;
        _counter = _counter_value;
        SetPlayerInfo();
        SetCardStatus(Database.CardIndex);
    }

    void Update()
    {
        SellingProcess();
        UpdateText();
        SetGameStartButton();
    }

    private void SetGameStartButton()
    {
        if (serverResult)
        {
            btnGameStart.interactable = true;
        }
        else
        {
            btnGameStart.interactable = false;
        }
    }

    public void SetPlayerInfo()
    {
        int tempValue = -1;
        // A currency missing from the account data leaves its text and its Database value
        // unchanged.
        if (Database.Info.UserVirtualCurrency.TryGetValue(GameConstants.CURRENCY_COIN, out tempValue))
        {
            coin.text = tempValue.ToString();
            Database.Coin = tempValue;
        }

        if (Database.Info.UserVirtualCurrency.TryGetValue(GameConstants.CURRENCY_MONEY, out tempValue))
        {
            money.text = tempValue.ToString();
            Database.Money = tempValue;
        }

        List<StatisticValue> tempList = Database.Info.PlayerStatistics;
        foreach (StatisticValue item in tempList)
        {
            // Without this statistic, the high score text and Database.HighScore keep their
            // previous values.
            if (item.StatisticName == GameConstants.STAT_HIGHSCORES)
            {
                highScore.text = item.Value.ToString();
                Database.HighScore = item.Value;
            }
        }
    }

    void SellingProcess()
    {
        if (sellCoinFlag == true)
        {
            // The first frame of a hold sells immediately, frames 2 to 20 only count, and after
            // that a coin is sold each time _counter has climbed back to _counter_value.
            if (counter == 0)
            {
                SellCoin();
                counter++;
            }
            else if (counter >= counter_value)
            {
                if (_counter == _counter_value)
                {
                    _counter = 0;
                    SellCoin();
                }
                else
                    _counter++;
            }
            else
            {
                counter++;
            }
        }
    }

    public void UpdateText()
    {
        if (Database.Coin != bf_coin)
        {
            //Instantiate Floating Coin Text
            {
                coin.text = Database.Coin.ToString();
                GameObject temp = Instantiate(sellCoinText, transform.position, Quaternion.identity, transform);
                temp.transform.parent = floatingTextParent.transform;

                // The delta covers every change since the last check, so 12 going to 9 shows "-3";
                // equal values are skipped above, so the else branch sees only negative deltas.
                int tempValue = Database.Coin - bf_coin;
                string realValue;
                if (tempValue > 0)
                {
                    realValue = "+" + Mathf.Abs(tempValue);
                }
                else
                {
                    realValue = "-" + Mathf.Abs(tempValue);
                }
                temp.GetComponent<Text>().text = realValue;

                bf_coin = Database.Coin;
            }
        }
        if (Database.Money != bf_money)
        {
            money.text = Database.Money.ToString();
            GameObject temp = Instantiate(getMoneyText, transform.position, Quaternion.identity, transform);
            temp.transform.parent = floatingTextParent.transform;

            int tempValue = Database.Money - bf_money;
            string realValue;
            if (tempValue > 0)
            {
                realValue = "+" + Mathf.Abs(tempValue);
            }
            else
            {
                realValue = "-" + Mathf.Abs(tempValue);
            }
            temp.GetComponent<Text>().text = realValue;

            bf_money = Database.Money;
        }

    }


    public void SellCoin()
    {
        if (Database.Coin > 0)
        {
            // The price is captured before the decrement, so the server is credited exactly what
            // the player was paid locally.
            int soldPrice = Database.Price;
            Database.Coin--;
            Database.Money += Database.Price;


            //Instantiate Floating Money Text
            {
                GameObject temp = Instantiate(priceDOWN, transform.position, Quaternion.identity, transform);
                temp.transform.parent = floatingTextParent.transform;

                // This always reads "-1" because each sale lowers the market price by one.
                string realValue = "-" + 1;
                temp.GetComponent<Text>().text = realValue;
            }

            Database.Price--;
            // The price floors at PriceManager.min; with min 5, a price of 6 sells for 6 and drops
            // to 5, and every later sale pays 5.
            if (Database.Price <= PriceManager.min)
            {
                Database.Price = PriceManager.min;
            }
            marketPrice.text = Database.Price.ToString();



            // Each coin sends two calls, and each completion or error sets serverResult back to
            // true on its own.
            SubtractCoin2Server(1);
            AddMoney2Server(soldPrice);
        }
        else
        {
            Debug.Log("Not enough Coin");
        }
    }

    public void OnClickSellCoin()
    {
        sellCoinFlag = true;
    }

    public void OffClickSellCoin()
    {
        // Releasing resets both counters, so the next press sells at once again.
        sellCoinFlag = false;
        counter = 0;
        _counter = _counter_value;
    }

    /// <summary>
    /// The match is tested on Index but the card is read by list position, so each card's Index
    /// must equal its position in Database.Cards; with no match nothing changes.
    /// </summary>
    public void SetCardStatus(int index)
    {
        foreach (CardStats item in Database.Cards)
        {
            if (item.Index == index)
            {
                selectedCard = Database.Cards[index];
                SetGauge(gauge_Speed, selectedCard.Speed);
                SetGauge(gauge_Cooler, selectedCard.Cooler);
                SetGauge(gauge_HeatSpeed, selectedCard.HeatSpeed);
                SetGauge(gauge_OverClock, selectedCard.OverClock);
                coinCount.text = string.Format("{0}", selectedCard.CoinCount);
                scoreCount.text = string.Format("{0}", selectedCard.ScoreCount);
                price.text = selectedCard.Price.ToString();
                break;
            }
        }
    }

    /// <summary>
    /// Hides the first ten entries, then shows the first index of them, so a stat of 4 lights slots
    /// 0 to 3; every list needs at least ten entries and index must not exceed the list count.
    /// </summary>
    public void SetGauge(List<GameObject> list, int index)
    {
        for (int i = 0; i < 10; i++)
        {
            list[i].SetActive(false);
        }

        for (int i = 0; i < index; i++)
        {
            list[i].SetActive(true);
        }
    }

    public void ChangeCardsLeft()
    {
        // The index is clamped to the first card, and the view is refreshed even when it did not
        // move.
        Database.CardIndex--;
        if (Database.CardIndex < 0)
        {
            Database.CardIndex = 0;
        }
        SetCardStatus(Database.CardIndex);
    }

    public void ChangeCardsRight()
    {
        // The index is clamped to the last card, so Database.Cards must not be empty.
        Database.CardIndex++;
        if (Database.CardIndex > Database.Cards.Count - 1)
        {
            Database.CardIndex = Database.Cards.Count - 1;
        }
        SetCardStatus(Database.CardIndex);
    }

    public void ClickGameStart()
    {
        // Money is only compared here; it is taken on the server after the card choice has been
        // saved.
        if (Database.Money >= selectedCard.Price)
        {
            loadingPanel.SetActive(true);
            // This is the first of four 25% steps, and progressValue is reset only in Start.
            progressValue += 25;
            progressNum.text = progressValue.ToString() + "%";
            progressGauge.value = progressValue / 100;

            SetPlayerData();
            SetPlayerServerData();

        }
        else
        {
            Debug.Log("Not enough Money");
        }
    }

    private void SetPlayerData()
    {
        // Move speed is 2.5 plus 0.3 per Speed point, so Speed 5 gives 4.0.
        Database.MaxMoveSpeed = 2.5f + selectedCard.Speed * 0.3f;
        Database.CoolerSize = selectedCard.Cooler;
        Database.OverClock = selectedCard.OverClock;
        Database.CoinCount = selectedCard.CoinCount;
        Database.ScoreCount = selectedCard.ScoreCount;
        Database.EnemyMaxSpeed = selectedCard.HeatSpeed;
    }

    private void SetPlayerServerData()
    {
        // Saves the chosen card index and the current market price; its callback starts the money
        // subtraction, and that callback's success loads the game scene.
        UpdateDataBase updateCardIndex = new UpdatingUserSetupData(Database.CardIndex.ToString(), Database.Price.ToString());
        updateCardIndex.UpdateUserData((UpdateUserDataResult _result) =>
        {
            serverResult = true;
            progressValue += 25;
            progressNum.text = progressValue.ToString() + "%";
            progressGauge.value = progressValue / 100;
            SubtractMoney2Server(selectedCard.Price);
        });
    }

    public void AddMoney2Server(int amount)
    {
        serverResult = false;
        // Credits money to the PlayFab account, and success refreshes Database.Info.
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest
        {
            Amount = amount,
            VirtualCurrency = GameConstants.CURRENCY_MONEY
        };
        PlayFabClientAPI.AddUserVirtualCurrency(request, OnAddUserMoney, OnCurrencyError);

    }

    public void SubtractMoney2Server(int amount)
    {
        serverResult = false;
        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest
        {
            Amount = amount,
            VirtualCurrency = GameConstants.CURRENCY_MONEY
        };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, OnSubtractUserMoney, OnCurrencyError);
    }

    public void SubtractCoin2Server(int amount)
    {
        serverResult = false;
        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest
        {
            Amount = amount,
            VirtualCurrency = GameConstants.CURRENCY_COIN
        };
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, OnSubtractUserCoin, OnCurrencyError);
    }

    // A failed call is no longer in flight: the game can start again
    void OnCurrencyError(PlayFabError error)
    {
        serverResult = true;
        GameFunctions.OnAPIError(error);
    }

    /// <summary>
    /// After a coin subtraction the whole account payload is fetched again and replaces
    /// Database.Info, and serverResult returns to true only then.
    /// </summary>
    void OnSubtractUserCoin(ModifyUserVirtualCurrencyResult result)
    {
        Debug.Log("Update Currency");
        GetDataBase getBaseInfo = new GettingAccountInfoData(result.PlayFabId);
        getBaseInfo.GetAccountInfoData((GetPlayerCombinedInfoResult _result) =>
        {
            serverResult = true;
            Debug.Log("계정 정보 변경!");
            Database.Info = _result.InfoResultPayload;
        });
    }

    void OnAddUserMoney(ModifyUserVirtualCurrencyResult result)
    {
        Debug.Log("Update Currency");
        GetDataBase getBaseInfo = new GettingAccountInfoData(result.PlayFabId);
        getBaseInfo.GetAccountInfoData((GetPlayerCombinedInfoResult _result) =>
        {
            serverResult = true;
            Debug.Log("계정 정보 변경!");
            Database.Info = _result.InfoResultPayload;
        });
    }

    void OnSubtractUserMoney(ModifyUserVirtualCurrencyResult result)
    {
        Debug.Log("Update Currency");
        // This is the third loading step, reached once the money has been taken; the fourth comes
        // with the refreshed account data just before the game scene loads.
        progressValue += 25;
        progressNum.text = progressValue.ToString() + "%";
        progressGauge.value = progressValue / 100;
        GetDataBase getBaseInfo = new GettingAccountInfoData(result.PlayFabId);
        getBaseInfo.GetAccountInfoData((GetPlayerCombinedInfoResult _result) =>
        {
            serverResult = true;
            Debug.Log("계정 정보 변경!");
            progressValue += 25;
            progressNum.text = progressValue.ToString() + "%";
            progressGauge.value = progressValue / 100;
            Database.Info = _result.InfoResultPayload;
            SceneManager.LoadScene(GameConstants.SCENE_GAME);
        });
    }
}
