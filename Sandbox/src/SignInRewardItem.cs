/*
 * Sets up one sign-in day cell: a received banner, the day label styled by availability, and the
 * reward found in EventEntranceFrame's list by the day's position in a seven-day cycle.
 */
using UnityEngine;

public class SignInRewardItem : MonoBehaviour 
{
    public UISprite sp_icon;
    public UILabel lb_count;
    public UILabel lb_day;
    public UISprite sp_banner;
    public UILabel lb_bannerText;

    bool bReceived, bAvailable;
    int day;
    public void Init(int day ,bool bReceived, bool bAvailable)
    {
        this.day = day;
        this.bReceived = bReceived;
        this.bAvailable = bAvailable;

        if (bReceived)
        {
            sp_banner.gameObject.SetActive(true);
            lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_alreadyGot");
        }

        lb_day.text = App.StringResCtrl.GetMutiText("cn_number") + day + App.StringResCtrl.GetMutiText("day");
        // Unavailable days are grayed and still; available days shake only until their reward is
        // received.
        if (!bAvailable)
        {
            lb_day.color = Color.gray;
            lb_day.animEffectStyle = UILabel.AnimEffect.None;
        }
        else
        {
            if (!bReceived)
            {
                lb_day.animEffectStyle = UILabel.AnimEffect.Shake;
            }
        }
        
        EventEntranceFrame.Reward reward = null;

        // Day 7 maps to 0 and day 8 maps to 1, so day 8 uses the same reward entry as day 1.
        int day1CircleId = day % 7;
        foreach (EventEntranceFrame.Reward rd in EventEntranceFrame.Instance.rewards)
        {
            if (rd.day == day1CircleId)
            {
                reward = rd;
                break;
            }
        }

        // Without a matching reward, the icon and the count label are left unchanged.
        if (reward == null)
        {
            return;
        }

        // Type 1 is coins and type 2 is mana. Any other positive type is used as a bag item config
        // ID, and zero or below shows nothing.
        if (reward.type == 1)
        {
            sp_icon.spriteName = "coin";
            lb_count.text = App.StringResCtrl.GetMutiText("coin") + "X" + reward.count;
        }
        else if (reward.type == 2)
        {
            //mana
            sp_icon.spriteName = "icon_magic";
            lb_count.text = App.StringResCtrl.GetMutiText("mana") + "X" + reward.count;
        }
        else if (reward.type > 0)//item reward
        {
            BagItemConfig itemCfg = App.Game.GDHolder.GetBagItemConfig(reward.type);
            
            if (itemCfg != null)
            {
                lb_count.text = itemCfg.Name;
                sp_icon.spriteName = itemCfg.IconSpriteName;
            }
        }
    }
}
