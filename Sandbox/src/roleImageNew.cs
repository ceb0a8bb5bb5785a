/*
 * Builds a layered 2D character from sprite renderers, with hat and earring layers besides body,
 * face, hair, rear hair, eyes, eyebrows, mouth, nose and glasses, and adds scale animations
 * through iTween. Part indices come from SetBodyParts or a random pick. UpdateRole turns each into
 * a sprite through initBodyPart, which reads entries from App.Game.GDHolder.bodyPartsDB and places
 * every layer by its own size and pixel offsets. Start records the original scale and starts a
 * slow breathing pulse; SetEmotion uses that scale for a quick bounce and swaps the expression
 * sprites 0.2 seconds later. OnLeave and SetSortingOrder move the whole stack in draw order while
 * keeping the layers' relative order.
 */
using UnityEngine;

public class roleImageNew : MonoBehaviour {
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
    public int hatId = 1;
    [HideInInspector]
    public int earingId = 1;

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
    public SpriteRenderer hatLayer;
    public SpriteRenderer earingLayer;
    /// <summary>
    /// When false, Start does not pick a random look.
    /// </summary>
    public bool bCreateRandomImageWhenStart = true;

    public bool MaskEnabled = false;

    /// <summary>
    /// Entries from the last successful load; the eye, eyebrow and mouth entries give
    /// UpdateBodyEmotion its base resource names and stay null until those parts load.
    /// </summary>
    private Sprite faceSprite;
    private rolePartsNew.rolePartInfo faceInfo;
    private rolePartsNew.rolePartInfo eyeInfo;
    private rolePartsNew.rolePartInfo eyebowInfo;
    private rolePartsNew.rolePartInfo mouthInfo;
    private bool bFlipX;
    private bool bMaskEnabled;
    /// <summary>
    /// Body width in pixels, including twice its horizontal offset, used by FlipHorizental.
    /// </summary>
    private int bodyWidth;
    private bool bMale;
    private bool imageCreated;
    /// <summary>
    /// Vertical shifts in world units for eyebrows, eyes and mouth, added after the pixel
    /// conversion.
    /// </summary>
    private float eyeBowOffsetY;
    private float eyeOffsetY;
    private float mouthOffsetY;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Recorded before any tween starts; SetEmotion and OnTweenComplete scale relative to it,
        // so SetEmotion called before Start would scale toward a zero vector.
        originalScale = transform.localScale;

        if (!imageCreated && bCreateRandomImageWhenStart)
        {
            // The startup random look is female, since false is passed as bMale.
            InitRandomImage(false);
        }

        // Loops without end between the current scale and 1.02 times it, taking 3 seconds each
        // way.
        iTween.ScaleBy(gameObject, iTween.Hash("x", 1.02f, "y", 1.02f, "time", 3.0f, "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
    }

    public void InitRandomImage(bool bMale = true)
    {
        RandomParts(bMale);
        UpdateRole(bMale);
    }

    /// <summary>
    /// Gender 0 selects the male table and any other value the female one; the vertical offsets are
    /// reset to zero.
    /// </summary>
    public void SetBodyParts(int _gender, int _body, int _eye, int _eyebow, int _face, 
        int _hair, int _mouth, int _nose, int _glass = 0, int _hat = 0, int _earing = 0)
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
        hatId = _hat;
        earingId = _earing;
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
    /// Also takes the three vertical offsets from param.
    /// </summary>
    public void SetBodyParts(rolePartsNew.BodyPartParam param, int _gender)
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
        hatId = param.hat;
        earingId = param.earing;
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
        rolePartsNew.BodyPartParam param;
        // The random pick replaces every part index and the three offsets; genderId keeps its
        // previous value.
        App.Game.GDHolder.bodyPartsDB.GetRandomBodyParam(out param, bMale);

        bodyId = param.body;
        eyeId = param.eye;
        eyebowId = param.eyeBow;
        faceId = param.face;
        hairId = param.hair;
        mouthId = param.mouth;
        noseId = param.nose;
        glassId = param.glass;
        hatId = param.hat;
        earingId = param.earing;
        eyeBowOffsetY = param.eyebowOffsetY;
        eyeOffsetY = param.eyeOffsetY;
        mouthOffsetY = param.mouthOffsetY;
    }

