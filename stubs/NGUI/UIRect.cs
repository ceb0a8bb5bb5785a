// Stand-in for NGUI's UIRect: the base of widgets and panels, with the top and bottom anchors the
// project moves. Anchors keep what is set on them; nothing is laid out from them.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: its pixel offset from the side it is anchored to.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public int absolute = 0;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }
}
