/*
 * Inspector-editable shot settings that WeaponProperties copies onto every projectile it fires;
 * target is assigned at runtime.
 */
using UnityEngine;

[System.Serializable]
public class ProjectileProperties {
    [SerializeField]
    internal ProjectileType projectileType;
    internal Transform target;
    [SerializeField]
    internal float damage = 30;
    [SerializeField]
    internal float moveSpeed = 15;
    [SerializeField]
    internal float followTarget = 0.3f;
}
