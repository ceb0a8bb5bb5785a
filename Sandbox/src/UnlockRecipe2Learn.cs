/*
 * Recipe reward card that starts with a generic recipe icon and sends a learn message on click. A
 * normal click sends chooseDish2Learn and plays a shrink tween; OnTSFinished then swaps in the
 * dish icon and name, plays the tween back and starts the shine. While adv2LearnGroup is shown, a
 * click sends advDish2Learn instead and starts no tween.
 */
using UnityEngine;

public class UnlockRecipe2Learn : MonoBehaviour 
{
    public UILabel lb_name;
    public UISprite sp_icon;
    public UILabel lb_click2Learn;
    public UILabel lb_adv2Learn;
    public TweenScale ts_shrink;
    public ParticleSystem ps_shine;//this effect is used to merge 3 dish shining effect into one point

    public GameObject adv2LearnGroup;


    bool bRealContentShown = false;
    bool bTSPlaying = false;
    int dishId ;
    string dishName ;
    public void Init(UnlockConfig item) 
    {
        dishId = item.functionId;
        dishName = item.name;
        sp_icon.spriteName = "icon_item_recipe";
        lb_name.text = App.StringResCtrl.GetMutiText("newRecipe");
        lb_click2Learn.text = App.StringResCtrl.GetMutiText("click2Learn");
        lb_adv2Learn.text = App.StringResCtrl.GetMutiText("adv2Learn");

        // The tween stays off until ShowDishIcon enables it, so it does not play when the card
        // appears.
        ts_shrink.enabled = false;
	}

    void OnClick()
    {
        // Clicks are ignored after the real dish is shown or once the tween has started;
        // bTSPlaying is not cleared in this class.
        if (bRealContentShown)
        {
            return;
        }

        if (bTSPlaying)
        {
            return;//avoid click when playing tweenscale
        }

        QuickParamMsg param = null;

        //click to learn a dish
        if (adv2LearnGroup.activeSelf)
        {
            // This path sends its message without calling ShowDishIcon here; ShowDishIcon is
            // public, so the reveal can be run later.
            param = new QuickParamMsg("advDish2Learn");
        }
        else
        {
            param = new QuickParamMsg("chooseDish2Learn");
            ShowDishIcon();
        }
        param._int = dishId;
        
        App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(param); 
    }

    public void ShowDishIcon()
    {
        ts_shrink.enabled = true;
        ts_shrink.PlayForward();
        bTSPlaying = true;

        //hide lb_click2Learn
        adv2LearnGroup.SetActive(false);
    }

    void ShowRealContent()
    {
        //change icon
        string str_spriteName = "";
        str_spriteName = "Dish_";
        sp_icon.spriteName = str_spriteName + dishId;
        NGUIAtlas na = UIUtil.GetAtlasForDish(dishId);
        UISpriteData sd = na.GetSprite(sp_icon.spriteName);
        if (sd != null)
        {
            sp_icon.atlas = na;
            float s;
            if (sd.height > sd.width)
            {
                s = 80f / sd.height;
            }
            else
            {
                s = 80f / sd.width;
            }
            sp_icon.width = Mathf.FloorToInt(sd.width * s);
            sp_icon.height = Mathf.FloorToInt(sd.height * s);
        }
    }

    /// <summary>
    /// Only the first call reveals the dish; later calls do nothing because bRealContentShown stays
    /// true.
    /// </summary>
    public void OnTSFinished()
    {
        if (!bRealContentShown)
        {
            bRealContentShown = true;
            ShowRealContent();

            ts_shrink.PlayReverse();

            lb_name.text = dishName;
            lb_click2Learn.enabled = true;
            lb_click2Learn.text = App.StringResCtrl.GetMutiText("banner_learned");

            ps_shine.Play();
        }
        
    }

    /// <summary>
    /// For dish adv learn, show the Adv 2 learn button
    /// </summary>
    public void ShowAdvButton()
    {
        // Showing adv2LearnGroup and hiding lb_click2Learn makes the next click send
        // advDish2Learn.
        adv2LearnGroup.SetActive(true);
        lb_click2Learn.enabled = false;
    }

    public int DishId
    {
        get
        {
            return this.dishId;
        }
    }
}
