/*
 * Static state shared across scenes: account values loaded from PlayFab, the catalog's cards, the
 * selected card's stats, tuning values, and the current round's flags and counters. Nothing here
 * saves itself. GameManager resets the round fields in its Start and writes results back through
 * PlayFab calls.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.EntityModels;
using UnityEngine;

public static class Database
{
    // Account
    public static GetPlayerCombinedInfoResultPayload Info;
    public static EntityKey EntityKey;
    public static int CardIndex;
    public static int Price;
    public static int Coin;
    public static int Money;
    public static int HighScore;
    public static List<CatalogItem> CatalogCards = new List<CatalogItem>();
    public static List<CardStats> Cards = new List<CardStats>();

    // Selected card
    public static float MaxMoveSpeed = 4f;
    public static int CoolerSize;
    public static int OverClock = 3;
    public static int CoinCount = 1;
    public static float ScoreCount = 1f;
    public static float EnemyMaxSpeed = 3f;

    // Tuning (per frame at 60 frames a second, on a map of radius 10)
    public static float Speed = 2f;
    public static float Weight_Speed = 1f;
    public static float Accel = 0.05f;
    public static float Decel = 0.05f;
    public static float MaxRotationSpeed = 5f;
    public static float EnemySpeed = 1f;
    public static float EnemyRate = 1f;
    public static int EnemySpawnRate = 180;
    public static int EnemySpawnRateIncrease = 20;
    public static int MaxEnemySpawnRateIncrease = 60;

    // Round
    public static bool GameStartFlag;
    public static bool GetCoinStatus;
    public static bool OverClockFlag;
    public static bool OverClockGaugeFlag;
    public static int PlayerScore;
    public static int PlayerCoin;
    public static float PlayerSpeed;
    public static float PlayerRotate;

    public static void SetCardData()
    {
        // Cleared first, so a repeated call replaces the list instead of appending to it.
        Cards.Clear();
        for (int i = 0; i < CatalogCards.Count; i++)
        {
            // Each card's stats come from its catalog CustomData JSON. Index is then set to the
            // card's position in the catalog, whatever the JSON held.
            CardStats card = JsonUtility.FromJson<CardStats>(CatalogCards[i].CustomData);
            card.Index = i;
            // Price is the card's MO currency price, cast from uint; an item without an MO price
            // makes the indexer throw KeyNotFoundException.
            card.Price = (int)CatalogCards[i].VirtualCurrencyPrices[GameConstants.CURRENCY_MONEY];
            Cards.Add(card);
        }
    }
}
