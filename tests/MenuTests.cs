/*
 * Drives the main menu with its own commands and checks what it shows, what it writes to
 * PlayerPrefs and what it logs. Some tests seed PlayerPrefs and call Host.Start again, so that
 * startup reads the seeded values. Showroom steps run in a set order, because the current car
 * index carries over between commands and the asserts depend on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : HostTest
{
    [Fact]
    public void StartAppliesSettingsSpawnsEachCarHiddenAndRestoresMutedSound()
    {
        Assert.Equal(1.2f, Time.timeScale);
        Assert.Equal(50, Application.targetFrameRate);
        Assert.True(PlayerPrefs.HasKey("PlayerCoins"));
        Assert.False(Shown("showroomCamera"));
        // Passing true includes inactive objects, which is needed because the spawned cars stay
        // hidden until the showroom opens.
        Transform[] cars = Object.FindObjectsOfType<Transform>(true).Where(t => t.name.EndsWith("(Clone)")).ToArray();
        Assert.Equal(new[] { "Car0(Clone)", "Car1(Clone)", "Car2(Clone)" }, cars.Select(c => c.name));
        Assert.All(cars, car => Assert.False(car.gameObject.activeSelf));
        Assert.All(cars, car => Assert.Equal(new Vector3(2, 0, 3), car.position));

        // A PlayerVolume of 1 means muted. Restarting without clearing PlayerPrefs makes Start
        // apply it, along with the seeded coins.
        PlayerPrefs.SetInt("PlayerVolume", 1);
        PlayerPrefs.SetInt("PlayerCoins", 70);
        Host.Start();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("soundsOFF", Menu.soundSprite.sprite.name);
        Assert.Equal("70", TextOf("coinsText"));
    }

    [Fact]
    public void PanelsOpenCloseAndCloseEachOther()
    {
        Run("Menu EnableMenu optionsMenu");
        Assert.True(Shown("optionsMenu"));
        Assert.False(Shown("entranceMenu"));

        // OptionsMenu and GraphicsMenu are toggles, and opening graphics hides options. The double
        // OptionsMenu call opens options and then closes it, which leaves both panels hidden.
        Run("Menu OptionsMenu");
        Assert.True(Shown("optionsMenu"));
        Run("Menu GraphicsMenu");
        Assert.True(Shown("graphicsMenu"));
        Assert.False(Shown("optionsMenu"));
        Run("Menu OptionsMenu", "Menu OptionsMenu");
        Assert.False(Shown("optionsMenu"));
        Assert.False(Shown("graphicsMenu"));

        Run("Menu DisableBackground");
        Assert.False(Shown("backgroundMenu"));
        Run("Menu EnableBackground");
        Assert.True(Shown("backgroundMenu"));
    }

    [Fact]
    public void EnableSoundMutesThenRestores()
    {
        Run("Menu EnableSound");
        Assert.Equal((0f, 1, "soundsOFF"), (AudioListener.volume, PlayerPrefs.GetInt("PlayerVolume"), Menu.soundSprite.sprite.name));
        Run("Menu EnableSound");
        Assert.Equal((1f, 0, "soundsON"), (AudioListener.volume, PlayerPrefs.GetInt("PlayerVolume"), Menu.soundSprite.sprite.name));
    }

    [Fact]
    public void GraphicsButtonsSetTheQualityLevel()
    {
        Run("Menu HighGraphics");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Run("Menu MedGraphics");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Run("Menu LowGraphics");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ShowroomShowsTheSavedCarAndWrapsAtBothEnds()
    {
        // Starting on saved index 2 opens Car2. It is not owned on empty PlayerPrefs, so the buy
        // button and its 6000 price show.
        PlayerPrefs.SetInt("SelectedVehicleIndex", 2);
        Host.Start();
        Run("Menu ShowroomMenu");
        Assert.True(Shown("showroom") && Shown("showroomCamera") && Shown("Car2(Clone)"));
        Assert.True(Shown("buyThisVehicle") && !Shown("selectButton"));
        Assert.Equal("6000", TextOf("priceText"));

        // Stepping forward from the last car wraps to Car0, which needs no owned key. Stepping
        // back from Car0 wraps to Car2.
        Run("Menu positiveCarIndex");
        Assert.True(Shown("Car0(Clone)") && !Shown("Car2(Clone)"));
        Assert.True(Shown("selectButton") && !Shown("buyThisVehicle"));
        Run("Menu negativeCarIndex");
        Assert.True(Shown("Car2(Clone)") && !Shown("Car0(Clone)"));

        Run("Menu ShowroomMenu");
        Assert.False(Shown("showroom") || Shown("showroomCamera"));
    }

    [Fact]
    public void OwnedCarNotAllowedInTheChosenModeCannotBeSelected()
    {
        PlayerPrefs.SetInt("OwnedCarIndex1", 1);
        PlayerPrefs.SetInt("OwnedCarIndex2", 1);
        // In mode 2 the index goes 0, 1, 2: owned Car1 is barred and Car2 is allowed. In mode 1
        // the index wraps to 0 and back to 2, and Car2 is barred.
        Run("Menu SelectMode 2", "Menu positiveCarIndex");
        Assert.True(Shown("cantSelectThisVehicle") && !Shown("selectButton"));
        Run("Menu positiveCarIndex");
        Assert.True(Shown("selectButton") && !Shown("cantSelectThisVehicle"));
        Run("Menu SelectMode 1", "Menu positiveCarIndex", "Menu negativeCarIndex");
        Assert.True(Shown("cantSelectThisVehicle") && !Shown("selectButton"));
    }

    [Fact]
    public void BuyVehicleNeedsThePriceAndTakesIt()
    {
        // Car1 costs 3000. With 1200 coins the message asks for 1800 more, and nothing changes.
        PlayerPrefs.SetInt("PlayerCoins", 1200);
        Run("Menu positiveCarIndex", "Menu BuyVehicle");
        Assert.Equal("You have to earn 1800 Coins too. Or Watch Vedio Ad And Get 1000 Coins!", TextOf("errorText"));
        Assert.True(Shown("errorPanel"));
        Assert.False(PlayerPrefs.HasKey("OwnedCarIndex1"));
        Assert.Equal(1200, PlayerPrefs.GetInt("PlayerCoins"));

        // Two rewards of 1500 raise 1200 to 4200. The purchase takes 3000, leaving 1200.
        Run("Menu EarnVirtualItem true", "Menu EarnVirtualItem true", "Menu BuyVehicle");
        Assert.True(PlayerPrefs.HasKey("OwnedCarIndex1"));
        Assert.Equal(1200, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.True(Shown("selectButton") && !Shown("buyThisVehicle"));
    }

    [Fact]
    public void ChoicesAreSavedAndStartSceneLoadsOnlyAKnownScene()
    {
        // A missing or unknown scene name is only logged, and the menu scene stays active.
        Assert.Contains("Error: Scene ''", Log("Menu StartScene"));
        Run("Menu SelectScene Nowhere");
        Assert.Contains("Error: Scene 'Nowhere'", Log("Menu StartScene"));
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // SelectCar saves the car chosen by positiveCarIndex. A valid start logs an interstitial
        // request and brings up the gameplay handler.
        Run("Menu positiveCarIndex", "Menu SelectCar", "Menu SelectMode 1", "Menu SelectScene Highway");
        Assert.Equal((1, 1, "Highway"), (PlayerPrefs.GetInt("SelectedVehicleIndex"), PlayerPrefs.GetInt("ModeIndex"), PlayerPrefs.GetString("SceneIndex")));
        Assert.Contains("ShowInterstitial", Log("Menu StartScene"));
        Assert.True(TCS_GameplayHandler.Instance);

        Run("load MainMenu", "Menu ShowroomMenu");
        Assert.True(Shown("Car1(Clone)"));
    }

    [Fact]
    public void RewardAddsCoinsOnlyWhenSuccessful()
    {
        // The label is read after one frame. A failed reward leaves it at 1500.
        Run("Menu EarnVirtualItem true", "frames 1");
        Assert.Equal("1500", TextOf("coinsText"));
        Run("Menu EarnVirtualItem false", "frames 1");
        Assert.Equal("1500", TextOf("coinsText"));
    }

    [Fact]
    public void ExitPromptClosesTheOtherPanelsAndYesQuits()
    {
        Run("Menu OptionsMenu");
        // Opening the prompt logs the ad pause and closes options. A second Exit toggles the
        // prompt off, and yes sets the quit flag.
        Assert.Contains("ADManager.Paused", Log("Menu Exit"));
        Assert.True(Shown("exitMenu"));
        Assert.False(Shown("optionsMenu"));
        Run("Menu Exit");
        Assert.False(Shown("exitMenu"));
        Run("Menu yes");
        Assert.True(Host.quit);
    }

    [Fact]
    public void RateAndMoreOpenTheStorePages()
    {
        string log = Log("Menu rate", "Menu more");
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.kidsracing", log);
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en", log);
    }

    [Fact]
    public void ShowroomCameraOrbitsTheSpawnPointOnlyWhileOpen()
    {
        Transform camera = Host.Find("showroomCamera").transform;
        // The first frame starts the orbit. The next frame must raise the yaw while the camera
        // stays 10 units from the spawn point.
        Run("Menu ShowroomMenu", "frames 1");
        float yaw = camera.eulerAngles.y;
        Run("frames 1");
        Assert.True(camera.eulerAngles.y > yaw);
        Assert.Equal(10f, Vector3.Distance(camera.position, new Vector3(2, 0, 3)), 3);

        Run("Menu ShowroomMenu");
        Vector3 still = camera.position;
        Run("frames 5");
        Assert.Equal(still, camera.position);
    }
}
