/*
 * Plays frame-by-frame eye and mouth expressions by swapping the texture and UV offset on two
 * material slots of the SkinnedMeshRenderer on the child "Body". PlayExpression picks an entry of
 * expressionData by index and restarts a channel with its frames: the eye channel when the entry's
 * type is 0, the mouth channel otherwise. Update then advances each playing channel on its own.
 * Every interval seconds a tick counter rises, and a frame is applied when its time2ChangeTex
 * equals the tick. The channel stops once all its frames are applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceExpressionMgr : MonoBehaviour 
{
	// here defined all type of expression
	public class FaceExpressionType
	{
		/// <summary>
		/// Routing ignores these ranges; the type field of the chosen expressionData entry decides
		/// between eye and mouth.
		/// </summary>
		public const int eye_blink_satisfied = 0;
		public const int eye_satisfied		= 1;
		public const int eye_normal			= 2;
		public const int eye_bored			= 3;
		public const int eye_angry			= 4;
		public const int eye_sad			= 5;

		public const int mouth_satisfied	= 6;
		public const int mouth_normal		= 7;
		public const int mouth_bored		= 8;
		public const int mouth_angry		= 9;
		public const int mouth_sad			= 10;
	}

	public class playbackParam
	{
		/// <summary>
		/// Tick counter; reset to -1 so that the first tick is 0.
		/// </summary>
		public int currentFrame;
		public bool bPlaying;
		/// <summary>
		/// Seconds since the last tick.
		/// </summary>
		public float bPlayTime;
		/// <summary>
		/// Index of the next frame to apply.
		/// </summary>
		public int currentExpressionFrameIdx;

		public List<FaceExpressionFrame> currentExpression = new List<FaceExpressionFrame>();
	}

	[SerializeField]
	public List<FaceExpression> expressionData = new List<FaceExpression>();

	public List<Texture2D> tex_eyes;
	public List<Texture2D> tex_mouth;

	/// <summary>
	/// Material slots on the body renderer; the same values as Char2D.BodyMaterialIndex Eye and
	/// Mouth.
	/// </summary>
	private const int eyeMatID = 3;
	private const int mouthMatID = 4;

	private SkinnedMeshRenderer renderer;

	public float interval = 0.03f;
	private playbackParam eyeExpression;
	private playbackParam mouthExpression;

	void Awake()
	{
		Transform bodyTr = gameObject.transform.Find ("Body");
		if (bodyTr == null) {
			Logger.LogError (gameObject.name + " has NO body!");
			// Without a Body child the channels stay null, and Update skips them.
			return;
		}
		renderer = bodyTr.gameObject.GetComponent<SkinnedMeshRenderer> ();

		eyeExpression = new playbackParam();
		mouthExpression = new playbackParam();
	}

    // Update is called once per frame
    void Update ()
    {
		UpdateEye ();
		UpdateMouth ();
    }

	void UpdateEye()
	{
		if (eyeExpression == null || !eyeExpression.bPlaying)
			return;
		eyeExpression.bPlayTime += Time.deltaTime;
		// The timer resets to 0 rather than subtracting interval, so at most one tick happens per
		// frame and leftover time is dropped.
		if (eyeExpression.bPlayTime >= interval)
		{
			PlayNextEyeFrame();
		}
	}

	void UpdateMouth()
	{
		if (mouthExpression == null || !mouthExpression.bPlaying)
			return;
		mouthExpression.bPlayTime += Time.deltaTime;
		if (mouthExpression.bPlayTime >= interval)
		{
			PlayNextMouthFrame();
		}
	}
	public void PlayExpression(int expressionID)
	{
		if (expressionData.Count <= expressionID || expressionData [expressionID] == null)
		{
			Logger.LogError ("cannot find expression " + expressionID);
			return;
		}

		if (expressionData [expressionID].type == 0)
		{
			eyeExpression.currentExpression.Clear ();
			eyeExpression.currentExpression.AddRange (expressionData [expressionID].expression);
			eyeExpression.currentFrame = -1;
			eyeExpression.bPlayTime = 0;
			eyeExpression.currentExpressionFrameIdx = 0;
			eyeExpression.bPlaying = true;
		} 
		else 
		{
			mouthExpression.currentExpression.Clear ();
			mouthExpression.currentExpression.AddRange (expressionData [expressionID].expression);
			mouthExpression.currentFrame = -1;
			mouthExpression.bPlayTime = 0;
			mouthExpression.currentExpressionFrameIdx = 0;
			mouthExpression.bPlaying = true;
		}

	}

	void PlayNextEyeFrame()
    {
		eyeExpression.currentFrame++;
		eyeExpression.bPlayTime = 0;
		// Example: frames with times 0 and 3 apply on ticks 0 and 3, and the tick after that stops
		// the channel.
		if (eyeExpression.currentExpressionFrameIdx >= eyeExpression.currentExpression.Count)
        {
            StopEyeAnimation();
            return;
        }
        else
        {
			SetEyeFrame(eyeExpression.currentFrame);
        }
    }

	void PlayNextMouthFrame()
	{
		mouthExpression.currentFrame++;
		mouthExpression.bPlayTime = 0;
		if (mouthExpression.currentExpressionFrameIdx >= mouthExpression.currentExpression.Count)
		{
			StopMouthAnimation();
			return;
		}
		else
		{
			SetMouthFrame(mouthExpression.currentFrame);
		}
	}

	void StopEyeAnimation()
    {
		eyeExpression.bPlaying = false;
    }

	void StopMouthAnimation()
	{
		mouthExpression.bPlaying = false;
	}

	void SetEyeFrame(int id)
    {
		FaceExpressionFrame frame = eyeExpression.currentExpression [eyeExpression.currentExpressionFrameIdx];
        if (frame.time2ChangeTex != id)
            return;

        int texId = frame.texIndex2Change;
        // The eye sheet is a grid of 2 columns and 4 rows of quarter height; texId 5 gives row 2,
        // column 1 and offset (0.5, 0.5).
        int iRow = texId / 2;
        int iCol = texId % 2;

		// An out-of-range sheet index is logged, and the frame index is not advanced.
		if (frame.texName >= tex_eyes.Count)
        {
			Logger.LogError("cannot find eye texture " + frame.texName);
            return;
        }
		Texture2D eyeTex = tex_eyes[frame.texName];

        float offsetU = iCol * 0.5f;
        float offsetV = iRow * 0.25f;

		renderer.materials [eyeMatID].SetTexture ("_MainTex", eyeTex);
		renderer.materials [eyeMatID].SetTextureOffset ("_MainTex", new Vector2(offsetU, offsetV));
		eyeExpression.currentExpressionFrameIdx++;
    }

	void SetMouthFrame(int id)
	{
		FaceExpressionFrame frame = mouthExpression.currentExpression [mouthExpression.currentExpressionFrameIdx];
		if (frame.time2ChangeTex != id)
			return;

		int texId = frame.texIndex2Change;
		// The mouth sheet is a 4 by 4 grid; texId 6 gives row 1, column 2 and offset (0.5, 0.25).
		int iRow = texId / 4;
		int iCol = texId % 4;

		if (frame.texName >= tex_mouth.Count)
		{
			Logger.LogError("cannot find mouth texture " + frame.texName);
			return;
		}
		Texture2D mouthTex = tex_mouth[frame.texName];

		float offsetU = iCol * 0.25f;
		float offsetV = iRow * 0.25f;

		renderer.materials [mouthMatID].SetTexture ("_MainTex", mouthTex);
		renderer.materials [mouthMatID].SetTextureOffset ("_MainTex", new Vector2(offsetU, offsetV));
		mouthExpression.currentExpressionFrameIdx++;
	}

	public void RandomEyeBlink()
    {
		// Range(0, 100) gives 0 to 99, so values 61 to 99 trigger, about 39 percent of calls.
		// Index 0 is the satisfied blink in FaceExpressionType.
		if (UnityEngine.Random.Range(0, 100) > 60) 
		{
			PlayExpression(0);
		}
    }
}
