/*
 * An NGUI scroll view that pages through the children of its "Grid" child and shows one dot per
 * page. Start builds the dots centred under indicatorGroup with the first one lit.
 * UIDragScrollViewDiscrete slides one page per drag, then calls RefreshCurrentItemIndex. That
 * method turns the clip offset into a 1-based page number and relights the dots.
 * ApplyRestrictWithinPanel tells the drag script when the content hit its bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollViewDiscrete : UIScrollView
{
    public UISprite indicatorPrefab;
	public Transform indicatorGroup;
	List<UISprite> indicators = new List<UISprite>();
	private int totalItems = 0; // 本ScrollView里包含的item数量
	private int currentItemIndex = 0; // 当前位于第几个

	protected override void Start()
	{
		// 获取item数量
		Transform itemParent = transform.Find("Grid");
		totalItems = itemParent.childCount;
		int indicatorWidth = indicatorPrefab.width;
		// Centres the row: 5 dots of width 20 start at -50 and sit at -50, -30, -10, 10 and 30.
		float startPos = -1 * totalItems * indicatorWidth * 0.5f;
		for (int i = 0; i < totalItems; i++)
		{
			GameObject go = GameObject.Instantiate(indicatorPrefab.gameObject) as GameObject;
			go.transform.parent = indicatorGroup;
			go.transform.localScale = new Vector3(1,1,1);
			go.transform.localPosition = new Vector3(startPos + i * indicatorWidth, 0, 0);
			UISprite sprite = go.GetComponent<UISprite>();
			indicators.Add(sprite);
			if (i == 0) {
				sprite.alpha = 1.0f;
			} else {
				sprite.alpha = 0.5f;
			}
		}
		// 初始化时显示第一个
		currentItemIndex = 1;
	}

	/// <summary>
	/// currentItemIndex is 1-based, matching the value Start sets.
	/// </summary>
	public void RefreshCurrentItemIndex() {
		float clipOffset = panel.clipOffset.x;
		float panelWidth = panel.width;
		// The offset is rounded to the nearest whole page: offset 190 with width 100 gives 2 + 1 =
		// 3, so the third dot lights.
		int itemIdx = Mathf.RoundToInt(clipOffset / panelWidth) + 1; // 回避下标从0开始的特性
		Debug.Log("current item NO is "+itemIdx + "/ "+totalItems);

		if (itemIdx != currentItemIndex) {
			// 重新刷新底部的圆点指示器
			for (int i = 0; i < totalItems; i++)
			{
				if (i + 1 == itemIdx) {
					indicators[i].alpha = 1.0f;
				} else {
					indicators[i].alpha = 0.5f;
				}
			}
			currentItemIndex = itemIdx;
		}
	}

	public void OnApplicationQuit()
	{
		for (int i = 0; i < totalItems; i++)
		{
			DestroyImmediate(indicators[i]);
		}
		indicators.Clear();
	}

	// 拖拽后将内容限制在面板范围内
	public bool ApplyRestrictWithinPanel ()
    {
		bool bFinishedApply = false;
		// The content is only restricted when restriction is on, the panel clips and the drag
		// effect is not MomentumAndSpring. Otherwise false is returned and the drag script's slide
		// goes on.
		if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != UIScrollView.DragEffect.MomentumAndSpring)
		{
			bFinishedApply = RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
		}
		return bFinishedApply;
    }
}
