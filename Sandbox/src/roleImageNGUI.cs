/*
 * Builds a layered NGUI character portrait from numbered part ids (body, face, hair, eyes,
 * eyebrows, mouth, nose, glasses), loading each part's sprite from Resources onto its own
 * UITexture layer. The ids come from a random pick, from either SetBodyParts overload, or from the
 * debug buttons, and every path ends in UpdateRole. UpdateRole resolves each id through a part
 * table that all instances share. Start randomizes only when no image has been built yet, so a
 * SetBodyParts call made before Start is kept. The body width recorded while building lets
 * FlipHorizental keep the mirrored portrait in place.
 */
using UnityEngine;

public class roleImageNGUI : MonoBehaviour {
    [HideInInspector]
    public int bodyId = 1;
    [HideInInspector]
    public int eyeId = 1;
    [HideInInspector]
    public int eyebowId = 1;
    [HideInInspector]
    public int faceId = 1;
    [HideInInspector]
    public int hairId = 1;
    [HideInInspector]
    public int mouthId = 1;
    [HideInInspector]
    public int noseId = 1;
    [HideInInspector]
    public int glassId = 1;
    [HideInInspector]
    public int genderId = 0;

    public UITexture bodyLayer;
    public UITexture eyeLayer;
    public UITexture eyebowLayer;
    public UITexture faceLayer;
    public UITexture hairLayer;
    public UITexture rearHairLayer;
    public UITexture mouthLayer;
    public UITexture noseLayer;
    public UITexture glassLayer;
    public UILabel fullName;
    
    public bool MaskEnabled = false;

    /// <summary>
    /// Shared by every instance: the first Awake creates and loads it and later instances reuse it,
    /// so RandomParts and initBodyPart depend on some Awake having run first.
    /// </summary>
    static rolePartSetting parts;
    /// <summary>
    /// Texture of the most recently built face; eye, eyebrow, mouth and nose positions are computed
    /// relative to its width and height.
    /// </summary>
    Texture2D faceSprite = null;
    rolePartSetting.rolePartInfo faceInfo = null;
    bool bFlipX = false;
    bool bMaskEnabled = false;
    /// <summary>
    /// Set while building the body as twice its offsetX plus its texture width, e.g. offsetX 10 and
    /// width 300 give 320; FlipHorizental shifts the portrait by this amount.
    /// </summary>
    int bodyWidth = 0;
    bool bMale = false;
    bool imageCreated = false;
    private float eyeBowOffsetY = 0.0f;
    private float eyeOffsetY = 0.0f;
    private float mouthOffsetY = 0.0f;

    void Awake()
    {
        if (parts == null)
        {
            parts = new rolePartSetting();
            parts.InitData();
        }
    }

    void Start()
    {
        if (!imageCreated)
        {
            InitRandomImage();
        }
    }

    public void InitRandomImage(bool bMale = true)
    {
        RandomParts(bMale);
        UpdateRole(bMale);
    }

    /// <summary>
    /// A gender of 0 is drawn as male. The vertical feature offsets are reset to zero here, while
    /// the other overload takes them from its param.
    /// </summary>
    public void SetBodyParts(int _gender, int _body, int _eye, int _eyebow, int _face, int _hair, int _mouth, int _nose, int _glass = 0)
    {
        genderId = _gender;
        bodyId = _body;
        eyeId = _eye;
        eyebowId = _eyebow;
        faceId = _face;
        hairId = _hair;
        mouthId = _mouth;
        noseId = _nose;
        glassId = _glass;
        eyeBowOffsetY = 0;
        eyeOffsetY = 0;
        mouthOffsetY = 0;
        UpdateRole(_gender == 0);
    }

