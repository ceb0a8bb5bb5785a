/*
 * Animates its object in and out: each activation tweens scale and position from the show
 * endpoints, and hiding deactivates at once or after a scale tween.
 */
using UnityEngine;

public class EffectScale : MonoBehaviour
{
	public Vector3 scaleFromWhenShow;

	public Vector3 scaleToWhenShow;

	public float scaleFromWhenHide;

	public float scaleToWhenHide;

	public Vector3 posFromWhenShow;

	public Vector3 posToWhenShow;

	public void Show()
	{
		// If the object was inactive, this triggers OnEnable, which starts the show tweens.
		base.gameObject.SetActive(value: true);
	}

	public void Hide(bool bAtOnce = true)
	{
		if (bAtOnce)
		{
			OnHide();
		}
		else
		{
			// OnHide is the completion callback, so the object stays active while the tween runs.
			UIUtil.DoTweenScale(base.gameObject, scaleFromWhenHide, scaleToWhenHide, 0.2f, 0.1f, 1f, OnHide);
		}
	}

	private void OnEnable()
	{
		UIUtil.DoTweenScale(base.gameObject, scaleFromWhenShow, scaleToWhenShow, 0.2f, 0.1f, 1f, OnShow);
		UIUtil.DoTweenPosition(base.gameObject, posFromWhenShow, posToWhenShow, 0.2f, 0.1f, 1f, null);
	}

	private void OnShow()
	{
	}

	private void OnHide()
	{
		base.gameObject.SetActive(value: false);
	}
}
