/*
 * Draws a test button. A click runs a scale tween on this object with the inspector values and
 * opens a common dialog whose callback logs a message.
 */
using UnityEngine;

public class TestTween : MonoBehaviour 
{

	public float from;
	public float to;
	public float duration;
	public float time;
	public float value;
	
	void Start () 
	{
		
	}
	
	void OnGUI () 
	{
		if(GUI.Button(new Rect(20,20,150,80),"tween"))
		{
			UIUtil.DoTweenScale(gameObject, from, to, duration, time, value, null);
			UIUtil.ShowCommonDialog("do something", DoSomething);
		}
	}
	
	void DoSomething()
	{
		Debug.Log("do something");
	}

	
}
