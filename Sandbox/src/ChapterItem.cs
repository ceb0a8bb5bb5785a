/*
 * A chapter tab that sends BtnSelectChapterMsg with its id when clicked and highlights itself when
 * Refresh gets a matching id.
 */
using UnityEngine;

public class ChapterItem : MonoBehaviour
{
	public UISprite selectedBg;

	public UILabel chapterName;

	private int chapterId;

	private void Start()
	{
	}

	public void Init(string name, int id)
	{
		this.chapterId = id;
		this.chapterName.text = name;
		// Chapter 1 is selected by default: its Init highlights it and calls OnClick, so the
		// selection message goes out without a click.
		if (id == 1)
		{
			this.selectedBg.enabled = true;
			this.OnClick();
		}
		else
		{
			this.selectedBg.enabled = false;
		}
	}

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("BtnSelectChapterMsg");
		quickParamMsg._int = this.chapterId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}

	public void Refresh(int selectedChapterId)
	{
		if (this.chapterId == selectedChapterId)
		{
			this.selectedBg.enabled = true;
		}
		else
		{
			this.selectedBg.enabled = false;
		}
	}
}
