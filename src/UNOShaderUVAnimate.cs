/*
 * Animates the texture coordinates of one material slot on this renderer from animation entries in
 * a UNOShaderHelper. Scroll entries build up an offset and write it to a named texture property.
 * Rotate entries build up an angle and write a pivot-centred rotation matrix to a named matrix
 * property. Start seeds the scroll offsets from the material, and LateUpdate then advances them
 * every frame.
 */
using UnityEngine;

public class UNOShaderUVAnimate : MonoBehaviour
{
    public UNOShaderHelper compUNOShaderHelper;
    /// <summary>
    /// matId indexes both the renderer's sharedMaterials and the helper's materialsList, so those
    /// two lists must line up slot for slot.
    /// </summary>
    public int matId;
    void Start()
    {
        if (GetComponent<Renderer>().sharedMaterials[matId]!=null)
        {
            for (int i = 0; i < compUNOShaderHelper.materialsList[matId].animate.Count; i++)
            {
                // A Scroll entry is only handled when the material actually has that property
                // name.
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV==UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll && GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[i].propertyName))
                {
                    // Seeding from the material's current offset makes scrolling continue from
                    // what the material already shows, not from the stored UVOffset.
                    compUNOShaderHelper.materialsList[matId].animate[i].UVOffset = GetComponent<Renderer>().sharedMaterials[matId].GetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName);
                }
            }
        }
    }

    void Update()
    {

    }
    void LateUpdate()
    {
        if (GetComponent<Renderer>().sharedMaterials[matId]!=null)
        {
            for (int i = 0; i < compUNOShaderHelper.materialsList[matId].animate.Count; i++)
            {
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV==UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Scroll && GetComponent<Renderer>().sharedMaterials[matId].HasProperty(compUNOShaderHelper.materialsList[matId].animate[i].propertyName))
                {
                    // Offset grows by ScrollSpeed per second; a speed of (0.5, 0) over 2 seconds
                    // shifts x by 1.0.
                    compUNOShaderHelper.materialsList[matId].animate[i].UVOffset = compUNOShaderHelper.materialsList[matId].animate[i].UVOffset + compUNOShaderHelper.materialsList[matId].animate[i].ScrollSpeed * Time.deltaTime;
                    // If instantiate is set, the write goes through Renderer.materials, which
                    // gives this renderer its own material copy. Otherwise it goes to
                    // sharedMaterials, which changes every renderer using that material asset.
                    if (compUNOShaderHelper.materialsList[matId].animate[i].instantiate)
                    {
                        GetComponent<Renderer>().materials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName, compUNOShaderHelper.materialsList[matId].animate[i].UVOffset);
                    }
                    else
                    {
                        GetComponent<Renderer>().sharedMaterials[matId].SetTextureOffset(compUNOShaderHelper.materialsList[matId].animate[i].propertyName, compUNOShaderHelper.materialsList[matId].animate[i].UVOffset);
                    }
                }
                // An entry is either Scroll or Rotate, so at most one of the two branches runs for
                // any entry.
                if (compUNOShaderHelper.materialsList[matId].animate[i].AnimateUV==UNOShaderHelper.UNOShaderHelperData.UNOShaderAnimData.AnimateUVs.Rotate)
                {
                    // matrix0 moves the pivot to the origin, matrix1 rotates about Z, and matrix2
                    // moves the pivot back. The product matrix2 * matrix1 * matrix0 therefore
                    // turns the UVs around RotatePivot; a pivot of (0.5, 0.5) spins them about the
                    // texture centre.
                    Matrix4x4 matrix0 = Matrix4x4.TRS(-compUNOShaderHelper.materialsList[matId].animate[i].RotatePivot, Quaternion.identity, Vector3.one);
                    // The assignment inside Euler advances the stored UVRotate by RotateSpeed
                    // degrees per second and uses the new angle in this frame.
                    Matrix4x4 matrix1 = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, compUNOShaderHelper.materialsList[matId].animate[i].UVRotate = compUNOShaderHelper.materialsList[matId].animate[i].UVRotate + compUNOShaderHelper.materialsList[matId].animate[i].RotateSpeed * Time.deltaTime), Vector3.one);
                    Matrix4x4 matrix2 = Matrix4x4.TRS(compUNOShaderHelper.materialsList[matId].animate[i].RotatePivot, Quaternion.identity, Vector3.one);
                    // The same instantiate choice applies here: a per-renderer material copy or
                    // the shared material.
                    if (compUNOShaderHelper.materialsList[matId].animate[i].instantiate)
                    {
                        GetComponent<Renderer>().materials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[i].matrix, matrix2 * matrix1 * matrix0);
                    }
                    else
                    {
                        GetComponent<Renderer>().sharedMaterials[matId].SetMatrix(compUNOShaderHelper.materialsList[matId].animate[i].matrix, matrix2 * matrix1 * matrix0);
                    }
                }
            }
        }
    }
}
