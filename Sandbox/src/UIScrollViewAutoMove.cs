/*
 * Moves one carousel poster by itself rather than scrolling the view. After showDuration seconds
 * at rest, or at once on MoveForward or MoveBackward, the poster slides one panel width at
 * moveSpeed. It then snaps to a multiple of that width, and a poster leaving the left end wraps to
 * the last slot. The poster that lands at x 0 tells UIPosterMgr it is current and plays its intro.
 * Update pauses while the world event or NPC dialog frame is open, or while a guide not started
 * from UI help is running.
 */
using UnityEngine;

public class UIScrollViewAutoMove : MonoBehaviour
{
	UIScrollView scrollView;
	[HideInInspector]
	[SerializeField]
	UIScrollView draggablePanel;

	UnityEngine.Transform mTrans;
	UIScrollView mScroll;
	
	bool mAutoFind = false;
	bool mStarted = false;
	public float showDuration = 1.0f;
	public float moveSpeed = -2.0f;

	float timeShown = 0.0f;
	float distanceMoved = 0.0f;
	bool bMoving = false;
	float totalDistance;

	public int idx = 0; // 本海报是排在第几个的。注意，是从0开始排序的。

	bool bBackwardMove = false;

	UIDynamicPoster poster;
	UIPosterMgr posterMgr;

	void OnEnable()
	{
		mTrans = transform;
		
		if (scrollView == null && draggablePanel != null)
		{
			scrollView = draggablePanel;
			draggablePanel = null;
		}
		
		if (mStarted)
		{
			if (mAutoFind || mScroll == null)
			{
				FindScrollView();
			}
		}
		if( poster == null )
		{
			poster = gameObject.GetComponent<UIDynamicPoster>();
		}
	}
	
	void Start ()
	{
		mStarted = true;
		FindScrollView();
		// The scroll view's GameObject must also carry UIPosterMgr, and each slide travels one
		// panel width.
		posterMgr = scrollView.GetComponent<UIPosterMgr>();
		totalDistance = scrollView.panel.width;
		distanceMoved = 0;
		bMoving = false;
		timeShown = 0;

		CheckIfTimeToPlay();
	}

	public void MoveForward()
	{
		if (bMoving == true)
		{
			return;
		}
		bBackwardMove = false;
		// Pushing timeShown past showDuration makes the next unpaused Update start the slide;
		// Reset rewinds this poster's intro first.
		timeShown = showDuration + 0.1f;
		poster.Reset();
	}

	public void MoveBackward()
	{
		if (bMoving == true)
		{
			return;
		}
		bBackwardMove = true;
		timeShown = showDuration + 0.1f;
		poster.Reset();

		// 如果现在向后滑，先要判断是否达到了最末的位置，如果是，就马上移到最前面去
		int posterCount = posterMgr.PosterCount;
		int toIdx = posterCount-1;
		float leftPosX = scrollView.panel.width * toIdx;
		if (transform.localPosition.x + 0.1f > leftPosX)
		{
			transform.localPosition = new Vector3(scrollView.panel.width * -1, 0, 0);
		}
	}

	void CheckIfTimeToPlay()
	{
		// Only the poster resting at x 0 becomes current: it updates the manager's index and
		// indicators, then plays its intro.
		if (Mathf.Abs(transform.localPosition.x) < 0.001f)
		{
			posterMgr.currentPosterIdx = idx;
			posterMgr.RefreshIndicators();
			poster.Play();
		}
	}
	
	void FindScrollView ()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);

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
	
	void OnDrag (Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this))
		{
			scrollView.Drag();
		}
	}

	void Update()
	{
		// These early returns freeze both the show timer and any slide in progress.
		if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.WorldEventFrame) || App.Game.GUIFrameMgr.IsActive(GUIFrameID.NPCDialogFrame))
		{
			return;
		}
		if (App.Game.NewbieGuideMgr.IsDoingGuide && !App.Game.NewbieGuideMgr.bGuideFromUIHelp)
		{
			return;
		}
		UpdateMove();
		if( bMoving )
		{
			return;
		}
		timeShown += Time.deltaTime;
		if( timeShown > showDuration )
		{
			StartMove();
		}
	}

	void StartMove()
	{
		distanceMoved = 0;
		timeShown = 0;
		bMoving = true;
	}

	void UpdateMove()
	{
		if (bMoving == false)
		{
			return;
		}
		// moveSpeed is in units per second. The default -2 slides forward toward negative x, and a
		// backward move negates it.
		Vector3 distance = new Vector3(moveSpeed * Time.deltaTime, 0, 0);
		if (bBackwardMove)
		{
			distance = new Vector3(-1 * moveSpeed * Time.deltaTime, 0, 0);
		}
		distanceMoved += distance.x;
		// The step that would pass one panel width is dropped, so the poster stops up to one frame
		// short, and OnMoveCompleted snaps it into place.
		if (Mathf.Abs(distanceMoved) > totalDistance)
		{
			bMoving = false;
			OnMoveCompleted();
			return;
		}
		Vector3 newPos = transform.localPosition + distance;
		transform.localPosition = newPos;
	}

	void OnMoveCompleted()
	{
		// Forward moves with width 100: a poster stopping near 0.03 floors to 0. One stopping near
		// -99.97 is below 0 and wraps to the last slot, 100 * (count - 1).
		if (bBackwardMove == false)
		{
			// 计算此时坐标是否已经偏离了
			if (transform.localPosition.x < 0)
			{
				// 超出边界。归位
				int posterCount = posterMgr.PosterCount;
				int toIdx = posterCount-1;
				transform.localPosition = new Vector3( scrollView.panel.width * toIdx, 0, 0);
				poster.Reset();
			}
			else
			{
				// 判断应该去往哪一个idx
				int toIdx = Mathf.FloorToInt(transform.localPosition.x / scrollView.panel.width);
				transform.localPosition = new Vector3(scrollView.panel.width * toIdx, 0, 0);
			}
		}
		else
		{
			// 判断应该去往哪一个idx
			int toIdx = Mathf.CeilToInt(transform.localPosition.x / scrollView.panel.width);
			transform.localPosition = new Vector3(scrollView.panel.width * toIdx, 0, 0);
		}
		// The flag is cleared so that the next automatic slide goes forward.
		bBackwardMove = false;
		
		CheckIfTimeToPlay();
	}

	public UIDynamicPoster Poster
	{
		get
		{
			return poster;
		}
	}
}
