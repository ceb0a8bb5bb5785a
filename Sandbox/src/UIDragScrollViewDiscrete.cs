/*
 * A drag starts a slide of the parent UIScrollViewDiscrete by exactly one panel width in the
 * drag's horizontal direction. Update then moves it at moveSpeed units per second until that width
 * is covered or ApplyRestrictWithinPanel returns true. Either way the page indicator is refreshed.
 * Drags that arrive while a slide is running are ignored. The press handling and FindScrollView
 * follow NGUI's drag-scroll-view pattern of re-finding the parent view.
 */
using UnityEngine;

public class UIDragScrollViewDiscrete : MonoBehaviour
{
	public UIScrollViewDiscrete scrollView;
	public float moveSpeed = 2.0f;
	UnityEngine.Transform mTrans;
	UIScrollViewDiscrete mScroll;
	bool mAutoFind = false;
	bool mStarted = false;
	float moveDir = 1.0f;

	float distanceMoved = 0;
	bool bMoving = false;
	float totalDistance;
	int totalItems = 0;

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
		totalDistance = scrollView.panel.width;
		distanceMoved = 0;
		bMoving = false;
		totalItems = transform.parent.childCount;
	}

	void FindScrollView ()
	{
		UIScrollViewDiscrete sv = NGUITools.FindInParents<UIScrollViewDiscrete>(mTrans);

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
				scrollView = NGUITools.FindInParents<UIScrollViewDiscrete>(mTrans);
				mScroll = scrollView;
			}
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		if (bMoving)
		{
			return;
		}
		if (scrollView && NGUITools.GetActive(this))
		{
			StartMove(delta);
		}
	}

	void Update()
	{
		UpdateMove();
	}

	void StartMove(Vector2 delta)
	{
		distanceMoved = 0;
		bMoving = true;
		moveDir = Mathf.Sign(delta.x);
	}

	void UpdateMove()
	{
		if (!bMoving)
		{
			return;
		}
		Vector3 distance = new Vector3(moveSpeed * moveDir * Time.deltaTime, 0, 0);
		// If this step would pass one panel width, it is cut to the remainder. With width 100, 95
		// already moved and a step of 8, the last move is 5, so the slide ends exactly one page
		// away.
		if ( Mathf.Abs(distanceMoved + distance.x) > totalDistance )
		{
			distance.x = Mathf.Sign (distance.x) * ( totalDistance - Mathf.Abs(distanceMoved) );
			scrollView.MoveRelative(distance);
			bMoving = false;
			OnMoveCompleted();
			return;
		}
		distanceMoved += distance.x;
		scrollView.MoveRelative(distance);
		// The slide stops as soon as ApplyRestrictWithinPanel returns true, then refreshes the
		// page index just as the full-width branch does.
		if (scrollView.ApplyRestrictWithinPanel())
		{
			bMoving = false;
			OnMoveCompleted();
		}
	}

	void OnMoveCompleted()
	{
		scrollView.RefreshCurrentItemIndex();
	}
}
