/*
 * An NGUI scroll view that numbers its "Grid" children 1 to n through their UIDragScrollViewScale
 * index. On every MoveRelative it recomputes a fractional and a rounded current index from the
 * clip offset. Each item reads these to set its own scale and depth.
 */
using UnityEngine;

public class UIScrollViewScale : UIScrollView
{
	public float itemWidth; // 每个完整的item单元的宽高
	public float maxScale; // 放大到的倍数
	public float minScale;
	public float scaleStep; // 每一位item之间能放大的区间

	private int currentItemIndex = 0; // 当前位于第几个
	public float curIdxFloat = 0; // 当前倍数下标浮点数

	private int totalItems = 0; // 本ScrollView里包含的item数量

	protected override void Start()
	{
		// 获取item数量
		Transform itemParent = transform.Find("Grid");
		totalItems = itemParent.childCount;
		for (int i = 0; i < totalItems; i++) {
			// Every Grid child needs a UIDragScrollViewScale, and numbering starts at 1 to match
			// curIdxFloat.
			itemParent.GetChild(i).GetComponent<UIDragScrollViewScale>().index = i + 1;
		}
	}

	public void RefreshCurrentItemIndex() {
		float clipOffset = panel.clipOffset.x;
		float panelWidth = itemWidth;
		// With a clip offset of 160 and itemWidth 100, curIdxFloat is 2.6, which rounds to 3.
		curIdxFloat = clipOffset / panelWidth + 1; // 回避下标从0开始的特性
		currentItemIndex = Mathf.RoundToInt(curIdxFloat);
		Debug.Log("current item NO is "+currentItemIndex + "/ "+totalItems);
	}

	// 使用场景渗透滑动方法
	public override void MoveRelative (Vector3 relative)
	{
		// The content moves one way and the clip offset the opposite way, so the visible region
		// stays put over the panel; the index is then recomputed.
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		
		// 计算当前属于第几个
		RefreshCurrentItemIndex();

		UpdateScrollbars(false);
	}

	public int CurrentIndex {
		get {
			return currentItemIndex;
		}
	}

	public int maxDepth = 10;
}
