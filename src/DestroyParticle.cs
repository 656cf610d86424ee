/*
 * Deactivates its object second seconds after each enable; disabling it earlier cancels the
 * pending call.
 */
using UnityEngine;

public class DestroyParticle : MonoBehaviour {
    public float second;

    void OnEnable() {
        Invoke("SetDisable", second);
    }

    void SetDisable() {
        gameObject.SetActive(false);
    }

    void OnDisable() {
        CancelInvoke();
    }
}
