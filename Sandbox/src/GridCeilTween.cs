/*
 * Staggers appear effects over the children of the object. StartTween walks the children and hands
 * each active one, with its delay, to the subclass's TweenCeil, which picks among the Scale, Fade
 * and Move helpers. Each helper sets its tween's endpoints, and Play then sets the duration and
 * delay, rewinds the tween and plays it forward.
 */
using UnityEngine;

/// <summary>
/// Makes the cells of the grid it sits on appear one after another, interval seconds apart (in
/// reverse order when bReverse), each over duration seconds; the subclasses say how a cell appears.
/// </summary>
public abstract class GridCeilTweenBase : MonoBehaviour
{
    /// <summary>
    /// Distance in local units that a cell starts away from its place in the move variants.
    /// </summary>
    protected const float offset = 100f;

    public void StartTween(float duration, float interval, bool bReverse)
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // With bReverse the walk starts from the last child; for 4 children, i = 0 picks child
            // 3.
            GameObject ceil = transform.GetChild(bReverse ? count - 1 - i : i).gameObject;
            if (ceil.activeSelf)
            {
                // The delay comes from i, which also counts inactive children. With interval 0.1
                // and the second cell hidden, the third cell starts at 0.2, leaving a gap.
                TweenCeil(ceil, duration, i * interval);
            }
        }
    }

    protected abstract void TweenCeil(GameObject ceil, float duration, float delay);

    protected static T Play<T>(GameObject ceil, float duration, float delay) where T : UITweener
    {
        T tween = CommonFunc.AddSingleComponent<T>(ceil);
        tween.duration = duration;
        tween.delay = delay;
        // Rewinding first lets a tween left on the cell by an earlier run play again from its
        // start.
        tween.ResetToBeginning();
        tween.PlayForward();
        return tween;
    }

    protected static void Scale(GameObject ceil, float duration, float delay)
    {
        TweenScale ts = CommonFunc.AddSingleComponent<TweenScale>(ceil);
        ts.from = Vector3.zero;
        // The target is the cell's scale when this runs, so the cell grows from zero back to that
        // size.
        ts.to = ceil.transform.localScale;
        Play<TweenScale>(ceil, duration, delay);
    }

    protected static void Fade(GameObject ceil, float duration, float delay)
    {
        TweenAlpha ta = CommonFunc.AddSingleComponent<TweenAlpha>(ceil);
        ta.from = 0f;
        ta.to = 1f;
        Play<TweenAlpha>(ceil, duration, delay);
    }

    protected static void Move(GameObject ceil, Vector3 from, Vector3 to, float duration, float delay)
    {
        TweenPosition tp = CommonFunc.AddSingleComponent<TweenPosition>(ceil);
        tp.from = from;
        tp.to = to;
        Play<TweenPosition>(ceil, duration, delay);
    }
}

public class GridCeilScaleFadeIn : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Scale(ceil, duration, delay);
        Fade(ceil, duration, delay);
    }
}

public class GridCeilFadeIn : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Fade(ceil, duration, delay);
    }
}

public class GridCeilScaleIn : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Scale(ceil, duration, delay);
    }
}

public class GridCeilMoveInHorizentally : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Vector3 pos = ceil.transform.localPosition;
        // The cell starts offset to the right: a cell at (20, 40) slides from (120, 40) to (20,
        // 40).
        Move(ceil, pos + new Vector3(offset, 0f, 0f), pos, duration, delay);
    }
}

public class GridCeilMoveInVertically : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Vector3 pos = ceil.transform.localPosition;
        // The cell starts offset below its place and rises into it.
        Move(ceil, pos - new Vector3(0f, offset, 0f), pos, duration, delay);
    }
}

/// <summary>
/// A cell comes in from the side and then drops into place, each step half the time.
/// </summary>
public class GridCeilMoveTwoStepIn : GridCeilTweenBase
{
    protected override void TweenCeil(GameObject ceil, float duration, float delay)
    {
        Vector3 pos = ceil.transform.localPosition;
        Vector3 corner = pos + new Vector3(0f, offset, 0f);
        Move(ceil, corner + new Vector3(offset, 0f, 0f), corner, duration * 0.5f, delay);
        TweenPosition tp = ceil.GetComponent<TweenPosition>();
        // The second step starts with no delay once the first ends; with duration 1, each step
        // takes 0.5.
        tp.SetOnFinished(() => { Move(ceil, corner, pos, duration * 0.5f, 0f); });
    }
}
