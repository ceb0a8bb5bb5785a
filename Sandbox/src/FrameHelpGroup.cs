/*
 * Help pop-up for one UI frame. ShowHelp fetches the help items for frameId and the tab, resizes
 * the background and clip area, and toggles the group. When opening, it plays a scale tween and
 * registers a handler that makes the content visible when the tween ends. It then rebuilds the
 * item list from the prefab and aligns the grid to the top of the view. HideHelp resets the tween,
 * hides the group and sets the content alpha back to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrameHelpGroup : MonoBehaviour
{
	public GameObject helpBtnGO;
	
	public GameObject helpGroupGo;
	
	public UIPanel helpContentPanel;

	public UIGrid helpItemsGrid;

	public GameObject helpItemPrefab;

	public TweenScale helpGroupTs;

	[HideInInspector]
	public int frameId;

	public UISprite helpContentBg;
	public UIPanel helpCotentScrollViewPanel;


	/// <summary>
	/// The background is cellHeight times the item count plus 30, and the clip is the same plus 10.
	/// The panel moves down by half the growth so its top edge stays put. With a cellHeight of 60,
	/// 4 items and an old clip of 150, the background is 270, the clip 250 and y shifts by -50.
	/// </summary>
	void AdjustHeight(int itemCount)
	{
		int height = (int)this.helpItemsGrid.cellHeight * itemCount + 30;
		this.helpContentBg.height = height;
		
		
		Vector3 scrollViewPosOld =  helpCotentScrollViewPanel.transform.localPosition;
		Vector4 clip = helpCotentScrollViewPanel.baseClipRegion;
		
		float oldH = clip.w;
		float newH = (int)this.helpItemsGrid.cellHeight * itemCount + 10;
		
		Vector4 cliptest = new Vector4(clip.x, clip.y, clip.z, newH);
		helpCotentScrollViewPanel.baseClipRegion = cliptest;
		
		float newY = scrollViewPosOld.y - (newH - oldH) * 0.5f;
		helpCotentScrollViewPanel.transform.localPosition = new Vector3(scrollViewPosOld.x, newY, 0);
	}

	public void ShowHelp(int tabIdx = -1)
	{
		// The tab index is shifted by one, so the default of -1 requests tab 0.
		List<UIHelpConfig> items = App.Game.GDHolder.GetUIHelpItems(this.frameId, tabIdx + 1);
		if (items == null || items.Count == 0)
		{
			UIUtil.ShowToast("没有可用的帮助条目哦");
			return;
		}
		AdjustHeight(items.Count);
		// This is a toggle: a call while the group is open closes it, although AdjustHeight has
		// already run.
		bool bToShow = !helpGroupGo.activeSelf;
		helpGroupGo.SetActive(bToShow);
		if (bToShow)
		{
			helpGroupTs.PlayForward();
			// The handler is added only once, so repeated openings do not stack handlers.
			if (helpGroupTs.onFinished.Count == 0)
			{
				helpGroupTs.AddOnFinished(MakeHelpContentVisible);
			}

			helpItemsGrid.enabled = false;
			for (int i = 0; i < helpItemsGrid.transform.childCount; i++)
			{
				Destroy(helpItemsGrid.transform.GetChild(i).gameObject);
			}
			// Detaching removes the pending-destroy children from the grid at once, so the layout
			// sees only the new items.
			this.helpItemsGrid.transform.DetachChildren();
			foreach (UIHelpConfig item in items)
			{
				GameObject menuItem = GameObject.Instantiate(this.helpItemPrefab) as GameObject;
				menuItem.transform.parent = this.helpItemsGrid.transform;
				menuItem.transform.localScale = new Vector3(1, 1, 1);
				menuItem.transform.localPosition = new Vector3(0, 0, 0);
				CityMapBlockItem menuItemScript = menuItem.GetComponent<CityMapBlockItem>();
				menuItemScript.SetNameText(item.desc);
				menuItemScript.msg.msgData = item.id;
			}

			UIPanel panel = NGUITools.FindInParents<UIPanel>(helpItemsGrid.gameObject);

			Vector2 view_size = panel.GetViewSize();
		
			Vector4 clip = panel.baseClipRegion;
			if (helpItemsGrid.pivot == UIWidget.Pivot.Top)
			{
				Vector3 orginalPosition = helpItemsGrid.transform.localPosition;
				// With a top pivot, the first cell's center is placed half a cell below the top of
				// the view, shifted by the clip's y offset and 5 more units.
				helpItemsGrid.transform.localPosition = new Vector3(orginalPosition.x, view_size.y * 0.5f - this.helpItemsGrid.cellHeight * 0.5f + clip.y - 5, orginalPosition.z);
			}


			helpItemsGrid.enabled = true;


		}
	}

	void MakeHelpContentVisible()
	{
		helpContentPanel.alpha = 1;
	}

	public void HideHelp()
	{
		helpGroupTs.ResetToBeginning();
		helpGroupGo.SetActive(false);
		helpContentPanel.alpha = 0;
	}


}
