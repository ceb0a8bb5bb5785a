/*
 * Drives a looping scroll on an NGUI sprite or texture by writing a 0..1 "_percent" ramp, UV
 * bounds and direction signs into the widget's draw call material each frame. Start records the
 * sprite's atlas UV rect, or the full 0..1 rect for a UITexture. Update advances the ramp and
 * pushes the bounds, while SetFactor and SetOffset find the draw call and cache the panel.
 */
using UnityEngine;

/// <summary>
///  名称：文本的滚动效果
///  功能：对文本的滚动效果进行设置，加入到具体的游戏物体上，进行设置
/// </summary>
public class spriteScroll : MonoBehaviour
{
	bool bBlinking = false;
	float time = 0;
	float autoTime = 0;
	int shine_times = 0;
    public float f_duration = 0.5f;
	Material mat = null;

	UIWidget tex = null;
	UIDrawCall myDC = null;
	UIPanel myPanel = null;
	/// <summary>
	/// Passed unchanged to the material as _signU and _signV.
	/// </summary>
	public float directionX;
	public float directionY;
	Rect mOuterUV = new Rect(0,0,1,1);
	Rect mInnerUV = new Rect(0,0,1,1);
	UISprite sprite = null;
	UITexture utexture = null;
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
			else
			{
				utexture = this.GetComponent<UITexture>();
				if(utexture != null)
				{
					mOuterUV = new Rect(0,0,1,1);
					mInnerUV = new Rect(0,0,1,1);
				}
			}
		}
	}

	public void ClearShineTimes()
	{
		shine_times = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
		time +=Time.deltaTime;
		if(time > f_duration)
		{
			// On the wrap frame the factor is not written, so it keeps its last value for that
			// frame; with a duration of 0.5, time 0.2 writes 0.4.
			time = 0;
		}
		else
		{
			float v = time/f_duration;
			SetFactor(v);
		}

        if (sprite != null)
        {
            this.SetOffset(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax);
        }
        else if (utexture != null)
        {
            // A UITexture has no atlas rect, so its bounds stay the full 0..1 rect.
            this.SetOffset(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax);
        }
	}

    /// <summary>
    /// 文本的偏移设置
    /// </summary>
    void SetOffset(float x, float y, float x1, float y1)
	{
		if(myPanel == null)
		{
			myPanel = tex.panel;
		}
		if(myPanel == null)return;
		// Sprites use their own drawCall; other widgets, including UITexture, are looked up on the
		// panel.
		if (sprite != null)
			myDC = sprite.drawCall;
		else
			myDC = myPanel.FindExistingDrawCall(tex);
		if(myDC != null && myDC.dynamicMaterial != null)
		{
			myDC.dynamicMaterial.SetFloat("_minU", x);
			myDC.dynamicMaterial.SetFloat("_minV", y);

			myDC.dynamicMaterial.SetFloat("_maxU", x1);
			myDC.dynamicMaterial.SetFloat("_maxV", y1);

			myDC.dynamicMaterial.SetFloat("_signU", directionX);
			myDC.dynamicMaterial.SetFloat("_signV", directionY);
		}
	}

    /// <summary>
    /// 文本的设置
    /// </summary>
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
            // Passes the factor, formatted with one decimal, to Logger.Log on every frame it is
            // written.
            Logger.Log(f.ToString("f1")); 
		}
	}
}
