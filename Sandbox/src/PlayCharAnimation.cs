/*
 * Plays the inspector-chosen animation through the CharacterAnimation component on the same object
 * at Start.
 */
using UnityEngine;

public class PlayCharAnimation : MonoBehaviour
{
	public CharacterAnimation.AnimType animToPlay;
	
	private CharacterAnimation anim;
	
	// Use this for initialization
	void Start()
	{
		anim = gameObject.GetComponent<CharacterAnimation>();
		anim.PlayAnimation(animToPlay);
	}
}
