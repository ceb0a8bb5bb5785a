/*
 * Reveals a label's text one character per tick in Update, pausing four times longer after
 * punctuation and jumping over bracketed markup so it never shows half typed. ShowText must run
 * first to store the content; Update then advances textOffset until the whole string shows. After
 * that, the first IsDone call starts the one-second WaitTime coroutine. Once that sets bDelay, the
 * finish callback runs a single time, because bTextJustFinished blocks another coroutine until
 * Reset.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TyperEffect : MonoBehaviour
{
	public float CharDelay = 0.03f;
	private string content;
	private UILabel effectLabel;
	private System.Action _finishiCallback;
	private float nextChar;
	private int textOffset;

	public System.Action finishCallback
	{
		get
		{
			return _finishiCallback;
		}
		set
		{
			_finishiCallback = value;
		}

	}

	public float TotalDraftTime
	{
		get;
		private set;
	}

	private void EnsureLabel()
	{
		if (effectLabel == null)
		{
			effectLabel = base.GetComponent<UILabel>();
		}
	}

	bool bDelay;
	bool bTextJustFinished;

	/// <summary>
	/// This has a side effect: the first call after Reset stops all coroutines and starts the end
	/// delay. It returns true only when the label shows the full content and that delay has passed.
	/// </summary>
	public bool IsDone()
	{
		if (!bTextJustFinished)
		{
			bTextJustFinished = true;
			ForceStopCoroutine();
			StartCoroutine(WaitTime(DelayForEndCallback));
			
		}
		EnsureLabel();
		return effectLabel.text == content && bDelay;
	}

	public void ForceStopCoroutine()
	{
		StopAllCoroutines();
	}
	
	/// 跳转到最后一帧
	public bool JumpToEnd()
	{
		if (effectLabel != null)
		{
			if (textOffset != content.Length)
			{
				Logger.LogYellow("jump to end " + content);
				effectLabel.text = content;
				textOffset = content.Length;
				return true;
			}
		}
		return false;
	}

	public void Reset()
	{
		EnsureLabel();
		effectLabel.text = string.Empty;
		textOffset = 0;
		this.nextChar = 0f;
		string content = string.Empty;
		effectLabel.text = content;
		this.content = content;
		TotalDraftTime = 0f;

		bTextJustFinished = false;
	}

	public void ShowText(string content, System.Action finishCallback)
	{
		EnsureLabel();
		effectLabel.text = content;
		effectLabel.UpdateNGUIText();
		NGUIText.CalculatePrintedSize(content);
		Reset();
		this.content = content;
		// This is an estimate: 20 characters at 0.03 give 0.6 seconds, without the longer
		// punctuation pauses.
		TotalDraftTime = content.Length * this.CharDelay;
		this.finishCallback = finishCallback;
	}

	// Update is called once per frame
	private void Update()
	{
		if (content == null)
		{
			return;
		}

		float interval = CharDelay;

		if (textOffset < content.Length)
		{
			if (nextChar <= RealTime.time)
			{
				char c = content[textOffset];
				if (",.\n!?。，！？…".Contains(c.ToString()))
				{
					// With the default 0.03, the pause after a punctuation mark is 0.12 seconds of
					// real time.
					interval *= 4;
				}
				char next1 = '0';
				char next2 = '0';
				if (textOffset + 1 < content.Length)
				{
					next1 = content[textOffset + 1];
				}
				// When a '[' is next, the offset jumps 3 if a '-' follows it and 8 otherwise.
				// Trace "a[ff0000]b": offset 0 becomes 8, Substring(0, 9) shows "a[ff0000]", and
				// 'b' follows on the next tick.
				if (next1 != '0' && "[".Contains(next1.ToString()))
				{
					if (textOffset + 2 < content.Length)
					{
						next2 = content[textOffset + 2];
						if (next2 != '0')
						{
							if ("-".Contains(next2.ToString()))
							{
								textOffset += 3;
							}
							else
							{
								textOffset += 8;
							}
						}
					}
				}

				nextChar = RealTime.time + interval;
				if (textOffset < content.Length)
				{
					effectLabel.text = content.Substring(0, ++textOffset);
				}
				else
				{
					// A jump can pass the end of the text; the full content is then shown at once.
					effectLabel.text = content;
				}
			}
		}
		else
		{
			if (IsDone())
			{
				if (finishCallback != null)
				{
					finishCallback();
					bDelay = false;
				}
			}
		}
	}

	float DelayForEndCallback = 1f;

	IEnumerator WaitTime(float time)
	{
		Logger.LogYellow("text finished at " + Time.realtimeSinceStartup);
		yield return new WaitForSeconds(time);
		Logger.LogYellow("delay done at " + Time.realtimeSinceStartup);
		bDelay = true;
	}
}
