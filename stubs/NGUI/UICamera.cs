// Stand-in for NGUI's UICamera: the event statics scripts read while handling an event
// (currentTouch, hoveredObject, lastEventPosition, ...) and the entry the host uses to click:
// UICamera.Click(target) delivers OnPress(true), OnPress(false) and OnClick to the target as a tap
// on it would. No raycast is made and no collider is needed; an object whose collider has been
// switched off is missed, as NGUI's raycast would miss it.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    /// <summary>One touch (or the mouse): where it is, how far it moved, and what it is on.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime = 0f;
        public float clickTime = 0f;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted = false;
        public bool dragStarted = false;
    }

    public static List<UICamera> list = new List<UICamera>();

    /// <summary>Layers whose objects get events from this camera.</summary>
    public LayerMask eventReceiverMask = -1;

    /// <summary>The UICamera handling the current event.</summary>
    public static UICamera current;

    public static Camera currentCamera;

    /// <summary>The touch of the current event; null between events.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>-1 for the left mouse button or a tap; -100 between events.</summary>
    public static int currentTouchID = -100;

    public static Vector2 lastEventPosition = Vector2.zero;

    public static GameObject hoveredObject;

    public static GameObject selectedObject;

    /// <summary>The object whose tooltip is showing, if any.</summary>
    public static GameObject tooltipObject;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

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

        UICamera cam = null;
        foreach (UICamera c in list)
            if (c != null && c.isActiveAndEnabled) { cam = c; break; }

        MouseOrTouch touch = new MouseOrTouch();
        touch.pos = ScreenPosition(target);
        touch.lastPos = touch.pos;
        touch.current = target;
        touch.pressed = target;
        touch.pressStarted = true;
        touch.pressTime = RealTime.time;
        touch.clickTime = RealTime.time;

        current = cam;
        currentCamera = cam != null ? cam.cachedCamera : null;
        currentTouch = touch;
        currentTouchID = -1;
        lastEventPosition = touch.pos;
        hoveredObject = target;
        selectedObject = target;
        try
        {
            Notify(target, "OnPress", true);
            touch.pressed = null;
            Notify(target, "OnPress", false);
            Notify(target, "OnClick", null);
        }
        finally
        {
            currentTouch = null;
            currentTouchID = -100;
            current = null;
            currentCamera = null;
            hoveredObject = null;
        }
    }

    /// <summary>Sends the message to the object if it is active, as NGUI's Notify does.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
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
