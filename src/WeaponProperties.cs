/*
 * Fires bursts of pooled projectiles from bulletPosition and then reloads. SettingsUpWeapon arms
 * the weapon and stores its target. FireWeapon clears the ready flag and runs a burst of ammo
 * shots spaced delayBetweenRounds apart, followed by a reload that restores readiness after
 * reloadingTime seconds.
 */
using UnityEngine;
using System.Collections;

public class WeaponProperties : MonoBehaviour {
    [SerializeField]
    internal Transform bulletPosition;
    [SerializeField]
    internal ProjectileProperties projectileProperties;
    [SerializeField]
    internal float delayBetweenRounds = 0.5f;
    [SerializeField]
    internal float reloadingTime = 5;
    [SerializeField]
    internal float ammo = 1;

    bool readyForShooting;
    float coolDown;

    void Awake() {
    }

    /// <summary>
    /// Must run before FireWeapon, because readyForShooting starts false and firing does nothing
    /// until it is set.
    /// </summary>
    public void SettingsUpWeapon(Transform target) {
        readyForShooting = true;
        coolDown = 0;
        projectileProperties.target = target;
    }

    public bool ReadyForShooting() {
        return readyForShooting;
    }

    public void FireWeapon() {
        if (!ReadyForShooting()) {
            return;
        }
        readyForShooting = false;

        StartCoroutine(StartShooting());
    }

    IEnumerator StartShooting() {
        // ammo is a float, so a value of 2.5 fires three shots (0, 1, 2); the delay after the last
        // shot also passes before reloading starts.
        for (int bulletNumber = 0; bulletNumber < ammo; bulletNumber++) {
            InstantiateProjectile();
            yield return new WaitForSeconds(delayBetweenRounds);
        }

        StartCoroutine(Reloading());
    }

    public void StopShooting() {
        // Stopping mid-burst or mid-reload leaves readyForShooting false until SettingsUpWeapon is
        // called again.
        StopAllCoroutines();
    }

    IEnumerator Reloading() {
        while (coolDown < reloadingTime) {
            coolDown += Time.deltaTime;
            yield return null;
        }

        coolDown = 0;
        readyForShooting = true;
    }

    void InstantiateProjectile() {
        GameObject projectile = PoolingController.current.GetProjectileObject(projectileProperties.projectileType);

        // An empty pool skips this shot, but the burst still counts it.
        if (projectile == null) {
            return;
        }

        GenericProjectile newProjectile = projectile.GetComponent<GenericProjectile>();
        projectile.transform.position = bulletPosition.transform.position;
        projectile.transform.eulerAngles = bulletPosition.transform.eulerAngles;
        newProjectile.damage = projectileProperties.damage;
        newProjectile.speed = projectileProperties.moveSpeed;
        newProjectile.target = projectileProperties.target;
        newProjectile.followTarget = projectileProperties.followTarget;

        // Activation comes last, so the projectile's first Update already sees its new position
        // and settings.
        projectile.SetActive(true);
    }
}
