// Stand-in for UNOShaderHelper, the shader plug-in's data component: the per-material list of UV
// animations (scroll or rotate) that UNOShaderUVAnimate reads and writes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UNOShaderHelper : MonoBehaviour
{
    public List<UNOShaderHelperData> materialsList;

    [Serializable]
    public class UNOShaderHelperData
    {
        public List<UNOShaderAnimData> animate;

        [Serializable]
        public class UNOShaderAnimData
        {
            public enum AnimateUVs { Scroll, Rotate }

            public AnimateUVs AnimateUV;
            public string propertyName;
            public bool instantiate;
            public Vector2 UVOffset;
            public Vector2 ScrollSpeed;
            public Vector3 RotatePivot;
            public float UVRotate;
            public float RotateSpeed;
            public string matrix;
        }
    }
}
