/*
 * Component holding an inspector-assigned DeathEffectsEnemy reference, exposed as an internal
 * field.
 */
using UnityEngine;

public class DeathEffectProperty : MonoBehaviour 
{
	[SerializeField]
	internal DeathEffectsEnemy deathEffectsOnHit;
}
