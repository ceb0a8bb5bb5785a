/*
 * Draws the newer layered NGUI character portrait, adding hat and earring layers, a fixed draw
 * order by depth, a single full-body picture for one character type, and expression swaps. Part
 * ids come from a random pick in the game's body-part database, from the inspector-set
 * RoleBodyPartParam when bSpecifyBody is set, or from SetBodyParts; each path ends in UpdateRole,
 * which loads every part through initBodyPart. initBodyPart remembers the eye, eyebrow and mouth
 * entries so that SetEmotion can later swap those textures for suffixed variants without moving
 * them. Awake has to run first so that layer depths and visibility are in place before any
 * drawing.
 */
using System;
using UnityEngine;

public class roleImageNGUINew : MonoBehaviour
{
    /// <summary>
    /// Part choice editable in the inspector and used by Start when bSpecifyBody is set; unlike the
    /// SetBodyParts param it holds gender as a bool and carries no vertical offsets.
    /// </summary>
    [Serializable]
    public class RoleBodyPartParam
    {
        public bool bMale;
        public int body;
        public int face;
        public int eye;
        public int eyeBow;
        public int mouth;
        public int nose;
        public int hair;
        public int glass;
        public int hat;
        public int earing;
    }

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
    [HideInInspector]
    public int hatId = 1;
    [HideInInspector]
    public int earingId = 1;

    public int baseDepth = 1;

    /// <summary>
    /// 男女装衣服部件
    /// </summary>
    public UITexture bodyLayer;
    public UITexture eyeLayer;
    public UITexture eyebowLayer;
    public UITexture faceLayer;
    public UITexture hairLayer;
    public UITexture rearHairLayer;
    public UITexture mouthLayer;
    public UITexture noseLayer;
    public UITexture glassLayer;
    public UITexture hatLayer;
    public UITexture earingLayer;

    public UILabel fullName;
    public UITexture fullBodyLayer;
    public bool MaskEnabled = false;

    public bool bSpecifyBody = false;
    public RoleBodyPartParam bodyParam = new RoleBodyPartParam();

    Texture2D faceSprite = null;
    rolePartsNew.rolePartInfo faceInfo = null;
    /// <summary>
    /// Kept from the last UpdateRole so SetEmotion can build expression resource names; while these
    /// are null, UpdateBodyEmotion only logs an error.
    /// </summary>
    rolePartsNew.rolePartInfo eyeInfo = null;
    rolePartsNew.rolePartInfo eyebowInfo = null;
    rolePartsNew.rolePartInfo mouthInfo = null;
    bool bFlipX = false;
    bool bMaskEnabled = false;
    int bodyWidth = 0;
    bool bMale = false;
    bool imageCreated = false;
    private float eyeBowOffsetY = 0.0f;
    private float eyeOffsetY = 0.0f;
    private float mouthOffsetY = 0.0f;

    private void Awake()
    {
        // The name label starts inactive; ShowName is what reactivates it.
        fullName.gameObject.SetActive(false);

        EnablePartLayers(true);

        // With baseDepth 1 the draw order is rear hair 0 behind the body at 1, face 2, hair and
        // nose 3, mouth 4, eyes 5, eyebrows 6, and glasses, hat and earrings 8. A baseDepth of 0
        // or less leaves the layers at the depths they already have.
        if (this.baseDepth > 0)
        {
            this.bodyLayer.depth = this.baseDepth;
            this.faceLayer.depth = baseDepth + 1;
            this.hairLayer.depth = baseDepth + 2;
            this.noseLayer.depth = baseDepth + 2;
            this.mouthLayer.depth = baseDepth + 3;
            this.eyeLayer.depth = baseDepth + 4;
            this.eyebowLayer.depth = baseDepth + 5;
            this.glassLayer.depth = baseDepth + 7;
            this.hatLayer.depth = baseDepth + 7;
            this.earingLayer.depth = baseDepth + 7;

            this.rearHairLayer.depth = baseDepth - 1;
        }
    }

    void Start()
    {
        if (!imageCreated)
        {
            // Skipped when SetBodyParts has already drawn the portrait before Start.
            if (!bSpecifyBody)
            {
                this.InitRandomImage();
            }
            else
            {
                this.SetPartsWithSpecifiedParam();
            }
        }
    }

    public void InitRandomImage(bool bMale = true)
    {
        RandomParts(bMale);
        UpdateRole(bMale);
    }

