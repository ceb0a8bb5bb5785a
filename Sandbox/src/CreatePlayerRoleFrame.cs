/*
 * Drives the new-character screen. Active seeds a fresh world and a random 22-year-old role with a
 * random name. Messages routed through the handler table then let the player step each body part
 * through its gender's catalogue, reroll the name, flip gender, pick a favourite food and a life
 * goal, and toggle the newbie guide. Each handler edits the shared role data and then asks the UI
 * wrapper, through CallWapperFunction, to redraw. The decide button moves curStep from 1 to 3, and
 * once a favourite food is set, a confirm dialog leads to DoBegin. DoBegin seeds starting data and
 * saves, then either sends a create request to the server or, offline, enters the main frame.
 */
using System;
using UnityEngine;

public class CreatePlayerRoleFrame : GUIFrame
{
	/// <summary>
	/// Set by the first frame constructed; frames constructed later leave it pointing at that first
	/// one.
	/// </summary>
	public static CreatePlayerRoleFrame instance;

	/// <summary>
	/// The role being edited. Active points it at the user's viewUser.myRole, and every appearance,
	/// gender and name handler writes through it.
	/// </summary>
	public PeopleConfig roleParam;

	public int virtuePoints;

	/// <summary>
	/// Creation stage: Active resets it to 1, the decide button moves it straight to 3, and DoBegin
	/// does nothing unless it is 3.
	/// </summary>
	public int curStep;

	public int extraVirtueSelected;

	public int originalCharm;

	public int extraSkillId;

	public int extraMoney;

	public bool bExtraSkillSelected;

	public bool bExtraMoneySelected;

	public bool bExtraCharmSelected;

	public int selectedGoalId;

	/// <summary>
	/// Holds the food last clicked in the bag list. It becomes the favourite only on confirm, and
	/// it is 0 until the first click.
	/// </summary>
	public int selectedFoodId;

	/// <summary>
	/// Name halves are kept apart so a reroll can replace both; each reroll sets the role's name to
	/// their plain concatenation, with no separator.
	/// </summary>
	public string surName;

	public string givenName;

	/// <summary>
	/// Passed unchanged to the server's create-character request in DoBegin; nothing in this class
	/// changes it.
	/// </summary>
	public static int bForceCreate;

	public CreatePlayerRoleFrame(int id)
		: base(id)
	{
		if (instance == null)
		{
			instance = this;
		}
		needBlurScene = false;
		haveShowAnimation = false;
	}

	public override void Active()
	{
		base.Active();
		// The guide starts on each time the frame opens; the guide option message toggles it from
		// here.
		curStep = 1;
		App.Game.NewbieGuideMgr.bEnable = true;
		// Builds the data systems for the new game before the user system is looked up from them.
		DataSysFact.Build(App.Game.DataMgr);
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		App.Game.World.Create();
		dataSysUser.viewUser.myRole = App.Game.GDHolder.CreateRandomPeopleBody(true, false);
		surName = App.Game.GDHolder.GetRandomSurName();
		// The given name is drawn for the gender of the body just rolled.
		givenName = App.Game.GDHolder.RandomGivenName(dataSysUser.viewUser.myRole.gender);
		dataSysUser.viewUser.myRole.name = surName + givenName;
		dataSysUser.viewUser.level = 1;
		roleParam = dataSysUser.viewUser.myRole;
		// Fixed starting age, strength and charm are set after the random roll, so they override
		// whatever it chose.
		dataSysUser.viewUser.myRole.age = 22;
		dataSysUser.viewUser.myRole.strength = 20;
		dataSysUser.viewUser.myRole.charm = 20;
	}

	public override void OnActivated()
	{
		base.OnActivated();
		// Starts the wrapper's opening sequence once activation has finished.
		CallWapperFunction("StartShow", null);
	}

