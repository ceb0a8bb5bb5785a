using UnityEngine;

/// <summary>
/// The view of a guide step (NBGuideFrame): a dark screen with a light on the step's target, a
/// hand pointing at it, and the step's story told line by line in a talk box. A click on the talk
/// box (OnNBGDialogueClick) shows the next line. A step without a target, or one passed by a click
/// anywhere, is over when its last line is read; any other step waits for the click on its target.
/// </summary>
public class NBGuideFrameWrapper : MonoBehaviour
{
	public GameObject darkScreen;
	public Transform spotLight;
	public GameObject hand;

	public GameObject talkGroup;
	public UILabel lb_speaker;
	public UILabel lb_talk;

	private int lineIdx;

	/// <summary>
	/// Puts the light and the hand on the target (none for a step without one) and starts the
	/// step's story from its first line.
	/// </summary>
	void UpdateBgClip(Transform target)
	{
		NewbieGuideBlock ng = NBGuideFrame.Instance.nbGuide;

		darkScreen.SetActive(ng.bDarkScreen);

		bool bPoint = target != null && ng.HasTarget;
		hand.SetActive(bPoint);
		spotLight.gameObject.SetActive(bPoint);
		if(bPoint)
		{
			hand.transform.position = target.position;
			spotLight.position = target.position;
		}

		lineIdx = 0;
		ShowTalk();
	}

	void ShowTalk()
	{
		ScenarioConfig story = NBGuideFrame.Instance.StoryConfig;
		if(story == null || lineIdx >= story.ScenarioLines.Count)
		{
			talkGroup.SetActive(false);
			return;
		}

		ScenarioLineConfig line = story.ScenarioLines.Values[lineIdx];
		talkGroup.SetActive(true);
		lb_speaker.text = SpeakerName(line.RoleID);
		lb_talk.text = line.DialogID;
	}

	static string SpeakerName(int roleId)
	{
		if(roleId == 0)
		{
			DataSysUser user = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
			return user.viewUser.myRole.name;
		}
		PeopleConfig people = App.Game.GDHolder.GetPeopleConfig(roleId);
		return people == null ? "" : people.Name;
	}

	void NextTalk()
	{
		lineIdx++;
		ScenarioConfig story = NBGuideFrame.Instance.StoryConfig;
		if(story != null && lineIdx < story.ScenarioLines.Count)
		{
			ShowTalk();
			return;
		}

		talkGroup.SetActive(false);

		NewbieGuideBlock ng = NBGuideFrame.Instance.nbGuide;
		if(!ng.HasTarget
		   || ng.PassType == NewbieGuidePassType.NBG_PassType_ClickAnywhere
		   || ng.PassType == NewbieGuidePassType.NBG_PassType_ClickAnywhere_Exclusive)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
	}
}
