/*
 * Visual for a Dish, built on DraggableObj. InitSprite loads the dish image from a path built from
 * the current shop type and the owning dish's config id. Start turns on the steam effect for hot
 * dishes. Show toggles the body and the steam together, and Owner must be set before InitSprite
 * and Start because both read its Config.
 */
using UnityEngine;

public class DishComp : DraggableObj
{
    void Awake()
    {
        DoAwake();
    }

    void Start()
    {
        DoStart();
        CheckSteamVfx();
    }

    public override void InitSprite()
    {
        if (trans_body != null)
        {
            sprite = trans_body.GetComponent<dishImage>();
            if (sprite != null)
            {
                // For example, shop type 2 and id 52001 give Sprites/2/Dishes/Dish_52001.
                string shopType = "" + BattleMgr.Instance.CurrentShop.type;
                string spritePath = "Sprites/" + shopType + "/Dishes/Dish_" + Owner.Config.id;
                sprite.Init(spritePath);
            }
        }
    }

    // 热饮显示蒸汽特效
    protected void CheckSteamVfx()
    {
        // steamVfx is found only for hot dishes, so for other dishes Show leaves any steam child
        // as it is.
        if (owner.Config.bHot)
        {
            steamVfx = gameObject.transform.Find("vfx_steam_tea");
            if (steamVfx != null)
            {
                steamVfx.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Both accessors call FindBodyTransform first, so trans_body is looked up before it is used.
    /// </summary>
    public override bool Show
    {
        get
        {
            FindBodyTransform();
            return trans_body.gameObject.activeSelf;
        }
        set
        {
            FindBodyTransform();
            trans_body.gameObject.SetActive(value);
            if (steamVfx != null)
            {
                steamVfx.gameObject.SetActive(value);
            }
        }
    }

    public Dish Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    Dish owner;
    Transform steamVfx;
}
