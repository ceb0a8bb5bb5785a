/*
 * Builds a layered 2D character from separate sprite renderers (body, face, hair, rear hair, eyes,
 * eyebrows, mouth, nose, glasses), and can swap expression sprites, mirror the figure and toggle
 * sprite masking. Part indices are held in the public id fields. UpdateRole turns them into
 * sprites by calling initBodyPart once per part, which looks up an entry in a rolePartSetting
 * table shared by every instance, loads the sprite from Resources and places its renderer from the
 * entry's pixel offsets. Facial features are positioned relative to the face sprite, so the face
 * must load first. SetEmotion later swaps eyebrow, eye and mouth sprites by adding a suffix to the
 * names stored during the last load.
 */
using UnityEngine;

public class roleImage : MonoBehaviour {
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
    public SpriteRenderer bodyLayer;
    public SpriteRenderer eyeLayer;
    public SpriteRenderer eyebowLayer;
    public SpriteRenderer faceLayer;
    public SpriteRenderer hairLayer;
    public SpriteRenderer rearHairLayer;
    public SpriteRenderer mouthLayer;
    public SpriteRenderer noseLayer;
    public SpriteRenderer glassLayer;
    public bool MaskEnabled = false;
    /// <summary>
    /// Static, so the first instance to wake builds the table and every later instance reuses it;
    /// InitData runs only on that first creation.
    /// </summary>
    private static rolePartSetting parts;

    /// <summary>
    /// The last face sprite loaded; its texture size is the reference that eye, eyebrow, mouth and
    /// nose positions are centred against.
    /// </summary>
    private Sprite faceSprite;
    private rolePartSetting.rolePartInfo faceInfo;
    /// <summary>
    /// Entries from the most recent successful load of each feature; UpdateBodyEmotion adds an
    /// emotion suffix to their resName, so they stay null until that part has loaded once.
    /// </summary>
    private rolePartSetting.rolePartInfo eyeInfo;
    private rolePartSetting.rolePartInfo eyebowInfo;
    private rolePartSetting.rolePartInfo mouthInfo;
    /// <summary>
    /// Body texture width plus twice its horizontal offset, in pixels, set when the body loads;
    /// FlipHorizental shifts the figure by this amount.
    /// </summary>
    private int bodyWidth;
    private bool bMale;
    private bool imageCreated;
    /// <summary>
    /// Extra vertical shifts in world units, added after the pixel conversion; the int overload of
    /// SetBodyParts resets them to zero and the param overload takes them from its argument.
    /// </summary>
    private float eyeBowOffsetY;
    private float eyeOffsetY;
    private float mouthOffsetY;

    void Awake()
    {
        if (parts == null)
        {
            parts = new rolePartSetting();
            parts.InitData();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Skips the random look when SetBodyParts or InitRandomImage already ran before Start,
        // since both go through UpdateRole, which sets imageCreated.
        if (!imageCreated)
        {
            InitRandomImage(true);
        }
    }

    public void InitRandomImage(bool bMale = true)
    {
        RandomParts(bMale);
        UpdateRole(bMale);
    }

    /// <summary>
    /// Gender 0 selects the male table and any other value the female one; the three vertical
    /// offsets are reset to zero, so shifts from an earlier param call are dropped.
    /// </summary>
    public void SetBodyParts(int _gender, int _body, int _eye, int _eyebow, int _face, 
        int _hair, int _mouth, int _nose, int _glass = 0)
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

        bool bMale;
        if (_gender == 0)
        {
            bMale = true;
        }
        else
        {
            bMale = false;
        }

        UpdateRole(bMale);
    }
    /// <summary>
    /// Works like the explicit overload but also takes the eyebrow, eye and mouth vertical offsets
    /// from param.
    /// </summary>
    public void SetBodyParts(rolePartSetting.BodyPartParam param, int _gender)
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
        eyeBowOffsetY = param.eyebowOffsetY;
        eyeOffsetY = param.eyeOffsetY;
        mouthOffsetY = param.mouthOffsetY;

        bool bMale;
        if (_gender == 0)
        {
            bMale = true;
        }
        else
        {
            bMale = false;
        }

