// Stand-in for NGUI's UIBasicSprite and UISprite: a widget showing one sprite of an atlas by name,
// with a fill amount. It keeps what is set and draws nothing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] protected float mFillAmount = 1f;

    /// <summary>How much of the sprite shows, 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] Object mAtlas;
    [SerializeField] string mSpriteName;

    /// <summary>The atlas the sprite comes from (an NGUIAtlas asset or a UIAtlas).</summary>
    public INGUIAtlas atlas
    {
        get { return mAtlas as INGUIAtlas; }
        set
        {
            Object o = value as Object;
            if (ReferenceEquals(mAtlas, o)) return;
            mAtlas = o;
            RefreshDrawCall();
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>The atlas entry for spriteName, or null without an atlas or a name.</summary>
    public UISpriteData GetAtlasSprite()
    {
        INGUIAtlas a = atlas;
        return a != null ? a.GetSprite(mSpriteName) : null;
    }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null) return Vector4.zero;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }

    public override Texture mainTexture
    {
        get
        {
            INGUIAtlas a = atlas;
            return a != null ? a.texture : null;
        }
    }

    public override Material material
    {
        get
        {
            INGUIAtlas a = atlas;
            return a != null ? a.spriteMaterial : null;
        }
    }
}
