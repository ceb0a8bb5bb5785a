/*
 * Plays the circle clip tween forward when the frame's static dark-screen flag is set and inverted
 * otherwise, and does nothing without a clip.
 */
using UnityEngine;


public class CircleScreenClipWrapper : MonoBehaviour
{
    public CircleScreenClip clip;

    private void StartAnim()
    {
        if (clip != null)
        {
            if (CircleScreenClipFrame.bDarkScreen == true)
            {
                clip.StartTween(true);
            }
            else
            {
                clip.StartTweenInverse(true);
            }
        }
    }
}
