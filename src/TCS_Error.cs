using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The error popup: shows a message, such as how many coins a purchase still needs.
/// </summary>
public class TCS_Error : MonoBehaviour {

    private static TCS_Error _Instance;

    public enum ErrorType { NotEnoughCoins};

    public GameObject errorPanel;
    public Text errorText;

    public static TCS_Error Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TCS_Error>();
            }

            return _Instance;
        }
    }

    public void ShowError (string message, ErrorType errorType)
    {
        errorPanel.SetActive(true);
        errorText.text = message;
    }
}
