/*
 * Cycles a renderer's shared material color property through colorValues, blending each pair over
 * time seconds and wrapping from the last entry back to the first.
 */
using UnityEngine;

public class ColorPropertyChange : MonoBehaviour {
    public string propertyName;
    public Color[] colorValues;
    public float time = 2f;
    int currentIndex;
    int nextIndex;
    float timer;

    void Start() {

        // A missing or short array only logs a message; Start still continues.
        if (colorValues == null || colorValues.Length < 2) {
            Debug.Log("Need to setup colorValues array in inspector");
        }
        nextIndex = (currentIndex + 1) % colorValues.Length;
    }

    void Update() {

        timer += Time.deltaTime;
        if (timer > time) {
            // With three colors the blend runs 0→1, 1→2 and then 2→0.
            currentIndex = (currentIndex + 1) % colorValues.Length;
            nextIndex = (currentIndex + 1) % colorValues.Length;
            timer = 0;
        }
        Color c = Color.Lerp(colorValues[currentIndex], colorValues[nextIndex], timer / time);
        // Setting this on sharedMaterial recolors every renderer that uses that material.
        GetComponent<Renderer>().sharedMaterial.SetColor(propertyName, c);
    }
}
