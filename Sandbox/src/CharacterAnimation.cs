/*
 * Translates AnimType requests into Animator parameters on the same GameObject. The mood entries
 * set the integer mood_status, walk and stop set the walk bool, and sit flips the sit bool. Start
 * sets the satisfied mood, so every character begins in that state.
 */
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    public enum AnimType
    {
        AnimType_Mood_Satisfied,
        AnimType_Mood_Normal,
        AnimType_Mood_Bored,
        AnimType_Mood_Angry,
        AnimType_Mood_Sad,
        AnimType_Walk,
        AnimType_Stop,
        AnimType_Sit,
    }

    private Animator anim;
    private bool bHide;
	/// <summary>
	/// Each instance computes the hashes once, so the calls avoid string lookups.
	/// </summary>
	int moodHash = Animator.StringToHash("mood_status");
	int moveHash = Animator.StringToHash("walk");
	int sitHash = Animator.StringToHash("sit");
    void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
    }


	void Start()
	{
		PlayAnimation (CharacterAnimation.AnimType.AnimType_Mood_Satisfied);
	}
    public void PlayAnimation(AnimType aType)
    {
        switch (aType)
        {
			// Mood values run Satisfied 1, Normal 2, Bored 3, Angry 4 and Sad 5, the same
			// numbering as the FaceTexture constants.
			case AnimType.AnimType_Mood_Satisfied:
	                anim.SetInteger(moodHash, 1);
	                break;
            case AnimType.AnimType_Mood_Normal:
                anim.SetInteger(moodHash, 2);
                break;
            case AnimType.AnimType_Mood_Bored:
                anim.SetInteger(moodHash, 3);
                break;
            case AnimType.AnimType_Mood_Angry:
                anim.SetInteger(moodHash, 4);
                break;
            case AnimType.AnimType_Mood_Sad:
                anim.SetInteger(moodHash, 5);
                break;
            case AnimType.AnimType_Walk:
	                anim.SetBool(moveHash, true);
                break;
            case AnimType.AnimType_Stop:
                anim.SetBool(moveHash, false);
                break;
			case AnimType.AnimType_Sit:
				// This toggles rather than sets: two Sit requests in a row return the character to
				// its previous pose.
				bool isSit = anim.GetBool(sitHash);
				anim.SetBool(sitHash, !isSit);
				break;
        }
    }
}
