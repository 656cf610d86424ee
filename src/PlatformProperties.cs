/*
 * Describes a platform: its length, its building collider, its enemies and an optional tutorial
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformProperties : MonoBehaviour {
    [SerializeField]
    internal float length;
    [SerializeField]
    Collider buildingDimension;

    public List<GenericEnemy> enemy;
    [SerializeField]
    Transform tutorial;

    private void Awake() {
        // When the save marks the tutorial as seen (value 1), the tutorial's box collider is
        // disabled on wake.
        if (tutorial != null && GameController.current.GetSaveController().tutorialSeen == 1) {
            tutorial.GetComponent<BoxCollider>().enabled = false;   
        }
    }
}
