/*
 * Shows one character's card (avatar, a quality star, mood and a win banner) and, when clicked,
 * sends the selection to whichever UI frame is open. Init comes in three forms. The Character form
 * fills charInfo and the avatar only. The PBViewEmployee form resolves a PeopleConfig and the
 * mood, then hands off to the PeopleConfig form, which fills people, the stars and the banner.
 * OnClick reads charInfo in some branches and people in others, so the item must be set up through
 * the form that matches the frame it is shown in.
 */
using Sandbox;
using UnityEngine;

public class CityBlockNPCBasicInfoItem : MonoBehaviour
{
    public NPCAvatarItem avatar;
    public GameObject[] stars;
    /// <summary>
    /// Set only by Init(Character); read by the CityBlockFrame, LaborMarketFrame and
    /// PlayerCharacterFrame click branches.
    /// </summary>
    public Sandbox.Character charInfo;
    /// <summary>
    /// Set by Init(PeopleConfig), directly or through Init(PBViewEmployee); its id is read by the
    /// other click branches and the contest-win check.
    /// </summary>
    public PeopleConfig people;
    public UISprite sp_banner;
    public UILabel lb_bannerText;
    public UISprite sp_moodBar;
    public UISprite sp_moodIcon;

    public void Init(Sandbox.Character c)
    {
        this.charInfo = c;
        this.avatar.Init(c);
    }

    public void Init(PBViewEmployee ve, bool bShowStar = true, bool bShowIndicator = false)
    {
        PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(ve.characterId);
        // A characterId of 0 is replaced with the player's own role from the user data, and the
        // mood widgets are left untouched for it; every other character gets a mood icon and a bar
        // tinted by mood level.
        if (ve.characterId == 0)
        {
            people = (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole;
        }
        else
        {
            sp_moodIcon.gameObject.SetActive(true);
            int moodLevel = ve.GetMoodLevel();
            sp_moodBar.color = UIUtil.GetMoodColor(moodLevel);
            sp_moodIcon.spriteName = UIUtil.GetMoodIconName(moodLevel);
        }
        Init(people, bShowStar, bShowIndicator);
    }

    public void Init(PeopleConfig people, bool bShowStar = true, bool bShowIndicator = false)
    {
        this.people = people;
        this.avatar.Init(people, 2);
        // Stars are only updated for positive ids; for others they keep whatever state the object
        // already had.
        if (people.id > 0)
        {
            if (bShowStar)
            {
                // Exactly one star object is active, at index quality + 2: quality 1 turns on
                // stars[3] and the rest off. If the index is past the array end, all stars are
                // off.
                int shownStar = people.quality + 2;
                int i = 0;
                while (i < this.stars.Length)
                {
                    if (i == shownStar)
                    {
                        this.stars[i].SetActive(true);
                    }
                    else
                    {
                        this.stars[i].SetActive(false);
                    }
                    i++;
                }
            }
        }
        // The win banner appears only on page 2 of the event entrance frame; it is hidden first,
        // so a reused item does not keep it.
        sp_banner.gameObject.SetActive(false);
        if (bShowIndicator && App.Game.GUIFrameMgr.IsActive(GUIFrameID.EventEntranceFrame) &&
            EventEntranceFrame.Instance.startPageIndex == 2)
        {
            DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
            if (user.IsChefContestWon(people.id))
            {
                sp_banner.gameObject.SetActive(true);
                lb_bannerText.text = App.StringResCtrl.GetMutiText("banner_win");
            }
        }
    }

    public void Refresh()
    {
        this.avatar.Refresh();
    }
    
    public void RefreshUsePeople()
    {
        this.avatar.RefreshUsePeople(2);
    }

    private void OnClick()
    {
        // Branches are tried in order and only the first whose frame is active runs, so an earlier
        // frame wins when several are open.
        if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.CityBlockFrame))
        {
            // The detail frame picks up the character through this static field, so it must be set
            // before the frame is activated.
            CityBlockNPCDetailFrame.info = this.charInfo;
            App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);
            App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockNPCDetailFrame);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.DatingAtBuildingFrame))
        {
            if(App.Game.NewbieGuideMgr.IsDoingGuide)
                App.Game.NewbieGuideMgr.NextStep();
            QuickParamMsg msg = new QuickParamMsg("DatingShowCmdMsg");
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.ShopBrowserFrame))
        {
            QuickParamMsg msg = new QuickParamMsg("SelectEmployeeMsg");
            msg._int = this.people.id;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.LaborMarketFrame))
        {
            QuickParamMsg msg = new QuickParamMsg("SelectEmployeeMsg");
            msg._int = this.charInfo.characterID;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.JoinChefContestFrame))
        {
            QuickParamMsg msg = new QuickParamMsg("SelectOtherMsg");
            msg._int = this.people.id;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.EventEntranceFrame) &&
                 EventEntranceFrame.Instance.startPageIndex==2)
        {
            QuickParamMsg msg = new QuickParamMsg("SelectOtherMsg");
            msg._int = this.people.id;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
        else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MainUIFrame))
        {
            // Only the main UI's tab 1 reacts; clicks on other tabs do nothing.
            if (MainUIFrame.Instance.CurrentTabIdx == 1)
            {
                QuickParamMsg msg = new QuickParamMsg("SelectEmployeeMsg");
                msg._int = this.people.id;
                App.Game.NewbieGuideMgr.CheckNewBieGuide(gameObject.name);
                App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
            }
        } else if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.PlayerCharacterFrame) &&
                   !App.Game.GUIFrameMgr.IsActive(GUIFrameID.CheckShopFrame))
        {
            QuickParamMsg msg = new QuickParamMsg("SelectEmployeeMsg");
            msg._int = this.charInfo.characterID;
            App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
        }
    }
}
