using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage's on-screen display: shows the points the player has just earned.
/// </summary>
public class TCS_Viewport : MonoBehaviour {

    private static TCS_Viewport _Instance;

    public Text pointsText;

    public static TCS_Viewport Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_Viewport>();
            }

            return _Instance;
        }
    }

    public void ShowPoints (int points)
    {
        pointsText.text = "+" + points.ToString();
    }
}
