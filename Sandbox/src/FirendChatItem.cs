/*
 * Chat bubble row. Init stores the message and hides every part. After 0.3 s, DoInit shows the
 * bubble on the left or right with the speaker's portrait, text alignment and optional time label.
 */
using UnityEngine;

public class FirendChatItem : MonoBehaviour
{

	public roleImageNGUINew roleLeft;
	public roleImageNGUINew roleRight;
	public UILabel lb_content;
	public UISprite bg;
	public UISprite leftBg;
	public UISprite rightBg;

	public UILabel lb_time;

	Sandbox.Character c;
	string content;
	bool bLeft;
	bool bShowTime;

	public void Init(Sandbox.Character c, string content, string time, bool bLeft = true, bool bShowTime = false)
	{
		this.c = c;
		this.content = content;
		this.bLeft = bLeft;
		this.bShowTime = bShowTime;
		roleLeft.gameObject.SetActive(false);
		roleRight.gameObject.SetActive(false);
		lb_content.enabled = false;
		bg.enabled = false;
		leftBg.enabled = false;
		rightBg.enabled = false;

		if (lb_time != null)
		{
			lb_time.gameObject.SetActive(false);
			lb_time.text = time;
		}

		// DoInit is invoked by name string, and it reads the fields stored above.
		Invoke ("DoInit", 0.3f);

	}

	void DoInit()
	{
		lb_content.enabled = true;
		bg.enabled = true;
		int len = content.Length;
		if (bLeft) {
			roleLeft.gameObject.SetActive(true);
			roleLeft.SetBodyParts(c.bodyParam, c.gender);
			roleRight.gameObject.SetActive(false);
			rightBg.enabled = false;
			leftBg.enabled = true;
			lb_content.alignment = NGUIText.Alignment.Left; 
			// Only left bubbles reset bg to white; right bubbles keep whatever color bg already
			// has.
			bg.color = new Color(1, 1, 1);
		} else {
			roleRight.gameObject.SetActive(true);
			roleRight.SetBodyParts(c.bodyParam, c.gender);
			roleLeft.gameObject.SetActive(false);
			leftBg.enabled = false;
			rightBg.enabled = true;
			lb_content.alignment = NGUIText.Alignment.Right; 
		}

		// Messages under 10 characters get a 70-high bubble and longer ones get 110. An
		// 8-character message is 70 high.
		if (len < 10) {
			bg.height = 70;
		} else {
			bg.height = 110;
		}

		lb_content.text = GameConfig.commonTextColorCode + content + "[-]";


		// The time label shows only when it exists and bShowTime was passed as true.
		if (lb_time != null && bShowTime)
		{
			lb_time.gameObject.SetActive(true);
		}
	}


}
