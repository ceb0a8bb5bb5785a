/*
 * Drives a settings panel. On start it localizes its labels, hides the logout button during
 * battle, fills the cloud-save day input from GameConfig, and hides the debug buttons. RefreshUI
 * mirrors GameConfig and sound-manager flags onto check indicators and copies the same values into
 * the user data's view record. The day input handler clamps the entered value and then stores it
 * in both GameConfig and that record.
 */
using UnityEngine;

public class SettingFrameWrapper : MonoBehaviour
{
	private void InitLocalizationLabels()
	{
		// The text each label holds in the scene is used as a resource key and overwritten with
		// the lookup result, so a second pass would send the already translated text in as a key.
		for (int i = 0; i < this.lb_localizations.Length; i++)
		{
			this.lb_localizations[i].text = App.StringResCtrl.GetMutiText(this.lb_localizations[i].text);
		}
	}

	private void Start()
	{
		this.InitLocalizationLabels();
		if (App.Game.GameStateMgr.IsBattleState())
		{
			this.logoutBtn.SetActive(false);
		}
		// Concatenating with an empty string turns the int into the text the input field shows.
		this.autoCloudSaveDays.value = "" + GameConfig.autoCloudSaveDays;
		this.debugBtnGroup.SetActive(false);
	}

	private void OnChangeLanguage()
	{
	}

	private void RefreshUI()
	{
		this.set_music_confirm_indicator.enabled = App.SndMgr.MusicEnable;
		this.set_sound_confirm_indicator.enabled = App.SndMgr.SoundEnable;
		this.set_AddIngredient_confirm_indicator.enabled = GameConfig.bAutoFindIngredientDestination;
		this.set_HideTakeoutResult_indicator.enabled = GameConfig.bHideTakeoutResult;
		this.set_energyMode_confirm_indicator.enabled = GameConfig.bEnergyMode;
		this.set_weekend_confirm_indicator.enabled = GameConfig.bHideWeekEnd;
		this.set_vibrate_confirm_indicator.enabled = GameConfig.bVibrate;
		this.set_autoCloudSave_confirm_indicator.enabled = GameConfig.bAutoCloudSave;
		// The day input group is visible only while auto cloud save is on.
		this.autoCloudSaveDaysGroup.SetActive(GameConfig.bAutoCloudSave);
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		dataSysUser.viewUser.bAutoFindIngredientDestination = GameConfig.bAutoFindIngredientDestination;
		dataSysUser.viewUser.bHideTakeoutResult = GameConfig.bHideTakeoutResult;
		// Music and sound are stored inverted as off flags, so MusicEnable true gives bMusicOff
		// false.
		dataSysUser.viewUser.bMusicOff = !App.SndMgr.MusicEnable;
		dataSysUser.viewUser.bSoundOff = !App.SndMgr.SoundEnable;
		dataSysUser.viewUser.bEnegryMode = GameConfig.bEnergyMode;
		dataSysUser.viewUser.bHideWeekEnd = GameConfig.bHideWeekEnd;
		dataSysUser.viewUser.bVibrate = GameConfig.bVibrate;
		dataSysUser.viewUser.bAutoCloudSave = GameConfig.bAutoCloudSave;
		// For example, charId "123" shows as "id: 123", then four spaces, then the localized
		// setting_clip text.
		this.lb_charId.text = string.Concat(new string[]
		{
			"id: ",
			dataSysUser.charId,
			"    ",
			App.StringResCtrl.GetMutiText("setting_clip")
		});
		// Chooses the login label by channel number: 1 guest, 6 fb, 2 qq, 5 appStore. Any other
		// channel leaves the label unchanged, and each match returns at once.
		if (ThirdPartyLoginMgr.GetInstance().currentChannel == 1)
		{
			this.lb_loginType.text = App.StringResCtrl.GetMutiText("loginType") + ": " + App.StringResCtrl.GetMutiText("login_guest");
			return;
		}
		if (ThirdPartyLoginMgr.GetInstance().currentChannel == 6)
		{
			this.lb_loginType.text = App.StringResCtrl.GetMutiText("loginType") + ": " + App.StringResCtrl.GetMutiText("login_fb");
			return;
		}
		if (ThirdPartyLoginMgr.GetInstance().currentChannel == 2)
		{
			this.lb_loginType.text = App.StringResCtrl.GetMutiText("loginType") + ": " + App.StringResCtrl.GetMutiText("login_qq");
			return;
		}
		if (ThirdPartyLoginMgr.GetInstance().currentChannel == 5)
		{
			this.lb_loginType.text = App.StringResCtrl.GetMutiText("loginType") + ": " + App.StringResCtrl.GetMutiText("login_appStore");
		}
	}

	public void OnInputCompleteAutoCloudSave()
	{
		Logger.Log("aaa");
		int days;
		// If parsing fails, TryParse sets days to 0, so empty or non-numeric input ends up clamped
		// to 1 below.
		int.TryParse(this.autoCloudSaveDays.value, out days);
		// Clamps the value to 1..15 days, so "20" becomes 15 and "0" becomes 1.
		if (days < 1)
		{
			days = 1;
		}
		else if (days > 15)
		{
			days = 15;
		}
		// Writing the clamped value back makes the input show what was actually stored.
		this.autoCloudSaveDays.value = "" + days;
		GameConfig.autoCloudSaveDays = days;
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// The view record gets the same value, matching the copies RefreshUI makes.
		dataSysUser.viewUser.autoCloudSaveDays = GameConfig.autoCloudSaveDays;
	}

	public UILabel squareOnlyLabel;

	public UILabel languageLabel;

	public UILabel confirmBtnLabel;

	public UISprite set_music_confirm_indicator;

	public UISprite set_sound_confirm_indicator;

	public UISprite set_AddIngredient_confirm_indicator;

	public UISprite set_HideTakeoutResult_indicator;

	public UISprite set_energyMode_confirm_indicator;

	public UISprite set_weekend_confirm_indicator;

	public UISprite set_vibrate_confirm_indicator;

	public UISprite set_autoCloudSave_confirm_indicator;

	public UIInput autoCloudSaveDays;

	public GameObject autoCloudSaveDaysGroup;

	public UILabel[] lb_localizations;

	public GameObject logoutBtn;

	public UILabel lb_loginType;

	public UILabel lb_charId;

	public GameObject debugBtnGroup;
}
