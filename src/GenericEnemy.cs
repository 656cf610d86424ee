using UnityEngine;

public class GenericEnemy : MonoBehaviour
{
    [SerializeField]
    internal EnemyProperties enemyProperties;
    /// <summary>
    /// Set by Player_Move once this enemy has hurt the player on touch.
    /// </summary>
    internal bool iGaveDamageOnTouch;

    private float health;
    private bool dead;
    private WeaponProperties weapon;

    public Transform GetTransform()
    {
        return transform;
    }

    void Start()
    {
        health = GetComponent<HealthProperties>().health;
        LevelController.current.AddEnemyToList(this);

        weapon = GetComponentInChildren<WeaponProperties>();
        if (weapon != null)
            weapon.SettingsUpWeapon(LevelController.current.GetPlayerObject().transform);
    }

    void Update()
    {
        // The weapon itself ignores calls during a burst or a reload.
        if (!LevelController.pause && weapon != null)
            weapon.FireWeapon();
    }

    void OnTriggerEnter(Collider other)
    {
        PlayerBullet bullet = other.GetComponent<PlayerBullet>();
        if (bullet != null)
        {
            other.gameObject.SetActive(false);
            GameObject effect = PoolingController.current.GetEffectObject(bullet.effect);
            if (effect != null)
            {
                effect.transform.position = other.transform.position;
                effect.transform.eulerAngles = other.transform.eulerAngles;
                effect.SetActive(true);
            }
            TakeDamage(bullet.damage);
        }
        else if (other == LevelController.current.GetPlayerObject().GetComponent<Player_Move>().playerMeleeProperties.meleeCollider)
        {
            TakeDamage(LevelController.current.GetPlayerObject().GetComponent<Player_Move>().playerMeleeProperties.damageMelee);
        }
    }

    /// <summary>
    /// At 0 health, once: the weapon stops, a power-up may drop, and the player is told to pick its
    /// next target while enemies remain.
    /// </summary>
    void TakeDamage(float damage)
    {
        if (dead)
            return;

        health -= damage;
        if (health > 0)
            return;

        dead = true;
        if (weapon != null)
            weapon.StopShooting();
        LevelController.TriggerGeneratePowerUpEvent(transform);
        LevelController.enemyList.Remove(this);
        gameObject.SetActive(false);

        if (LevelController.enemyList.Count > 0)
            Player_Move.TriggerEnemyDeathEvent();
    }
}

[System.Serializable]
public class EnemyProperties
{
    [SerializeField]
    internal float damageOnTouch = 20f;
}
