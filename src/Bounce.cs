/*
 * Moves the object back and forth between PointA and PointB at speed units per second. It starts
 * toward PointA and switches targets whenever it comes within 0.1 units of the current one.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {
    public Transform PointA;
    public Transform PointB;
    public float speed;
    Transform currentPoint;

	void Start () {
	}

	void Update () {
         var step = speed * Time.deltaTime;

        if (currentPoint == null) {
            currentPoint = PointA;
        }

        float remainingDistance = Vector3.Distance(transform.position, currentPoint.position);

        if (remainingDistance < 0.1) {
            if (currentPoint == PointA) {
                currentPoint = PointB;
            } else {
                currentPoint = PointA;
            }
        }

        // MoveTowards never overshoots, so the object lands exactly on the point and the 0.1 check
        // then fires.
        transform.position = Vector3.MoveTowards(transform.position, currentPoint.position, step);
    }
}
