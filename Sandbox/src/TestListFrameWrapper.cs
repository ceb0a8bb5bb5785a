/*
 * Drives a tabbed test list. Selecting a toggle stores its index in the shared static
 * TestListFrame.currentTab, recolors tab labels, shows only that tab's frame and refills that
 * tab's populator. Init refreshes after a 0.1-second delay.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class TestListFrameWrapper : GUIFrameWrapper
{
	public List<InfiniteListPopulator> listPopulator = new List<InfiniteListPopulator>();
	public List<UIToggle> tabs = new List<UIToggle>();
	public List<GameObject> tabFrames = new List<GameObject>();
	
	public UILabel lb_toggleValue;
	
	protected void RefreshUI()
	{
		ArrayList tab1List = new ArrayList();

		// Tab 0 gets 1..20 ascending and tab 1 gets 20..1 descending. Any other index leaves the
		// list empty.
		if( TestListFrame.currentTab == 0 )
		{
			for (int i = 0; i < 20; i++)
			{
				tab1List.Add(i+1);
			}
		}
		else if( TestListFrame.currentTab == 1 )
		{
			for (int i = 20; i >0; i--)
			{
				tab1List.Add(i);
			}
		}
		
		// Indexes by currentTab, so listPopulator needs an entry for every tab index.
		listPopulator[TestListFrame.currentTab].InitTableView(tab1List,null);

	}
	
	public void SwitchTab( )
	{
		int tabIdx = tabs.IndexOf(UIToggle.current);
		if (UIToggle.current.value)  // 打開頁簽， 即是被選中
		{
			TestListFrame.currentTab = tabIdx;

			
				lb_toggleValue.text = UIToggle.current.name;//test
			
			OnTabSwitched(true,tabIdx);
		}
		else //關閉自己
		{
			// On deselect, currentTab is left unchanged, so the frame loop and refresh below keep
			// the previous tab.
			OnTabSwitched(false, tabIdx);
		}
		for (int i = 0; i < tabFrames.Count; i++)
		{
			if(i != TestListFrame.currentTab)
				tabFrames[i].SetActive(false);
			else
				tabFrames[i].SetActive(true);
		}
		
		RefreshUI();
	}

	public void Init()
	{
		
		StartCoroutine(DelayCallFun.DoDelay(()=>{

				RefreshUI();
			},0.1f));
	}
	
	public void OnTabSwitched(bool bSelect, int idx )
	{
		UIToggle oTab = tabs[idx];
		
		UISprite toggleBg = oTab.GetComponent<UISprite>();
		
		Transform label = oTab.transform.Find("Label");
		// Only a child named Label is recolored: gray when deselected, white when selected.
		if (label != null)
		{
			UILabel oLabel = label.GetComponent<UILabel>();
			if (!bSelect)
				{
					oLabel.color = Color.gray;
					
				} 
				else
				{
					oLabel.color = Color.white;
				}
		}
	}
};
