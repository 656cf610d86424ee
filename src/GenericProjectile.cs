/*
 * Holds projectile state; WeaponProperties overwrites speed, damage, target and followTarget on
 * each pooled projectile it fires.
 */
using UnityEngine;

public class GenericProjectile : MonoBehaviour {
    public ProjectileType projectileType;
    internal Transform target;
    internal float followTarget;
    [SerializeField]
    internal ProjectileEffectsOnHit effect;
    internal float speed = 50;
    internal float damage = 80;
}
