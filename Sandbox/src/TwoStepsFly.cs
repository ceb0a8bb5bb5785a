/*
 * Moves the object to dest_1 with an NGUI TweenPosition, waits until the whole group has finished
 * that first move plus a per-object delay, then tweens to dest_2 and destroys the object. The
 * group is tracked through static counters shared by every instance; this class increments the
 * finished count but never sets AllCountInGroup.
 */
using UnityEngine;

public class TwoStepsFly : MonoBehaviour
{
    public Vector3 dest_1;
    public Vector3 dest_2;

    private float duration_1 = 0.2f;
    private float duration_2 = 0.2f;
    public float delay_of_step_two;
    private float time_after_step_one_finished = 0;

    /// <summary>
    /// 同一组动画总体数目
    /// </summary>
    public static int AllCountInGroup = 0;

    /// <summary>
    /// 第一步骤总共完成数量
    /// </summary>
    public static int stepOneFinishedCountInGroup = 0;

    private bool bStepTwoStarted = false;

    void Start ()
    {
        TweenPosition.Begin(gameObject, duration_1, dest_1)
               .AddOnFinished(OnTweenPostionStepOneFinished);
	}

    private void OnTweenPostionStepOneFinished()
    {
        stepOneFinishedCountInGroup++;
        time_after_step_one_finished = 0;
    }

    private void OnTweenPostionStepTwoFinished()
    {
        Destroy(gameObject);
    }

    void Update ()
    {
        if (!bStepTwoStarted)
        {
            //如果第一步完成数量与此组动画总数相同时，进行延时
            if (stepOneFinishedCountInGroup >= AllCountInGroup)
            {
                // With AllCountInGroup at 0 this check passes at once, and the delay timer
                // restarts when this object's own first move finishes.
                time_after_step_one_finished += Time.deltaTime;
                if (time_after_step_one_finished >= delay_of_step_two)
                {
                    TweenPosition.Begin(gameObject, duration_2, dest_2)
                        .AddOnFinished(OnTweenPostionStepTwoFinished);
                    bStepTwoStarted = true;
                }
            }    
        }
	}
}
