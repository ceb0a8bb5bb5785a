/*
 * Drives a world-space circular progress bar that faces the camera and tells its owning
 * EquipmentComp when progress passes full. Ratios up to 1 fill a green bar. Ratios above 1 fill a
 * yellow bar with the excess, and each change from green to yellow notifies the owner once.
 */
using UnityEngine;

public class ProgressWrapper : MonoBehaviour
{
    public UILabel text;
    public UISprite productBg;
    public UISlider productionBar;
    public UISprite productionSprite;
    Transform camTrans;

    bool bGreen = false;

    public EquipmentComp owner;
	// Use this for initialization
	void Start ()
    {
        camTrans = Camera.main.gameObject.transform;
        bGreen = true;
	}

    public void SetText(string s)
    {
        if(text != null && !text.enabled)
        {
            text.enabled = true;
        }
        if(text != null)
        {
            text.text = s;
           
        }
    }

    /// <summary>
    /// For example, 0.4 fills 40% in green and 1.25 fills 25% in yellow. bGreen tracks the current
    /// skin, so sprite names change and the owner is called only when the color flips.
    /// </summary>
    public void SetRatio(float ratio)
    {
        if(ratio <= 1.0f)
        {
            productionSprite.fillAmount = ratio;
            if(!bGreen)
            {
                productBg.spriteName = "circle_pbar_bg_green";
                productionSprite.spriteName = "circle_pbar_green";
                bGreen = true;
            }
        }
        else
        {
            float left = ratio - 1.0f;
            productionSprite.fillAmount = left;
            if (bGreen)
            {
                productBg.spriteName = "circle_pbar_bg_yellow";
                productionSprite.spriteName = "circle_pbar_yellow";
                bGreen = false;
                owner.OnPBarGotYellow();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Copying the cached camera's forward vector each frame keeps the bar turned toward the
        // view.
        transform.forward = camTrans.forward;
	}
}
