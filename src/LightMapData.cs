/*
 * Copies the attached Renderer's lightmap index and scale-offset into a serializable struct when
 * GetInfo is called, so they are stored with the component. With no Renderer, only the renderer
 * field changes, to null.
 */
using System;
using UnityEngine;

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
    public RendererInfo m_RendererInfo;


    public void GetInfo()
    {
        m_RendererInfo.renderer = GetComponent<Renderer>();
        if (m_RendererInfo.renderer)
        {
            m_RendererInfo.lightmapIndex = m_RendererInfo.renderer.lightmapIndex;
            m_RendererInfo.lightmapOffsetScale = m_RendererInfo.renderer.lightmapScaleOffset;
        }
    }
}
