/*
 * Plays an entry tween through a grid-cell tweener component chosen by ceilTweenType when this
 * object is enabled. CeilsAppear obtains the tweener with CommonFunc.AddSingleComponent and starts
 * it with the duration and interval from ceilTweenInfo. bExecuting is set once a tween starts, and
 * OnEnable skips CeilsAppear while it is true. When bDoTweenOnce is set, the type is reset to None
 * after the first run, so later calls return at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectForPartShownByOrder : MonoBehaviour
{
    public float delayToShow = 0.5f;
    public List<UIWidget> parts2Show = new List<UIWidget>();

    public UIGrid.ECeilTweenType ceilTweenType = UIGrid.ECeilTweenType.None;
    public UIGrid.CeilTweenInfo ceilTweenInfo = new UIGrid.CeilTweenInfo
    {
            ceilTweenDuration = 0.2f,
            ceilMoveInStep = 1,
            ceilTweenInterval = 0.2f
    };

    public bool bDoTweenOnce = false;
    public bool bInverse = false;

    [HideInInspector]
    public bool bExecuting = false;

    private void OnEnable()
    {
        if (!bExecuting)
        {
            CeilsAppear();
        }
    }

    protected void CeilsAppear()
    {
        if (ceilTweenType == UIGrid.ECeilTweenType.None)
            return;
        bExecuting = true;

        GridCeilTweenBase ceilTweener = null;

        if (ceilTweenType == UIGrid.ECeilTweenType.ScaleFadeIn)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilScaleFadeIn>(gameObject);
        else if (ceilTweenType == UIGrid.ECeilTweenType.FadeIn)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilFadeIn>(gameObject);
        else if (ceilTweenType == UIGrid.ECeilTweenType.ScaleIn)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilScaleIn>(gameObject);
        else if (ceilTweenType == UIGrid.ECeilTweenType.MoveTwoStepIn)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilMoveTwoStepIn>(gameObject);
        else if (ceilTweenType == UIGrid.ECeilTweenType.MoveInHorizentally)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilMoveInHorizentally>(gameObject);
        else if (ceilTweenType == UIGrid.ECeilTweenType.MoveInVertically)
            ceilTweener = CommonFunc.AddSingleComponent<GridCeilMoveInVertically>(gameObject);

        // A type with no matching branch leaves the tweener null, so no tween starts, although
        // bExecuting has already been set.
        if (ceilTweener)
            ceilTweener.StartTween(ceilTweenInfo.ceilTweenDuration, ceilTweenInfo.ceilTweenInterval, false);

        if (bDoTweenOnce)
            ceilTweenType = UIGrid.ECeilTweenType.None;
    }
}
