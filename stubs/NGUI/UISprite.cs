// Stand-in for NGUI's UIBasicSprite and UISprite: a widget showing one sprite of an atlas by name,
// with a fill amount. It keeps what is set and draws nothing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; mChanged = true; }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { mFillDirection = value; mChanged = true; }
    }

    /// <summary>How much of a Filled sprite shows, 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount == val) return;
            mFillAmount = val;
            mChanged = true;
        }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] Object mAtlas;
    [SerializeField] string mSpriteName;

    [System.NonSerialized] UISpriteData mSprite;

    /// <summary>The atlas the sprite comes from (an NGUIAtlas asset or a UIAtlas).</summary>
    public INGUIAtlas atlas
    {
        get { return mAtlas as INGUIAtlas; }
        set
        {
            Object o = value as Object;
            if (ReferenceEquals(mAtlas, o)) return;
            mAtlas = o;
            mSprite = null;
            mChanged = true;
            RefreshDrawCall();
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            mSprite = null;
            mChanged = true;
        }
    }

    /// <summary>The atlas entry for spriteName, or null without an atlas or a name.</summary>
    public UISpriteData GetAtlasSprite()
    {
        INGUIAtlas a = atlas;
        if (a == null || string.IsNullOrEmpty(mSpriteName)) return null;
        if (mSprite == null || mSprite.name != mSpriteName) mSprite = a.GetSprite(mSpriteName);
        return mSprite;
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
