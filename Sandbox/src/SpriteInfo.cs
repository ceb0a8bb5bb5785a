/*
 * Shows one sprite from an NGUI atlas on a regular mesh by setting the Renderer material's main
 * texture, tiling and offset to the sprite's rect. Because it runs in edit mode, Update reapplies
 * the texture whenever the serialized sprite name differs from the last one applied. Setting
 * SpriteName applies the texture and also resizes the object and its parent's BoxCollider from the
 * sprite's pixel size.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteInfo: MonoBehaviour
{
    /// <summary>
    /// 模型贴图图集
    /// </summary>
    [HideInInspector][SerializeField] private UIAtlas mAtlas;

    /// <summary>
    /// 模型材质
    /// </summary>
    [HideInInspector] [SerializeField] private string mSpriteName;

    private string lastSpriteName;

    //该模型对象父对象上的包围盒，某些情况下会用到这个外壳（如鼠标是否指向模型)
    private BoxCollider parentCollider;

    /// <summary>
    /// 初始化时清空预设外壳包围盒大小
    /// </summary>
    void Awake()
    {
        if (transform.parent != null)
        {
            parentCollider = transform.parent.GetComponent<BoxCollider>();
            if (parentCollider != null)
            {
                // The parent collider stays collapsed to zero until SetScaleBySprite sizes it.
                parentCollider.size = new Vector3(0, 0, 0);
            }
        }
    }

    void Start()
    {
        UpdateTexture();
    }

    void Update()
    {
        if (lastSpriteName != mSpriteName)
        {
            UpdateTexture();
        }
    }

    /// <summary>
    /// 更新模型材质
    /// </summary>
    void UpdateTexture()
    {
        if (mAtlas != null && mSpriteName != null)
        {
            UISpriteData sprite = mAtlas.GetSprite(mSpriteName);
            if (sprite != null)
            {
                //获取该材质大小
                float width = sprite.width;
                float height = sprite.height;
                // Atlas sprite y counts from the top while UV offset counts from the bottom, hence
                // the flip; in a 1024x1024 atlas, a 256x128 sprite at (256,0) gets offset (0.25,
                // 0.875) and tiling (0.25, 0.125).
                Vector2 offset = new Vector2(1f * sprite.x / mAtlas.texture.width, 1f - (1f * (sprite.y + height) / mAtlas.texture.height));
                Vector2 tiling = new Vector2(1f * width / mAtlas.texture.width, 1f * height / mAtlas.texture.height);

                GetComponent<Renderer>().material.SetTexture("_MainTex", mAtlas.texture);
                GetComponent<Renderer>().material.SetTextureScale("_MainTex", tiling);
                GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);

                // Recorded only on success, so a name missing from the atlas is retried every
                // frame.
                lastSpriteName = mSpriteName;
            }
        }
    }

    /// <summary>
    /// 根据模型材质创建模型大小
    /// </summary>
    public void SetScaleBySprite()
    {
        if (mAtlas != null && mSpriteName != null)
        {
            UISpriteData sprite = mAtlas.GetSprite(mSpriteName);
            if (sprite != null)
            {
                float width = sprite.width;
                float height = sprite.height;

                // Scales at 640 pixels per unit: a 320x160 sprite gives a scale of (0.5, 0.25, 1).
                float xScale = width/640f;
                float yScale = height/640f;
                transform.localScale = new Vector3(xScale, yScale, 1);
                //修改包围盒大小
                if (parentCollider != null)
                {
                    parentCollider.size = new Vector3(xScale, yScale, 0.01f);
                }
            }
        }
    }

    public void MakePixelPerfect()
    {
        
    }

    public string SpriteName
    {
        get { return mSpriteName; }
        set
        {
            mSpriteName = value;
            UpdateTexture();
            SetScaleBySprite();
        }
    }

    public UIAtlas atlas{get { return mAtlas; }}
}