    public void SetBodyParts(rolePartSetting.BodyPartParam param, int _gender, string name = "")
    {
        genderId = _gender;
        bodyId = param.body;
        eyeId = param.eye;
        eyebowId = param.eyeBow;
        faceId = param.face;
        hairId = param.hair;
        mouthId = param.mouth;
        noseId = param.nose;
        glassId = param.glass;
        if (fullName != null)
        {
            fullName.text = name;
        }
        // Offsets in the param are scaled by 100 into layer units before being added to y, so an
        // eyebrowOffsetY of 0.1 raises the eyebrow layer by 10.
        eyeBowOffsetY = param.eyebowOffsetY * 100;
        eyeOffsetY = param.eyeOffsetY * 100;
        mouthOffsetY = param.mouthOffsetY * 100;

        UpdateRole(_gender == 0);
    }

    /// <summary>
    /// Fills only the part ids; genderId and the vertical offsets are untouched, and nothing is
    /// redrawn until UpdateRole runs.
    /// </summary>
    void RandomParts(bool bMale = true)
    {
        rolePartSetting.BodyPartParam param;
        parts.GetRandomBodyParam(out param, bMale);
        bodyId = param.body;
        eyeId = param.eye;
        eyebowId = param.eyeBow;
        faceId = param.face;
        hairId = param.hair;
        mouthId = param.mouth;
        noseId = param.nose;
        glassId = param.glass;
    }

    /// <summary>
    /// The face must be built before the eye, eyebrow, mouth and nose, because their placement
    /// reads faceSprite, which only the face step sets. The body comes first so that bodyWidth is
    /// current.
    /// </summary>
    void UpdateRole(bool bMale = true)
    {
        initBodyPart(rolePartSetting.EBodyPart.EBody_body, bodyId, bodyLayer, bMale);

        initBodyPart(rolePartSetting.EBodyPart.EBody_face, faceId, faceLayer, bMale);

        initBodyPart(rolePartSetting.EBodyPart.EBody_hair, hairId, hairLayer, bMale);

        initBodyPart(rolePartSetting.EBodyPart.EBody_eye, eyeId, eyeLayer, bMale, eyeOffsetY);

        initBodyPart(rolePartSetting.EBodyPart.EBody_eyebow, eyebowId, eyebowLayer, bMale, eyeBowOffsetY);

        initBodyPart(rolePartSetting.EBodyPart.EBody_mouth, mouthId, mouthLayer, bMale, mouthOffsetY);

        initBodyPart(rolePartSetting.EBodyPart.EBody_nose, noseId, noseLayer, bMale);

        initBodyPart(rolePartSetting.EBodyPart.EBpdy_glass, glassId, glassLayer, bMale);

        imageCreated = true;
        this.bMale = bMale;
    }

