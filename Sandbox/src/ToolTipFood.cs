using UnityEngine;

/// <summary>
/// Tooltip that shows text and adjusts the background's height to match the contents.
/// </summary>

[AddComponentMenu("NGUI/UI/Tooltip")]
public class ToolTipFood : UITooltip
{
	
	public float posDeltaY = 200;

	public float heightDeltaY = 100;


	protected override void SetText(string tooltipText)
	{
		if (text != null && !string.IsNullOrEmpty(tooltipText))
		{
			// Target 1 fades the tooltip in; the else branch sets 0 to fade it out on empty text.
			mTarget = 1f;
			mTooltip = UICamera.tooltipObject;

			text.text = tooltipText;

			mPos = UICamera.lastEventPosition;
			Transform poT = text.transform;
			Vector3 po = poT.localPosition;
			Vector3 localSca = poT.localScale;
			mSize = text.printedSize;
			mSize.x *= localSca.x;
			mSize.y *= localSca.y;

			if (background != null)
			{
				Vector4 padding = background.border;
				// The added term doubles the text's inset beyond the border, giving equal margins
				// on both sides.
				mSize.x += padding.x + padding.z + (po.x - padding.x) * 2f;
				mSize.y += padding.y + padding.w + (-po.y - padding.y) * 2f;

				// Only the height is applied, padded by heightDeltaY; background width is left as
				// it is.
				background.height = Mathf.RoundToInt(mSize.y+heightDeltaY);
			}
			
			if (uiCamera != null)
			{
				// Since the screen can be of different than expected size, we want to convert
				// mouse coordinates to view space, then convert that to world position.
				mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
				mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

				// Amount of pixels per unit
				float val = (uiCamera.orthographicSize / mTrans.parent.lossyScale.y);
				// Pixels per world unit, for example a 720 pixel screen with orthographic size 1
				// and scale 1 gives 360.
				float ps = Screen.height * 0.5f / val;

				// Size of the tooltip in the units
				Vector2 size = new Vector2(ps * mSize.x / Screen.width, ps * mSize.y / Screen.height);

				// Final position on the screen. World units to pixels. Keep it within the screen.
				mPos.x = Mathf.Min(mPos.x, 1f - size.x);
				// Keeps the bottom edge on screen, since the tooltip hangs below its anchor point.
				mPos.y = Mathf.Max(mPos.y, size.y);

				mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
				mPos = mTrans.localPosition;
				mPos.x = Mathf.Round(mPos.x);
				mPos.y = Mathf.Round(mPos.y);
				
				// Raised by posDeltaY after rounding and clamping, so this offset can push the
				// tooltip past the top edge.
				mPos.y += posDeltaY;
			}

			else
			{
				// Screen position 
				if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
				if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

				// Convert to centered coordinates
				mPos.x -= Screen.width * 0.5f;
				mPos.y -= Screen.height * 0.5f;
			}
			
			
			mTrans.localPosition = mPos;
			
			if (tooltipRoot != null) tooltipRoot.BroadcastMessage("UpdateAnchors");
			else text.BroadcastMessage("UpdateAnchors");
		}
		else
		{
			mTooltip = null;
			mTarget = 0f;
		}
	}
}
