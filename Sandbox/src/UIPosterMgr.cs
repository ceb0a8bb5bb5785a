/*
 * Builds a carousel of posters and its dot indicators. AddPoster loads a prefab by type number and
 * places each poster one contentWidth further right, numbering it by arrival order.
 * CreateIndicators then makes one dot per poster. Swipes call MoveForward or MoveBackward, which
 * pass the call to every poster's UIScrollViewAutoMove. The poster that lands at x 0 sets
 * currentPosterIdx and calls RefreshIndicators.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPosterMgr : MonoBehaviour
{	
	public static UIPosterMgr Instance;

	public enum PosterType
	{
		none = 0,
		shopInfo,		// 店面信息
		popular,		// 人气餐厅
		ingredients,	// 食材滞销
		promotion1,		// 本周推广：天王山1：点击进入
		promotion2,		// 本周推广：天王山2：点击进入
		promotion3,		// 本周推广：天王山3：点击进入
		tips,			// 贴士
		challenge,		// 天王山挑战
		tigerMachine,	// 老虎机
		chefContest,	// 厨师比赛
		headHunt
	}

	public int contentWidth;
	public UIGrid indicatorGrid;

	[HideInInspector] public int currentPosterIdx;

	List<UIScrollViewAutoMove> posters = new List<UIScrollViewAutoMove>();
	List<UISprite> indicators = new List<UISprite>();

	private int posterCount = 0;

	void Start()	
	{		
		// Instance is only set here, so callers reaching it before this Start has run do not see
		// this manager.
		Instance = this;
	}

	public int PosterCount
	{
		get
		{
			return posterCount;
		}
	}

	public void AddPoster( int type, string info, string msgName, int msgData = 0 )
	{
		// The none type is rejected. A prefab that fails to load is skipped as well, without
		// advancing posterCount.
		if (type == (int)PosterType.none)
		{
			return;
		}
		// 加载 poster
		GameObject go_poster = Resources.Load("UI/Poster/poster"+type) as GameObject;
		if( go_poster != null )
		{
			GameObject go = GameObject.Instantiate(go_poster) as GameObject;
			go.transform.parent = this.transform;
			// The nth poster added sits at x = contentWidth * n; for example, the third, with
			// width 640, is at 1280.
			go.transform.localPosition = new Vector3(contentWidth*posterCount,0,0);
			go.transform.localScale = new Vector3(1,1,1);

			UIDynamicPoster script = go.GetComponent<UIDynamicPoster>();
			UIScrollViewAutoMove move = go.GetComponent<UIScrollViewAutoMove>();
			// idx equals the poster's position in posters, which RefreshIndicators relies on to
			// pair it with indicators[i].
			move.idx = posterCount;
			++posterCount;
			posters.Add(move);

			// Every type except shopInfo gets info as its label text.
			if (type != (int)PosterType.shopInfo && script != null)
			{
				script.lb_info.text = info;
			}

			if (type == (int)PosterType.popular)//refresh poster indicators show name on the fly.
			{
				script.lb_deco.text = App.StringResCtrl.GetMutiText("popular");
			}
			else if (type == (int)PosterType.headHunt) {

				script.lb_deco.text = App.StringResCtrl.GetMutiText("headHunt");
			}
		}
	}

	public void CreateIndicators()
	{
		// Call this after all AddPoster calls: it makes one indicator per poster counted so far,
		// and a second call appends another full set.
		indicatorGrid.enabled = false;
		GameObject go_indicator = Resources.Load("UI/Poster/posterIndicator") as GameObject;
		for (int i = 0; i < posterCount; i++)
		{
			GameObject go = GameObject.Instantiate(go_indicator) as GameObject;
			go.transform.parent = indicatorGrid.transform;
			go.transform.localScale = new Vector3(1,1,1);
			go.transform.localPosition = new Vector3(0,0,0);
			indicators.Add(go.GetComponent<UISprite>());
		}
		indicatorGrid.enabled = true;
	}

	public void MoveForward()
	{
		// Every poster shifts together; each one ignores the call while it is still moving.
		for (int i = 0; i < posters.Count; i++)
		{
			posters[i].MoveForward();
		}

		if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.bGuideFromUIHelp)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
	}

	public void MoveBackward()
	{
		for (int i = 0; i < posters.Count; i++)
		{
			posters[i].MoveBackward();
		}

		if (App.Game.NewbieGuideMgr.IsDoingGuide && App.Game.NewbieGuideMgr.bGuideFromUIHelp)
		{
			App.Game.NewbieGuideMgr.NextStep();
		}
	}

	public void RefreshIndicators()
	{
		// RefreshIndicators needs CreateIndicators to have run, since indicators is indexed by
		// poster position.
		for (int i = 0; i < posters.Count; i++) {
			UIScrollViewAutoMove poster = posters[i];
			if(currentPosterIdx == poster.idx) {
				indicators[i].color = Color.red;
			} else {
				indicators[i].color = Color.white;
			}
		}
	}
}