	internal override void RegisterHandlers(GUIMsgMgr mgr)
	{
		base.RegisterHandlers(mgr);
		// Each message name is hashed to its id. Every line here must match its UnRegisterHandlers
		// line, with the same name and delegate, or the handler stays attached after the frame
		// closes.
		mgr.RegisterHandler(SysUtil.StringToHash("BtnDecidePlayerRoleMsg"), HandleBtnDecidePlayerRoleMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("DatingDoCmdMsg"), HandleChooseGoalCmdMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerNextDialogMsg"), HandleNextDialogueMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ClickGuideOptionMsg"), HandleGuideOptionMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeName"), HandleCreatePlayerChangeName);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeBody"), HandleCreatePlayerChangeBody);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHead"), HandleCreatePlayerChangeHead);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHair"), HandleCreatePlayerChangeHair);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEye"), HandleCreatePlayerChangeEye);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeMouth"), HandleCreatePlayerChangeMouth);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEyeBow"), HandleCreatePlayerChangeEyebow);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeNose"), HandleCreatePlayerChangeNose);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeGlass"), HandleCreatePlayerChangeGlass);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHat"), HandleCreatePlayerChangeHat);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEaring"), HandleCreatePlayerChangeEaring);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerEditName"), HandleCreatePlayerEditName);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerEditNameCancel"), HandleCreatePlayerEditNameCancel);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerEditNameConfirm"), HandleCreatePlayerEditNameConfirm);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerChangeGender"), HandleCreatePlayerChangeGender);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerConfirmGoal"), HandleCreateCreatePlayerConfirmGoal);
		mgr.RegisterHandler(SysUtil.StringToHash("CreatePlayerCancelGoal"), HandleCreateCreatePlayerCancelGoal);
		mgr.RegisterHandler(SysUtil.StringToHash("ShowChooseFavoriteMsg"), HandleShowChooseFavoriteMsg);
		// The food-region picker listens on the skill-type click message and passes its int
		// straight to the wrapper.
		mgr.RegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickFoodRegionMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleBagClickItemMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("ConfirmFavoriteFoodMsg"), HandleConfirmFavoriteFoodMsg);
		mgr.RegisterHandler(SysUtil.StringToHash("CancelFavoriteFoodMsg"), HandleCancelFavoriteFoodMsg);
	}

	internal override void UnRegisterHandlers(GUIMsgMgr mgr)
	{
		base.UnRegisterHandlers(mgr);
		// Mirror of RegisterHandlers, with the same names and delegates in the same order.
		mgr.UnRegisterHandler(SysUtil.StringToHash("BtnDecidePlayerRoleMsg"), HandleBtnDecidePlayerRoleMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("DatingDoCmdMsg"), HandleChooseGoalCmdMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerNextDialogMsg"), HandleNextDialogueMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickGuideOptionMsg"), HandleGuideOptionMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeName"), HandleCreatePlayerChangeName);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeBody"), HandleCreatePlayerChangeBody);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHead"), HandleCreatePlayerChangeHead);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHair"), HandleCreatePlayerChangeHair);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEye"), HandleCreatePlayerChangeEye);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeMouth"), HandleCreatePlayerChangeMouth);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEyeBow"), HandleCreatePlayerChangeEyebow);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeNose"), HandleCreatePlayerChangeNose);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeGlass"), HandleCreatePlayerChangeGlass);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeHat"), HandleCreatePlayerChangeHat);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeEaring"), HandleCreatePlayerChangeEaring);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerEditName"), HandleCreatePlayerEditName);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerEditNameCancel"), HandleCreatePlayerEditNameCancel);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerEditNameConfirm"), HandleCreatePlayerEditNameConfirm);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerChangeGender"), HandleCreatePlayerChangeGender);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerConfirmGoal"), HandleCreateCreatePlayerConfirmGoal);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CreatePlayerCancelGoal"), HandleCreateCreatePlayerCancelGoal);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ShowChooseFavoriteMsg"), HandleShowChooseFavoriteMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ClickSkillTypeMsg"), HandleClickFoodRegionMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("BagClickItemMsg"), HandleBagClickItemMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("ConfirmFavoriteFoodMsg"), HandleConfirmFavoriteFoodMsg);
		mgr.UnRegisterHandler(SysUtil.StringToHash("CancelFavoriteFoodMsg"), HandleCancelFavoriteFoodMsg);
	}

	private void HandleShowChooseFavoriteMsg(GUIMsg msg)
	{
		// Like most handlers here, this one does nothing while the frame is inactive.
		if (IsActive)
		{
			CallWapperFunction("ShowChooseFavorite");
		}
	}

	private void HandleClickFoodRegionMsg(GUIMsg msg)
	{
		if (IsActive)
		{
			QuickParamMsg quickParamMsg = msg as QuickParamMsg;
			CallWapperFunction("OnSelectedFoodRegion", quickParamMsg._int);
		}
	}

	private void HandleBagClickItemMsg(GUIMsg msg)
	{
		if (IsActive)
		{
			QuickParamMsg quickParamMsg = msg as QuickParamMsg;
			// Remembers the clicked food so a later confirm can store it; clicking another food
			// replaces it.
			selectedFoodId = quickParamMsg._int;
			CallWapperFunction("ShowFoodDetail");
		}
	}

	/// <summary>
	/// Copies selectedFoodId into the role's favouriteFood and closes the detail and picker views,
	/// with no IsActive check. If no food was clicked, 0 is stored, which the decide button still
	/// treats as no choice.
	/// </summary>
	private void HandleConfirmFavoriteFoodMsg(GUIMsg msg)
	{
		(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole.favoriteFood = selectedFoodId;
		CallWapperFunction("HideFoodDetail");
		CallWapperFunction("RefreshFavoriateFood");
		CallWapperFunction("HideChooseFavorite");
	}

	private void HandleCancelFavoriteFoodMsg(GUIMsg msg)
	{
		// Closes only the detail view; the picker stays open and any earlier favourite is kept.
		CallWapperFunction("HideFoodDetail");
	}

	private void HandleNextDialogueMsg(GUIMsg msg)
	{
		if (IsActive)
		{
			CallWapperFunction("StartShowNext");
		}
	}

	private void HandleChooseGoalCmdMsg(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// grandGoal is written on each pick, so the last goal clicked is the one saved. Ids
		// outside 1 to 7 are saved with no change to the UI.
		int goalId = (msg as QuickParamMsg)._int;
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		dataSysUser.viewUser.grandGoal = goalId;
		selectedGoalId = goalId;
		// Goals 1, 2, 4, 5 and 6 each play their own dialogue and show the decide button; goals 3
		// and 7 clear the choice list and hide the button.
		if (goalId == 1)
		{
			CallWapperFunction("StartDialogue", 4029);
			CallWapperFunction("ShowDecideBtn", true);
			return;
		}
		if (goalId == 2)
		{
			CallWapperFunction("StartDialogue", 4030);
			CallWapperFunction("ShowDecideBtn", true);
			return;
		}
		if (goalId == 3)
		{
			CallWapperFunction("ClearChoice");
			CallWapperFunction("StartDialogue", 4031);
			CallWapperFunction("ShowDecideBtn", false);
			return;
		}
		if (goalId == 4)
		{
			CallWapperFunction("StartDialogue", 4032);
			CallWapperFunction("ShowDecideBtn", true);
			return;
		}
		if (goalId == 5)
		{
			CallWapperFunction("StartDialogue", 4033);
			CallWapperFunction("ShowDecideBtn", true);
			return;
		}
		if (goalId == 6)
		{
			CallWapperFunction("StartDialogue", 4034);
			CallWapperFunction("ShowDecideBtn", true);
			return;
		}
		if (goalId == 7)
		{
			CallWapperFunction("ClearChoice");
			CallWapperFunction("StartDialogue", 4028);
			CallWapperFunction("ShowDecideBtn", false);
		}
	}

	private void HandleCreatePlayerChangeGender(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Flips between 0 and 1; any gender value other than 0 becomes 0.
		if (roleParam.gender == 0)
		{
			roleParam.gender = 1;
		}
		else
		{
			roleParam.gender = 0;
		}
		bool bMale = roleParam.gender == 0;
		rolePartsNew.BodyPartParam outParam;
		// The part handlers bound indices by the current gender's tables, so the whole body set is
		// rerolled from the new gender's database and the name is rerolled to match.
		App.Game.GDHolder.bodyPartsDB.GetRandomBodyParam(out outParam, bMale);
		roleParam.bodyParam = outParam;
		surName = App.Game.GDHolder.GetRandomSurName();
		givenName = App.Game.GDHolder.RandomGivenName(roleParam.gender);
		roleParam.name = surName + givenName;
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerEditName(GUIMsg msg)
	{
		if (IsActive)
		{
			CallWapperFunction("ShowEditName");
		}
	}

	private void HandleCreatePlayerEditNameConfirm(GUIMsg msg)
	{
		if (IsActive)
		{
			CallWapperFunction("UpdateNewName");
		}
	}

	private void HandleCreatePlayerEditNameCancel(GUIMsg msg)
	{
		if (IsActive)
		{
			CallWapperFunction("ShowEditName");
		}
	}

	private void HandleCreatePlayerChangeBody(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Steps the body index by the message's delta and wraps it within 1 to the entry count of
		// table 0 for the role's gender. With 5 entries, body 5 plus 1 gives 6, which wraps to 1;
		// body 1 minus 1 gives 0, which wraps to 5. A jump past an end lands on the opposite end
		// rather than on the remainder: body 3 plus 10 gives 1.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.body += (short)delta;
		// Table 0 serves the body. The other handlers use 1 for eye, 2 eyebrow, 3 face, 4 hair, 5
		// mouth, 6 nose, 7 glasses, 8 hat and 9 earring.
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[0].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[0].data.Count);
		if (roleParam.bodyParam.body > partCount)
		{
			roleParam.bodyParam.body = 1;
		}
		else if (roleParam.bodyParam.body < 1)
		{
			roleParam.bodyParam.body = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeEyebow(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 2.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.eyeBow += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[2].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[2].data.Count);
		if (roleParam.bodyParam.eyeBow > partCount)
		{
			roleParam.bodyParam.eyeBow = 1;
		}
		else if (roleParam.bodyParam.eyeBow < 1)
		{
			roleParam.bodyParam.eyeBow = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeNose(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 6.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.nose += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[6].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[6].data.Count);
		if (roleParam.bodyParam.nose > partCount)
		{
			roleParam.bodyParam.nose = 1;
		}
		else if (roleParam.bodyParam.nose < 1)
		{
			roleParam.bodyParam.nose = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeGlass(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 7.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.glass += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[7].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[7].data.Count);
		if (roleParam.bodyParam.glass > partCount)
		{
			roleParam.bodyParam.glass = 1;
		}
		else if (roleParam.bodyParam.glass < 1)
		{
			roleParam.bodyParam.glass = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeHead(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// The head message steps the face field, wrapped within table 3.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.face += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[3].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[3].data.Count);
		if (roleParam.bodyParam.face > partCount)
		{
			roleParam.bodyParam.face = 1;
		}
		else if (roleParam.bodyParam.face < 1)
		{
			roleParam.bodyParam.face = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeHair(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 4.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.hair += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[4].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[4].data.Count);
		if (roleParam.bodyParam.hair > partCount)
		{
			roleParam.bodyParam.hair = 1;
		}
		else if (roleParam.bodyParam.hair < 1)
		{
			roleParam.bodyParam.hair = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeEye(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 1.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.eye += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[1].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[1].data.Count);
		if (roleParam.bodyParam.eye > partCount)
		{
			roleParam.bodyParam.eye = 1;
		}
		else if (roleParam.bodyParam.eye < 1)
		{
			roleParam.bodyParam.eye = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeMouth(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 5.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.mouth += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[5].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[5].data.Count);
		if (roleParam.bodyParam.mouth > partCount)
		{
			roleParam.bodyParam.mouth = 1;
		}
		else if (roleParam.bodyParam.mouth < 1)
		{
			roleParam.bodyParam.mouth = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeName(GUIMsg msg)
	{
		if (IsActive)
		{
			// Rerolls both name halves, drawing the given name for the current gender; appearance
			// is untouched.
			surName = App.Game.GDHolder.GetRandomSurName();
			givenName = App.Game.GDHolder.RandomGivenName(roleParam.gender);
			roleParam.name = surName + givenName;
			CallWapperFunction("RefreshRole");
		}
	}

	private void HandleCreatePlayerChangeHat(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 8.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.hat += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[8].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[8].data.Count);
		if (roleParam.bodyParam.hat > partCount)
		{
			roleParam.bodyParam.hat = 1;
		}
		else if (roleParam.bodyParam.hat < 1)
		{
			roleParam.bodyParam.hat = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleCreatePlayerChangeEaring(GUIMsg msg)
	{
		if (!IsActive)
		{
			return;
		}
		// Same stepping and wrap as the body handler, over table 9.
		int delta = (msg as QuickParamMsg)._int;
		roleParam.bodyParam.earing += (short)delta;
		int partCount = ((roleParam.gender == 0) ? App.Game.GDHolder.bodyPartsDB.partsDBMale[9].data.Count : App.Game.GDHolder.bodyPartsDB.partsDBFemale[9].data.Count);
		if (roleParam.bodyParam.earing > partCount)
		{
			roleParam.bodyParam.earing = 1;
		}
		else if (roleParam.bodyParam.earing < 1)
		{
			roleParam.bodyParam.earing = (short)partCount;
		}
		CallWapperFunction("RefreshRole");
	}

	private void HandleBtnDecidePlayerRoleMsg(GUIMsg msg)
	{
		if (IsActive)
		{
			// Output is called on the body parameters on every press while active, before any
			// check.
			roleParam.bodyParam.Output();
			// A favourite food is required at both steps; 0 means none was chosen, and only a
			// toast is shown.
			if ((App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).viewUser.myRole.favoriteFood == 0)
			{
				UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_chooseFavorite"));
			}
			else if (curStep == 1)
			{
				// The looks are done; the third step asks for a life goal and whether to play with
				// the guide.
				curStep = 3;
				CallWapperFunction("ShowStep3");
			}
			else
			{
				// At step 3, a dialog shows the role name inserted into the ready text; only its
				// confirm callback continues toward DoBegin.
				UIUtil.ShowCommonDialog(string.Format(App.StringResCtrl.GetMutiText("sys_hint_createRole_ready"), roleParam.name), OnConfirmDecidePlayerRole);
			}
		}
	}

	private void OnConfirmDecidePlayerRole()
	{
		// The game begins with the guide as the third step's option left it (on unless the player
		// turned it off).
		if (App.Game.NewbieGuideMgr.bEnable)
		{
			OnEnableGuide();
		}
		else
		{
			OnDisableGuide();
		}
		// Set after DoBegin has returned, including when DoBegin returned early.
		PlayerPrefs.SetInt("newDeviceFirstGame", 1);
	}

	private void OnEnableGuide()
	{
		PlayerPrefs.GetInt("newDeviceFirstGame");
		// Sets the flag again before DoBegin copies it into the save.
		App.Game.NewbieGuideMgr.bEnable = true;
		DoBegin();
	}

	private void OnDisableGuide()
	{
		App.Game.NewbieGuideMgr.bEnable = false;
		DoBegin();
	}

	/// <summary>
	/// This runs only in the third step, which the decide button opens after the looks. It finishes
	/// creation by filling starting data, saving, and then either reporting to the server or
	/// entering the main frame.
	/// </summary>
	private void DoBegin()
	{
		// Pressing confirm at any other step leaves the game unstarted.
		if (curStep != 3)
		{
			return;
		}
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		// Starting data is filled before the saves below, so it is written into the slot.
		InitPlayerDynamicData();
		dataSysUser.viewUser.bGuideEnabled = App.Game.NewbieGuideMgr.bEnable;
		CallWapperFunction("ShowDecideBtn", false);
		// World data is saved first, then the slot is recorded as the latest for the current login
		// channel, then user data is saved, all under the same slot id.
		SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
		PlayerPrefs.SetInt("latestSaveSlot" + ThirdPartyLoginMgr.GetInstance().currentChannel, App.Game.currentSaveSlotId);
		SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
		// The code of the log entry depends on whether the guide is on.
		if (App.Game.NewbieGuideMgr.bEnable)
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 990, 0);
		}
		else
		{
			UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 991, 0);
		}
		// Online, this method stops after sending the request and does not switch frames itself.
		if (!App.Game.bOfflineMode)
		{
			HttpSender.SendCreateChar(App.Game.currentSaveSlotId, dataSysUser.viewUser.myRole.name, bForceCreate);
			return;
		}
		// Offline, this closes the avatar frame and switches to the main frame. The active state
		// must be a LoginState, or the as-cast yields null and the call throws.
		App.Game.GUIFrameMgr.DeActive(GUIFrameID.CreatePlayerAvatarFrame);
		(App.Game.GameStateMgr.ActiveState as LoginState).SwitchToMainFrame();
	}

	/// <summary>
	/// Confirming the life goal begins the game as the decide button does.
	/// </summary>
	private void HandleCreateCreatePlayerConfirmGoal(GUIMsg msg)
	{
		HandleBtnDecidePlayerRoleMsg(msg);
	}

	private void HandleCreateCreatePlayerCancelGoal(GUIMsg msg)
	{
	}

	private void HandleGuideOptionMsg(GUIMsg msg)
	{
		if (IsActive)
		{
			// Toggles the flag that Active set to true. Its value at confirm decides whether the
			// game starts with the guide and whether InitPlayerDynamicData unlocks everything.
			App.Game.NewbieGuideMgr.bEnable = !App.Game.NewbieGuideMgr.bEnable;
			CallWapperFunction("RefreshGuideOption");
		}
	}

	/// <summary>
	/// Fills the new save's starting state on the user data system: stamina, skills, bag, cash, a
	/// shop with one employee, unlocks and dates. It relies on the favourite food already being
	/// chosen, since three of that food go into the bag and its regional effect is set.
	/// </summary>
	private void InitPlayerDynamicData()
	{
		DataSysUser dataSysUser = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		dataSysUser.viewUser.steminaRecoveryPerHour = 2f;
		// Learned dishes are emptied and one fixed skill id is added.
		dataSysUser.viewUser.myRole.dishesLearned.Clear();
		dataSysUser.viewUser.myRole.skills.Add(2050);
		dataSysUser.AddBagItem(dataSysUser.viewUser.myRole.favoriteFood, 3);
		dataSysUser.AddBagItem(115001, 1);
		dataSysUser.viewUser.myCompany.cash = 1000.0;
		dataSysUser.viewUser.mana = 0;
		// Gives the dress item matching each chosen body, hat and earring index, using the same
		// slot numbers 0, 8 and 9 as the part tables. A null lookup means that choice has no item,
		// and nothing is added.
		BagItemConfig dressItem = App.Game.GDHolder.GetDressItem(dataSysUser.viewUser.myRole.gender, 0, dataSysUser.viewUser.myRole.bodyParam.body);
		if (dressItem != null)
		{
			dataSysUser.AddBagItem(dressItem.id, 1);
		}
		dressItem = App.Game.GDHolder.GetDressItem(dataSysUser.viewUser.myRole.gender, 8, dataSysUser.viewUser.myRole.bodyParam.hat);
		if (dressItem != null)
		{
			dataSysUser.AddBagItem(dressItem.id, 1);
		}
		dressItem = App.Game.GDHolder.GetDressItem(dataSysUser.viewUser.myRole.gender, 9, dataSysUser.viewUser.myRole.bodyParam.earing);
		if (dressItem != null)
		{
			dataSysUser.AddBagItem(dressItem.id, 1);
		}
		dataSysUser.viewUser.stemina = GameConfig.maxStenima;
		App.Game.DataMgr.GetDataSys(13);
		// Creates the first shop, marks the player as running it and makes index 0 current; the
		// first employee is then hired and assigned to that shop's id.
		PBViewShop shop = dataSysUser.CreateNewShop(40003, true, "茶饮店");
		shop.bPlayerOperatingNow = true;
		dataSysUser.viewUser.myCompany.currentShopIdx = 0;
		dataSysUser.EmploySomeone(0, 0);
		dataSysUser.AssignEmployee2Shop(0, shop.id, 1);
		// Without the guide, every functionality is unlocked at once.
		if (!App.Game.NewbieGuideMgr.bEnable)
		{
			dataSysUser.UnlockAllFunctionalities();
		}
		// Applies a regional effect of 50 for the favourite food.
		App.Game.GDHolder.SetRegionalFoodEffect(dataSysUser.viewUser.myRole.favoriteFood, 50);
		dataSysUser.ResetDailyTaskStatus();
		dataSysUser.viewUser.autoCloudSaveDays = 15;
		dataSysUser.viewUser.bAutoFindIngredientDestination = true;
		// Splits the app version string into three numbers stored with the slot.
		SysUtil.GetVersionCode(Application.version, out var mainVersion, out var subVersion, out var minorVersion);
		dataSysUser.viewUser.saveSlotMainVersion = mainVersion;
		dataSysUser.viewUser.saveSlotSubVersion = subVersion;
		dataSysUser.viewUser.saveSlotMinorVersion = minorVersion;
		// One clock reading seeds the cook-training end tick, the sign-in date and the last-check
		// date, so all three agree on the first day.
		DateTime now = App.TimeClock.Now;
		dataSysUser.viewUser.lastCookTrainEndTick = now.Ticks;
		dataSysUser.viewUser.signInYear = now.Year;
		dataSysUser.viewUser.signInMonth = now.Month;
		dataSysUser.viewUser.signInDay = now.Day;
		dataSysUser.viewUser.lastCheckYear = now.Year;
		dataSysUser.viewUser.lastCheckMonth = now.Month;
		dataSysUser.viewUser.lastCheckDay = now.Day;
		dataSysUser.viewUser.signInDays = 1;
		dataSysUser.viewUser.bNewSaveFirstDay = true;
	}
}
