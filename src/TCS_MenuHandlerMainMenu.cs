/*
 * Runs the main menu: it switches menu panels, stores settings and the player's choices in
 * PlayerPrefs, and runs a showroom for browsing and buying vehicles. Start restores the sound
 * setting and creates one inactive copy of each vehicle in TCS_PlayerVehicles, in array order, so
 * vehicleIndex points to the same entry in both the spawned list and the catalogue. SelectMode,
 * SelectScene and SelectCar save choices under PlayerPrefs keys, and StartScene later reads the
 * saved scene name back to load it. Coins are kept only in PlayerPrefs under "PlayerCoins", and
 * Update copies that value into the coins label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TCS_MenuHandlerMainMenu : MonoBehaviour {

    /// <summary>
    /// Cached by the Instance getter after the first scene search.
    /// </summary>
    private static TCS_MenuHandlerMainMenu _Instance;

    public enum GameType { freeRoamMode, highwayMode, arenaMode};
    /// <summary>
    /// Set only by SelectMode and read by SpawnCar for the per-mode vehicle limits. Until
    /// SelectMode runs it holds the enum default, freeRoamMode.
    /// </summary>
    private GameType _gameType;

    [Header("UI Texts")]
    public Text coinsText;
    public Text priceText;

    [Header("UI Menus")]
    public GameObject backgroundMenu;
    public GameObject entranceMenu;
    public GameObject optionsMenu;
    public GameObject graphicsMenu;
    public GameObject exitMenu;
    public GameObject gameTypeMenu;
    public GameObject selectVehicleMenu;
    public GameObject showroom;
    public GameObject freeRideStagesMenu;
    public GameObject parkingStagesMenu;
    public GameObject getCoinsMenu;
    public GameObject loadingMenu;

    [Header("UI Buttons")]
    public GameObject selectButton;
    public GameObject cantSelectThisVehicle;
    public GameObject buyThisVehicle;

    [Header("UI Bools")]
    public bool optionsMenuOn;
    public bool graphicsMenuOn;
    public bool exitMenuOn;
    public bool showroomMenuOn;
    public bool soundsOn;

    [Header("UI Sprites")]
    public Image soundSprite;
    public Sprite soundsONSprite;
    public Sprite soundsOFFSprite;
    public GameObject showroomCamera;

    public Transform spawnTransform;
    /// <summary>
    /// Index into both spawnedPlayerVehicles and TCS_PlayerVehicles.Instance.vehicles. The arrow
    /// buttons move it, and SelectCar saves it.
    /// </summary>
    internal int vehicleIndex;
    /// <summary>
    /// Filled once in Start. SpawnCar shows at most one of these at a time.
    /// </summary>
    List<GameObject> spawnedPlayerVehicles = new List<GameObject>();

    /// <summary>
    /// Finds the handler in the scene on first access and reuses the cached reference after that.
    /// </summary>
    public static TCS_MenuHandlerMainMenu Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_MenuHandlerMainMenu>();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Reads PlayerPrefs on every access with no caching. GetInt returns 0 when the key is missing.
    /// </summary>
    public int playerCoins
    {
        get
        {
            return PlayerPrefs.GetInt("PlayerCoins");
        }

    }

    void Start ()
    {
        AudioListener.volume = 1f;
        // The time scale comes from the shared TCS_Properties asset, which defaults to 1.2.
        Time.timeScale = TCS_Properties.Instance.timeScale;
        Application.targetFrameRate = 50;


        showroomCamera.SetActive(false);
        // Restores the last saved selection, so the showroom opens on the vehicle chosen earlier;
        // GetInt gives 0 on first launch.
        vehicleIndex = PlayerPrefs.GetInt ("SelectedVehicleIndex");

        if (!PlayerPrefs.HasKey("PlayerCoins"))
        {
            PlayerPrefs.SetInt("PlayerCoins", 0);
        }

        // A stored volume of 0 means sound on and 1 means sound off. On first launch the key is
        // created as 0, and the volume already set to 1 above is kept.
        if (!PlayerPrefs.HasKey("PlayerVolume"))
        {
            PlayerPrefs.SetInt("PlayerVolume", 0);
            soundsOn = true;
        }
        else
        {
            if (PlayerPrefs.GetInt("PlayerVolume") == 0)
            {
                AudioListener.volume = 1f;
                soundSprite.sprite = soundsONSprite;
                soundsOn = true;
            }
            else
            {
                AudioListener.volume = 0f;
                soundSprite.sprite = soundsOFFSprite;
                soundsOn = false;
            }
        }

        // Spawns every catalogue vehicle once at the showroom spot and hides it. SpawnCar then
        // only switches them on and off, so nothing is instantiated while the player browses.
        for (int i = 0; i < TCS_PlayerVehicles.Instance.vehicles.Length; i++)
        {
            GameObject spawnedVehicle = Instantiate(TCS_PlayerVehicles.Instance.vehicles[i].vehicle.gameObject, spawnTransform.position, spawnTransform.rotation);
            // DontRequireReceiver prevents an error when no component on the spawned vehicle
            // handles this message.
            spawnedVehicle.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            spawnedVehicle.SetActive(false);
            spawnedPlayerVehicles.Add(spawnedVehicle);
        }
    }

    void Update ()
    {
        DisplayingUI();
    }

    /// <summary>
    /// Hides each of the listed panels and then shows the one passed in. The background, exit panel
    /// and showroom are not in the list and keep their state.
    /// </summary>
    public void EnableMenu (GameObject activeMenu)
    {
        entranceMenu.SetActive(false);
        optionsMenu.SetActive(false);
        graphicsMenu.SetActive(false);
        gameTypeMenu.SetActive(false);
        selectVehicleMenu.SetActive(false);
        freeRideStagesMenu.SetActive(false);
        parkingStagesMenu.SetActive(false);
        getCoinsMenu.SetActive(false);
        loadingMenu.SetActive(false);

        activeMenu.SetActive(true);
    }

    /// <summary>
    /// Toggles the options panel. Opening it closes the graphics and exit panels, so only one of
    /// the three is open at a time; GraphicsMenu and Exit follow the same rule.
    /// </summary>
    public void OptionsMenu ()
    {
        if (!optionsMenuOn)
        {
            optionsMenu.SetActive(true);
            optionsMenuOn = true;

            graphicsMenu.SetActive(false);

            exitMenu.SetActive(false);

            graphicsMenuOn = false;
            exitMenuOn = false;
        }
        else
        {
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
        }
    }

    public void GraphicsMenu ()
    {
        if (!graphicsMenuOn)
        {
            graphicsMenu.SetActive(true);
            graphicsMenuOn = true;

            optionsMenu.SetActive(false);

            exitMenu.SetActive(false);

            exitMenuOn = false;
            optionsMenuOn = false;
        }
        else
        {
            graphicsMenu.SetActive(false);
            graphicsMenuOn = false;
        }
    }

    /// <summary>
    /// Toggles the sound rather than only enabling it: a stored 0 (on) becomes 1 with volume 0, and
    /// a stored 1 becomes 0 with volume 1. The sprite and soundsOn are updated to match.
    /// </summary>
    public void EnableSound ()
    {
        if(PlayerPrefs.GetInt ("PlayerVolume") == 0)
        {
            PlayerPrefs.SetInt("PlayerVolume", 1);
            AudioListener.volume = 0f;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
        else
        {
            PlayerPrefs.SetInt("PlayerVolume", 0);
            AudioListener.volume = 1f;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
    }

    public void EnableBackground ()
    {
        backgroundMenu.SetActive(true);
    }

    public void DisableBackground ()
    {
        backgroundMenu.SetActive(false);
    }

    /// <summary>
    /// Opening the showroom turns on its camera and shows the current vehicle through SpawnCar.
    /// Closing it hides the panel and the camera but leaves the last vehicle active.
    /// </summary>
    public void ShowroomMenu ()
    {
        if(!showroomMenuOn)
        {
            showroom.SetActive(true);
            showroomMenuOn = true;
            showroomCamera.SetActive(true);

            SpawnCar();
        }
        else
        {
            showroom.SetActive(false);
            showroomMenuOn = false;
            showroomCamera.SetActive(false);
        }

    }

    public void SelectCar ()
    {
        PlayerPrefs.SetInt("SelectedVehicleIndex", vehicleIndex);
    }

    public void SelectScene (string selectedSceneName)
    {
        PlayerPrefs.SetString("SceneIndex", selectedSceneName);
    }

    /// <summary>
    /// Saves the index under "ModeIndex" and maps 0, 1 and 2 to the enum. Any other value is still
    /// saved, but _gameType keeps its previous value.
    /// </summary>
    public void SelectMode (int selectedModeIndex)
    {
        PlayerPrefs.SetInt("ModeIndex", selectedModeIndex);

        switch (selectedModeIndex) {
            case 0:
                _gameType = GameType.freeRoamMode;
                break;

            case 1:
                _gameType = GameType.highwayMode;
                break;

            case 2:
                _gameType = GameType.arenaMode;
                break;
        }
    }

    /// <summary>
    /// Loads the scene name saved by SelectScene. If SelectScene never ran, GetString returns an
    /// empty string, which is passed on as is.
    /// </summary>
    public void StartScene ()
    {
        string sceneName = PlayerPrefs.GetString("SceneIndex");
        ADManager.ShowInterstitial();

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Writes the label only when its text differs from the stored coin count, so each frame costs
    /// one comparison.
    /// </summary>
    public void DisplayingUI()
    {
        if (coinsText.text != playerCoins.ToString())
        {
            coinsText.text = playerCoins.ToString();
        }
    }

    public void LowGraphics ()
    {
        QualitySettings.SetQualityLevel(0);
    }

    public void MedGraphics()
    {
        QualitySettings.SetQualityLevel(1);
    }

    public void HighGraphics()
    {
        QualitySettings.SetQualityLevel(2);
    }

    /// <summary>
    /// A successful result adds 1500 coins straight to PlayerPrefs, and the label updates on the
    /// next frame. A failed result changes nothing.
    /// </summary>
    public void EarnVirtualItem(bool successful)
    {
        if (successful)
        {
            PlayerPrefs.SetInt("PlayerCoins", playerCoins + 1500);
        }
        else {

        }
    }

    /// <summary>
    /// Hides every spawned vehicle, shows the one at vehicleIndex, and resets the three buttons to
    /// "select only" before deciding which buttons apply.
    /// </summary>
    public void SpawnCar()
    {
        for (int i = 0; i < spawnedPlayerVehicles.Count; i++)
        {
            spawnedPlayerVehicles[i].SetActive(false);
        }

        spawnedPlayerVehicles[vehicleIndex].SetActive(true);

        buyThisVehicle.SetActive(false);
        selectButton.SetActive(true);
        cantSelectThisVehicle.SetActive(false);

        // A vehicle counts as owned if its "OwnedCarIndex<n>" key exists, whatever value it holds,
        // or if its catalogue entry is marked unlocked.
        if (PlayerPrefs.HasKey("OwnedCarIndex" + vehicleIndex.ToString()) || TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].unlocked)
        {
            // An owned vehicle can still be blocked for the current mode. For example, in highway
            // mode with selectableForHighway false, the select button is swapped for the "can't
            // select" marker.
            if(_gameType == GameType.arenaMode && !TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].selectableForArena)
            {
                cantSelectThisVehicle.SetActive(true);
                selectButton.SetActive(false);
            }

            if (_gameType == GameType.highwayMode && !TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].selectableForHighway)
            {
                cantSelectThisVehicle.SetActive(true);
                selectButton.SetActive(false);
            }

            buyThisVehicle.SetActive(false);
        }
        else
        {
            buyThisVehicle.SetActive(true);
            selectButton.SetActive(false);
            cantSelectThisVehicle.SetActive(false);
            priceText.text = TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price.ToString();
        }
    }

    /// <summary>
    /// Steps forward and wraps around. With 3 vehicles, index 2 becomes 0.
    /// </summary>
    public void positiveCarIndex ()
    {
        if(vehicleIndex < spawnedPlayerVehicles.Count - 1)
        {
            vehicleIndex++;
        }
        else
        {
            vehicleIndex = 0;
        }

        SpawnCar ();
    }

    /// <summary>
    /// Steps back and wraps around. With 3 vehicles, index 0 becomes 2.
    /// </summary>
    public void negativeCarIndex()
    {
        if (vehicleIndex > 0)
        {
            vehicleIndex--;
        }
        else
        {
            vehicleIndex = spawnedPlayerVehicles.Count - 1;
        }

        SpawnCar();
    }

    /// <summary>
    /// Buys the vehicle if the stored coins cover its float price. The purchase is recorded as an
    /// ownership key, and SpawnCar then refreshes the buttons.
    /// </summary>
    public void BuyVehicle()
    {
        if(playerCoins >= TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price)
        {
            PlayerPrefs.SetInt("OwnedCarIndex" + vehicleIndex.ToString(), 1);
            // The price is cast to int, so any fractional part is left out of the amount deducted.
            PlayerPrefs.SetInt("PlayerCoins", playerCoins - (int)TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price);
            SpawnCar();
        }
        else
        {
            // Shows the shortfall as price minus coins. For example, a price of 2000 with 1200
            // coins reports 800.
            TCS_Error.Instance.ShowError("You have to earn " + (TCS_PlayerVehicles.Instance.vehicles[vehicleIndex].price - playerCoins).ToString() + " Coins too. Or Watch Vedio Ad And Get 1000 Coins!", TCS_Error.ErrorType.NotEnoughCoins);
        }
        
    }

    /// <summary>
    /// Toggles the exit confirmation panel and closes the options and graphics panels when it
    /// opens. ADManager.Paused is called only when the panel opens.
    /// </summary>
    public void Exit ()
    {
        if(!exitMenuOn)
        {
            exitMenu.SetActive(true);
            exitMenuOn = true;

            graphicsMenu.SetActive(false);
            optionsMenu.SetActive(false);

            graphicsMenuOn = false;
            optionsMenuOn = false;
            ADManager.Paused();
        }
        else
        {
            exitMenu.SetActive(false);
            exitMenuOn = false;
        }
    }

    public void yes ()
    {
        Application.Quit ();
    }

    public void rate ()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.kidsracing");
    }

    public void more ()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
    }
}