    /// <summary>
    /// Each part is placed from its own sprite size alone, with no dependency on the face; eye,
    /// eyebrow and mouth get their stored vertical offsets and the rest get none.
    /// </summary>
    private void UpdateRole(bool bMale = true)
    {
        initBodyPart(rolePartsNew.EBodyPart.body, bodyId, bodyLayer, bMale, 0);
        initBodyPart(rolePartsNew.EBodyPart.head, faceId, faceLayer, bMale, 0);
        initBodyPart(rolePartsNew.EBodyPart.hair, hairId, hairLayer, bMale, 0);
        initBodyPart(rolePartsNew.EBodyPart.eye, eyeId, eyeLayer, bMale, eyeOffsetY);
        initBodyPart(rolePartsNew.EBodyPart.eyebow, eyebowId, eyebowLayer, bMale, eyeBowOffsetY);
        initBodyPart(rolePartsNew.EBodyPart.mouth, mouthId, mouthLayer, bMale, mouthOffsetY);
        initBodyPart(rolePartsNew.EBodyPart.nose, noseId, noseLayer, bMale);
        initBodyPart(rolePartsNew.EBodyPart.glass, glassId, glassLayer, bMale);
        initBodyPart(rolePartsNew.EBodyPart.hat, hatId, hatLayer, bMale);
        initBodyPart(rolePartsNew.EBodyPart.earing, earingId, earingLayer, bMale);

        imageCreated = true;
        this.bMale = bMale;
    }

    //初始化一个部件
    private void initBodyPart(rolePartsNew.EBodyPart id, int index, SpriteRenderer renderer, bool bMale = true, float offsetY = 0)
    {
        // Fetches the entry for this part, index and gender, loads its sprite and places the
        // renderer; an empty resName also clears the layer, so an entry without art hides that
        // part.
        rolePartsNew.rolePartInfo info = App.Game.GDHolder.bodyPartsDB.GetResInfo((int)id, index, bMale);
        // A missing entry or sprite is logged and the layer cleared.
        if (info == null)
        {
            Debug.LogError("cannot find resInfo for " + id + " with index " + index);
            renderer.sprite = null;
            return;
        }

        if (info.resName.Length >= 1)
        {
            Sprite sp = Resources.Load<Sprite>(info.resName);
            if (sp == null)
            {
                Debug.LogError("cannot load sprite for " + info.resName);
                renderer.sprite = null;
                return;
            }
            renderer.sprite = sp;

            float posX, posY;
            // A packed sprite's texture is its whole atlas, so the sprite rect gives its own size.
            // Example: a 64×32 sprite packed into a larger atlas uses 64 and 32, not the atlas
            // dimensions.
            float texWidth = sp.packed ? sp.rect.width : sp.texture.width;
            float texHeight = sp.packed ? sp.rect.height : sp.texture.height;

            // Half the sprite size is added to the entry offset, the sum is scaled by 0.01, and Y
            // is negated so larger pixel offsets move the layer down. Example: 64×32 with offsets
            // 100,50 gives (32+100)×0.01=1.32 and (16+50)×−0.01=−0.66.
            posX = texWidth * 0.5f + info.offsetX;
            posY = texHeight * 0.5f + info.offsetY;
            posX *= 0.01f;
            posY *= -0.01f;

            // offsetY is in units and is added unnegated after the conversion.
            renderer.transform.localPosition = new Vector3(posX, posY + offsetY, 0);

            // Head entries are kept in faceSprite and faceInfo; eye, eyebrow and mouth entries are
            // kept for emotion swaps.
            if (id == rolePartsNew.EBodyPart.head)
            {
                faceSprite = sp;
                faceInfo = info;
            }
            else if (id == rolePartsNew.EBodyPart.eye)
            {
                eyeInfo = info;
            }
            else if (id == rolePartsNew.EBodyPart.eyebow)
            {
                eyebowInfo = info;
            }
            else if (id == rolePartsNew.EBodyPart.mouth)
            {
                mouthInfo = info;
            }

            if (id == rolePartsNew.EBodyPart.hair)
            {
                // A second resource name turns on the rear hair layer, placed by the second offset
                // pair; without one, the rear layer is hidden.
                if (info.resName2.Length > 0)
                {
                    rearHairLayer.enabled = true;
                    sp = Resources.Load<Sprite>(info.resName2);
                    rearHairLayer.sprite = sp;
                    if (sp == null)
                    {
                        Debug.Log(info.resName2);
                    }

                    texWidth = sp.packed ? sp.rect.width : sp.texture.width;
                    texHeight = sp.packed ? sp.rect.height : sp.texture.height;

                    posX = (texWidth * 0.5f + info.offsetX2) * 0.01f;
                    posY = (texHeight * 0.5f + info.offsetY2) * -0.01f;
                    rearHairLayer.transform.localPosition = new Vector3(posX, posY, 0);
                }
                else
                {
                    rearHairLayer.enabled = false;
                }
            }

            if ((int)id == (int)rolePartsNew.EBodyPart.body)
            {
                // Truncated to int; for example, offsetX 10 and width 200 give 220.
                bodyWidth = (int)(info.offsetX * 2 + texWidth);
            }
        }
        else
        {
            renderer.sprite = null;
        }
    }

