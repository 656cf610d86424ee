/*
 * Runs one play session. It spawns the chosen character, tracks coins and enemies, hands out
 * power-ups after a number of enemy kills, handles pause, restart and exit, and settles the result
 * when the player dies. Awake resets the static per-run state, then the first instance becomes
 * current and calls InitializeController, which subscribes GameOver to Player_Move's death event.
 * GameOver moves the run's coins into the SaveController, updates the high score and leaderboard,
 * and shows an interstitial ad unless buySomething is 1. Much of the state is static so other
 * scripts can read it without a reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public delegate void GeneratePowerUp(Transform pos);

public class LevelController : MonoBehaviour
{
    public static LevelController current;

    public static event GeneratePowerUp onGeneratePowerUp;

    public static void TriggerGeneratePowerUpEvent(Transform pos)
    {
        if (onGeneratePowerUp != null)
        {
            onGeneratePowerUp(pos);
        }
    }

    /// <summary>
    /// Coins gained in the current run; it is zeroed in InitializeController and added to saved
    /// money at game over.
    /// </summary>
    public static int coinsPerLevel;
    // color constants
    public static int coinsYellowValue = 1;
    public static int coinsBlueValue = 2;
    public static int coinsRedValue = 3;

    public static int scorePerLevel;

    public static bool pause = false;
    public static bool gameOver = false;

    /// <summary>
    /// Reset to 10 each time a player is spawned.
    /// </summary>
    public static float distanceBetweenChaserAndPlayer = 10f;

    private GameObject player;
    private int currentPlayer;
    private SaveController saveController;

    [SerializeField]
    private GameObject pauseInterface;
    [SerializeField]
    private GameObject resultInterface;
    [SerializeField]
    private Text resultCoinsText;
    [SerializeField]
    private Text resultTotalCoinsText;
    [SerializeField]
    private Text resultMeterText;
    [SerializeField]
    private Text deathText;
    [SerializeField]
    private Text resultScoreText;

    [SerializeField]
    private GameObject[] playerPrefabs;

    [SerializeField]
    private AudioClip[] gameSounds;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private Transform enemy;

    private bool adLoaded;

    public static int numberOfEnemyDeaths = 0;

    [System.Serializable]
    public struct PowerUpsProperties
    {
        [SerializeField]
        internal PowerUps type;
        [SerializeField]
        internal int lowLimit;
        [SerializeField]
        internal int highLimit;
    }
    [SerializeField]
    private PowerUpsProperties[] powerUpsProperties;
    /// <summary>
    /// Power-up type and kill range that the next reward uses; both are replaced after each reward.
    /// </summary>
    private PowerUpsProperties firstPowerUp;
    private int firstNumberOfEnemyDeathToGivePowerUp;

    public static List<GenericEnemy> enemyList = new List<GenericEnemy>();
    public static int nextEnemy = 0;

    private void Awake()
    {
        // Random.Range with integers excludes the upper bound, hence Length for the index and
        // highLimit + 1 for the threshold; limits of 3 and 5 give 3, 4 or 5 kills.
        firstPowerUp = powerUpsProperties[Random.Range(0, powerUpsProperties.Length)];
        firstNumberOfEnemyDeathToGivePowerUp = Random.Range(firstPowerUp.lowLimit, firstPowerUp.highLimit + 1);
        numberOfEnemyDeaths = 0;

        audioSource.clip = gameSounds[Random.Range(0, gameSounds.Length)];
        audioSource.Play();

        nextEnemy = 0;
        enemyList = new List<GenericEnemy>();

        onGeneratePowerUp += HandleonGeneratePowerUp;

        // Counted on every level load, including for a copy that stops at the check below.
        GameController.numberOfRounds++;

        UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;

        UM_AdManager.LoadInterstitialAd();

        // Unity's bool test on a destroyed object is false, so an instance destroyed with an
        // earlier scene does not block this one; only a live duplicate returns here.
        if (current) return;
        current = this;

        InitializeController();
    }

    /// <summary>
    /// Raised through TriggerGeneratePowerUpEvent, each call counts one enemy death. When the count
    /// reaches the threshold, it resets, a pooled object of the current type appears 1.5 units
    /// above pos, and a different type and threshold are chosen. If the pool returns null, nothing
    /// appears, but the type still changes.
    /// </summary>
    private void HandleonGeneratePowerUp(Transform pos)
    {
        numberOfEnemyDeaths++;
        if (numberOfEnemyDeaths >= firstNumberOfEnemyDeathToGivePowerUp)
        {
            numberOfEnemyDeaths = 0;
            GameObject powerUp = PoolingController.current.GetPowerUpObject(firstPowerUp.type);
            if (powerUp != null)
            {
                powerUp.transform.position = new Vector3(pos.position.x, pos.position.y + 1.5f, pos.position.z);
                powerUp.transform.rotation = Quaternion.identity;
                powerUp.GetComponent<PowerUpScript>().StartAnimation(powerUp.transform.position);
                powerUp.SetActive(true);
            }
            StartCoroutine(GetRandomPowerUp());
        }
    }

    /// <summary>
    /// Rerolls once per frame until the type differs from the last reward, so powerUpsProperties
    /// needs at least two distinct types for it to finish; the old type and threshold stay in force
    /// meanwhile.
    /// </summary>
    private IEnumerator GetRandomPowerUp()
    {
        PowerUpsProperties tempPowerUp = powerUpsProperties[Random.Range(0, powerUpsProperties.Length)];
        while (tempPowerUp.type == firstPowerUp.type)
        {
            tempPowerUp = powerUpsProperties[Random.Range(0, powerUpsProperties.Length)];
            yield return null;
        }
        firstPowerUp = tempPowerUp;
        firstNumberOfEnemyDeathToGivePowerUp = Random.Range(firstPowerUp.lowLimit, firstPowerUp.highLimit + 1);
    }

    public void AddEnemyToList(GenericEnemy enemy)
    {
        enemyList.Add(enemy);
        // Re-sorted after each add, so the list always runs from lowest to highest x. The result
        // is a new list object, so earlier references keep the old list.
        enemyList = enemyList.OrderBy(x => x.GetTransform().position.x).ToList();
    }

    private void HandleOnInterstitialLoadFail()
    {
        Debug.Log("Interstitial is failed to load");
    }

    private void HandleOnInterstitialLoaded()
    {
        Debug.Log("Interstitial ad content ready");
        adLoaded = true;
    }

    private void InitializeController()
    {
        //Initialize game
        gameOver = false;
        pauseInterface.SetActive(false);
        resultInterface.SetActive(false);

        // Uses the lazy getter so a SaveController exists even if GameController has not set one
        // up.
        saveController = GameController.current.GetSaveController();

        Player_Move.onPlayerDeath += GameOver;

        coinsPerLevel = 0;

        SetPlayerObject(InstantiatePlayer());

        // Writes the save state once the run has been set up.
        saveController.SaveData();
    }

    private GameObject InstantiatePlayer()
    {
        // The saved currentPlayer is an index into playerPrefabs and must be within its bounds.
        currentPlayer = saveController.currentPlayer;
        distanceBetweenChaserAndPlayer = 10f;
        GameObject player = Instantiate(playerPrefabs[currentPlayer]);
        player.transform.position = new Vector3(0f, 2f, 0f);
        player.transform.eulerAngles = Vector3.zero;

        return player;
    }

    /// <summary>
    /// Keeps the first object given and ignores later calls.
    /// </summary>
    public void SetPlayerObject(GameObject _player)
    {
        if (player == null)
        {
            player = _player;
        }
    }

    public EnemiesProps GetEnemiesProp()
    {
        return transform.GetComponent<EnemiesProps>();
    }

    public GameObject GetPlayerObject()
    {
        if (player == null)
        {
            SetPlayerObject(InstantiatePlayer());
        }

        return player;
    }

    /// <summary>
    /// A timeScale of 0 stops physics and time-based updates; the pause flag lets other scripts
    /// check the state.
    /// </summary>
    public void PauseGame()
    {
        pause = true;
        pauseInterface.SetActive(true);
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        pause = false;
        pauseInterface.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// timeScale is global and outlives the scene, so it is restored before loading; otherwise the
    /// next scene would start frozen.
    /// </summary>
    public void RestartGame()
    {
        pause = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("PlayScene");
    }

    public void MainMenu()
    {
        pause = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Skipped when buySomething equals 1. A loaded interstitial from UM_AdManager is preferred and
    /// consumed; otherwise a ready Unity Ads placement is shown. If neither is available, nothing
    /// happens.
    /// </summary>
    private void ShowAd()
    {
        if (saveController.buySomething != 1) // daca nu ti au scos claia :D
        {
            if (adLoaded)
            {
                UM_AdManager.ShowInterstitialAd();
                adLoaded = false;
            }
            else if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
    }

    private void GameOver(bool overheat)//called on events
    {
        gameOver = true;
        pause = true;
        Player_Move.onPlayerDeath -= GameOver;
        // Delayed 0.3 s through Invoke, which looks the method up by name, so ShowAd must keep
        // this exact name.
        Invoke("ShowAd", 0.3f);
        resultInterface.SetActive(true);
        // N0 formats with group separators and no decimals, so 12345 shows as 12,345 under an
        // English culture.
        resultCoinsText.text = string.Format("{0:N0}", coinsPerLevel);
        saveController.money += coinsPerLevel;
        saveController.totalCoinsCollect += coinsPerLevel;
        resultMeterText.text = ((int)Player_Move.distanceRun).ToString() + "M";
        resultTotalCoinsText.text = string.Format("{0:N0}", saveController.money);

        // The score is the mean of distance, coins and scorePerLevel, truncated: 900 m, 150 coins
        // and 150 points give 1200 / 3 = 400. Only a new best is stored and sent to the
        // leaderboard.
        int result = (int)((Player_Move.distanceRun + coinsPerLevel + scorePerLevel) / 3f);
        if (saveController.highScore < result)
        {
            saveController.highScore = result;
            GameController.current.GetLeaderboardManager().SumbitScore(saveController.highScore);
        }

        resultScoreText.text = result.ToString();

        if (overheat)
        {
            deathText.text = "GAME OVER";
        }
        else
        {
            deathText.text = "GAME OVER";
        }

        saveController.SaveData();
    }

    public void ShowLeaderboard()
    {
        GameController.current.GetLeaderboardManager().ShowLeaderboard();
    }

    /// <summary>
    /// Removes every subscription to static events, whose lists would otherwise keep referring to
    /// this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        Player_Move.onPlayerDeath -= GameOver;
        onGeneratePowerUp -= HandleonGeneratePowerUp;
        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
    }
}
