// Stand-in for iTween, the tweening plug-in: MoveTo and RotateTo of the named axes (x, y, z) of the
// position or the Euler angles, linear over "time" in scaled frames, ending on the goal; then
// "oncomplete" (when not empty) is sent to "oncompletetarget", no receiver required.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Hashtable args;
    bool rotate;
    Vector3 from;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    static void Launch(GameObject target, Hashtable args, bool rotate)
    {
        var tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.rotate = rotate;
        tween.from = rotate ? target.transform.eulerAngles : target.transform.position;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = Mathf.Clamp01(elapsed / Convert.ToSingle(args["time"]));
        var value = rotate ? transform.eulerAngles : transform.position;
        for (int i = 0; i < 3; i++)
        {
            string axis = "xyz".Substring(i, 1);
            if (args.ContainsKey(axis)) value[i] = from[i] + (Convert.ToSingle(args[axis]) - from[i]) * k;
        }
        if (rotate) transform.eulerAngles = value;
        else transform.position = value;
        if (k < 1) return;
        Destroy(this);
        if (args["oncomplete"] is string method && method != "")
            Engine.SendAll(args["oncompletetarget"] as GameObject ?? gameObject, method);
    }
}
