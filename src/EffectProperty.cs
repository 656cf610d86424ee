/*
 * Component holding an inspector-assigned ProjectileEffectsOnHit reference, exposed as an internal
 * field.
 */
using UnityEngine;

public class EffectProperty : MonoBehaviour 
{
	[SerializeField]
	internal ProjectileEffectsOnHit projectileEffectsOnHit;
}
