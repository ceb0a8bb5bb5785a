/*
 * Declares the animation, expression and feedback types that Char2D uses, and holds references to
 * Live2D model assets. Its load, update, render and play methods have empty bodies, and
 * PlayExpression only logs the request. ExecuteInEditMode makes Awake and Update also run in the
 * editor.
 */
using UnityEngine;
using System.Timers;

[ExecuteInEditMode]
public class CharAnim2D : MonoBehaviour
{
	public delegate void OnMotionFinished();
	public event OnMotionFinished onMotionFinished;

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

    /// <summary>
    /// The order differs from the mood entries of AnimType, so the two enums do not line up by
    /// position.
    /// </summary>
    public enum ExpressionType
    {
        Exp_Normal,
        Exp_Bored,
        Exp_Angry,
        Exp_Sad,
        Exp_Satisfied,
    }

	public enum FeedbackAnim
	{
		FAnim_Great,
		FAnim_Delighted,
		FAnim_Nod,
		FAnim_Surprise,
		FAnim_Dislike,
		FAnim_Sayno,
		FAnim_Refuse,
	}

    public TextAsset mocFile;
    public TextAsset physicsFile;
    public Texture2D[] textureFiles;
    public TextAsset[] motionFiles;
    public TextAsset[] expressionFiles;
    public TextAsset idleMotionFile;

    private Matrix4x4 live2DCanvasPos;

    //为了播放live2D的motion写的变量
    private float currentMotionDuration;
    private float timeCurrentMotionPlayed;


    private bool bPlayingMotion;
    void Awake()
    {
        load();
    }


    void load()
    {
       
    }

    void Update()
    {
     
    }
    void OnRenderObject()
    {

    }
    public void PlayAnimation(AnimType animToPlay)
    {
    }

	public void PlayFeedbackAnim(int feedback)
	{
      
	}

    public void PlayExpression(int exp)
    {
        Logger.LogCharacter("start play expression  " + exp + " for " + gameObject.name);
    }
    /// <summary>
    /// A click released over this object's collider requests the Sit animation.
    /// </summary>
    void OnMouseUpAsButton()
    {
        PlayAnimation(AnimType.AnimType_Sit);
    }
}
