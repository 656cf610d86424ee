/*
 * Drives an auto-running player. Each physics step sets forward velocity to maxSpeed times the
 * static powerUpActive multiplier, raises maxSpeed at distance thresholds from LevelsSettings, and
 * casts a short line ahead for enemies that halt the run animation and deal touch damage.
 * Per-frame input handles jump, double jump, power-up and attack. An attack spends a pooled bullet
 * while ammo lasts and otherwise does a timed melee swing when grounded. Trigger contacts collect
 * coins and power-ups, apply damage unless invulnerability or a shield intervenes, and can kill
 * the player, while static events and flags publish distance, health ratio, death, readiness and
 * aiming state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Delegate signatures for the static events below; each carries the value its Trigger method
/// forwards, such as a health ratio, a coin type index or a ready flag.
/// </summary>
public delegate void DistanceChanged(float currentDistance);
public delegate void PlayerDeath(bool overheat);
public delegate void CoinCollect(int coinType);
public delegate void HealthChange(float value);
public delegate void Tutorial();
public delegate void ReadyForShooting(bool ready);

public class Player_Move : MonoBehaviour {

	[SerializeField]
	private float jumpPower;
	[SerializeField]
	private float maxSpeed = 10f;
	[SerializeField]
	private float superPowerForce = 2f;
	[SerializeField]
	private float superPowerDuration = 2f;
	[SerializeField]
	private float life;
	[SerializeField]
	private float lifeFromPowerUp = 100f;
	[SerializeField]
	private float secondsToRegenerateLife = 2f;
	[SerializeField]
	private int bulletsFromPowerUp = 5;
	[SerializeField]
	private Animator playerController;
	[SerializeField]
	private GameObject steam;
	[SerializeField]
	private GameObject explosion;
	[SerializeField]
	private GameObject[] jets;
	[SerializeField]
	private GameObject playerGraphic;
	[SerializeField]
	private Transform groundCheckPosition;
	[SerializeField]
	private Transform enemyCheckPosition;
	[SerializeField]
	private LayerMask whatIsGround;
	[SerializeField]
	private LayerMask whatIsEnemy;
	[SerializeField]
	private GameObject aripaStanga;
	[SerializeField]
	private GameObject aripaDreapta;
	[SerializeField]
	private GameObject invulnerabilityParticle;
	[SerializeField]
	private GameObject shieldParticle;
	[SerializeField]
	private GameObject healthParticle;
	public static float minDistance = 100f;
	private int bullets;
	[SerializeField]
	private PlayerWeaponProperties playerWeaponProperties;
	[SerializeField]
	internal PlayerMeleeProperties playerMeleeProperties;

	private bool pause;
	private Rigidbody playerRigidbody;
	private bool checkGround = true;
	private bool stopChangeSpeed;
	/// <summary>
	/// Seconds an enemy must stay within 1.5 units ahead before stopPlayer is set; staingTime
	/// accumulates toward it.
	/// </summary>
	private float secondsToStay = 0.1f;
	/// <summary>
	/// Position in LevelsSettings.speedChangeDistances of the current speed band, advanced only by
	/// CalculatingNewSpeed.
	/// </summary>
	private int indexForSpeed;
	private Sound_Player soundPlayer;
	public static float distanceRun;
	/// <summary>
	/// Forward speed multiplier: 1 normally, 2 from ActivatePowerUp, eased back to 1 by
	/// DecreaseSpeed; being static, Awake resets it.
	/// </summary>
	public static float powerUpActive;
	private Transform cameraTransform;
	bool doubleJump = false;
	bool jump = false;
	bool powerUpPress = false;
	bool grounded = false;
	bool playerDeath = false;
	float initialLife;

	/// <summary>
	/// Set from GetClosestEnemy, which takes the first entry of LevelController.enemyList.
	/// </summary>
	public static Transform enemyTarget;
	/// <summary>
	/// These aim flags are set in Update and PlayerShoot and cleared by the DisableUpdateIK and
	/// DisableUpdateIKMelee callbacks; allowToTargeting is true only while the target is within
	/// fireRange.
	/// </summary>
	public static bool updateIKHand;
	public static bool updateIKHandMelee;
	public static bool allowToTargeting;


	//bullet
	private bool readyForShooting;
	/// <summary>
	/// Seconds elapsed in the current reload; Reloading counts it up and resets it to zero when
	/// done.
	/// </summary>
	private float coolDown;
	//melee
	private bool readyForMelee;
	private float coolDownMelee;

	/// <summary>
	/// Cleared by a keyboard double jump and set again once the player falls faster than 3 units
	/// per second, blocking shots and aim IK in between.
	/// </summary>
	private bool canShoot;
	private SaveController saveController;

	public static bool invulnerability;
	bool instantiateBullet = false;
	bool shieldIsActive = false;

	/// <summary>
	/// Time an enemy has stayed within 1.5 units ahead; reset to zero whenever the enemy linecast
	/// misses.
	/// </summary>
	float staingTime;
	bool stopPlayer;
	Transform closestEnemy;
	/// <summary>
	/// Filled by IsStopped and read in the same FixedUpdate step.
	/// </summary>
	RaycastHit raycastHit;

	#region LEVELS_EVENTS

	public delegate void EnemyDeath();

	// defining event
	public static event DistanceChanged		onDistanceChanged;
	public static event PlayerDeath			onPlayerDeath;
	public static event CoinCollect			onCoinCollect;
	public static event HealthChange		onHealthChange;
	public static event Tutorial			onTutorial;
	public static event ReadyForShooting	onReadyForShooting;

	public static event EnemyDeath			onEnemyDeath;

	// trigger events
	public static void TriggerReadyForShootingEvent( bool ready )
	{
		// Each Trigger method checks for null because an event with no subscribers is null in C#,
		// and invoking it would throw.
		if (onReadyForShooting != null)
			onReadyForShooting(ready);
	}

	public static void TriggerTutorialEvent()
	{
		if (onTutorial != null)
			onTutorial();
	}

	public static void TriggerDistanceChangeddEvent( float currentDistance )
	{
		if (onDistanceChanged != null)
			onDistanceChanged(currentDistance);
	}

	public static void TriggerPlayerDeathEvent( bool overheat )
	{
		if ( onPlayerDeath != null)
			onPlayerDeath(overheat);
	}

	public static void TriggerCoinCollectEvent( int coinType )
	{
		if ( onCoinCollect != null)
			onCoinCollect(coinType);
	}

	public static void TriggerHealthChangeEvent( float value )
	{
		if ( onHealthChange != null)
			onHealthChange(value);
	}

	public static void TriggerEnemyDeathEvent( )
	{
		if ( onEnemyDeath != null)
			onEnemyDeath();
	}
	#endregion

	/// <summary>
	/// Static fields outlive this instance, so Awake resets them; otherwise a new run would inherit
	/// death-time flags or a leftover speed multiplier.
	/// </summary>
	void Awake()
	{
		updateIKHand = false;
		updateIKHandMelee = false;
		// Starting life is the 100% reference for health ratios and the cap for regeneration.
		initialLife = life;
		playerDeath = false;
		allowToTargeting = false;
		pause = false;
		instantiateBullet = false;
		powerUpActive = 1;


		readyForShooting = true;
		readyForMelee = true;
		// Both glows start off even though both attacks start ready; the bullet glow comes on only
		// after ammo is picked up.
		playerWeaponProperties.bulletGlowPosition.SetActive( false );
		playerMeleeProperties.meleeGlow.SetActive( false );
		TriggerReadyForShootingEvent( readyForShooting );

		invulnerability = false;
		canShoot = true;
		coolDown = 0;
		stopChangeSpeed = false;
		playerRigidbody = GetComponent<Rigidbody> ();
		soundPlayer = GetComponent<Sound_Player> ();

		// The camera is looked up by name across frames, so cameraTransform stays null until it
		// exists.
		StartCoroutine( InitializeCamera() );

		if (invulnerabilityParticle != null)
			invulnerabilityParticle.SetActive (false);

		if (shieldParticle != null)
			shieldParticle.SetActive (false);

		if (healthParticle != null)
			healthParticle.SetActive (false);

		steam.SetActive (false);
		explosion.SetActive (false);

		// PlayerChaser reads the same top speed; CalculatingNewSpeed updates it again each time
		// maxSpeed rises.
		PlayerChaser.maxSpeedForChaser = maxSpeed;
		TriggerHealthChangeEvent (life / initialLife);
		if( LevelController.enemyList.Count > 0 )
			GetTarget();

		// Re-targets whenever an enemy dies; OnDestroy removes the handler so the static event
		// does not keep calling a destroyed player.
		onEnemyDeath += GetTarget;
		saveController = GameController.current.GetSaveController ();

		for (int i = 0; i < jets.Length; i++) {
			if( jets[i] != null )
				jets[i].SetActive( false );
		}
	}

	/// <summary>
	/// Polls once per frame until a GameObject named "MainCamera" exists, then caches its
	/// transform.
	/// </summary>
	IEnumerator InitializeCamera()
	{
		GameObject cameraObject = GameObject.Find ("MainCamera");

		while (cameraObject == null) {
			yield return null;
			cameraObject = GameObject.Find ("MainCamera");
		}
		cameraTransform = cameraObject.transform;

	}


	public void ActivateSteam(bool value)
	{
		steam.SetActive (value);
	}

	/// <summary>
	/// Uses two parallel arrays: band i spans speedChangeDistances[i] to [i+1] and adds
	/// speedChangeValues[i] once. With distances {0,100,200} and values {2,3}: at distance 50
	/// maxSpeed gains 2 and the index becomes 1; at 150 it gains 3 and the index becomes 2.
	/// </summary>
	private void CalculatingNewSpeed(float distance)
	{
		if( distance >= LevelsSettings.speedChangeDistances [indexForSpeed] &&
			distance < LevelsSettings.speedChangeDistances [indexForSpeed + 1] )
		{
			maxSpeed += LevelsSettings.speedChangeValues [indexForSpeed];
			indexForSpeed++;

			PlayerChaser.maxSpeedForChaser = maxSpeed;
		}

		// Stopping here keeps the next call from reading speedChangeDistances[indexForSpeed + 1]
		// past the array end; with three distances it stops at index 2.
		if (indexForSpeed >= LevelsSettings.speedChangeDistances.Length - 1)
			stopChangeSpeed = true;
	}

	/// <summary>
	/// Physics-rate update that reads ground and enemy contact, feeds the animator and distance
	/// event, then overwrites horizontal velocity.
	/// </summary>
	void FixedUpdate()
	{
		if ( !pause )
		{
			grounded = IsGrounded();
			playerController.SetBool("Grounded", grounded);
			playerController.SetFloat ("jumpVelocity", playerRigidbody.velocity.y);
			playerController.SetFloat ("doubleJumpVelocity", playerRigidbody.velocity.y);

			// An enemy within 2 units ahead along x counts as blocking.
			if ( IsStopped () )
			{
				// Only a blocker within 1.5 units for at least secondsToStay stops the run
				// animation.
				if( raycastHit.distance <= 1.5f )
				{
					staingTime += Time.deltaTime;
					if (staingTime >= secondsToStay)
						stopPlayer = true;
				}

				// Touch damage applies only while the enemy's iGaveDamageOnTouch flag is false,
				// and setting it means later steps skip that enemy.
				var enemybase = raycastHit.transform.GetComponent<GenericEnemy>();
				if (!enemybase.iGaveDamageOnTouch) {
					enemybase.iGaveDamageOnTouch = true;
					// Damage lands only with neither invulnerability nor a shield; a shield is
					// consumed by the hit even while invulnerable, and invulnerability alone just
					// blocks it.
					if (!invulnerability && !shieldIsActive) {
						TakeDamage (enemybase.enemyProperties.damageOnTouch);
					} else if (shieldIsActive) {
						shieldIsActive = false;
						if (shieldParticle != null)
							shieldParticle.SetActive (false);
						InGameController.TriggerRemovePowerupEvent (PowerUps.Shield);

					}
				}
			} else {
				staingTime = 0f;
				stopPlayer = false;
			}

			// stopPlayer only drives the Run animation; the forward velocity set below still
			// applies.
			playerController.SetBool("Run", !stopPlayer);

			// Distance run is the world x position, not an accumulated path length.
			distanceRun = this.transform.position.x;
			TriggerDistanceChangeddEvent (distanceRun);

			// During a power-up checkGround stays false until KeyboardPlayerInput sees a fall, so
			// this ends the power-up at the first landing after that, possibly before
			// superPowerDuration.
			if( grounded && powerUpPress )
				PowerUpFalse();
			
			if (!stopChangeSpeed)
				CalculatingNewSpeed (distanceRun);

			// Only x is overwritten, keeping jumps and gravity; with maxSpeed 10 and powerUpActive
			// 2 the player moves at 20.
			playerRigidbody.velocity = new Vector3 (maxSpeed * powerUpActive, playerRigidbody.velocity.y, playerRigidbody.velocity.z );
		}
	}
		
	/// <summary>
	/// Input runs first, so a shot or jump pressed this frame uses the previous frame's target and
	/// flags.
	/// </summary>
	void Update()
	{
		KeyboardPlayerInput();

		// checking for enemy target then manage IK for shooting
		if (LevelController.enemyList.Count > 0 && !playerDeath) 
		{
			// Re-targets every frame while enemies exist and the player is alive.
			CheckForNextEnemy ();

		}

		if (LevelController.enemyList.Count > 0)
		{
			// Aim IK turns on only with ammo, shooting allowed and no power-up, but targeting also
			// needs the target within fireRange.
			if (bullets > 0 && canShoot && !powerUpPress) 
			{
				float fireDistace = Vector3.Distance (enemyTarget.position, transform.position);

 
				updateIKHand = true;

				if (playerWeaponProperties.fireRange >= fireDistace) {
					allowToTargeting = true;
				} else {
					allowToTargeting = false;
				}
			} else {
				updateIKHand = false;
			}
		} else {
			updateIKHand = false;
		}
	}

	void CheckForNextEnemy()
	{
		enemyTarget = GetClosestEnemy ();
	}

	void GetTarget()
	{
		enemyTarget = GetClosestEnemy ();
	}

	/// <summary>
	/// Takes the first list entry rather than measuring distance, and would fail on an empty list;
	/// Awake and Update check the count before calling.
	/// </summary>
	Transform GetClosestEnemy()
	{
		return LevelController.enemyList [0].GetTransform ();
	}

	public bool ReadyForShooting()
	{
		return readyForShooting;
	}

	bool ReadyForMelee()
	{
		return readyForMelee;
	}

	/// <summary>
	/// Counts frame time until reloadingTime passes, then marks the gun ready and broadcasts it.
	/// </summary>
	IEnumerator Reloading()
	{
		while( coolDown < playerWeaponProperties.reloadingTime )
		{
			coolDown += Time.deltaTime;
			yield return null;
		}

		coolDown = 0f;
		readyForShooting = true;
		// The glow returns only if ammo remains, so firing the last bullet leaves it off.
		if( bullets > 0 )
			playerWeaponProperties.bulletGlowPosition.SetActive ( readyForShooting );
		TriggerReadyForShootingEvent ( readyForShooting );
	}

	/// <summary>
	/// Melee readiness is reported through the same ReadyForShooting event as the gun.
	/// </summary>
	IEnumerator ReloadingMelee()
	{
		while( coolDownMelee < playerMeleeProperties.reloadingTime )
		{
			coolDownMelee += Time.deltaTime;
			yield return null;
		}

		coolDownMelee = 0f;
		readyForMelee = true;
		TriggerReadyForShootingEvent ( readyForMelee );
	}

	/// <summary>
	/// When the player press the button for shoting check the number of bullets left.
	/// If has enough, start cool down timer and update the number of bullets in GUI.
	/// </summary>
	public void PlayerShoot()
	{
		// With enemies present, a grounded player with no ammo swings melee; with ammo the branch
		// below fires instead.
		if (LevelController.enemyList.Count > 0) {
			if (this.IsGrounded () && bullets == 0 && ReadyForMelee ()) {
				updateIKHandMelee = true;
				playerMeleeProperties.meleeCollider.enabled = true;
				playerController.SetLayerWeight (2, 1f);
				playerController.SetBool ("Melee", true);
				playerMeleeProperties.meleeGlow.SetActive ( true );
				if( soundPlayer != null )
					soundPlayer.SoundPlay("melee");
				// The melee hit window lasts 0.5 seconds before DisableUpdateIKMelee disables the
				// collider and glow.
				Invoke ("DisableUpdateIKMelee", 0.5f);
				readyForMelee = false;
				TriggerReadyForShootingEvent ( readyForMelee );
				StartCoroutine ( ReloadingMelee () );
			}
			else if (bullets > 0) {
				// A shot is refused while reloading, while rising from a keyboard double jump
				// (canShoot false) or during a power-up.
				if (!ReadyForShooting () || !canShoot || powerUpPress)
					return;

				readyForShooting = false;
				bullets--;
				InGameController.TriggerChangeNumberOfBulletsEvent ( bullets );
				// Spending the last bullet removes the ammo power-up and its shoot symbol from the
				// HUD.
				if( bullets <= 0)
				{
					InGameController.TriggerChangeShootSymbolEvent ( false );
					InGameController.TriggerRemovePowerupEvent ( PowerUps.Ammo );
				}
				InstantiatePlayerBullet ();
				TriggerReadyForShootingEvent ( readyForShooting );
				StartCoroutine ( Reloading () );

			}
			
		}
		else if ( bullets > 0)
		{
			if (!ReadyForShooting () || !canShoot || powerUpPress)
				return;

			bullets--;
			InGameController.TriggerChangeNumberOfBulletsEvent ( bullets );
			if( bullets <= 0)
			{
				InGameController.TriggerChangeShootSymbolEvent ( false );
				InGameController.TriggerRemovePowerupEvent ( PowerUps.Ammo );
			}
			// With no enemies the shot also clears targeting, since there is no target to aim at.
			allowToTargeting = false;
			readyForShooting = false;
			InstantiatePlayerBullet ();

			TriggerReadyForShootingEvent ( readyForShooting );
			StartCoroutine ( Reloading () );
		}
		else if (this.IsGrounded () && bullets == 0 && ReadyForMelee ()) {
			updateIKHandMelee = true;
			playerMeleeProperties.meleeCollider.enabled = true;
			playerController.SetLayerWeight (2, 1f);
			playerController.SetBool ("Melee", true);
			playerMeleeProperties.meleeGlow.SetActive (true);
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("melee");
			Invoke ("DisableUpdateIKMelee", 0.5f);
			readyForMelee = false;
			TriggerReadyForShootingEvent (readyForMelee);
			StartCoroutine (ReloadingMelee ());
		}
	}



	void InstBullet()
	{
		// Defers a bullet spawn to LateUpdate; several calls in one frame still produce one
		// bullet.
		instantiateBullet = true;
	}

	void LateUpdate()
	{
		if (instantiateBullet) {
			instantiateBullet = false;
			InstantiatePlayerBullet ();
		}
	}

	/// <summary>
	/// Spawns one pooled projectile at the muzzle with damage and speed from bulletProperties, then
	/// plays the shot sound and schedules the aim IK off.
	/// </summary>
	private void InstantiatePlayerBullet()
	{
		// No muzzle or no free pooled projectile means no bullet, though the caller has already
		// spent the ammo.
		if ( playerWeaponProperties.bulletStartPosition == null )
			return;
		
		GameObject projectileObject = PoolingController.current.GetProjectileObject( playerWeaponProperties.bulletProperties.projectileType );
		if ( projectileObject == null )
			return;

		GenericProjectile projProp = projectileObject.GetComponent<GenericProjectile>();


		projectileObject.transform.position = playerWeaponProperties.bulletStartPosition.transform.position;
		// The muzzle's local rotation, not its world rotation, sets the projectile's world
		// orientation.
		projectileObject.transform.eulerAngles = playerWeaponProperties.bulletStartPosition.transform.localEulerAngles;
		projProp.damage = playerWeaponProperties.bulletProperties.damage;
		projProp.speed = playerWeaponProperties.bulletProperties.moveSpeed;


		projectileObject.SetActive( true );

		// Called from PlayerShoot after readyForShooting is cleared, so this turns the glow off
		// until Reloading ends.
		playerWeaponProperties.bulletGlowPosition.SetActive ( readyForShooting );

		if (soundPlayer != null)
			soundPlayer.SoundPlay ("shoot");
		// Keeps the arm aimed for 0.3 seconds after the shot.
		Invoke ("DisableUpdateIK", 0.3f);

	}

	void DisableUpdateIK()
	{
		updateIKHand = false;
	}

	void DisableUpdateIKMelee()
	{
		updateIKHandMelee = false;
		playerMeleeProperties.meleeCollider.enabled = false;
		playerMeleeProperties.meleeGlow.SetActive ( false );
		playerController.SetBool ("Melee", false);
	}

	void DeactivateTransition()
	{
		// END Power Up
		playerController.SetBool( "PowerUp", false );

	}
	/// <summary>
	/// Power up, invulnerability for X sec, 1Xsec from max distance in Y seconds
	/// </summary>
	public void ActivatePowerUp()
	{
		// powerUpPress blocks keyboard jumps and shots, and invulnerability blocks damage, until
		// PowerUpFalse runs.
		powerUpPress = true;
		invulnerability = true;

		if (invulnerabilityParticle != null)
			invulnerabilityParticle.SetActive (true);

		if (soundPlayer != null)
			soundPlayer.SoundPlay ("powerUp");
		// The upward push is jumpPower scaled by superPowerForce, for example 500 times 2 gives
		// 1000.
		playerRigidbody.AddForce (0f, jumpPower * superPowerForce, 0f);

		if (aripaStanga != null)
			aripaStanga.GetComponent<Animator> ().SetBool ("showAripa", true);
		if (aripaDreapta != null)
			aripaDreapta.GetComponent<Animator> ().SetBool ("showAripa", true);

		// Turning off ground checks keeps FixedUpdate from ending the power-up on the very next
		// step.
		checkGround = false;

		powerUpActive = 2f;
		playerController.SetBool( "PowerUp", true );
		playerController.SetBool( "PowerUpDone", false );

		// Timed end; a landing can also end it first through FixedUpdate.
		Invoke( "PowerUpFalse", superPowerDuration );

		for (int i = 0; i < jets.Length; i++) 
		{
			if( jets[i] != null )
				jets[i].SetActive( true );
		}
	}

	void PowerUpFalse()
	{
		// Cancelling the pending timer keeps an early end from being followed by a second one when
		// superPowerDuration elapses.
		CancelInvoke( "PowerUpFalse" );
		powerUpPress = false;
		invulnerability = false;

		if (invulnerabilityParticle != null)
			invulnerabilityParticle.SetActive (false);

		for (int i = 0; i < jets.Length; i++) 
		{
			if( jets[i] != null )
				jets[i].SetActive( false );
		}
		
		if (aripaStanga != null)
			aripaStanga.GetComponent<Animator> ().SetBool ("showAripa", false);
		if (aripaDreapta != null)
			aripaDreapta.GetComponent<Animator> ().SetBool ("showAripa", false);

		// Speed eases back instead of dropping straight from double to normal.
		StartCoroutine( DecreaseSpeed( ) );

		playerController.SetBool( "PowerUpDone", true );
	}

	IEnumerator DecreaseSpeed( )
	{
		while ( powerUpActive > 1 )
		{
			// Steps down by deltaTime per frame, so going from 2 to 1 takes about one second.
			powerUpActive = Mathf.MoveTowards( powerUpActive, 1, Time.deltaTime );
			yield return null;
		}

		powerUpActive = 1;
	}

	/// <summary>
	/// Function for jump (called from 'KeyboardPlayerInput' and from 'JumpButton')
	/// </summary>
	void JumpFunction()
	{
		// Disabling ground checks makes IsGrounded report false until a fall re-enables it, and
		// the jump flag is what permits a double jump.
		checkGround = false;
		jump = true;
		playerController.SetBool("Grounded", false);
		playerRigidbody.AddForce( 0f, jumpPower, 0f );

		if (soundPlayer != null)
			soundPlayer.SoundPlay ("jump");
	}

	/// <summary>
	/// Function for double jump (called from 'KeyboardPlayerInput' and from 'JumpButton')
	/// </summary>
	void DoubleJumpFunction()
	{
		doubleJump = true;
		// Zeroing velocity makes the second jump's height independent of how fast the player was
		// moving vertically; FixedUpdate restores forward speed on the next step.
		playerRigidbody.velocity = Vector3.zero;
		playerController.SetBool( "DJump", true );
		playerRigidbody.AddForce( 0f, jumpPower, 0f );
	}

	/// <summary>
	/// Contain all keyboard buttons: space for jump, x for shooting, a for power up
	/// </summary>
	void KeyboardPlayerInput()
	{
		if( Input.GetKeyDown( KeyCode.A ) )
			ActivatePowerUp();
		

		// Keyboard jumps are ignored during a power-up; a double jump needs an earlier jump and
		// none taken yet.
		if ( Input.GetButtonDown( "Jump" ) && !powerUpPress ) 
		{
			if( grounded )
			{
				JumpFunction ();
			}
			else if( !doubleJump && jump )
			{
				// Shooting stays blocked from the double jump until the fall check below clears
				// it.
				canShoot = false;
				DoubleJumpFunction ();
			}
		}

		if ( Input.GetKeyDown ( KeyCode.X ) ) 
		{
			PlayerShoot ();
		}

		// Falling faster than 3 units per second resets the jump state and re-enables ground
		// checks, so landing can be detected again.
		if (playerRigidbody.velocity.y < -3f) 
		{
			canShoot = true;
			checkGround = true;
			doubleJump = false;
			jump = false;

			InGameController.TriggerChangeJumpSymbolEvent ( false );
			playerController.SetBool( "DJump", false );
		}
	}
		
	bool IsGrounded()
	{
		// Casts one unit straight down from groundCheckPosition against the ground layers.
		if( checkGround )
			return Physics.Linecast (groundCheckPosition.position, groundCheckPosition.position - new Vector3( 0, 1, 0), whatIsGround);

		return false;
	}

	bool IsStopped()
	{
		// Casts two units forward along +x against the enemy layers and keeps the hit for
		// FixedUpdate.
		return Physics.Linecast (enemyCheckPosition.position, enemyCheckPosition.position + new Vector3( 2, 0, 0), out raycastHit, whatIsEnemy);
	}

	public void JumpButton()
	{
		// On-screen button path: the jump symbol shows after the first jump and hides after the
		// double jump.
		if( grounded )
		{
			JumpFunction ();
			InGameController.TriggerChangeJumpSymbolEvent ( true );
		}
		else if( !doubleJump && jump )
		{
			DoubleJumpFunction ();
			InGameController.TriggerChangeJumpSymbolEvent ( false );
		}
	}

	// healt power up, health bar for x sec 
	IEnumerator RegenerateLife()
	{
		// Spreads lifeFromPowerUp over secondsToRegenerateLife; with 100 over 2 seconds and
		// 0.02-second frames, each frame adds 1.
		float lifeToAdd = 0f;
		float elapsedTime = 0f;
		while (elapsedTime < secondsToRegenerateLife) 
		{
			elapsedTime += Time.deltaTime;
			life += lifeFromPowerUp * ( Time.deltaTime / secondsToRegenerateLife );
			// Reaching full life ends the loop early and clamps life to initialLife.
			if (life > initialLife) 
			{
				elapsedTime = secondsToRegenerateLife;
				life = initialLife;
			}
			TriggerHealthChangeEvent( life / initialLife );
			yield return null;
		}

		if (healthParticle != null)
			healthParticle.SetActive (false);

		InGameController.TriggerRemovePowerupEvent ( PowerUps.Health );
	}

	void OnTriggerEnter( Collider trigger ) 
	{
		// The tutorial triggers only while tutorialSeen is 0, and saving the flag keeps it from
		// showing again.
		if (trigger.tag == "Tutorial" && saveController.tutorialSeen == 0 ) 
		{
			trigger.gameObject.SetActive (false);
			saveController.tutorialSeen = 1;

			TriggerTutorialEvent ();
			saveController.SaveData();

			// Setting Time.timeScale to 0 halts FixedUpdate and stalls the deltaTime-driven
			// coroutines in this class.
			Time.timeScale = 0f;
		}

		//coins
		if ( trigger.tag == "CoinYellow" ) 
		{
			trigger.gameObject.SetActive (false);

			// Coin types 0, 1 and 2 mark yellow, blue and red coins for CoinCollect listeners.
			LevelController.coinsPerLevel += LevelController.coinsYellowValue;
			TriggerCoinCollectEvent ( 0 );
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("coin");
		}

		if ( trigger.tag == "CoinBlue" ) 
		{
			trigger.gameObject.SetActive (false);

			LevelController.coinsPerLevel += LevelController.coinsBlueValue;
			TriggerCoinCollectEvent ( 1 );
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("coin");
		}

		if ( trigger.tag == "CoinRed" )
		{
			trigger.gameObject.SetActive (false);

			LevelController.coinsPerLevel += LevelController.coinsRedValue;
			TriggerCoinCollectEvent ( 2 );
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("coin");
		}


		//power ups
		if ( trigger.tag == "Ammo" ) 
		{	
			// Power-up triggers disable their parent object, so each trigger must sit under the
			// pickup it belongs to.
			trigger.transform.parent.gameObject.SetActive (false);

			if (soundPlayer != null)
				soundPlayer.SoundPlay ("powerUpsCollectables");
			// Ammo sets the count rather than adding: with 2 left and bulletsFromPowerUp of 5, the
			// player ends with 5.
			bullets = bulletsFromPowerUp;
			InGameController.TriggerChangeShootSymbolEvent ( true );
			InGameController.TriggerShowPickedUpPowerupEvent ( PowerUps.Ammo );
			InGameController.TriggerChangeNumberOfBulletsEvent ( bullets );
			playerWeaponProperties.bulletGlowPosition.SetActive( readyForShooting ) ;
		}

		//shield
		if ( trigger.tag == "Shield" ) {
			trigger.transform.parent.gameObject.SetActive (false);
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("powerUpsCollectables");
			shieldIsActive = true;

			if (shieldParticle != null)
				shieldParticle.SetActive (true);

			InGameController.TriggerShowPickedUpPowerupEvent ( PowerUps.Shield );
		}

		//life
		if ( trigger.tag == "Health" )
		{
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("powerUpsCollectables");
			trigger.transform.parent.gameObject.SetActive (false);
			StartCoroutine (RegenerateLife ());

			if (healthParticle != null)
				healthParticle.SetActive (true);

			InGameController.TriggerShowPickedUpPowerupEvent ( PowerUps.Health );
		}

		// dead zone
		if ( trigger.tag == "DeathZone" ) 
		{
			// The camera rises 5 units and its x rotation changes by -15 degrees over one second
			// while the player dies; cameraTransform must already be set by InitializeCamera.
			iTween.MoveTo( cameraTransform.gameObject, iTween.Hash(
				"y", cameraTransform.localPosition.y + 5,
				"time", 1f,
				"easetype", iTween.EaseType.linear,
				"oncomplete", string.Empty,
				"oncompletetarget", gameObject
			) );

			//rotate x
			iTween.RotateTo( cameraTransform.gameObject, iTween.Hash(
				"x", cameraTransform.localEulerAngles.x - 15,
				"time", 1f,
				"easetype", iTween.EaseType.linear,
				"oncomplete", string.Empty,
				"oncompletetarget", gameObject
			) );

			PlayerKill ();

			for (int i = 0; i < jets.Length; i++) 
			{
				if( jets[i] != null )
					jets[i].SetActive( false );
			}
		}

		if ( trigger.tag == "Melee" ) {
			// Disabling the melee trigger makes it hit at most once.
			trigger.gameObject.SetActive (false);
			float meleeDamage = trigger.GetComponent<MeleeDamage> ().damage;
			if (!invulnerability && !shieldIsActive) {
				TakeDamage (meleeDamage);
			} else if (shieldIsActive) {
				shieldIsActive = false;
				if (shieldParticle != null)
					shieldParticle.SetActive (false);
				InGameController.TriggerRemovePowerupEvent (PowerUps.Shield);
			}
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("hit");
		}

		if ( trigger.tag == "EnemyBullet" ) {
			if (!invulnerability && !shieldIsActive) {
				TakeDamage (trigger.gameObject.GetComponent<GenericProjectile> ().damage);
			} else if (shieldIsActive) {
				shieldIsActive = false;
				if (shieldParticle != null)
					shieldParticle.SetActive (false);
				InGameController.TriggerRemovePowerupEvent (PowerUps.Shield);
			}

			// The hit effect comes from the pool and takes the bullet's position and rotation
			// before the bullet is deactivated.
			GameObject effect = PoolingController.current.GetEffectObject(trigger.gameObject.GetComponent<GenericProjectile>().effect);
			if (effect != null) {
				effect.transform.position = trigger.transform.position;
				effect.transform.eulerAngles = trigger.transform.eulerAngles;
				effect.SetActive (true);
			}
				
			trigger.gameObject.SetActive (false);
			if (soundPlayer != null)
				soundPlayer.SoundPlay ("hit");
		}
	}
		
	void DeathPlayer()
	{
		TriggerPlayerDeathEvent( true );
	}

	void TakeDamage(float value)
	{
		// Once life is below zero further hits are ignored.
		if (life < 0)
			return;

		life -= value;
		// The broadcast value is a ratio: initialLife 100 and a 30 hit give 0.7, and a later 80
		// hit gives -0.1 and kills.
		TriggerHealthChangeEvent( life / initialLife );
		if (life <= 0f) 
		{
			PlayerKill();
		}
	}

	void PlayerKill()
	{
		// The playerDeath flag makes this run only once, whether death comes from damage or a
		// death zone.
		if (!playerDeath) 
		{
			playerDeath = true;
			// Pausing stops all FixedUpdate logic, so velocity, distance events and enemy checks
			// stop.
			pause = true;

			TriggerPlayerDeathEvent( true );
			saveController.dieTimes++;
			saveController.SaveData();

			playerGraphic.SetActive (false);
			playerController.enabled = false;
			transform.GetComponent<CapsuleCollider>().enabled = false;
			// A kinematic body with its collider off no longer moves or receives triggers.
			gameObject.GetComponent<Rigidbody>().isKinematic = true;

			explosion.SetActive (true);

			if (aripaStanga != null)
				aripaStanga.SetActive (false);
			if (aripaDreapta != null)
				aripaDreapta.SetActive (false);
			if (invulnerabilityParticle != null)
				invulnerabilityParticle.SetActive (false);
			if (shieldParticle != null)
				shieldParticle.SetActive (false);
			if (healthParticle != null)
				healthParticle.SetActive (false);

			playerWeaponProperties.bulletGlowPosition.SetActive (false);

			for (int i = 0; i < jets.Length; i++) 
			{
				if( jets[i] != null )
					jets[i].SetActive( false );
			}

			if (soundPlayer != null)
				soundPlayer.SoundPlay ("death");
		}
	}

	void OnDestroy()
	{
		// Pairs with the subscription in Awake.
		onEnemyDeath -= GetTarget;
	}
}

/// <summary>
/// Inspector melee settings; PlayerShoot and DisableUpdateIKMelee toggle the collider and glow, and
/// ReloadingMelee uses reloadingTime.
/// </summary>
[System.Serializable]
public class PlayerMeleeProperties
{
	[SerializeField]
	internal Collider meleeCollider;
	[SerializeField]
	internal GameObject meleeGlow;
	[SerializeField]
	internal float distanceToMelee = 3f;
	[SerializeField]
	internal float damageMelee = 100f;
	[SerializeField]
	internal float reloadingTime = 0.5f;
}

/// <summary>
/// Inspector gun settings: the muzzle transform, the ready glow, fireRange for aiming and
/// reloadingTime for Reloading.
/// </summary>
[System.Serializable]
public class PlayerWeaponProperties
{
	[SerializeField]
	internal BulletProperties bulletProperties;
	[SerializeField]
	internal Transform bulletStartPosition;
	[SerializeField]
	internal GameObject bulletGlowPosition;

	[SerializeField]
	internal float fireRange = 15f;
	[SerializeField]
	internal float reloadingTime = 1f;
}
	
/// <summary>
/// InstantiatePlayerBullet reads these values into each pooled projectile it fires.
/// </summary>
[System.Serializable]
public class BulletProperties
{
	[SerializeField]
	internal ProjectileType projectileType;
	[SerializeField]
	internal float damage = 70f;
	[SerializeField]
	internal float moveSpeed = 25f;
}
