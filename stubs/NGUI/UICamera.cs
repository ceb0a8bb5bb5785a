// Stand-in for NGUI's UICamera: the event statics scripts read while handling an event
// (currentTouch, hoveredObject, lastEventPosition, ...) and the entry the host uses to click:
// UICamera.Click(target) delivers OnPress(true), OnPress(false) and OnClick to the target as a tap
// on it would. No raycast is made and no collider is needed; an object whose collider has been
// switched off is missed, as NGUI's raycast would miss it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    /// <summary>One touch (or the mouse): how far it moved since the last event and since it began.</summary>
    public class MouseOrTouch
    {
        public Vector2 delta;
        public Vector2 totalDelta;
    }

    /// <summary>Layers whose objects get events from this camera.</summary>
    public LayerMask eventReceiverMask = -1;

    /// <summary>The touch of the current event; null between events.</summary>
    public static MouseOrTouch currentTouch;

    public static Vector2 lastEventPosition = Vector2.zero;

    public static GameObject hoveredObject;

    public static GameObject selectedObject;

    /// <summary>The object whose tooltip is showing, if any.</summary>
    public static GameObject tooltipObject;

    /// <summary>
    /// Clicks the object as a tap would: sends OnPress(true), OnPress(false) and OnClick to it by
    /// SendMessage (each only while it is still active). Nothing happens if the object is null,
    /// not active in the hierarchy, or has a collider that is switched off.
    /// </summary>
    public static void Click(GameObject target)
    {
        if (target == null || !target.activeInHierarchy) return;
        Collider col = target.GetComponent<Collider>();
        if (col != null && !col.enabled) return;

        currentTouch = new MouseOrTouch();
        lastEventPosition = ScreenPosition(target);
        hoveredObject = target;
        selectedObject = target;
        try
        {
            Notify(target, "OnPress", true);
            Notify(target, "OnPress", false);
            Notify(target, "OnClick", null);
        }
        finally
        {
            currentTouch = null;
            hoveredObject = null;
        }
    }

    /// <summary>Sends the message to the object if it is active, as NGUI's Notify does.</summary>
    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Where the object is on the screen, in pixels from the bottom-left corner.</summary>
    static Vector2 ScreenPosition(GameObject go)
    {
        Transform t = go.transform;
        UIRoot root = null;
        for (Transform p = t; p != null; p = p.parent)
        {
            root = p.GetComponent<UIRoot>();
            if (root != null) break;
        }
        if (root != null)
        {
            Vector3 local = root.transform.InverseTransformPoint(t.position);
            float h = root.activeHeight;
            float w = Screen.height == 0 ? h : h * Screen.width / Screen.height;
            return new Vector2((local.x / w + 0.5f) * Screen.width, (local.y / h + 0.5f) * Screen.height);
        }
        Camera main = Camera.main;
        if (main != null) return main.WorldToScreenPoint(t.position);
        return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }
}