    /// <summary>
    /// 设置角色部件
    /// </summary>
    public void SetBodyParts(rolePartsNew.BodyPartParam param, int _gender, string name = "", int characterId = 0)
    {
        // Any characterId other than the configured one is built from parts. That one type instead
        // hides the part layers and shows a fixed full-body texture, leaving the stored part ids
        // and offsets as they were.
        if (characterId != GameConfig.childhoodFriendPeopleType)
        {
            this.EnablePartLayers(true);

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

            // The same 100x scaling as before applies, e.g. an eyeOffsetY of 0.05 adds 5 to the
            // eye layer's y position.
            eyeBowOffsetY = param.eyebowOffsetY * 100;
            eyeOffsetY = param.eyeOffsetY * 100;
            mouthOffsetY = param.mouthOffsetY * 100;

            // A gender of 0 is drawn as male.
            UpdateRole(_gender == 0);

        }
        else
        {
            this.EnablePartLayers(false);

            this.fullBodyLayer.mainTexture = Resources.Load<Texture>("createRolePart/fullBody/maid_fullbody");
        }
    }

    #region Part Settings Method -----------------------------------------
    /// <summary>
    /// Shows the part layers and hides the full-body layer, or the reverse; the full-body layer may
    /// be unassigned, which the null check allows for.
    /// </summary>
    private void EnablePartLayers(bool bEnable)
    {
        bodyLayer.gameObject.SetActive(bEnable);
        eyeLayer.gameObject.SetActive(bEnable);
        eyebowLayer.gameObject.SetActive(bEnable);
        faceLayer.gameObject.SetActive(bEnable);
        hairLayer.gameObject.SetActive(bEnable);
        rearHairLayer.gameObject.SetActive(bEnable);
        mouthLayer.gameObject.SetActive(bEnable);
        glassLayer.gameObject.SetActive(bEnable);
        hatLayer.gameObject.SetActive(bEnable);
        earingLayer.gameObject.SetActive(bEnable);

        if (this.fullBodyLayer != null)
        {
            this.fullBodyLayer.gameObject.SetActive(!bEnable);
        }
    }


    /// <summary>
    /// Uses the inspector values as they stand; the vertical offsets are not touched here and stay
    /// at whatever they hold, zero unless SetBodyParts set them.
    /// </summary>
    void SetPartsWithSpecifiedParam()
    {
        this.bMale = bodyParam.bMale;
        bodyId = bodyParam.body;
        eyeId = bodyParam.eye;
        eyebowId = bodyParam.eyeBow;
        faceId = bodyParam.face;
        hairId = bodyParam.hair;
        mouthId = bodyParam.mouth;
        noseId = bodyParam.nose;
        glassId = bodyParam.glass;
        hatId = bodyParam.hat;
        earingId = bodyParam.earing;

        UpdateRole(this.bMale);
    }

    void RandomParts(bool bMale = true)
    {
        rolePartsNew.BodyPartParam param;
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
    }

