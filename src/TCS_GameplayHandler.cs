using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a stage: takes the mode the main menu saved as ModeIndex, starts the run and shows the
/// game-over panel when the player handler ends it.
/// </summary>
public class TCS_GameplayHandler : MonoBehaviour {

    private static TCS_GameplayHandler _Instance;

    // Same order as the main menu's GameType, so ModeIndex maps to the same mode.
    public enum GameType { freeRoamMode, highwayMode, arenaMode};
    public GameType _gameType;

    public enum GameOverState { OutOfBattery, GameOver, Win};
    public GameOverState gameOverState;

    public bool gameStarted;

    public GameObject gameOverPanel;
    public Text gameOverText;

    public static TCS_GameplayHandler Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_GameplayHandler>();
            }

            return _Instance;
        }
    }

    void Start ()
    {
        _gameType = (GameType)PlayerPrefs.GetInt("ModeIndex");
        gameStarted = true;
    }

    /// <summary>
    /// Keeps the state and shows it; gameStarted stays as it is.
    /// </summary>
    public void GameOver (GameOverState state)
    {
        gameOverState = state;
        gameOverPanel.SetActive(true);
        gameOverText.text = state.ToString();
    }
}
