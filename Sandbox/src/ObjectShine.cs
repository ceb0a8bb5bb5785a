/*
 * Runs the same timed sweep-and-pause factor curve on this object's Renderer material instead of
 * an NGUI draw call. Update writes "_percent" each frame, Shine counts replays, and RequestShine
 * restarts the effect with a new replay limit.
 */
using UnityEngine;

public class ObjectShine : MonoBehaviour
{
	bool bBlinking = false;
	float time = 0;
	float autoTime = 0;
	public int n_ShineTimes = -1; //指定跳动次数
	int shine_times = 0;

	public float f_duration = 0.5f;
	public float f_interval = 3;
	Material mat = null;

	Rect mOuterUV = new Rect(0,0,1,1);
	Rect mInnerUV = new Rect(0,0,1,1);
	UISprite sprite = null;

	void Start ()
	{
        shine_times = 0;
	}

    /// <summary>
    /// 重置闪光
    /// </summary>
	public void ClearShineTimes()
	{
		shine_times = 0;
	}

    /// <summary>
    /// 设置闪烁时间和间隔
    /// </summary>
	void Update ()
    {
		// A limit of 0 halts the effect, while negative values leave it running without limit.
		if(n_ShineTimes == 0)
		{
			return;
		}
		if(shine_times >=  n_ShineTimes && n_ShineTimes > 0)
		{
			return;
		}

		time +=Time.deltaTime;
		if(time > f_duration)
		{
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
        gameObject.GetComponent<Renderer>().material.SetFloat("_OffsetX", x);
        gameObject.GetComponent<Renderer>().material.SetFloat("_OffsetY", y);

        gameObject.GetComponent<Renderer>().material.SetFloat("_OffsetX1", x1);
        gameObject.GetComponent<Renderer>().material.SetFloat("_OffsetY1", y1);
	}

	void SetFactor(float f)
	{
        // Renderer.material returns this renderer's own material instance, so the factor affects
        // only this object.
        gameObject.GetComponent<Renderer>().material.SetFloat("_percent", f); 
	}

    /// <summary>
    /// 闪光次数控制
    /// </summary>
	public void Shine()
	{
		time = 0;
		autoTime = 0;
		bBlinking = true;
		shine_times++;
	}

    /// <summary>
    /// 闪烁出现次数控制
    /// </summary>
	public void RequestShine(int _shineTimes = 1)
	{
		// Resets both timers and the count, so the next Update begins a fresh sweep; with the
		// default of 1, a single sweep plays before the count reaches the limit.
		time = 0;
		autoTime = 0;
        shine_times = 0;

		n_ShineTimes = _shineTimes;
	}
	
}
