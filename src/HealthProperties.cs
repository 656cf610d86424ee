/*
 * Component exposing an inspector-set health value as an internal float.
 */
using UnityEngine;

public class HealthProperties : MonoBehaviour 
{
	[SerializeField]
	internal float health;
}
