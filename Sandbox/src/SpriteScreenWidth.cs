/*
 * Sets the assigned sprite's width to the screen width, which is read once and shared through a
 * static field.
 */
using UnityEngine;

public class SpriteScreenWidth : MonoBehaviour {
	
	private static int screenWidth = 0;
	
	public UISprite sprite = null;
	// Use this for initialization
	void Start () {
		
		if(screenWidth == 0)
		{
			screenWidth = Screen.width;
		}
		
		if(sprite != null)
			this.sprite.width = screenWidth;
	}
}
