using System;
using UnityEngine;

/// <summary>
/// Captures the renderer's lightmap index and offset/scale so they are serialized with this
/// component.
/// </summary>
public class LightMapData : MonoBehaviour
{
    [Serializable]
    public struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    [SerializeField]
    public LightMapData.RendererInfo m_RendererInfo;


    public void GetInfo()
    {
        this.m_RendererInfo.renderer = base.GetComponent<Renderer>();
        // Without a Renderer on this object the info keeps whatever values it already had.
        if (this.m_RendererInfo.renderer)
        {
            this.m_RendererInfo.lightmapIndex = this.m_RendererInfo.renderer.lightmapIndex;
            this.m_RendererInfo.lightmapOffsetScale = this.m_RendererInfo.renderer.lightmapScaleOffset;
        }
    }
}