    /// <summary>
    /// Every part here is placed from its own offsets only, so the call order changes no position;
    /// the body step still refreshes bodyWidth for FlipHorizental.
    /// </summary>
    void UpdateRole(bool bMale = true)
    {
        initBodyPart(rolePartsNew.EBodyPart.body, bodyId, bodyLayer, bMale);

        initBodyPart(rolePartsNew.EBodyPart.head, faceId, faceLayer, bMale);

        initBodyPart(rolePartsNew.EBodyPart.hair, hairId, hairLayer, bMale);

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

    void initBodyPart(rolePartsNew.EBodyPart id, int index, UITexture renderer, bool bMale = true, float offsetY = 0)
    {
        // A missing entry hides the layer outright, so no stale texture from an earlier portrait
        // stays visible.
        rolePartsNew.rolePartInfo info = App.Game.GDHolder.bodyPartsDB.GetResInfo((int)id, index, bMale);
        if (info == null)
        {
            Debug.LogError("cannot find resInfo for " + id + " with index " + index);
            renderer.enabled = false;
            return;
        }

        renderer.enabled = true;
        // reuse renderer to new texture, must clear the previous content
        renderer.mainTexture = null;

        // An empty resource name means this id has no visible part, so the layer is hidden.
        if (info.resName.Length < 1)
        {
            renderer.enabled = false;
            return;
        }

        Sprite sprite = Resources.Load<Sprite>(info.resName);
        if (sprite == null)
        {
            Debug.LogError("cannot load texture for " + info.resName);
            // On a failed load the layer stays enabled but shows nothing, because its texture was
            // cleared above.
            return;
        }

        renderer.mainTexture = sprite.texture;
        renderer.width = sprite.texture.width;
        renderer.height = sprite.texture.height;
        float px = 0;
        float py = 0;

        // Each part is offset from its layer origin by half its size, e.g. a 120x80 texture with
        // offsetX -4 and offsetY 30 goes to (56, -70), and offsetY is then added to y.
        px = (sprite.texture.width * 0.5f + info.offsetX) * 1f;
        py = (sprite.texture.height * 0.5f + info.offsetY) * -1f;

        renderer.transform.localPosition = new Vector3(px, py + offsetY, 0);

        if (id == rolePartsNew.EBodyPart.head)
        {
            faceSprite = sprite.texture;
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

        // A hair entry may name a second resource for the rear hair layer, which sits behind the
        // body by depth. When there is none, that layer is disabled.
        if (id == rolePartsNew.EBodyPart.hair)
        {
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

        if (id == rolePartsNew.EBodyPart.body)
        {
            bodyWidth = info.offsetX * 2 + sprite.texture.width;
        }
    }

    /// <summary>
    /// Emotion 1 swaps only the eyebrows to their _emo1 variant and resets the eyes and mouth to
    /// their base sprites. Emotions 2 and 3 put _emo1 on all three features, 4 puts _emo2 on all
    /// three, and 0 restores the base sprites. Any other value is logged once per feature and
    /// leaves the layers unchanged.
    /// </summary>
    public void SetEmotion(int emotion)
    {
        if (emotion == 1)
        {
            this.UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            this.UpdateBodyEmotion(eyeInfo, eyeLayer, 0);
            this.UpdateBodyEmotion(mouthInfo, mouthLayer, 0);
        }
        else
        {
            this.UpdateBodyEmotion(eyebowInfo, eyebowLayer, emotion);
            this.UpdateBodyEmotion(eyeInfo, eyeLayer, emotion);
            this.UpdateBodyEmotion(mouthInfo, mouthLayer, emotion);
        }
    }

    /// <summary>
    /// Loads the remembered base resource name plus the suffix. Only the texture and size change,
    /// so the position set by initBodyPart is kept. If the variant is missing, the error is logged
    /// and the layer keeps its current texture.
    /// </summary>
    private void UpdateBodyEmotion(rolePartsNew.rolePartInfo info, UITexture renderer, int emotion)
    {
        if (info == null)
        {
            Logger.LogError("无法更新表情");
            return;
        }
        string suffix = string.Empty;
        if (emotion == 1 || emotion == 2 || emotion == 3)
        {
            suffix = "_emo1";
        }
        else if (emotion == 4)
        {
            suffix = "_emo2";
        }
        else if (emotion == 0)
        {
            suffix = string.Empty;
        }
        else
        {
            Logger.LogError("不支持的表情:" + emotion);
            return;
        }
        string resName = info.resName + suffix;
        Sprite sprite = Resources.Load<Sprite>(resName);
        if (sprite == null)
        {
            Debug.LogError("cannot load sprite for " + resName);
            return;
        }

        renderer.mainTexture = sprite.texture;
        renderer.width = sprite.texture.width;
        renderer.height = sprite.texture.height;
    }

    /// <summary>
    /// Maps mood 0 to 2, moods 1 and 2 to 0, and mood 3 to 4; any other mood falls through to 0.
    /// The result is meant for SetEmotion, e.g. mood 3 gives 4, which puts _emo2 on the eyebrows,
    /// eyes and mouth.
    /// </summary>
    public static int ConvertMood2Expression(int mood)
    {
        //转换表情
        int emotion = 0;
        switch(mood)
        {
            case 0://开心
                emotion = 2;
                break;
            case 1://平常
                emotion = 0;
                break;
            case 2://平常
                emotion = 0;
                break;
            case 3://不开心
                emotion = 4;
                break;
        }
        return emotion;
    }
    #endregion

    /// <summary>
    /// Behaves as in the older portrait: x takes the sign of the uniform scale read from
    /// localScale.z. Each call shifts the transform by bodyWidth, so the shifts cancel only when
    /// calls alternate.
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

    /// <summary>
    /// Also toggles the GameObject, which Awake deactivated; enabling the label component alone
    /// would not make the name visible.
    /// </summary>
    public void ShowName(bool bShow)
    {
        fullName.enabled = bShow;
        fullName.gameObject.SetActive(bShow);
    }
}
