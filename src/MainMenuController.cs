using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Marks the ad-free purchase, which LevelController.ShowAd reads, and saves it.
    /// </summary>
    public void BuyAdsFree()
    {
        SaveController saveController = GameController.current.GetSaveController();
        saveController.buySomething = 1;
        saveController.SaveData();
    }
}
