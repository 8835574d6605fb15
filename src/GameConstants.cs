public static class GameConstants
{
    // PlayFab virtual currencies
    public const string CURRENCY_COIN = "CO";
    public const string CURRENCY_MONEY = "MO";

    // PlayFab user data and statistics
    public const string DATA_CARDINDEX = "CardIndex";
    public const string DATA_PRICE = "Price";
    public const string STAT_HIGHSCORES = "HighScores";

    // PlayFab catalog
    public const string CATALOG_CARDS = "Cards";
    public const string ITEM_CARDS = "Card";

    // Scenes
    public const string SCENE_MAIN = "Main";
    public const string SCENE_GAME = "Game";

    // A new account
    public const string SETUP_CARDINDEX = "0";
    public const string SETUP_PRICE = "100";
    public const int SETUP_HIGHSCORES = 0;
    public const int SETUP_COIN = 10;
    public const int SETUP_MONEY = 1000;

    // Enemy spawning is this much slower per overclock point while overclocking
    public const float DEFAULT_OVERCLOCK = 0.5f;
}
