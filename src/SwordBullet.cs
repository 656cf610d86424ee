/*
 * Sword projectile that flies along its local forward axis and, while a target exists, bends
 * toward a point 3.5 units above it.
 */
using UnityEngine;

public class SwordBullet : GenericProjectile {

	void Update () {
        if (target != null) {
            var targetDir = (target.position + new Vector3 (0, 3.5f, 0)) - transform.position;

            var lookDirection = Quaternion.LookRotation(targetDir, Vector3.up);

            // followTarget is a per-frame Slerp fraction; 0 leaves the launch heading unchanged.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookDirection, followTarget);
        }
        transform.Translate(new Vector3(0, 0, speed) * Time.deltaTime, Space.Self);
    }
}
