/*
 * FAQ list row: shows the localized question in the common text color, and on click sends
 * ShowFAQDetailMsg with the question id.
 */
using UnityEngine;

public class FAQScrollItem : MonoBehaviour
{
	public UILabel question;
	int questionId;


	public void Init(GameConfig.FAQItem item)
	{
		question.text = GameConfig.commonTextColorCode + App.StringResCtrl.GetMutiText(item.question)+ "[-]";
		this.questionId = item.id;

	}

	void OnClick()
	{
		QuickParamMsg paramMsg = new QuickParamMsg("ShowFAQDetailMsg");
		paramMsg._int = this.questionId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(paramMsg);
	
	}


}
