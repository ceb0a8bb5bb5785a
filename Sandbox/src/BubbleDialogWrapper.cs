/*
 * Drives a camera-facing speech bubble for a customer. ShowDialog shows a main line. When
 * auto-hide is on, that line closes after three seconds and asks owner.Owner to refresh its
 * waiting chat. ShowTempDialog lays a short-lived line over it and, if a main line was showing,
 * puts that text back when its time runs out. Update advances one timer per frame, and the
 * temporary one wins, so an auto-hide countdown pauses while a temporary line is up and resumes
 * afterwards.
 */
using UnityEngine;

public class BubbleDialogWrapper : MonoBehaviour
{

    public GameObject dialogGroup;
    public UILabel dialog;
    public AutoAdjustWidthByLabelText dialogBg;
    public UISprite dialogTextBg;
    public UISprite dialogTextBg1; //红晕黑字
                                   
	[HideInInspector]
	public CustomerComp owner;
  private float talkShowDuration = 3f;
  private Transform camTrans;
  private float talkShowTime;
  private string lastTalk;
  private bool bShowTalk;
  private bool bAutoHideTalkAfterTime; //闲聊和表情是否自己间隔时间，逻辑操作行为时不需要

  //有些时候，需要除了正常show dialog之外，临时show一个dialog一小段时间。恢复之前的dialog，用于友善值变化Love
  private string prevText;
  /// <summary>
  /// True only when a temporary line started while a main line was visible; it tells Update whether
  /// to restore prevText or hide the group.
  /// </summary>
  private bool bHavePrevText;
  private bool bShowTempTalk;
  private float tempTalkShownTime;
  private float tempTalkDuration;
	// Use this for initialization
	void Start ()
	{
        camTrans = Camera.main.gameObject.transform;
	}
	
  void Update()
  {
		// Copies the camera's forward vector each frame so the bubble always faces the same way as
		// the camera.
		transform.forward = camTrans.forward;
    if(bShowTempTalk)
    {
      tempTalkShownTime += Time.deltaTime;
      if(tempTalkShownTime > tempTalkDuration)
      {
        if(bHavePrevText)
        {
          // bShowTalk stays true here, so a restored auto-hide line continues its own countdown
          // from where it paused.
          dialog.text = prevText;
          bHavePrevText = false;
          prevText = "";
        }
        else
        {
          // With no main line underneath, the whole group is hidden rather than left showing the
          // expired temporary text.
          bShowTalk = false;
          dialogGroup.SetActive(false);
        }
        bShowTempTalk = false;
      }
    }
    else if(bShowTalk && bAutoHideTalkAfterTime)
    {
      talkShowTime += Time.deltaTime;
      if(talkShowTime > talkShowDuration)
      {
        bShowTalk = false;
        dialogGroup.SetActive(false);
        // Only the timed auto-hide path triggers this refresh; a temporary line running out does
        // not.
        owner.Owner.RefreshChatWhileWaiting();
      }
    }
  }

	public void ShowDialog(string text,bool bAutoHide = true)
  {
    if(!gameObject.activeSelf)
    {
      gameObject.SetActive(true);
    }
		dialogGroup.SetActive(true);
		dialog.text = text;
		dialogBg.AutoAdjust ();
    talkShowTime = 0;
    lastTalk = text;
    bShowTalk = true;
    bAutoHideTalkAfterTime = bAutoHide;
    // Cancels any temporary line in progress and forgets saved text, so a pending timeout cannot
    // overwrite this new line.
    bShowTempTalk = false;
    bHavePrevText = false;
    // The tint is chosen by the auto-hide flag, so timed chatter and persistent lines look
    // different; ShowTempDialog reuses the auto-hide tint.
    if (bAutoHide)
    {
      dialogTextBg.color = new Color(0.5176471f, 0.1568628f, 0.1098039f);
      dialogTextBg1.color = new Color(0.5176471f, 0.1568628f, 0.1098039f);
    }
    else
    {
      dialogTextBg.color = new Color(0.5176471f, 0.1098039f, 0.5137255f);
      dialogTextBg1.color = new Color(0.5176471f, 0.1098039f, 0.5137255f);
    }
	}

  public void ShowTempDialog(string text,float duration)
  {
    if (!gameObject.activeSelf)
    {
      gameObject.SetActive(true);
    }
    // The underlying text is captured only for the first temporary line. If a second one arrives
    // while the first is up, prevText still holds the main line, not the first temporary text.
    if (!bShowTempTalk)
    {
      if (bShowTalk)
      {
        prevText = dialog.text;
        bHavePrevText = true;
      }
      else
      {
        bHavePrevText = false;
      }
    }
    dialogGroup.SetActive(true);
    dialog.text = text;
    dialogBg.AutoAdjust();
    dialogTextBg.color = new Color(0.5176471f, 0.1568628f, 0.1098039f);
    dialogTextBg1.color = new Color(0.5176471f, 0.1568628f, 0.1098039f);

    bShowTempTalk = true;
    // Each call restarts the timer with the new duration, even when a temporary line is already
    // showing.
    tempTalkShownTime = 0;
    tempTalkDuration = duration;
  }

  //友善值是否正在show对话。闲聊和表情。true对话中，false闲置
  public bool IsAnyTalkVisible()
  {
    // Temporary lines never set bShowTalk, so a temporary line shown over nothing reports false.
    return bShowTalk;
  }
}
