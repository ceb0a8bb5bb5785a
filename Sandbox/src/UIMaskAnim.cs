/*
 * Animates a clip rectangle on this object's UITexture material with iTween. Once activated by
 * Activate or bActiveWhenStarted, Update waits delay seconds, then starts one tween from
 * rect_start to rect_end. Each interpolated Rect is written to the material's _ClipRect.
 * ResetToBeginning restores the start rect and deactivates, so it must be followed by Activate to
 * play again.
 */
using UnityEngine;

public class UIMaskAnim : MonoBehaviour 
{
	UITexture uiTexture;
	public float duration = 1.0f;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public float delay = 0.0f;
	public Rect rect_start;
	public Rect rect_end;
	public bool bActiveWhenStarted = false;
	bool bDeactiveWhenFinish = false;

	float timeSinceStart;
	bool bPlaying;
	bool bActive;
	
	public Rect current_rect;

	void Awake()
	{
		uiTexture = base.gameObject.GetComponent<UITexture>();
	}

	void Start()
	{
		if (bActiveWhenStarted)
		{
			bActive = true;
			ResetToBeginning();
		}
	}

	void Update()
	{
		if (!bActive)
		{
			return;
		}
		timeSinceStart += Time.deltaTime;
		if (timeSinceStart < delay)
		{
			return;
		}
		// bPlaying lets the tween start only once per activation; ResetToBeginning clears it for
		// the next run.
		if (!bPlaying)
		{
			StartTweenInverse();
			bPlaying = true;
		}
	}

	public void StartTweenInverse(bool bDeactiveUIWhenCompleted=false)
	{
		bDeactiveWhenFinish = bDeactiveUIWhenCompleted;
		// This runs from rect_start to rect_end, the direction Update uses; StartTween runs the
		// reverse. iTween calls UpdateSwitchTween by name with each interpolated Rect.
		iTween.ValueTo(base.gameObject, iTween.Hash ("from", rect_start ,"to",rect_end,"onupdate","UpdateSwitchTween","easetype", easeType ,"time",duration,"oncomplete","OnTweenComplete"));
	}

	public void StartTween(bool bDeactiveUIWhenCompleted=false)
	{
		bDeactiveWhenFinish = bDeactiveUIWhenCompleted;
		iTween.ValueTo(base.gameObject,iTween.Hash("from", rect_end,"to",rect_start,"onupdate","UpdateSwitchTween","easetype",easeType,"time",duration,"oncomplete","OnTweenComplete"));
	}

	void UpdateSwitchTween(Rect clipRect)
	{
		SetScreenClipRect(clipRect);
	}

	bool SetScreenClipRect(Rect clipRect)
	{
		// This only takes effect once NGUI has built a draw call with a dynamic material. Before
		// that, nothing is stored and false is returned.
		if (uiTexture != null && uiTexture.drawCall != null && uiTexture.drawCall.dynamicMaterial != null)
		{
			current_rect = clipRect;
			Vector4 newClip = new Vector4(clipRect.x,clipRect.y,clipRect.width,clipRect.height);
			uiTexture.drawCall.dynamicMaterial.SetVector("_ClipRect", newClip);
			return true;
		}
		else
		{
			return false;
		}
	}

	void OnTweenComplete()
	{
	}

	public void ResetToBeginning()
	{
		SetScreenClipRect(rect_start);
		timeSinceStart = 0;
		bPlaying = false;
		bActive = false;
	}

	public void Activate()
	{
		bActive = true;
	}
}
