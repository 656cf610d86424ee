/*
 * Persistent bootstrap object that survives scene loads and owns the save, leaderboard,
 * achievement and purchase controllers. The first instance to wake becomes the static current
 * instance, attaches the controller components to its own GameObject, loads or wipes saved data,
 * then connects to the game service; later copies destroy themselves. The static
 * loginForAchievements flag stays false until the service reports a connected player, and the
 * leaderboard and achievement code reads it before sending anything. The getters add a missing
 * component on demand, so callers always receive a controller.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    private SaveController saveController;
    private LeaderboardController leaderboardManager;
    private AchievementsController achievementsController;
    private IAPController iapController;

    public bool deleteData;
    /// <summary>
    /// Static so scene objects can reach the surviving instance; it is set only by the first Awake.
    /// </summary>
    public static GameController current = null;

    public static bool loginForAchievements;

    public static int numberOfRounds;

    public MainMenuController mainMenuController;

    private void Awake()
    {
        //check if there is an instance of this class
        if (!current)
        {
            current = this;

            InitializeController();
        }
        else
        {
            // A copy arriving with a newly loaded scene is removed at once, leaving the first
            // instance and its components in charge.
            DestroyImmediate(this.gameObject);
        }
    }

    public MainMenuController GetMainMenuController()
    {
        return mainMenuController;
    }

    private void InitializeController()
    {
        // Runs before anything else so the object and every component added below survive scene
        // changes.
        DontDestroyOnLoad(gameObject);
        // Keeps the screen on during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // change resolution on low end devices
        ChangeResolution();

        // Reset before connecting; OnPlayerConnected is the only place that sets it to true.
        loginForAchievements = false;
        // The save controller must exist before StartGameController, because LoadGame calls it
        // directly rather than through the lazy getter.
        SetSaveController(gameObject.AddComponent<SaveController>());
        SetLeaderboardManager(gameObject.AddComponent<LeaderboardController>());
        SetAchievementManager(gameObject.AddComponent<AchievementsController>());
        // IAPController is a plain object, not a component; its store callback later reaches back
        // through current, which is already set at this point.
        iapController = new IAPController();
        StartGameController();

        // Subscribed before Connect is called so the handler is in place when the connection is
        // reported.
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;

        //setup ads manager with default settings
        UM_AdManager.Init();

        //connect to Game Center or Google play
        SA.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
    }

    private void OnPlayerConnected()
    {
        loginForAchievements = true;

        //don't need to track it anymore, unsubscribing
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
    }

    /// <summary>
    /// Lowers the render resolution by a factor of 1.5 unless that would leave the width under 800.
    /// For example, 1920x1080 becomes 1280x720, while 1024x768 would give a width of 682 and is
    /// left as is.
    /// </summary>
    private void ChangeResolution()
    {
        float width = Screen.width;
        float height = Screen.height;

        float widthMod = 1.5f;
        int targetWidth = (int)(width / widthMod);

        int targetHeight = (int)(height / widthMod);
        if (targetWidth >= 800) // to not go below 800 resolution
        {
            Screen.SetResolution(targetWidth, targetHeight, true);
        }
    }

    private void SetIAPController(IAPController _IAPController)
    {
        if (iapController == null)
        {
            iapController = _IAPController;
        }
    }

    private void SetSaveController(SaveController _saveController)
    {
        if (saveController == null)
        {
            saveController = _saveController;
        }
    }

    /// <summary>
    /// Adds and stores a SaveController if none is held yet; the setter keeps only the first one
    /// assigned, and the other getters follow the same pattern.
    /// </summary>
    public SaveController GetSaveController()
    {
        if (saveController == null)
        {
            SetSaveController(gameObject.AddComponent<SaveController>());
        }

        return saveController;
    }

    public void SetLeaderboardManager(LeaderboardController _leaderboardManager)
    {
        if (leaderboardManager == null)
        {
            leaderboardManager = _leaderboardManager;
        }
    }

    public LeaderboardController GetLeaderboardManager()
    {
        if (leaderboardManager == null)
        {
            SetLeaderboardManager(gameObject.AddComponent<LeaderboardController>());
        }

        return leaderboardManager;
    }

    public void SetAchievementManager(AchievementsController _achievementsController)
    {
        if (achievementsController == null)
        {
            achievementsController = _achievementsController;
        }
    }

    public AchievementsController GetAchievementManager()
    {
        if (achievementsController == null)
        {
            SetAchievementManager(gameObject.AddComponent<AchievementsController>());
        }

        return achievementsController;
    }

    private void StartGameController()
    {
        LoadGame();
    }

    /// <summary>
    /// When deleteData is ticked in the inspector, the saved data is wiped instead of loaded.
    /// </summary>
    private void LoadGame()
    {
        if (!deleteData)
        {
            saveController.LoadData();
        }
        else
        {
            saveController.DeleteData();
        }
    }

    /// <summary>
    /// This also runs for a destroyed duplicate that never subscribed; removing an absent handler
    /// does nothing.
    /// </summary>
    private void OnDestroy()
    {
        UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
    }
}
