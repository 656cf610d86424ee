/*
 * Holds the player's saved numbers as public ints and copies them to and from PlayerPrefs, each
 * under a key equal to its field name. LoadData reads all seven, and a missing key gives 0.
 * SaveData writes all seven and flushes them. DeleteData wipes every PlayerPrefs key, not only
 * these, and zeroes the fields without saving.
 */
using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs under the field names.
/// </summary>
public class SaveController : MonoBehaviour
{
    public int currentPlayer;
    public int money;
    public int totalCoinsCollect;
    public int highScore;
    public int tutorialSeen;
    public int dieTimes;
    /// <summary>
    /// 1 once the ad-free purchase is made.
    /// </summary>
    public int buySomething;

    public void LoadData()
    {
        currentPlayer = PlayerPrefs.GetInt("currentPlayer");
        money = PlayerPrefs.GetInt("money");
        totalCoinsCollect = PlayerPrefs.GetInt("totalCoinsCollect");
        highScore = PlayerPrefs.GetInt("highScore");
        tutorialSeen = PlayerPrefs.GetInt("tutorialSeen");
        dieTimes = PlayerPrefs.GetInt("dieTimes");
        buySomething = PlayerPrefs.GetInt("buySomething");
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("currentPlayer", currentPlayer);
        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("totalCoinsCollect", totalCoinsCollect);
        PlayerPrefs.SetInt("highScore", highScore);
        PlayerPrefs.SetInt("tutorialSeen", tutorialSeen);
        PlayerPrefs.SetInt("dieTimes", dieTimes);
        PlayerPrefs.SetInt("buySomething", buySomething);
        // Flushes the values to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void DeleteData()
    {
        PlayerPrefs.DeleteAll();
        currentPlayer = money = totalCoinsCollect = highScore = tutorialSeen = dieTimes = buySomething = 0;
    }
}
