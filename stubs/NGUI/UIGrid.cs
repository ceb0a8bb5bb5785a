// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, in rows
// (Horizontal) or columns (Vertical) of maxPerLine (0: one line), offset so the block sits on the
// pivot. Children whose object is inactive are skipped; the order is the children's order. As in
// NGUI it lays out at Start and in the next Update after it is enabled, then switches itself off;
// Reposition() lays out at once. ECeilTweenType and CeilTweenInfo are this project's additions
// (appear effects of cells).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    /// <summary>This project's addition: how cells appear.</summary>
    public enum ECeilTweenType { None, ScaleFadeIn, FadeIn, ScaleIn, MoveTwoStepIn, MoveInHorizentally, MoveInVertically }

    /// <summary>This project's addition: timing of the cells' appear effect.</summary>
    [Serializable]
    public class CeilTweenInfo
    {
        public float ceilTweenDuration = 0.2f;
        public int ceilMoveInStep = 1;
        public float ceilTweenInterval = 0.2f;
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>Lays the children out now.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) list.Add(t);

        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;

        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            Vector3 pos = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            t.localPosition = pos;

            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}