    /// <summary>
    /// A missing entry or resource is logged and the part is skipped, so the layer keeps its
    /// previous texture.
    /// </summary>
    void initBodyPart(rolePartSetting.EBodyPart id, int index, UITexture renderer, bool bMale = true, float offsetY = 0)
    {
        rolePartSetting.rolePartInfo info = parts.GetResInfo((int)id, index, bMale);
        if (info == null)
        {
            Debug.LogError("cannot find resInfo for " + id + " with index " + index);
            return;
        }

        if (info.resName.Length < 1)
        {
            return;
        }

        Sprite sprite = Resources.Load<Sprite>(info.resName);
        if (sprite == null)
        {
            Debug.LogError("cannot load texture for " + info.resName);
            return;
        }
        
        renderer.mainTexture = sprite.texture;
        renderer.width = sprite.texture.width;
        renderer.height = sprite.texture.height;
        float px = 0;
        float py = 0;

        // Facial features are centered on the face texture and then nudged by their offsets, e.g.
        // a 60-wide mouth on a 200-wide face with offsetX 5 gets px = (60 - 200) * 0.5 + 5 = -65.
        // The y formula is negated, so a larger offsetY moves the part down.
        if (id == rolePartSetting.EBodyPart.EBody_mouth
            || id == rolePartSetting.EBodyPart.EBody_nose
            || id == rolePartSetting.EBodyPart.EBody_eye
            || id == rolePartSetting.EBodyPart.EBody_eyebow)
        {
            px = ((sprite.texture.width - faceSprite.width) * 0.5f + info.offsetX) * 1f;
            py = ((sprite.texture.height - faceSprite.height) * 0.5f + info.offsetY) * -1f;
        }
        else
        {
            // Other parts are placed from their own size, e.g. a 200x300 texture with offsets 10
            // and 20 goes to (110, -170) before the extra offsetY is added.
            px = (sprite.texture.width * 0.5f + info.offsetX) * 1f;
            py = (sprite.texture.height * 0.5f + info.offsetY) * -1f;
        }

        renderer.transform.localPosition = new Vector3(px, py + offsetY, 0);

        if (id == rolePartSetting.EBodyPart.EBody_face)
        {
            faceSprite = sprite.texture;
            faceInfo = info;
        }
        if (id == rolePartSetting.EBodyPart.EBody_hair)
        {
            // A hair entry may name a second resource that is drawn on the rear hair layer with
            // its own offsets and no extra offsetY. When there is none, the rear layer is disabled
            // so a previous hair's back part does not remain.
            if (info.resName2.Length > 0)
            {
                rearHairLayer.enabled = true;

                sprite = Resources.Load<Sprite>(info.resName2);
                rearHairLayer.mainTexture = sprite.texture;
                rearHairLayer.width = sprite.texture.width;
                rearHairLayer.height = sprite.texture.height;
                px = (sprite.texture.width * 0.5f + info.offsetX2) * 1f;
                py = (sprite.texture.height * 0.5f + info.offsetY2) * -1f;
                rearHairLayer.transform.localPosition = new Vector3(px, py, 0);
            }
            else
            {
                rearHairLayer.enabled = false;
            }
        }

        if (id == rolePartSetting.EBodyPart.EBody_body)
        {
            bodyWidth = info.offsetX * 2 + sprite.texture.width;
        }
    }

    /// <summary>
    /// The uniform scale is read from localScale.z and only x takes the sign. Each call shifts the
    /// transform by bodyWidth, right when flipping and left when not, so the position returns only
    /// when calls alternate between true and false.
    /// </summary>
    public void FlipHorizental(bool bFlip)
    {
        float scaleX = bFlip ? -1 : 1;
        float scaleY = transform.localScale.z;
        transform.localScale = new Vector3(scaleX * scaleY, scaleY, scaleY);
        if (scaleX < 0)
        {
            Vector3 org = transform.localPosition;
            float px = org.x + bodyWidth * 1.0f * 1f;
            transform.localPosition = new Vector3(px, org.y, org.z);
        }
        else
        {
            Vector3 org = transform.localPosition;
            float px = org.x - bodyWidth * 1.0f * 1f;
            transform.localPosition = new Vector3(px, org.y, org.z);
        }
    }

    public void EnableMask(bool bEnable)
    {
    }

    public void ShowName(bool bShow)
    {
        fullName.enabled = bShow;
    }

    void Update()
    {
    }

    [SerializeField]
    private bool showDebugGUI = false;
    /// <summary>
    /// Debug buttons drawn only when showDebugGUI is set: the first two randomize and redraw the
    /// portrait as male or female, the third toggles mirroring and the fourth toggles the mask
    /// flag.
    /// </summary>
    private void OnGUI()
    {
        if (!showDebugGUI)
        {
            return;
        }
        GUI.skin.label.fontSize = 25;
        GUI.skin.button.fontSize = 25;
        if(GUI.Button(new Rect(5,5,150,50),"男"))
        {
            RandomParts(true);
            UpdateRole(true);
        }
        if(GUI.Button(new Rect(160,5,150,50),"女"))
        {
            RandomParts(false);
            UpdateRole(false);
        }
        if (GUI.Button(new Rect(320, 5, 150, 50), "翻转"))
        {
            bFlipX = !bFlipX;
            FlipHorizental(bFlipX);
        }
        if (GUI.Button(new Rect(480, 5, 150, 50), "mask"))
        {
            bMaskEnabled = !bMaskEnabled;
            EnableMask(bMaskEnabled);
        }

    }

}
