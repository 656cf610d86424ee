/*
 * Drives the in-run HUD: distance and coin text, health bar, jump and shoot icons, picked-up
 * power-up icons, the tutorial panel, and a row of charge slots that unlock the character's
 * power-up button. Static events with Trigger methods let other code post HUD updates without a
 * reference to this object, while Player_Move's static events feed the rest. Start subscribes to
 * both sets, picks the button and slot row matching the spawned character, then hides the slots.
 * Each collected coin advances a counter that lights slots one by one, and ActivatePowerUp clears
 * them for the next charge.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void ChangeJumpSymbol(bool doubleJump);
public delegate void ChangeShootSymbol(bool shoot);
public delegate void ShowPickedUpPowerup(PowerUps type);
public delegate void ChangeNumberOfBullets(int bullets);
public delegate void RemovePowerup(PowerUps type);

public class InGameController : MonoBehaviour
{
    public static event ChangeJumpSymbol onChangeJumpSymbol;
    public static event ChangeShootSymbol onChangeShootSymbol;
    public static event ShowPickedUpPowerup onShowPickedUpPowerup;
    public static event ChangeNumberOfBullets onChangeNumberOfBullets;
    public static event RemovePowerup onRemovePowerup;

    /// <summary>
    /// Invoking an event with no subscribers throws a NullReferenceException, so each Trigger
    /// method checks before raising.
    /// </summary>
    public static void TriggerChangeJumpSymbolEvent(bool doubleJump)
    {
        if (onChangeJumpSymbol != null) // could be "null"
        {
            onChangeJumpSymbol(doubleJump);
        }
    }

    public static void TriggerChangeShootSymbolEvent(bool shoot)
    {
        if (onChangeShootSymbol != null)
        {
            onChangeShootSymbol(shoot);
        }
    }

    public static void TriggerShowPickedUpPowerupEvent(PowerUps type)
    {
        if (onShowPickedUpPowerup != null)
        {
            onShowPickedUpPowerup(type);
        }
    }

    public static void TriggerChangeNumberOfBulletsEvent(int bullets)
    {
        if (onChangeNumberOfBullets != null)
        {
            onChangeNumberOfBullets(bullets);
        }
    }

    public static void TriggerRemovePowerupEvent(PowerUps type)
    {
        if (onRemovePowerup != null)
        {
            onRemovePowerup(type);
        }
    }

    [SerializeField]
    private Text distanceRunText;
    [SerializeField]
    private Text coinsText;

    [SerializeField]
    private Transform slotsHolder;
    [SerializeField]
    private int numberOfCoinsToHavePowerUp;
    /// <summary>
    /// Coins needed per slot, derived in Start from numberOfCoinsToHavePowerUp divided by the slot
    /// count; it is a float so an uneven split keeps its fraction.
    /// </summary>
    private float coinsToAppearSlot;
    /// <summary>
    /// One-based number of the next slot to light; once it exceeds the slot count, the power-up
    /// button is ready.
    /// </summary>
    private int index;
    [SerializeField]
    private Button powerUpButtonBat;
    [SerializeField]
    private Transform slotHolderIronBat;
    [SerializeField]
    private Button powerUpButtonJoker;
    [SerializeField]
    private Transform slotHolderJoker;

    [SerializeField]
    private Button jumpButton;
    private int coinsCollected;
    [SerializeField]
    private Image lifeBar;

    private Transform player;
    private Player_Move playerScript;

    [SerializeField]
    private Button fireButton;
    [SerializeField]
    private GameObject tutorialObject;
    [SerializeField]
    private Button tutorialCloseButton;

    [SerializeField]
    private Image coinImage;
    [SerializeField]
    private Sprite[] coinsSprite;
    [SerializeField]
    private Image jumpSymbolImage;
    [SerializeField]
    private Sprite jumpSprite;
    [SerializeField]
    private Sprite doubleJumpSprite;

    [System.Serializable]
    public struct PowerUpProp
    {
        [SerializeField]
        internal PowerUps type;
        [SerializeField]
        internal GameObject prefab;
    }

    [SerializeField]
    private PowerUpProp[] powerUpProp;
    [SerializeField]
    private Transform powerUpsParent;

    [SerializeField]
    private Image shootSymbolImage;
    [SerializeField]
    private Sprite meleeIcon;
    [SerializeField]
    private Sprite shootingIcon;

    /// <summary>
    /// Set when the ammo icon is created and null until then.
    /// </summary>
    private Text bulletText;

    private void Start()
    {
        Player_Move.onDistanceChanged += HandleonDistanceChanged;
        Player_Move.onCoinCollect += HandleonCoinCollect;
        Player_Move.onHealthChange += HandleonHealthChange;
        Player_Move.onTutorial += HandleonTutorial;
        Player_Move.onReadyForShooting += HandleOnReadyForShooting;

        onChangeJumpSymbol += HandleonChangeJumpSymbol;
        onChangeShootSymbol += HandleonChangeShootSymbol;
        onShowPickedUpPowerup += HandleonShowPickedUpPowerup;
        onChangeNumberOfBullets += HandleonChangeNumberOfBullets;
        onRemovePowerup += HandleonRemovePowerup;

        tutorialObject.SetActive(false);
        tutorialCloseButton.onClick.AddListener(CloseTutorial);

        // Both icons start in their single-jump and melee state.
        HandleonChangeJumpSymbol(false);
        HandleonChangeShootSymbol(false);

        index = 1;
        HandleonHealthChange(1f);
        // SetupPlayer must run before the slot setup below, because it swaps slotsHolder to the
        // chosen character's row, and the hiding and per-slot count apply to that row.
        SetupPlayer();

        for (int i = 0; i < slotsHolder.childCount; i++)
        {
            slotsHolder.GetChild(i).gameObject.SetActive(false);
        }
        // For example, 30 coins over 5 slots gives 6 coins per slot.
        coinsToAppearSlot = (float)numberOfCoinsToHavePowerUp / slotsHolder.childCount;

        // Shows the initial coin text; the coin it counts is taken back, so a round starts at none.
        HandleonCoinCollect(0);
        coinsCollected = 0;
    }

    /// <summary>
    /// Takes LevelController's player, spawning it if needed, and chooses the UI by whether the
    /// object's name contains "Joker". The visible power-up button starts disabled and first among
    /// its siblings, which in Unity UI draws it beneath them until it is charged.
    /// </summary>
    private void SetupPlayer()
    {
        player = LevelController.current.GetPlayerObject().transform;
        playerScript = player.GetComponent<Player_Move>();

        if (player.name.Contains("Joker"))
        {
            slotsHolder = slotHolderJoker;
            powerUpButtonBat.gameObject.SetActive(false);
            powerUpButtonJoker.gameObject.SetActive(true);
            powerUpButtonJoker.onClick.AddListener(playerScript.ActivatePowerUp);
            powerUpButtonJoker.interactable = false;
            powerUpButtonJoker.gameObject.transform.SetAsFirstSibling();
        }
        else
        {
            slotsHolder = slotHolderIronBat;
            powerUpButtonBat.gameObject.SetActive(true);
            powerUpButtonJoker.gameObject.SetActive(false);
            powerUpButtonBat.onClick.AddListener(playerScript.ActivatePowerUp);
            powerUpButtonBat.interactable = false;
            powerUpButtonBat.gameObject.transform.SetAsFirstSibling();
        }

        // These buttons call Player_Move directly; the HUD only wires them up.
        fireButton.onClick.AddListener(playerScript.PlayerShoot);
        jumpButton.onClick.AddListener(playerScript.JumpButton);
    }

    /// <summary>
    /// Ignored until an ammo icon exists to hold the count.
    /// </summary>
    private void HandleonChangeNumberOfBullets(int bullets)
    {
        if (bulletText != null)
        {
            bulletText.text = bullets.ToString();
        }
    }

    /// <summary>
    /// Destroy takes effect after the current frame, so childCount and the indices stay stable
    /// while the loop runs, and every icon of the type is removed.
    /// </summary>
    private void HandleonRemovePowerup(PowerUps type)
    {
        for (int i = 0; i < powerUpsParent.childCount; i++)
        {
            if (powerUpsParent.GetChild(i).GetComponent<PowerUpScript>().powerUpType == type)
            {
                Destroy(powerUpsParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Adds an icon only when none of that type is shown, so picking up the same kind twice leaves
    /// a single icon. For ammo, the Text on the new icon's first child becomes the target of
    /// bullet-count updates.
    /// </summary>
    private void HandleonShowPickedUpPowerup(PowerUps type)
    {
        bool found = false;
        for (int i = 0; i < powerUpsParent.childCount; i++)
        {
            if (powerUpsParent.GetChild(i).GetComponent<PowerUpScript>().powerUpType == type)
            {
                found = true;
            }
        }

        if (!found)
        {
            for (int i = 0; i < powerUpProp.Length; i++)
            {
                if (powerUpProp[i].type == type)
                {
                    GameObject pickUp = Instantiate(powerUpProp[i].prefab);
                    // localScale is reset to one after parenting, which by default keeps world
                    // scale and can alter the local one, so the icon keeps its prefab size.
                    pickUp.transform.SetParent(powerUpsParent);
                    pickUp.transform.localScale = Vector3.one;

                    if (type == PowerUps.Ammo)
                    {
                        bulletText = pickUp.transform.GetChild(0).GetComponent<Text>();
                    }

                }
            }
        }
    }

    private void HandleonChangeJumpSymbol(bool doubleJump)
    {
        if (doubleJump)
        {
            jumpSymbolImage.sprite = doubleJumpSprite;
        }
        else
        {
            jumpSymbolImage.sprite = jumpSprite;
        }
    }

    private void HandleonChangeShootSymbol(bool shoot)
    {
        if (shoot)
        {
            shootSymbolImage.sprite = shootingIcon;
        }
        else
        {
            shootSymbolImage.sprite = meleeIcon;
        }
    }

    /// <summary>
    /// The Animator's "disable" flag is set to the opposite of the interactable state, so the
    /// button's look follows it.
    /// </summary>
    private void HandleOnReadyForShooting(bool value)
    {
        fireButton.interactable = value;
        fireButton.GetComponent<Animator>().SetBool("disable", !value);
    }

    private void HandleonTutorial()
    {
        tutorialObject.SetActive(true);
    }

    /// <summary>
    /// Puts Time.timeScale back to 1, so time-scaled play runs again once the panel closes.
    /// </summary>
    private void CloseTutorial()
    {
        tutorialObject.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// coinType picks the coin sprite and must be a valid index into coinsSprite. The number shown
    /// comes from LevelController.coinsPerLevel, while coinsCollected is this HUD's own charge
    /// counter.
    /// </summary>
    private void HandleonCoinCollect(int coinType)
    {
        coinImage.sprite = coinsSprite[coinType];
        coinsText.text = LevelController.coinsPerLevel.ToString();
        coinsCollected++;

        // Each threshold fills one slot, e.g. with 6 per slot at 6, 12, 18 coins; no more slots are
        // charged than the holder has.
        if (coinsCollected >= (coinsToAppearSlot * index) && index <= slotsHolder.childCount)
        {
            ChargePowerUp();
            index++;
            // With 5 slots of 6 coins, the fifth slot lights at 30 coins and index becomes 6. The
            // button then moves last among its siblings and becomes clickable, and later coins
            // change nothing until ActivatePowerUp resets.
            if (index > slotsHolder.childCount)
            {
                if (player.name.Contains("Joker"))
                {
                    powerUpButtonJoker.gameObject.transform.SetAsLastSibling();
                    powerUpButtonJoker.interactable = true;
                }
                else
                {
                    powerUpButtonBat.gameObject.transform.SetAsLastSibling();
                    powerUpButtonBat.interactable = true;
                }
            }
        }
    }

    private void HandleonDistanceChanged(float currentDistance)
    {
        distanceRunText.text = Mathf.Round(currentDistance).ToString();
    }

    private void HandleonHealthChange(float value)
    {
        lifeBar.fillAmount = value;
    }

    /// <summary>
    /// index is one-based and the child list zero-based, hence the minus one.
    /// </summary>
    private void ChargePowerUp()
    {
        slotsHolder.GetChild(index - 1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the HUD to an uncharged state: the button is disabled and moved back under its
    /// siblings, all slots are hidden, and counting restarts from zero coins at slot 1.
    /// </summary>
    public void ActivatePowerUp()
    {
        if (player.name.Contains("Joker"))
        {
            powerUpButtonJoker.interactable = false;
            powerUpButtonJoker.gameObject.transform.SetAsFirstSibling();
        }
        else
        {
            powerUpButtonBat.interactable = false;
            powerUpButtonBat.gameObject.transform.SetAsFirstSibling();
        }

        
        for (int i = 0; i < slotsHolder.childCount; i++)
        {
            slotsHolder.GetChild(i).gameObject.SetActive(false);
        }
        index = 1;
        coinsCollected = 0;
    }

    /// <summary>
    /// The events are static and outlive this object, so each handler is removed here; otherwise it
    /// would still be called on the destroyed HUD.
    /// </summary>
    private void OnDestroy()
    {
        onChangeJumpSymbol -= HandleonChangeJumpSymbol;
        onChangeShootSymbol -= HandleonChangeShootSymbol;
        onShowPickedUpPowerup -= HandleonShowPickedUpPowerup;
        onChangeNumberOfBullets -= HandleonChangeNumberOfBullets;
        onRemovePowerup -= HandleonRemovePowerup;

        Player_Move.onDistanceChanged -= HandleonDistanceChanged;
        Player_Move.onCoinCollect -= HandleonCoinCollect;
        Player_Move.onHealthChange -= HandleonHealthChange;
        Player_Move.onTutorial -= HandleonTutorial;
        Player_Move.onReadyForShooting -= HandleOnReadyForShooting;
    }
}