    /// <summary>
    /// Bounces the figure to 1.05 times its recorded scale in 0.1 seconds; iTween's oncomplete then
    /// reaches OnTweenComplete, which scales it back in another 0.1 seconds.
    /// </summary>
    public void SetEmotion(int emotion)
    {
        Vector3 scaleV = originalScale * 1.05f;
        float time = 0.1f;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", scaleV, "easetype", iTween.EaseType.easeInOutCubic, "time", time, "oncomplete", "OnTweenComplete"));

        // Only the latest request is kept, so two calls within 0.2 seconds both apply the last
        // emotion when their delayed calls run.
        newEmotion = emotion;

        // Invoke finds DoSetEmotion by name, so renaming the method breaks the call; the
        // 0.2-second delay makes the swap land after the 0.1-second grow.
        Invoke("DoSetEmotion", 0.2f);
    }

    /// <summary>
    /// Reached by name through the oncomplete key in SetEmotion, so renaming it stops the shrink
    /// back.
    /// </summary>
    void OnTweenComplete()
    {
        float time = 0.1f;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "easetype", iTween.EaseType.easeInOutCubic, "time", time));
    }

    int newEmotion;
    void DoSetEmotion()
    {
        int emotion = newEmotion;
        // Emotion 1 changes only the eyebrows and returns the eyes and mouth to neutral; other
        // values go to all three.
        if (emotion != 1)
        {
            UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            UpdateBodyEmotion(eyeInfo, eyeLayer, emotion);
            UpdateBodyEmotion(mouthInfo, mouthLayer, emotion);
        }
        else
        {
            UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            UpdateBodyEmotion(eyeInfo, eyeLayer, 0);
            UpdateBodyEmotion(mouthInfo, mouthLayer, 0);
        }
    }

    void UpdateBodyEmotion(rolePartsNew.rolePartInfo info, SpriteRenderer renderer, int emotion)
    {
        if (info == null)
        {
            Logger.LogError("无法更新表情");
            return;
        }
        // Emotions 1, 2 and 3 share the _emo1 suffix, 4 uses _emo2 and 0 uses the base name; other
        // values are logged and leave the sprite as it is.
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
        // The position is not touched; a failed load assigns null and clears the layer.
        Sprite sp = Resources.Load<Sprite>(resName);
        if (sp == null)
        {
            Debug.LogError("cannot load sprite for " + resName);
        }
        renderer.sprite = sp;
    }

    public void FlipHorizental(bool bFlip)
    {
        float scaleFactor = bFlip ? -1 : 1;
        float z = transform.localScale.z;
        // X and y scale are reset to ±z and z, discarding any non-uniform scale.
        transform.localScale = new Vector3(scaleFactor * z, z, z);

        // Layers sit at positive local x, so mirroring moves them across the origin, and the shift
        // of bodyWidth×0.01 units makes up for it; for example, 220 pixels is 2.2 units. Flip and
        // unflip must alternate, or the shift accumulates.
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

    /// <summary>
    /// Drops all eleven layers 10 places in sorting order while keeping their order relative to
    /// each other; repeated calls keep lowering them.
    /// </summary>
    public void OnLeave()
    {
        bodyLayer.sortingOrder -= 10;
        faceLayer.sortingOrder -= 10;
        rearHairLayer.sortingOrder -= 10;
        hairLayer.sortingOrder -= 10;
        eyeLayer.sortingOrder -= 10;
        eyebowLayer.sortingOrder -= 10;
        mouthLayer.sortingOrder -= 10;
        noseLayer.sortingOrder -= 10;
        glassLayer.sortingOrder -= 10;
        hatLayer.sortingOrder -= 10;
        earingLayer.sortingOrder -= 10;
    }

    public void SetSortingOrder(int baseOrder)
    {
        // Each layer keeps its distance from the body's order. Example: body 5, hair 8 and
        // baseOrder 20 give hair 23. The body is assigned last because every line above reads its
        // old value.
        faceLayer.sortingOrder = faceLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        rearHairLayer.sortingOrder = rearHairLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        hairLayer.sortingOrder = hairLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        eyeLayer.sortingOrder = eyeLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        eyebowLayer.sortingOrder = eyebowLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        mouthLayer.sortingOrder = mouthLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        noseLayer.sortingOrder = noseLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        glassLayer.sortingOrder = glassLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        hatLayer.sortingOrder = hatLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        earingLayer.sortingOrder = earingLayer.sortingOrder - bodyLayer.sortingOrder + baseOrder;
        bodyLayer.sortingOrder = baseOrder;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The scale captured in Start and used as the target of the emotion bounce.
    /// </summary>
    Vector3 originalScale;
}
