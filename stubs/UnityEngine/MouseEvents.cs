// Stand-in for the Unity engine's mouse messages to colliders (OnMouseDown, OnMouseUp,
// OnMouseUpAsButton, OnMouseDrag, OnMouseEnter, OnMouseOver, OnMouseExit). Once a frame, before
// Update, the mouse position (Input.mousePosition, set by the host) is cast into the scene through
// the enabled cameras, as Unity does: the camera of highest depth that hits a collider on its
// culling mask decides which object is under the mouse. Button 0 drives down, drag and up.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject lastHover;
        static GameObject downOn;

        internal static void Reset()
        {
            lastHover = null;
            downOn = null;
        }

        static GameObject UnderMouse()
        {
            List<Camera> cams = new List<Camera>(Camera.allCameras);
            cams.Sort((a, b) => a.depth.CompareTo(b.depth));
            GameObject hitObject = null;
            Vector3 mouse = Input.mousePosition;
            foreach (Camera cam in cams)
            {
                Rect r = cam.rect;
                Vector3 vp = cam.ScreenToViewportPoint(mouse);
                if (vp.x < r.xMin || vp.x > r.xMax || vp.y < r.yMin || vp.y > r.yMax) continue;
                RaycastHit hit;
                int mask = cam.cullingMask & ~(1 << Physics.IgnoreRaycastLayer);
                if (Physics.Raycast(cam.ScreenPointToRay(mouse), out hit, cam.farClipPlane - cam.nearClipPlane, mask))
                    hitObject = hit.collider.gameObject;
                else if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor)
                    hitObject = null;
            }
            return hitObject;
        }

        static void Send(GameObject go, string message)
        {
            if (go != null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Dispatch()
        {
            if (!Input.mouseUsed) return;
            GameObject hover = UnderMouse();
            if (Input.GetMouseButtonDown(0))
            {
                downOn = hover;
                Send(hover, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (downOn != null)
                {
                    Send(downOn, "OnMouseUp");
                    if (downOn == hover) Send(downOn, "OnMouseUpAsButton");
                }
                downOn = null;
            }
            else if (Input.GetMouseButton(0) && downOn != null)
            {
                Send(downOn, "OnMouseDrag");
            }

            if (hover != lastHover)
            {
                Send(lastHover, "OnMouseExit");
                Send(hover, "OnMouseEnter");
            }
            Send(hover, "OnMouseOver");
            lastHover = hover;
        }
    }
}
