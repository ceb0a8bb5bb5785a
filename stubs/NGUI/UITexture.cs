// Stand-in for NGUI's UITexture: a widget showing a whole texture. It keeps its texture and
// material and draws nothing.
using UnityEngine;

/// <summary>
/// Returns its own texture, else its material's main texture; unlike NGUI's UITexture, it builds no
/// geometry.
/// </summary>
public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    [SerializeField] Shader mShader;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            return mMat != null ? mMat.mainTexture : null;
        }
        set
        {
            if (mTexture == value) return;
            mTexture = value;
            RefreshDrawCall();
        }
    }

    public override Material material
    {
        get { return mMat; }
        set
        {
            if (mMat == value) return;
            mMat = value;
            RefreshDrawCall();
        }
    }

    public override Shader shader
    {
        get
        {
            if (mMat != null) return mMat.shader;
            if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
            return mShader;
        }
    }
}
