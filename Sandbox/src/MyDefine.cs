/*
 * Compile-time path strings for a settings texture and the atlas folder.
 */
using UnityEngine;

public static class MyDefine
{
    public const string SettingFragmentTexPath = "Texture/UITextures/setting_fragment";
    public const string AtlasAssetPath = "Assets/Resources/Texture/Atlas/";
    /// <summary>
    /// Same atlas folder as above, relative to Resources, without the Assets prefix.
    /// </summary>
    public const string AtlasResourcePath = "Texture/Atlas/";
}
