/*
 * Forwards press, drag and scroll events to the parent UIScrollViewScale. Each frame it scales
 * this item by its distance from that view's fractional current index, and sets its panel depth
 * from the rounded index. UIScrollViewScale.Start assigns index as the child position plus one.
 */
using UnityEngine;

public class UIDragScrollViewScale : MonoBehaviour
{
	public UIScrollViewScale scrollView;
	
	UnityEngine.Transform mTrans;
	UIScrollViewScale mScroll;
	bool mAutoFind = false;
	bool mStarted = false;
	public int index = 0; // 该组件的下标

	private int totalItems = 0;
	private UIPanel panel;

	void OnEnable()
	{
		mTrans = transform;

		if (mStarted)
		{
			if (mAutoFind || mScroll == null)
			{
				FindScrollView();
			}
		}
	}

	void Start ()
	{
		mStarted = true;
		FindScrollView();
		totalItems = transform.parent.childCount;
		panel = GetComponent<UIPanel>();
	}

	void FindScrollView ()
	{   
		UIScrollViewScale sv = NGUITools.FindInParents<UIScrollViewScale>(mTrans);

		if (scrollView == null)
		{
			scrollView = sv;
			mAutoFind = true;
		}
		else if (scrollView == sv)
		{
			mAutoFind = true;
		}
		mScroll = scrollView;
	}

	void OnPress (bool pressed)
	{
		if (mAutoFind && mScroll != scrollView)
		{
			mScroll = scrollView;
			mAutoFind = false;
		}

		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);

			if (!pressed && mAutoFind)
			{
				scrollView = NGUITools.FindInParents<UIScrollViewScale>(mTrans);
				mScroll = scrollView;
			}
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this))
		{
			scrollView.Drag();
		}
	}

	void OnScroll(float delta)
	{
		if (scrollView && NGUITools.GetActive(this))
		{
			scrollView.Scroll(delta);
		}
	}

	void Update()
	{
		float distance = Mathf.Abs(scrollView.curIdxFloat - index);
		// Scale falls linearly with distance and is floored at minScale. With maxScale 1.2,
		// scaleStep 0.2, curIdxFloat 2.5 and index 1, it is 1.2 - 1.5 * 0.2 = 0.9.
		float scale = Mathf.Max( scrollView.maxScale - distance * scrollView.scaleStep, scrollView.minScale );
		transform.localScale = new Vector3(scale, scale, scale);

		//调整panel的显示层级，方便被当前项挡住和挡住他人
		if (panel != null)
		{
			// Depth uses the rounded index, so it changes in whole steps: with maxDepth 10 the
			// current item gets 10 and its neighbours 9.
			int realDistance = Mathf.Abs(scrollView.CurrentIndex - index);
			panel.depth = scrollView.maxDepth - realDistance;
		}
	}

}
