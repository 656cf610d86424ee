/*
 * Static tables pairing distance thresholds with game-speed values and platform-gap values. They
 * are shared by every instance and need no setup.
 */
using UnityEngine;

public class LevelsSettings : MonoBehaviour {
    public static int[] speedChangeDistances = {250, 500, 750, 1050, 2000};
    public static float[] speedChangeValues = { 1, 2, 2, 2, 4 };
    public static int[] distanceBetweenPlatformsChangeDistances = { 0, 250, 500, 750, 1050, 2000};
    public static float[] distanceChangeBetweenPlatformsValues = { 15, 17, 20, 21, 25};
}
