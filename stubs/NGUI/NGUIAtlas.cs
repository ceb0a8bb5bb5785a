// Stand-in for NGUI's atlases: INGUIAtlas, the NGUIAtlas asset and the older UIAtlas component, and
// UISpriteData, one sprite's rectangle in the atlas. The art is a blank placeholder, so an atlas
// knows every sprite name asked of it: each is a DefaultSize square in a blank texture of that
// size, unless the atlas's sprite list (set by an asset description) says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;

    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
}

public interface INGUIAtlas
{
    Material spriteMaterial { get; }
    Texture texture { get; }
    UISpriteData GetSprite(string name);
}

/// <summary>The sprite list and blank art that both kinds of atlas share.</summary>
internal static class PlaceholderAtlas
{
    public const int DefaultSize = 64;

    public static UISpriteData GetSprite(List<UISpriteData> sprites, string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in sprites)
            if (s != null && s.name == name) return s;
        UISpriteData sp = new UISpriteData();
        sp.name = name;
        sp.width = DefaultSize;
        sp.height = DefaultSize;
        sprites.Add(sp);
        return sp;
    }

    /// <summary>The atlas's material, made on first use around a blank DefaultSize texture.</summary>
    public static Material GetMaterial(ref Material material, string atlasName)
    {
        if (material == null)
        {
            Texture2D tex = new Texture2D(DefaultSize, DefaultSize);
            tex.name = atlasName;
            material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.name = atlasName;
            material.mainTexture = tex;
        }
        return material;
    }
}

public class NGUIAtlas : ScriptableObject, INGUIAtlas
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial { get { return PlaceholderAtlas.GetMaterial(ref material, name); } }

    public Texture texture { get { return spriteMaterial.mainTexture; } }

    public UISpriteData GetSprite(string name) { return PlaceholderAtlas.GetSprite(mSprites, name); }
}

public class UIAtlas : MonoBehaviour, INGUIAtlas
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial { get { return PlaceholderAtlas.GetMaterial(ref material, name); } }

    public Texture texture { get { return spriteMaterial.mainTexture; } }

    public UISpriteData GetSprite(string name) { return PlaceholderAtlas.GetSprite(mSprites, name); }
}
