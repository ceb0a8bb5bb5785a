/*
 * Animates a sweep on an NGUI widget by writing a "_percent" factor into its draw call's dynamic
 * material, then replays it after a pause. Start converts the UISprite's atlas rect to texture
 * coordinates. Update drives the factor curve, counts replays, and for sprites also pushes the UV
 * bounds. SetFactor and SetOffset find the draw call and cache the panel.
 */
using UnityEngine;

public class ImageAutoShine : MonoBehaviour
{
	bool bBlinking = false;
	float time = 0;
	float autoTime = 0;
	public int n_ShineTimes = -1; //指定跳动次数
	int shine_times = 0;

	public float f_duration = 0.5f;
	public float f_interval = 3;
	Material mat = null;

	UIWidget tex = null;
	UIDrawCall myDC = null;
	UIPanel myPanel = null;
	Rect mOuterUV = new Rect(0,0,1,1);
	Rect mInnerUV = new Rect(0,0,1,1);
	UISprite sprite = null;
	// Use this for initialization
	void Start ()
	{
		shine_times = 0;

		tex = this.GetComponent<UIWidget>();
		if(tex != null)
		{
			sprite = this.GetComponent<UISprite>();
			if(sprite != null)
			{
				UISpriteData sp = sprite.GetAtlasSprite();
				mOuterUV.Set(sp.x, sp.y, sp.width, sp.height);
				mInnerUV.Set(sp.x + sp.borderLeft, sp.y + sp.borderTop,
					sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderBottom - sp.borderTop);

				mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.mainTexture.width, tex.mainTexture.height);
				mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.mainTexture.width, tex.mainTexture.height);
			}
		}
	}

	public void ClearShineTimes()
	{
		shine_times = 0;
	}

    /// <summary>
    /// 闪光时间控制
    /// </summary>
	void Update ()
    {
		// Only a positive limit stops the effect. After the first sweep the count is 0, and each
		// Shine after a pause adds one, so a limit of 2 gives two sweeps.
		if(shine_times >=  n_ShineTimes && n_ShineTimes > 0)
		{
			return;
		}

		time +=Time.deltaTime;
		if(time > f_duration)
		{
			// Between sweeps the factor is held at 3 while the pause builds up; once the pause
			// passes f_interval, Shine restarts the sweep.
			SetFactor(3);

			autoTime += Time.deltaTime;
			if(autoTime > f_interval)
			{
				this.Shine();
			}
		}
		else
		{
			float v = time/f_duration;
			if(v < 0.5f)
			{
				// Maps progress to -2..0 over the first half and 0..1.5 over the second; with a
				// duration of 0.5, time 0.125 gives -1 and time 0.375 gives 0.75.
				v = -4 * (0.5f - v);
			}
			else
			{
				v = 3*(v - 0.5f);
			}

			SetFactor(v);
		}
        if (sprite != null)
        {
            this.SetOffset(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax);
        	}
	}

	void SetOffset(float x, float y, float x1, float y1)
	{
		if(myPanel == null)
		{
			myPanel = tex.panel;
		}
		if(myPanel == null)return;
		if (sprite != null)
			myDC = sprite.drawCall;
		else
			myDC = myPanel.FindExistingDrawCall(tex);
		if(myDC != null && myDC.dynamicMaterial != null)
		{
			myDC.dynamicMaterial.SetFloat("_OffsetX", x);
			myDC.dynamicMaterial.SetFloat("_OffsetY", y);

			myDC.dynamicMaterial.SetFloat("_OffsetX1", x1);
			myDC.dynamicMaterial.SetFloat("_OffsetY1", y1);
		}
	}

	void SetFactor(float f)
	{
		if(tex == null)
		{
			return;
		}
		if(myPanel == null)
		{
			myPanel = tex.panel;
		}
		if(myPanel == null)return;
		if (sprite != null)
			myDC = sprite.drawCall;
		else
			myDC = myPanel.FindExistingDrawCall(tex);
		if(myDC != null && myDC.dynamicMaterial != null)
		{
            myDC.dynamicMaterial.SetFloat("_percent", f); 
		}
	}

	public void Shine()
	{
		time = 0;
		autoTime = 0;
		bBlinking = true;
		shine_times++;
	}
	
}
