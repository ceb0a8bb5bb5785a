// Stand-in for NGUI's UIDrawCall: the batch that would draw a panel's widgets sharing one material.
// It keeps a material of its own (dynamicMaterial) on which scripts set shader values; nothing is
// drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }

    readonly List<UIWidget> widgets = new List<UIWidget>();
    Material mDynamicMat;

    public Material baseMaterial;
    public Texture mainTexture;
    public Shader shader;

    public UIDrawCall(Material baseMaterial, Texture mainTexture, Shader shader)
    {
        this.baseMaterial = baseMaterial;
        this.mainTexture = mainTexture;
        this.shader = shader;
    }

    /// <summary>A copy of the base material (or one made from the shader) used by this draw call only.</summary>
    public Material dynamicMaterial
    {
        get
        {
            if (mDynamicMat == null)
            {
                if (baseMaterial != null) mDynamicMat = new Material(baseMaterial);
                else mDynamicMat = new Material(shader != null ? shader : Shader.Find("Unlit/Transparent Colored"));
                mDynamicMat.name = "[NGUI] " + (baseMaterial != null ? baseMaterial.name : mDynamicMat.name);
                if (mainTexture != null) mDynamicMat.mainTexture = mainTexture;
            }
            return mDynamicMat;
        }
    }

    internal bool Contains(UIWidget w) { return widgets.Contains(w); }

    internal void Add(UIWidget w)
    {
        if (!widgets.Contains(w)) widgets.Add(w);
    }

    internal void Remove(UIWidget w) { widgets.Remove(w); }
}
