// One short test a job, each driving the game through the host's scenes, frames and typed commands.
// The game keeps static state: the tests run one at a time (one class), each with an account of its own.
using System;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Console output accumulates here for the whole test, so Run measures it before each batch and
    /// hands back only the new part.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test redirects Console again and calls
    /// Program.Start to begin from the login scene.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Program.Start();
    }

    // Runs typed commands and returns what they printed.
    private string Run(params string[] commands)
    {
        // The builder's length is taken before any command runs, so the returned substring holds
        // only what these commands printed, not what the constructor or earlier steps wrote.
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Program.Run(command);
        }
        return output.ToString().Substring(start);
    }

    // The device's Google account signs in and the main screen comes.
    private void SignIn(string account)
    {
        // The account is put in the environment only for the wait that follows, during which the
        // sign-in has to finish and the main scene has to load.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", account);
        Run("wait 70");
        // The variable is process-wide, so it is cleared here to keep the account from carrying
        // over into a later step or another test.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", null);
    }

    private void StartRound(string account)
    {
        SignIn(account);
        // SceneManager.LoadScene only switches at the end of a frame, so the wait is needed before
        // the round's objects exist and can be found by tag.
        Run("click UIManager.ClickGameStart", "wait 1");
    }

    private void Deliver()
    {
        Transform player = GameObject.FindWithTag("Player").transform;
        // The player is put on the coin so that their colliders overlap in the next physics step;
        // the second wait gives a frame with the player back at the origin.
        player.position = GameObject.FindWithTag("Coin").transform.position;
        Run("wait 1");
        player.position = new Vector3(0, 0, 0);
        Run("wait 1");
    }

    private static GetPlayerCombinedInfoResultPayload Server()
    {
        GetPlayerCombinedInfoResultPayload payload = null;
        // payload is read as soon as the call returns, so it is null unless the callback ran
        // during the call itself.
        new GettingAccountInfoData(null).GetAccountInfoData(result => payload = result.InfoResultPayload);
        return payload;
    }

    /// <summary>
    /// The cast goes through object because T has no constraint, and C# will not cast a
    /// UnityEngine.Object straight to an open type parameter.
    /// </summary>
    private static T Find<T>() => (T)(object)UnityEngine.Object.FindObjectOfType(typeof(T));

    [Fact]
    public void GoogleSignInMakesANewAccountShowsItAndLoadsAReturningOne()
    {
        SignIn("new@example.com");
        string screen = Run("show");
        Assert.Equal(GameConstants.SCENE_MAIN, Engine.Scene);
        // Each line is matched with a newline on both sides, so "price: 300" cannot match inside
        // "marketPrice: ..." and "coin: 10" cannot match "coin: 100".
        foreach (string line in new[] { "coin: 10", "money: 1000", "highScore: 0", "marketPrice: 100", "price: 300", "gauge_Cooler: 4/10", "coinCount: 1" })
        {
            Assert.Contains("\n" + line + "\n", screen);
        }

        // After user data is written to the account, Program.Start begins again from scratch, so
        // the second sign-in must load the saved market price of 77 from the account while the
        // coin balance stays at 10.
        new UpdatingUserSetupData("1", "77").UpdateUserData(result => { });
        Program.Start();
        SignIn("new@example.com");
        Assert.Equal(77, Database.Price);
        Assert.Contains("\nprice: 800\n", Run("show"));
        Assert.Equal(10, Server().UserVirtualCurrency[GameConstants.CURRENCY_COIN]);
    }

    [Fact]
    public void EmailRegisterGivesTheStartingValuesAndRefusesATakenOrEmptyName()
    {
        Run("click LoginManager.ChangeMenu 1", "type registerUsername dave", "type registerEmail dave@example.com", "type registerPassword secret1", "type registerConfirmPassword secret2");
        // The confirmation differs from the password, so Register has to refuse before anything is
        // made; the next line fixes it and registers for real.
        Assert.Contains("Passwords do not match", Run("click LoginManager.Register"));
        Run("type registerConfirmPassword secret1", "click LoginManager.Register");
        GetPlayerCombinedInfoResultPayload server = Server();
        Assert.Equal(10, server.UserVirtualCurrency[GameConstants.CURRENCY_COIN]);
        Assert.Equal(1000, server.UserVirtualCurrency[GameConstants.CURRENCY_MONEY]);
        Assert.Equal("100", server.UserData[GameConstants.DATA_PRICE].Value);
        // Single throws unless there is exactly one statistic, so the new account must hold the
        // high-score statistic and nothing else.
        Assert.Equal(GameConstants.STAT_HIGHSCORES, server.PlayerStatistics.Single().StatisticName);

        Assert.Contains("Error: Username not available", Run("click LoginManager.Register"));
        // Typing the field with no text empties it, so this second Register is refused for the
        // name's length or emptiness rather than for being taken.
        Assert.Contains("Error: Username must be", Run("type registerUsername", "click LoginManager.Register"));
    }

    [Fact]
    public void EmailLoginLoadsTheAccountAndRefusesAWrongPassword()
    {
        Run("click LoginManager.ChangeMenu 1", "type registerUsername erin", "type registerPassword secret1", "type registerConfirmPassword secret1", "click LoginManager.Register");
        Run("click LoginManager.ChangeMenu 0", "type loginUsername erin", "type loginPassword secret2");
        // A wrong password must leave the login scene in place.
        Assert.Contains("Error: Invalid username or password", Run("click LoginManager.Login"));
        Assert.Equal("Login", Engine.Scene);

        // The price is zeroed first, so reading 100 after login proves the value came from the
        // account and was not left over.
        Database.Price = 0;
        Run("type loginPassword secret1", "click LoginManager.Login", "wait 1");
        Assert.Equal(GameConstants.SCENE_MAIN, Engine.Scene);
        Assert.Equal(100, Database.Price);
        Assert.Equal(1000, Database.Money);
        Assert.Equal(300, Database.Cards[Database.CardIndex].Price);
    }

    [Fact]
    public void ChangeMenuShowsOneMenuAtATime()
    {
        // "show" lists the fields on screen by name, so only the chosen menu's fields may appear.
        string screen = Run("click LoginManager.ChangeMenu 1", "show");
        Assert.Contains("registerUsername", screen);
        Assert.DoesNotContain("loginUsername", screen);
        screen = Run("click LoginManager.ChangeMenu 0", "show");
        Assert.Contains("loginUsername", screen);
        Assert.DoesNotContain("registerUsername", screen);
    }

    [Fact]
    public void CardBrowsingIsHeldAtBothEnds()
    {
        SignIn("browse@example.com");
        Run("click UIManager.ChangeCardsLeft");
        Assert.Equal(0, Database.CardIndex);
        // From index 0 it takes Count - 1 presses to reach the last card; the loop presses Count
        // times, so the final press checks that the index is held at the end.
        for (int i = 0; i < Database.Cards.Count; i++)
        {
            Run("click UIManager.ChangeCardsRight");
        }
        Assert.Equal(Database.Cards.Count - 1, Database.CardIndex);
        string screen = Run("show");
        Assert.Contains("\nprice: 1500\n", screen);
        Assert.Contains("\ngauge_Speed: 8/10\n", screen);
    }

    [Fact]
    public void SellingCoinsPaysThePriceUntilNoCoinIsLeft()
    {
        SignIn("seller@example.com");
        Run("click UIManager.OnClickSellCoin", "click UIManager.OffClickSellCoin");
        // One sale at the starting price of 100: coins 10 → 9, money 1000 + 100 = 1100, and the
        // market price drops by one to 99, with both balances also stored on the server.
        Assert.Equal(9, Database.Coin);
        Assert.Equal(1100, Database.Money);
        Assert.Equal(99, Database.Price);
        Assert.Equal(9, Server().UserVirtualCurrency[GameConstants.CURRENCY_COIN]);
        Assert.Equal(1100, Server().UserVirtualCurrency[GameConstants.CURRENCY_MONEY]);
        // With the price already at the minimum, another sale must leave the shown market price at
        // PriceManager.min and not below it.
        Database.Price = PriceManager.min;
        Assert.Contains("\nmarketPrice: " + PriceManager.min + "\n", Run("click UIManager.OnClickSellCoin", "click UIManager.OffClickSellCoin", "show"));

        // Holding the sell button through the wait sells the remaining coins until none are left
        // and then prints the refusal; the server's money must match the local total.
        Assert.Contains("Not enough Coin", Run("click UIManager.OnClickSellCoin", "wait 60"));
        Assert.Equal(0, Database.Coin);
        Assert.Equal(Database.Money, Server().UserVirtualCurrency[GameConstants.CURRENCY_MONEY]);
    }

    [Fact]
    public void MarketPriceStepsEverySecondWithinItsBoundsAndIsSaved()
    {
        SignIn("market@example.com");
        Database.Price = 5000;
        // 5000 is above the bound, so after the wait the price must show 1000 and be saved as the
        // string "1000"; below, -50 has to come back up to 0.
        Assert.Contains("\nmarketPrice: 1000\n", Run("wait 125", "show"));
        Assert.Equal("1000", Server().UserData[GameConstants.DATA_PRICE].Value);
        Database.Price = -50;
        Run("wait 60");
        Assert.Equal(0, Database.Price);
    }

    [Fact]
    public void StartingARoundPaysForTheCardOrIsRefusedWithoutMoney()
    {
        SignIn("starter@example.com");
        for (int i = 0; i < Database.Cards.Count; i++)
        {
            Run("click UIManager.ChangeCardsRight");
        }
        // The last card costs 1500 (as CardBrowsingIsHeldAtBothEnds shows), more than the starting
        // 1000, so the start is refused and the scene stays on the main screen.
        Assert.Contains("Not enough Money", Run("click UIManager.ClickGameStart"));
        Assert.Equal(GameConstants.SCENE_MAIN, Engine.Scene);

        // One card to the left, starting pays for it: money 1000 → 200, so that card costs 800,
        // and its index is saved on the server.
        Run("click UIManager.ChangeCardsLeft", "click UIManager.ClickGameStart", "wait 1");
        Assert.Equal(GameConstants.SCENE_GAME, Engine.Scene);
        Assert.Equal(200, Server().UserVirtualCurrency[GameConstants.CURRENCY_MONEY]);
        Assert.Equal(Database.CardIndex.ToString(), Server().UserData[GameConstants.DATA_CARDINDEX].Value);
        Assert.Equal(4.0, Database.MaxMoveSpeed, 3);
        Assert.Equal(6, Database.OverClock);
    }

    [Fact]
    public void TuningPanelShowsTheValuesAndStartsARoundWithTheEditedOnes()
    {
        SignIn("tuner@example.com");
        // The panel shows the current Decel in brackets; after typing 0.08 and starting from that
        // panel, the value must reach both Database and the new round's PlayerManager.
        Assert.Contains("\nin_decel: [" + Database.Decel + "]\n", Run("show"));
        Run("type in_decel 0.08", "click SettingManager.ClickGameStart", "wait 1");
        Assert.Equal(GameConstants.SCENE_GAME, Engine.Scene);
        Assert.Equal(0.08f, Database.Decel);
        Assert.Equal(0.08f, Find<PlayerManager>().decel);
    }

    [Fact]
    public void SteeringTurnsAndSlowsThenSpeedsUpWhenReleased()
    {
        StartRound("steer@example.com");
        PlayerManager manager = Find<PlayerManager>();
        // Holding left must raise PlayerRotate and make the speed follow the manager's own speed;
        // after release and a longer wait it must be back at maxMoveSpeed.
        Run("click PlayerManager.OnLeftButtonDown", "wait 30");
        float turned = Database.PlayerRotate;
        Assert.True(turned > 0);
        Assert.Equal(manager.speed, Database.PlayerSpeed);

        Run("click PlayerManager.OnLeftButtonUp", "wait 60");
        Assert.Equal(manager.maxMoveSpeed, Database.PlayerSpeed);
        // Holding right briefly must turn the other way, leaving the rotation below the value it
        // had after turning left.
        Run("click PlayerManager.OnRightButtonDown", "wait 10");
        Assert.True(Database.PlayerRotate < turned);
    }

    [Fact]
    public void DeliveredCoinsScoreAndGoToTheAccountWhenTheRoundEnds()
    {
        StartRound("runner@example.com");
        // An enemy is spawned by hand before the delivery; delivering must remove it, leave a coin
        // in play and lower the spawn rate by EnemySpawnRateIncrease.
        Run("click SpawnManager.SpawnEnemies");
        int spawnRate = SpawnManager.enemySpawnRateFrame;
        Deliver();
        Assert.Null(GameObject.FindWithTag("Enemy"));
        Assert.NotNull(GameObject.FindWithTag("Coin"));
        Assert.Equal(spawnRate - Database.EnemySpawnRateIncrease, SpawnManager.enemySpawnRateFrame);
        string screen = Run("show");
        Assert.Contains("coinText: Coins : 1\n", screen);
        Assert.Contains("pointText: Score : 10\n", screen);

        Run("click SpawnManager.SpawnEnemies");
        // Touching an enemy ends the round: back on the main screen the delivered coin is added
        // (10 + 1 = 11) and the round's score of 10 becomes the high score.
        GameObject.FindWithTag("Player").transform.position = GameObject.FindWithTag("Enemy").transform.position;
        screen = Run("wait 2", "show");
        Assert.Equal(GameConstants.SCENE_MAIN, Engine.Scene);
        Assert.Contains("\ncoin: 11\n", screen);
        Assert.Contains("\nhighScore: 10\n", screen);
    }

    [Fact]
    public void EnemiesSpawnInsideTheMapAndGoAtItsEdge()
    {
        StartRound("dodger@example.com");
        // Holding left while waiting for one spawn interval must give an enemy within 9.5 of the
        // origin, along with its tracker on screen.
        Run("click PlayerManager.OnLeftButtonDown", "wait " + Database.EnemySpawnRate);
        GameObject enemy = GameObject.FindWithTag("Enemy");
        Assert.InRange(Vector2.Distance(enemy.transform.position, new Vector2(0, 0)), 0, 9.5f);
        Assert.Contains("EnemyTracker: ", Run("show"));

        // At 9.7 the enemy is past the edge, so it and its tracker must go while the round goes
        // on.
        enemy.transform.position = new Vector3(0, 9.7f, 0);
        Assert.DoesNotContain("EnemyTracker: ", Run("show"));
        Assert.Null(GameObject.FindWithTag("Enemy"));
        Assert.Equal(GameConstants.SCENE_GAME, Engine.Scene);

        // Two at the edge in one frame, the first in the list first
        Run("click SpawnManager.SpawnEnemies", "click SpawnManager.SpawnEnemies");
        GameObject[] enemies = Engine.Live().Where(g => g.CompareTag("Enemy")).ToArray();
        enemies[0].transform.position = new Vector3(9.7f, 0, 0);
        enemies[1].transform.position = new Vector3(0, 9.7f, 0);
        Assert.DoesNotContain("EnemyTracker: ", Run("show"));
        Assert.Null(GameObject.FindWithTag("Enemy"));
    }

    [Fact]
    public void TheMapIsAnEvenRingWhoseEdgeEndsTheRound()
    {
        StartRound("edge@example.com");
        // Live keeps creation order, so block i must sit at radius 10 and angle 10·i degrees (π/18
        // per step); for example, i = 9 gives (0, 10).
        var blocks = Engine.Live().Where(g => g.CompareTag("OutLine")).ToList();
        Assert.Equal(36, blocks.Count);
        for (int i = 0; i < blocks.Count; i++)
        {
            Vector2 expected = new Vector2(10 * MathF.Cos(i * MathF.PI / 18), 10 * MathF.Sin(i * MathF.PI / 18));
            Assert.InRange(Vector2.Distance(expected, blocks[i].transform.position), 0, 0.001f);
        }

        // At (9.6, 0) the player is 0.4 from the block at (10, 0), which must overlap and end the
        // round.
        GameObject.FindWithTag("Player").transform.position = new Vector3(9.6f, 0, 0);
        Run("wait 2");
        Assert.Equal(GameConstants.SCENE_MAIN, Engine.Scene);
    }

    [Fact]
    public void TrackersPointAtTheirTargetsAndHideWhenNear()
    {
        StartRound("tracker@example.com");
        // At the start the base tracker must be hidden.
        Assert.Matches("BaseTracker: .* hidden", Run("show"));
        Transform player = GameObject.FindWithTag("Player").transform;
        player.position = new Vector3(0, -3.5f, 0);
        Run("click SpawnManager.SpawnEnemies", "wait 1");
        foreach (TrackerManager tracker in UnityEngine.Object.FindObjectsOfType(typeof(TrackerManager)))
        {
            Vector3 to = GameObject.FindWithTag(tracker.target).transform.position - player.position;
            // Each tracker's angle must equal the direction from player to target in degrees,
            // within 0.1; for example, a target at the origin gives to = (0, 3.5) and 90°.
            Assert.Equal(MathF.Atan2(to.y, to.x) * 180 / MathF.PI, tracker.angle, 0.1f);
            Assert.True(tracker.tracker.activeSelf);
        }
    }

    [Fact]
    public void OverclockDrainsTheGaugeSlowsSpawningAndRefillsOnDelivery()
    {
        SignIn("overclock@example.com");
        // The second card is chosen and steering starts, so the round is under way before the
        // overclock is tested.
        Run("click UIManager.ChangeCardsRight", "click UIManager.ClickGameStart", "wait 1", "click PlayerManager.OnLeftButtonDown");
        OverClockManager overClock = Find<OverClockManager>();
        // While overclock is held for one spawn interval, the gauge must drain only partway and no
        // enemy may spawn.
        Run("click OverClockManager.OnOverClockButtonDown", "wait " + Database.EnemySpawnRate);
        Assert.InRange(overClock.gaugeValue, 0.01f, 0.99f);
        Assert.Null(GameObject.FindWithTag("Enemy"));

        // On release the held-back enemy must appear at once, and the gauge must then stay where
        // it was while released.
        Run("click OverClockManager.OnOverClockButtonUp");
        Assert.NotNull(GameObject.FindWithTag("Enemy"));
        float held = overClock.gaugeValue;
        Run("wait 10");
        Assert.Equal(held, overClock.gaugeValue);

        // Holding for longer drains the gauge to 0 and turns the flag off; a delivery must refill
        // it to exactly 0.3, enough for the button to set the flag again.
        Run("click OverClockManager.OnOverClockButtonDown", "wait 60");
        Assert.Equal(0, overClock.gaugeValue);
        Assert.False(Database.OverClockFlag);
        Deliver();
        Assert.Equal(0.3f, overClock.gaugeValue);
        Run("click OverClockManager.OnOverClockButtonDown");
        Assert.True(Database.OverClockFlag);
    }

    [Fact]
    public void PauseHoldsTheRoundAndResumeGoesOn()
    {
        StartRound("pause@example.com");
        Transform player = GameObject.FindWithTag("Player").transform;
        // While paused, the player's position must not change over the wait and the pause panel
        // must be live.
        Run("click PauseScript.OnPauseClick");
        Vector3 at = player.position;
        Run("wait 30");
        Assert.Equal(at, player.position);
        Assert.Contains(Engine.Live(), g => g.name == "pnlPause");

        // No wait follows Resume, so the player must already have moved by the end of that command
        // and the panel must be gone.
        Run("click PauseScript.OnResumeClick");
        Assert.NotEqual(at, player.position);
        Assert.DoesNotContain(Engine.Live(), g => g.name == "pnlPause");
    }
}
