/*
 * Moves the market price by a random step every second after a 2-second delay and shows the step
 * as floating text. It then clamps the price to min and MAX and saves it with the card index
 * through UpdatingUserSetupData. Higher prices bias the steps downward, and fewer coins make them
 * wider.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class PriceManager : MonoBehaviour {
    [SerializeField]
    private Text marketPrice;
    [SerializeField]
    private GameObject priceUP;
    [SerializeField]
    private GameObject priceDOWN;
    [SerializeField]
    private GameObject floatingTextParent;
    public static int min;
    public int MAX;
    private int rndNum;
    private int rndWeight;
    private int rndCoinWeight;
    
    private void Start()
    {
        marketPrice.text = Database.Price.ToString();
        // InvokeRepeating finds SetMarketPrice by its name string, so renaming the method stops
        // the updates.
        InvokeRepeating("SetMarketPrice", 2f, 1f);
    }

    void SetMarketPrice()
    {
        if (Database.Price < 50)
        {
            rndWeight = Random.Range(-1, 7);
        }
        else if (Database.Price >= 50 && Database.Price < 100)
        {
            rndWeight = Random.Range(-2, 6);
        }
        else if (Database.Price >= 100 && Database.Price < 200)
        {
            rndWeight = Random.Range(-4, 4);
        }
        else if (Database.Price >= 200 && Database.Price < 500)
        {
            rndWeight = Random.Range(-5, 3);
        }
        else if (Database.Price >= 500)
        {
            rndWeight = Random.Range(-6, 2);
        }
        if (Database.Coin < 10)
        {
            rndCoinWeight = 5;
        }
        else if (Database.Coin >= 10 && Database.Coin < 50)
        {
            rndCoinWeight = 4;
        }
        else if (Database.Coin >= 50 && Database.Coin < 200)
        {
            rndCoinWeight = 3;
        }
        else if (Database.Coin >= 200 && Database.Coin < 1000)
        {
            rndCoinWeight = 2;
        }
        else if (Database.Coin >= 1000)
        {
            rndCoinWeight = 1;
        }

        // Random.Range with ints excludes the upper bound. At price 120 the weight runs from -4 to
        // 3, and 30 coins give a spread of 4, so a weight of 1 yields a step from -3 to 4.
        rndNum = Random.Range(-rndCoinWeight + rndWeight, rndCoinWeight + rndWeight);

        if (rndNum > 0)
        {
            GameObject clone = Instantiate(priceUP, this.transform.position, Quaternion.identity, this.transform);
            // Setting the parent this way keeps the clone's world position.
            clone.transform.parent = floatingTextParent.transform;
            clone.GetComponent<Text>().text = "+" + Mathf.Abs(rndNum);
        }
        else if (rndNum < 0)
        {
            GameObject clone = Instantiate(priceDOWN, this.transform.position, Quaternion.identity, this.transform);
            clone.transform.parent = floatingTextParent.transform;
            clone.GetComponent<Text>().text = "-" + Mathf.Abs(rndNum);
        }

        Database.Price += rndNum;
        // MAX is checked first and min last, so min wins if it is larger than MAX.
        if (Database.Price >= MAX)
        {
            Database.Price = MAX;
        }
        if (Database.Price <= min)
        {
            Database.Price = min;
        }
        // A zero step is sent too, and the response is ignored.
        UpdateDataBase price_class = new UpdatingUserSetupData(Database.CardIndex.ToString(), Database.Price.ToString());
        price_class.UpdateUserData((UpdateUserDataResult _result) =>
        {
        });
        marketPrice.text = Database.Price.ToString();
    }
}
