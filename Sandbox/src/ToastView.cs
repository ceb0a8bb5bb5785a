/*
 * Shows a message by replaying position and alpha tweens on enable, then hides itself when the
 * alpha tween finishes.
 */
using UnityEngine;

public class ToastView : MonoBehaviour {

	public UILabel MessageLabel;

	public TweenPosition  TP;

	public TweenAlpha  TA;
	
	public UISprite bg;
    void OnDisable()
    {
		// Clearing here keeps each OnEnable's AddOnFinished from adding another callback.
		TA.onFinished.Clear();
    }

    void OnEnable()
	{
		Transform  child = transform.Find("Camera");
		
		if( child != null )
		{
			TP = child.gameObject.GetComponent<TweenPosition>();		
		}
		
		TA.AddOnFinished(OnToastFadeOut);

		TP.ResetToBeginning();
		TA.ResetToBeginning();
		
		TP.PlayForward();
		TA.PlayForward();
	
	}

	public void ShowMessage(string message)
	{
		MessageLabel.text = message;

		if (gameObject.activeInHierarchy == false)
		{
			SetSelfActive();
		}
		else
		{
			OnToastFadeOut();
			// Hides first, then re-enables after 0.1 s, so OnEnable restarts both tweens for the
			// new message.
			Invoke("SetSelfActive",0.1f);
		}
	}

	void  SetSelfActive()
	{
		gameObject.SetActive(true);
	}

	public void OnToastFadeOut()
	{
		gameObject.SetActive(false);
	}
}
