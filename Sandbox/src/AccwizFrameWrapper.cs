/*
 * Resizes and animates a background mask so that it frames a target widget, then places the hint
 * label beside it. UpdateBgClip finds or builds a UIWidget on the target and schedules
 * DoUpdateBgClip 0.01 seconds later. That step starts the mask tween, computes the label position
 * and schedules PendingShowHintLabel after the tween's duration. PendingShowHintLabel then applies
 * the position and the text from AccwizFrame.Instance. The spriteCompont and hintLabelPos fields
 * carry values between these delayed steps.
 */
using UnityEngine;

public class AccwizFrameWrapper : MonoBehaviour
{
    /// <summary>
    /// 背景遮罩
    /// </summary>
    public GameObject BgMask;
    public GameObject ClickHint;
    public UILabel hintLabel;
    private Vector3 hintLabelPos;
    private UIWidget spriteCompont;
    /// <summary>
    /// 更新背景遮罩大小
    /// </summary>
    /// <param name="targetButton"></param>
    private void UpdateBgClip(Transform targetButton)
    {
        spriteCompont = targetButton.GetComponent<UIWidget>();
        if (spriteCompont != null)
        {
            BgMask.SetActive(true);
        }
        else
        {
            BoxCollider collider = targetButton.GetComponent<Collider>() as BoxCollider;
            if (collider != null)
            {
                BgMask.SetActive(true);
                // A widget the size of the collider gives the target the position and size that
                // DoUpdateBgClip measures.
                spriteCompont = targetButton.gameObject.AddComponent<UIWidget>();
                spriteCompont.width = (int)collider.size.x;
                spriteCompont.height = (int)collider.size.y;
            }
        }
        Invoke("DoUpdateBgClip", .01f);
    }

    private void DoUpdateBgClip()
    {
        BgMask.GetComponent<BoxCollider>().size = new Vector3(BgMask.GetComponent<UITexture>().width, BgMask.GetComponent<UITexture>().height);
        SwitchScreenClip clip = BgMask.GetComponent<SwitchScreenClip>();
        Vector3 pos = new Vector3();
        pos = NGUITools.GetLocalPositionRelavtiveToPanel(spriteCompont);
        Vector2 size = new Vector2(spriteCompont.width, spriteCompont.height);
        clip.StartTween(pos, size);
        hintLabelPos = pos;
        // Targets within 100 units of the top or bottom of the adjusted screen height get the
        // label below or above them; other targets get it on the side facing the screen centre.
        // Example: with height 1280, maxY is 540, so a target at y 600 moves the label down by
        // half the label height, half the target height and the padding.
        int maxY = App.Game.GUIFrameMgr.AdjuestedScreenHeight / 2 - 100;
        int minY = 100 - App.Game.GUIFrameMgr.AdjuestedScreenHeight / 2;
        if (pos.y > maxY || pos.y < minY)
        {
            if (pos.y > maxY)
            {
                hintLabelPos.y -= hintLabel.height * 0.5f + spriteCompont.height * 0.5f + clip.padding;
            }
            else
            {
                hintLabelPos.y += hintLabel.height * 0.5f + spriteCompont.height * 0.5f + clip.padding;
            }
        }
        else
        {
            if (pos.x < 0)
            {
                hintLabelPos.x += hintLabel.width * 0.5f + spriteCompont.width * 0.5f + clip.padding;
            }
            else
            {
                hintLabelPos.x -= hintLabel.width * 0.5f + spriteCompont.width * 0.5f + clip.padding;
            }
        }
        Invoke("PendingShowHintLabel", clip.duration);
    }

    private void PendingShowHintLabel()
    {
        hintLabel.text = AccwizFrame.Instance.hintText;
        hintLabel.transform.localPosition = hintLabelPos;
    }
}
