/*
 * Moves straight along its local forward axis at speed units per second and never homes.
 */
using UnityEngine;

public class PlayerBullet : GenericProjectile {

	void Update () {
        transform.Translate(new Vector3(0, 0, speed) * Time.deltaTime, Space.Self);
    }
}
