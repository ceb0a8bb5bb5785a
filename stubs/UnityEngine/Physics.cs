// Stand-in for the Unity engine's physics: colliders, rigidbodies and Physics.Raycast against the
// scene's box colliders (each one an axis-aligned box in world space: its transform's rotation is
// not applied), and the camera's projection between screen, viewport and world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;

        public bool enabled { get { return on; } set { on = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Where a ray first meets this collider, if it does within maxDistance.</summary>
        internal virtual bool Hit(Ray ray, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float d;
            hitInfo = new RaycastHit();
            if (!on || !Hit(ray, maxDistance, out d)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(d), d);
            return true;
        }
    }

    /// <summary>A box collider: center and size in the object's space, scaled by its lossyScale.</summary>
    public class BoxCollider : Collider
    {
        Vector3 c = Vector3.zero;
        Vector3 s = Vector3.one;

        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 size { get { return s; } set { s = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 ls = transform.lossyScale;
                Vector3 worldSize = new Vector3(Math.Abs(s.x * ls.x), Math.Abs(s.y * ls.y), Math.Abs(s.z * ls.z));
                return new Bounds(transform.TransformPoint(c), worldSize);
            }
        }

        internal override bool Hit(Ray ray, float maxDistance, out float distance)
        {
            Bounds b = bounds;
            if (b.Contains(ray.origin)) { distance = 0f; return true; }
            return b.IntersectRay(ray, out distance) && distance >= 0f && distance <= maxDistance;
        }
    }

    /// <summary>A rigidbody that keeps its angular velocity; forces move nothing, as nothing is simulated.</summary>
    public sealed class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }

        public void AddForce(Vector3 f) { }
        public void AddTorque(Vector3 t) { }
    }

    public struct RaycastHit
    {
        Collider col;
        Vector3 p;
        float dist;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            col = collider;
            p = point;
            dist = distance;
        }

        public Collider collider { get { return col; } }
        public Transform transform { get { return col == null ? null : col.transform; } }
        public Vector3 point { get { return p; } set { p = value; } }
        public float distance { get { return dist; } set { dist = value; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object of the mask's layers that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
            return all.Length > 0;
        }

        /// <summary>Every hit, nearest first (Unity gives them in no order; nearest first is one of them).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject root in EngineHost.SceneRoots())
            {
                foreach (Collider c in root.GetComponentsInChildren<Collider>(false))
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                    float d;
                    if (c.Hit(ray, maxDistance, out d)) hits.Add(new RaycastHit(c, ray.GetPoint(d), d));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    /// <summary>
    /// The projection: orthographic (orthographicSize is half the view's height in world units) or
    /// perspective (fieldOfView is the vertical angle), looking along the camera's forward axis,
    /// over the whole screen (Screen.width x Screen.height pixels, origin bottom left).
    /// </summary>
    public partial class Camera
    {
        /// <summary>The camera-space point (x right, y up, z depth) of a viewport point at depth z.</summary>
        Vector3 ViewportToCameraSpace(Vector3 v)
        {
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return new Vector3((v.x * 2f - 1f) * halfW, (v.y * 2f - 1f) * halfH, v.z);
        }

        Vector3 CameraSpaceToViewport(Vector3 c)
        {
            float halfH = orthographic ? orthographicSize : c.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            if (halfH == 0f || halfW == 0f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(c.x / halfW * 0.5f + 0.5f, c.y / halfH * 0.5f + 0.5f, c.z);
        }

        Vector3 CameraToWorld(Vector3 c)
        {
            Transform t = transform;
            return t.position + t.rotation * c;
        }

        Vector3 WorldToCamera(Vector3 w)
        {
            Transform t = transform;
            return Quaternion.Inverse(t.rotation) * (w - t.position);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) { return CameraToWorld(ViewportToCameraSpace(position)); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return CameraSpaceToViewport(WorldToCamera(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Math.Max(1, pixelWidth), position.y / Math.Max(1, pixelHeight), position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public static Camera current { get { return main; } }
    }
}