        UpdateRole(bMale);
    }

    // random a group of body parts
    private void RandomParts(bool bMale = true)
    {
        rolePartSetting.BodyPartParam param;
        // Only the part indices are copied from the random result; genderId and the vertical
        // offsets keep their previous values.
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

    private void UpdateRole(bool bMale = true)
    {
        // Order matters: the face must load before the eye, eyebrow, mouth and nose, because their
        // positions read faceSprite's texture size. Loading them first would use the previous
        // face, or a null faceSprite on the very first load.
        initBodyPart(rolePartSetting.EBodyPart.EBody_body, bodyId, bodyLayer, bMale, 0);
        initBodyPart(rolePartSetting.EBodyPart.EBody_face, faceId, faceLayer, bMale, 0);
        initBodyPart(rolePartSetting.EBodyPart.EBody_hair, hairId, hairLayer, bMale, 0);

        initBodyPart(rolePartSetting.EBodyPart.EBody_eye, eyeId, eyeLayer, bMale, eyeOffsetY);
        initBodyPart(rolePartSetting.EBodyPart.EBody_eyebow, eyebowId, eyebowLayer, bMale, eyeBowOffsetY);
        initBodyPart(rolePartSetting.EBodyPart.EBody_mouth, mouthId, mouthLayer, bMale, mouthOffsetY);
        // Nose and glasses get no vertical offset; glasses are not in the face-relative group, so
        // they are placed like the body.
        initBodyPart(rolePartSetting.EBodyPart.EBody_nose, noseId, noseLayer, bMale);
        initBodyPart(rolePartSetting.EBodyPart.EBpdy_glass, glassId, glassLayer, bMale);

        imageCreated = true;
        this.bMale = bMale;
    }

    //初始化一个部件
    private void initBodyPart(rolePartSetting.EBodyPart id, int index, SpriteRenderer renderer, bool bMale = true, float offsetY = 0)
    {
        // Looks up the entry by part, index and gender, loads its sprite and places the renderer;
        // an empty resName skips the part entirely and leaves whatever sprite the layer already
        // shows.
        rolePartSetting.rolePartInfo info = parts.GetResInfo((int)id, index, bMale);
        // A missing entry or sprite is logged and the part is skipped, keeping the sprite it had.
        if (info == null)
        {
            Debug.LogError("cannot find resInfo for " + id + " with index " + index);
            return;
        }

        if (info.resName.Length >= 1)
        {
            Sprite sp = Resources.Load<Sprite>(info.resName);
            if (sp == null)
            {
                Debug.LogError("cannot load sprite for " + info.resName);
                return;
            }
            renderer.sprite = sp;

            float posX, posY;
            // Facial features are centred on the face: half the size difference between this
            // sprite and the face is added to the entry offset. Example: a 100×40 eye on a 300×200
            // face with offsets 120,90 gives (100−300)/2+120=20 and (40−200)/2+90=10 pixels, so
            // the local position is 0.2, −0.1.
            if (id == rolePartSetting.EBodyPart.EBody_mouth || id == rolePartSetting.EBodyPart.EBody_nose || id == rolePartSetting.EBodyPart.EBody_eye || id == rolePartSetting.EBodyPart.EBody_eyebow)
            {
                posX = (sp.texture.width - faceSprite.texture.width) * 0.5f + info.offsetX;
                posY = (sp.texture.height - faceSprite.texture.height) * 0.5f + info.offsetY;
                // Pixels are scaled by 0.01, and Y is negated so that a larger pixel offset moves
                // the layer down.
                posX *= 0.01f;
                posY *= -0.01f;
            }
            else
            {
                // Other parts add half their own texture size to the offset. Example: a 200×400
                // body with offsets 10,20 gives 110 and 220 pixels, so the local position is 1.1,
                // −2.2.
                posX = sp.texture.width * 0.5f + info.offsetX;
                posY = sp.texture.height * 0.5f + info.offsetY;
                posX *= 0.01f;
                posY *= -0.01f;
            }

            // offsetY is already in units, so it is added after the conversion and is not negated.
            renderer.transform.localPosition = new Vector3(posX, posY + offsetY, 0);

            // The face sprite is kept for the features loaded after it; the eye, eyebrow and mouth
            // entries are kept for SetEmotion.
            if (id == rolePartSetting.EBodyPart.EBody_face)
            {
                faceSprite = sp;
                faceInfo = info;
            }
            else if (id == rolePartSetting.EBodyPart.EBody_eye)
            {
                eyeInfo = info;
            }
            else if (id == rolePartSetting.EBodyPart.EBody_eyebow)
            {
                eyebowInfo = info;
            }
            else if (id == rolePartSetting.EBodyPart.EBody_mouth)
            {
                mouthInfo = info;
            }

            if (id == rolePartSetting.EBodyPart.EBody_hair)
            {
                // A hair entry with a second resource name also drives the rear hair layer, placed
                // by the second offset pair without the offsetY argument; otherwise the rear layer
                // is hidden.
                if (info.resName2.Length > 0)
                {
                    rearHairLayer.enabled = true;
                    sp = Resources.Load<Sprite>(info.resName2);
                    rearHairLayer.sprite = sp;
                    if (sp == null)
                    {
                        Debug.Log(info.resName2);
                    }
                    posX = (sp.texture.width * 0.5f + info.offsetX2) * 0.01f;
                    posY = (sp.texture.height * 0.5f + info.offsetY2) * -0.01f;
                    rearHairLayer.transform.localPosition = new Vector3(posX, posY, 0);
                }
                else
                {
                    rearHairLayer.enabled = false;
                }
            }

            if ((int)id == (int)rolePartSetting.EBodyPart.EBody_body)
            {
                // Example: offsetX 10 and a 200-pixel-wide body give bodyWidth 220.
                bodyWidth = info.offsetX * 2 + sp.texture.width;
            }
        }
    }

    public void SetEmotion(int emotion)
    {
        // Emotion 1 changes only the eyebrows and returns the eyes and mouth to their neutral
        // sprites; any other value is passed to all three.
        if (emotion != 1)
        {
            UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            UpdateBodyEmotion(eyeInfo, eyeLayer, emotion);
            UpdateBodyEmotion(mouthInfo, mouthLayer, emotion);
        }
        else
        {
            UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            UpdateBodyEmotion(eyeInfo, eyeLayer, 0);
            UpdateBodyEmotion(mouthInfo, mouthLayer, 0);
        }
    }

    void UpdateBodyEmotion(rolePartSetting.rolePartInfo info, SpriteRenderer renderer, int emotion)
    {
        // Info stays null until the part has loaded once through initBodyPart.
        if (info == null)
        {
            Logger.LogError("无法更新表情");
            return;
        }
        // Emotions 1, 2 and 3 share the _emo1 suffix, 4 uses _emo2 and 0 uses the base name; any
        // other value is logged and leaves the sprite unchanged.
        string tailStr = string.Empty;
        if ((emotion == 1) || (emotion == 2) || (emotion == 3))
        {
            tailStr = "_emo1";
        }
        else if (emotion == 4)
        {
            tailStr = "_emo2";
        }
        //无表情
        else if (emotion == 0)
        {
            tailStr = string.Empty;
        }
        else
        {
            Logger.LogError("不支持的表情:" + emotion);
            return;
        }
        string resName = info.resName + tailStr;
        // Only the sprite is replaced and the position from initBodyPart is kept; a failed load
        // still assigns the null result, which clears the layer.
        Sprite sp = Resources.Load<Sprite>(resName);
        if (sp == null)
        {
            Debug.LogError("cannot load sprite for " + resName);
        }
        renderer.sprite = sp;
    }

    public void FlipHorizental(bool bFlip)
    {
        // X scale becomes ±z and y becomes z, so the figure takes a uniform size of z and any
        // separate x or y scale is discarded.
        float scaleFactor = bFlip ? -1 : 1;
        float z = transform.localScale.z;
        transform.localScale = new Vector3(scaleFactor * z, z, z);

        // Parts sit at positive local x, so mirroring moves them across the origin. The shift by
        // bodyWidth at 0.01 per pixel brings them back; for example, 220 pixels is 2.2 units. Flip
        // and unflip must alternate, or the shift accumulates.
        if (scaleFactor < 0)
        {
            Vector3 pos = transform.localPosition;
            float posX = pos.x + bodyWidth * 1.0f * 0.01f;
            transform.localPosition = new Vector3(posX, pos.y, pos.z);
        }
        else
        {
            Vector3 pos = transform.localPosition;
            float posX = pos.x - bodyWidth * 1.0f * 0.01f;
            transform.localPosition = new Vector3(posX, pos.y, pos.z);
        }
    }

    public void EnableMask(bool bEnable)
    {
        // Masked layers render only inside a sprite mask; None draws them normally.
        SpriteMaskInteraction maskInteraction = bEnable
                    ? SpriteMaskInteraction.VisibleInsideMask
                    : SpriteMaskInteraction.None;
        bodyLayer.maskInteraction = maskInteraction;
        eyebowLayer.maskInteraction = maskInteraction;
        eyeLayer.maskInteraction = maskInteraction;
        faceLayer.maskInteraction = maskInteraction;
        hairLayer.maskInteraction = maskInteraction;
        rearHairLayer.maskInteraction = maskInteraction;
        mouthLayer.maskInteraction = maskInteraction;
        noseLayer.maskInteraction = maskInteraction;
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Toggle states for the debug flip and mask buttons.
    /// </summary>
    bool bFlipX = false;
    bool bMaskEnabled = false;
    [SerializeField]
    private bool showDebugGUI = false;
    /// <summary>
    /// Debug controls are drawn only when showDebugGUI is set in the Inspector: a random male or
    /// female look, the flip and mask toggles, and emotions 0, 1, 2 and 4.
    /// </summary>
    void OnGUI()
    {
        if (!showDebugGUI)
        {
            return;
        }
        // These change the font sizes on the active GUI skin at every call.
        GUI.skin.label.fontSize = 25;
        GUI.skin.button.fontSize = 25;

        if(GUI.Button(new Rect(5,5,120,50), "男"))
        {
            RandomParts(true);
            UpdateRole(true);
        }

        if (GUI.Button(new Rect(130, 5, 120, 50), "女"))
        {
            RandomParts(false);
            UpdateRole(false);
        }

        if (GUI.Button(new Rect(260, 5, 120, 50), "翻转"))
        {
            bFlipX = !bFlipX;
            FlipHorizental(bFlipX);
        }
        if(GUI.Button(new Rect(390, 5, 120, 50), "mask"))
        {
            bMaskEnabled = !bMaskEnabled;
            EnableMask(bMaskEnabled);
        }
        if(GUI.Button(new Rect(520, 80, 120, 50), "普通"))
        {
            SetEmotion(0);
        }
        if (GUI.Button(new Rect(520, 140, 120, 50), "不满"))
        {
            SetEmotion(1);
        }
        if (GUI.Button(new Rect(520, 200, 120, 50), "生气"))
        {
            SetEmotion(2);
        }
        if (GUI.Button(new Rect(520, 260, 120, 50), "满意"))
        {
            SetEmotion(4);
        }
    }
}
