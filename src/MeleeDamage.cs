using UnityEngine;

public class MeleeDamage : MonoBehaviour
{
    /// <summary>
    /// Damage a melee trap deals to the player on touch.
    /// </summary>
    [SerializeField]
    internal float damage;
}
