/*
 * Cycles a float property on the renderer's shared material through floatValues. It blends
 * linearly from each entry to the next over time seconds, then wraps around.
 */
using UnityEngine;

public class FloatPropertyChange : MonoBehaviour {
    public string propertyName;
    public float[] floatValues;
    public float time = 2f;
    int currentIndex;
    int nextIndex;
    float timer;

    // Use this for initialization
    void Start() {
        // Fewer than two values only logs a message and does not stop Start.
        if (floatValues == null || floatValues.Length < 2) {
            Debug.Log("Need to setup floatValues array in inspector");
        }
        nextIndex = (currentIndex + 1) % floatValues.Length;
    }

    void Update() {

        timer += Time.deltaTime;
        // Once timer passes time, both indices advance by one and timer resets to zero; with
        // values {0, 1, 0.5} the blend runs 0→1, 1→0.5, then 0.5→0.
        if (timer > time) {
            currentIndex = (currentIndex + 1) % floatValues.Length;
            nextIndex = (currentIndex + 1) % floatValues.Length;
            timer = 0;
        }
        float c = Mathf.Lerp(floatValues[currentIndex], floatValues[nextIndex], timer / time);
        // The value goes on sharedMaterial, so every renderer sharing that material changes.
        GetComponent<Renderer>().sharedMaterial.SetFloat(propertyName, c);
    }
}
