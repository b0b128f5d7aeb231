/*
 * Starts the Highway stage through the menu and checks the rules of a run: energy drain, overspeed
 * and near-miss coins, pickups, collisions, the end panel and banking coins back in the menu.
 * StartStage saves the mode before StartScene so the stage reads it, then returns the spawned car.
 * The expected numbers follow from frames stepped at a set speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StageTests : HostTest
{
    /// <summary>Chooses the mode in the menu, as the player does, and starts the stage.</summary>
    static TCS_PlayerHandler StartStage(int mode)
    {
        Run("Menu SelectMode " + mode, "Menu SelectScene Highway", "Menu StartScene");
        return Object.FindObjectOfType<TCS_PlayerHandler>();
    }

    static TCS_GameplayHandler Gameplay => TCS_GameplayHandler.Instance;

    /// <summary>How many sound sources on the car hold the clip.</summary>
    static int Sounds(TCS_PlayerHandler car, AudioClip clip) =>
        Object.FindObjectsOfType<AudioSource>().Count(s => s.transform.parent == car.transform && s.clip == clip);

    [Fact]
    public void RunTakesTheSavedModeAndTheCarStandsOnTheGround()
    {
        TCS_PlayerHandler player = StartStage(2);
        Assert.Equal(TCS_GameplayHandler.GameType.arenaMode, Gameplay._gameType);
        Assert.True(Gameplay.gameStarted);
        // Ground at 0, wheel 0.4 below the body, radius 0.5, half the suspension 0.15.
        Assert.Equal(1.05f, player.transform.position.y, 4);

        // Moving the car while it is inactive and then enabling it must snap it back to the same
        // ground height.
        player.gameObject.SetActive(false);
        Run("move PlayerCar 0 5 0");
        player.gameObject.SetActive(true);
        Assert.Equal(1.05f, player.transform.position.y, 4);

        // In mode 2, ten frames at 80 drain no energy and earn no overspeed coins.
        Run("drive 80", "frames 10");
        Assert.Equal((100f, 0), (player.totalEnergy, player.overSpeedCoins));
    }

    [Fact]
    public void OverspeedCoinsAreBankedWhenSlowingDown()
    {
        TCS_PlayerHandler player = StartStage(0);
        // Forty-five frames at 80 hold 11 coins pending. Slowing to 30 banks them and shows +11,
        // and later frames add nothing.
        Run("drive 80", "frames 45");
        Assert.Equal((11, 0), (player.overSpeedCoins, player.totalCoins));
        Run("drive 30", "frames 1");
        Assert.Equal((0, 11), (player.overSpeedCoins, player.totalCoins));
        Assert.Equal("+11", TextOf("pointsText"));
        Run("frames 5");
        Assert.Equal((0, 11), (player.overSpeedCoins, player.totalCoins));
    }

    [Fact]
    public void EnergyDrainsWithSpeedAndRunningOutEndsTheRun()
    {
        TCS_PlayerHandler player = StartStage(1);
        // Drain is 0.024 per frame at 30 and twice that at 90. The first 50 frames cost 1.2, the
        // next 50 cost 2.4, for 3.6 in total.
        Run("drive 30", "frames 50");
        Assert.Equal(100f - 50 * 0.024f, player.totalEnergy, 3);
        Run("drive 90", "frames 50");
        Assert.Equal(100f - 150 * 0.024f, player.totalEnergy, 3);
        Assert.False(Shown("gameOverPanel"));

        // One frame empties the 0.01 left, and the pending overspeed coins are banked at the
        // OutOfBattery end.
        player.totalEnergy = 0.01f;
        int pending = player.overSpeedCoins;
        Run("frames 1");
        Assert.Equal(pending, player.totalCoins);
        Assert.Equal("OutOfBattery", TextOf("gameOverText"));
        Assert.True(Shown("gameOverPanel"));
    }

    [Fact]
    public void PickupsAddCoinsOrEnergyAndVanish()
    {
        TCS_PlayerHandler player = StartStage(0);
        // Each coin pickup shows its value, hides, and adds one coin sound: 25 + 50 + 100 + 500 =
        // 675.
        foreach ((string pickup, int coins) in new[] { ("TwentyFiveCoins", 25), ("FiftyCoins", 50), ("HundredCoins", 100), ("FiveHundredCoins", 500) })
        {
            Run("touch " + pickup);
            Assert.Equal("+" + coins, TextOf("pointsText"));
            Assert.False(Shown(pickup));
        }
        Assert.Equal(675, player.totalCoins);
        Assert.Equal(4, Sounds(player, TCS_Properties.Instance.earnedCoin));

        player.totalEnergy = 50f;
        // A battery adds 33, so 50 becomes 83. It is shown again so it can be touched a second
        // time, and 90 + 33 stops at 100.
        Run("touch Battery");
        Assert.Equal(83f, player.totalEnergy);
        Assert.Equal(1, Sounds(player, TCS_Properties.Instance.energyBuzz));
        Host.Find("Battery").SetActive(true);
        player.totalEnergy = 90f;
        Run("touch Battery", "frames 1");
        Assert.Equal(100f, player.totalEnergy);
    }

    [Fact]
    public void DeadZoneLosesAndMagicBoxWins()
    {
        StartStage(0);
        Run("touch DeadZone");
        Assert.Equal("GameOver", TextOf("gameOverText"));

        // Reloading gives a fresh player, so it is looked up again.
        Run("load Highway", "touch MagicBox");
        Assert.Equal(5000, Object.FindObjectOfType<TCS_PlayerHandler>().totalCoins);
        Assert.Equal("Win", TextOf("gameOverText"));
    }

    [Fact]
    public void NearMissesPayByComboOnBothSides()
    {
        TCS_PlayerHandler player = StartStage(1);
        // Setting the traffic car beside the player and then moving it to z 50 counts a near miss.
        // The first pays 100 and the second 133, for a total of 233.
        Run("drive 80", "frames 1", "move TrafficCar 0 1 50", "frames 1");
        Assert.Equal((1, 1, 100), (player.nearMisses, player.combo, player.totalCoins));
        Assert.Equal("+100", TextOf("pointsText"));

        Run("move TrafficCar 1.5 1 0", "frames 1", "move TrafficCar 0 1 50", "frames 1");
        Assert.Equal((2, 2, 233), (player.nearMisses, player.combo, player.totalCoins));

        // 84 frames without a miss reset the combo, while maxCombo keeps 2.
        Run("frames 84");
        Assert.Equal((0, 2), (player.combo, player.maxCombo));

        // The reward is capped at 20 times 100.
        Run("move TrafficCar -1.5 1 0", "frames 1");
        player.combo = 40;
        Run("move TrafficCar 0 1 50", "frames 1");
        Assert.Equal("+2000", TextOf("pointsText"));

        // At 50 the pass is not counted, so nearMisses stays at the 3 from the capped pass.
        Run("drive 50", "move TrafficCar 1.5 1 0", "frames 1", "move TrafficCar 0 1 50", "frames 1");
        Assert.Equal(3, player.nearMisses);
    }

    [Fact]
    public void HittingTrafficFastOnTheHighwayEndsTheRun()
    {
        StartStage(0);
        // Contact at 80 in mode 0, and at 30 in mode 1, leaves the run going.
        Run("drive 80", "touch TrafficCar");
        Assert.False(Shown("gameOverPanel"));

        Run("load MainMenu");
        TCS_PlayerHandler player = StartStage(1);
        Run("drive 30", "touch TrafficCar");
        Assert.False(Shown("gameOverPanel"));
        // After ten frames at 80 and then 40, contact ends the run, and the 3 pending coins end up
        // in totalCoins.
        Run("drive 80", "frames 10", "drive 40", "touch TrafficCar");
        Assert.Equal("GameOver", TextOf("gameOverText"));
        Assert.Equal((0, 3), (player.overSpeedCoins, player.totalCoins));
    }

    [Fact]
    public void LeavingTheStageBanksTheRunsCoins()
    {
        PlayerPrefs.SetInt("PlayerCoins", 100);
        StartStage(0);
        // Leaving the stage adds the run's 100 to the saved 100.
        Run("touch HundredCoins", "load MainMenu");
        Assert.Equal(200, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal("200", TextOf("coinsText"));
    }

    [Fact]
    public void ProjectorPointsDownAndTurnsWithTheCar()
    {
        TCS_PlayerHandler player = StartStage(0);
        // After one frame the projector points down (x 90) and takes the car's 30 degree yaw.
        player.transform.eulerAngles = new Vector3(0, 30, 0);
        Run("frames 1");
        Vector3 projector = Host.Find("Projector").transform.eulerAngles;
        Assert.Equal(90f, projector.x, 2);
        Assert.Equal(30f, projector.y, 2);
        Assert.Equal(0f, projector.z, 2);
    }
}

