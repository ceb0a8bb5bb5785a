/*
 * Runs one poster's intro animation. Awake caches the tweens and mask animation on three child
 * objects and disables them. Play enables, rewinds and starts them, and Reset only rewinds them. A
 * horizontal swipe asks the UIPosterMgr singleton to shift every poster. A click advances the
 * newbie guide when it was started from UI help.
 */
using System.Security.Cryptography;
using UnityEngine;

public class UIDynamicPoster : MonoBehaviour
{
	public GameObject go_Bg;
	public GameObject go_Main;
	public GameObject go_Title;
	public QuickIntMsgItem msgItem;
	public UILabel lb_info;
	public UISprite sp_icon;
	public UITexture sp_bg;

	//绽放/收缩以Bg上的tween组件为标准，也就是收缩最慢
	private TweenPosition tp_Bg;
	private TweenScale ts_Bg;
	private TweenPosition tp_Main;
	private UIMaskAnim ma_Main;
	private TweenPosition tp_Title;
	private TweenAlpha ta_Title;


	void Awake()
	{
		// If any of the three objects is unassigned, nothing is cached. Play and Reset then skip
		// every group, because their null checks fail.
		if( go_Bg==null || go_Main==null || go_Title==null )
		{
			return;
		}
		tp_Bg = go_Bg.GetComponent<TweenPosition>();
		ts_Bg = go_Bg.GetComponent<TweenScale>();
		tp_Main = go_Main.GetComponent<TweenPosition>();
		ma_Main = go_Main.GetComponent<UIMaskAnim>();
		tp_Title = go_Title.GetComponent<TweenPosition>();
		ta_Title = go_Title.GetComponent<TweenAlpha>();
		//隐藏
		tp_Bg.enabled = false;
		ts_Bg.enabled = false;
		tp_Main.enabled = false;
		ma_Main.enabled = false;
		tp_Title.enabled = false;
		ta_Title.enabled = false;
	}
	
	public void Play()
	{
		if( tp_Bg != null && ts_Bg != null )
		{
			tp_Bg.enabled = true;
			ts_Bg.enabled = true;
			// Each tween is rewound before PlayForward, so every Play restarts from the start
			// values instead of resuming.
			tp_Bg.ResetToBeginning();
			ts_Bg.ResetToBeginning();
			tp_Bg.PlayForward();
			ts_Bg.PlayForward();
		}
		
		if( tp_Main != null && ma_Main!=null )
		{
			tp_Main.enabled = true;
			ma_Main.enabled = true;
			tp_Main.ResetToBeginning();
			ma_Main.ResetToBeginning();
			tp_Main.PlayForward();
			// The mask does not begin here. Activate only lets its Update count toward its delay
			// before its clip tween starts.
			ma_Main.Activate();
		}

		if( tp_Title != null && ta_Title != null )
		{
			tp_Title.enabled = true;
			ta_Title.enabled = true;
			tp_Title.ResetToBeginning();
			ta_Title.ResetToBeginning();
			tp_Title.PlayForward();
			ta_Title.PlayForward();
		}
	}
	
	public void Reset()
	{
		if( tp_Bg != null && ts_Bg != null )
		{
			tp_Bg.ResetToBeginning();
			ts_Bg.ResetToBeginning();
		}
		
		if( tp_Main != null && ma_Main!=null )
		{
			tp_Main.ResetToBeginning();
			ma_Main.ResetToBeginning();
		}

		if( tp_Main != null && ma_Main!=null )
		{
			tp_Title.ResetToBeginning();
			ta_Title.ResetToBeginning();
		}
	}

	private void OnDragEnd()
	{
		Vector2 delta = UICamera.currentTouch.totalDelta;
		// A leftward swipe of more than 10 units, with a negative total x, moves forward; a
		// rightward one moves backward. Smaller drags do nothing.
		if (delta.x < -10)
		{
			UIPosterMgr.Instance.MoveForward();
		}
		else if (delta.x > 10)
		{
			UIPosterMgr.Instance.MoveBackward();
		}
	}

	private void OnClick()
	{
		if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.bGuideFromUIHelp)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
	}

    public UILabel lb_deco;
}
