// Stand-in for Unity's cameras and physics, a top-down model: a camera looks straight down -y; screen
// (sx, sy) maps to world x = cam.x + (sx - W/2) * k, z = cam.z + (sy - H/2) * k, k = 2 * orthographicSize / H.
// Physics.Raycast hits axis-aligned box colliders.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        // The first active, enabled camera of the loaded scenes that renders to the screen.
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                    if (c is Camera cam && cam && cam.enabled && cam.targetTexture == null && cam.gameObject.activeInHierarchy) return cam;
                return null;
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's Camera.Render draws the camera's view into
        /// its target.
        /// </summary>
        public void Render() { }

        float K => 2f * orthographicSize / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * K, c.y, c.z + (p.y - Screen.height / 2f) * K), new Vector3(0, -1, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / K + Screen.width / 2f, (w.z - c.z) / K + Screen.height / 2f, c.y - w.y);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // The nearest active box collider of the loaded scenes (boxes in world space, no rotation).
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (var c in Engine.components)
            {
                if (!(c is BoxCollider b) || !b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                Vector3 s = b.transform.lossyScale;
                Vector3 mid = b.transform.position + Vector3.Scale(b.center, s), half = Vector3.Scale(b.size, s) * 0.5f;
                if (Slab(ray.origin.x, ray.direction.x, mid.x, Math.Abs(half.x), out float n1, out float f1)
                    && Slab(ray.origin.y, ray.direction.y, mid.y, Math.Abs(half.y), out float n2, out float f2)
                    && Slab(ray.origin.z, ray.direction.z, mid.z, Math.Abs(half.z), out float n3, out float f3))
                {
                    float near = Math.Max(n1, Math.Max(n2, n3)), far = Math.Min(f1, Math.Min(f2, f3));
                    // Clamping to 0 makes a ray that starts inside a box hit it at distance 0,
                    // whereas Unity's Raycast does not detect colliders that contain the ray's
                    // origin.
                    if (near < 0) near = 0;
                    if (near <= far && near <= best) { best = near; hit = new RaycastHit { collider = b, distance = near, point = ray.origin + ray.direction * near }; }
                }
            }
            return hit.collider != null;
        }

        static bool Slab(float o, float d, float mid, float half, out float near, out float far)
        {
            near = float.NegativeInfinity; far = float.PositiveInfinity;
            if (Math.Abs(d) < 1e-9f) return o >= mid - half && o <= mid + half;
            float t1 = (mid - half - o) / d, t2 = (mid + half - o) / d;
            near = Math.Min(t1, t2); far = Math.Max(t1, t2);
            return far >= 0;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The rectangle and camera are ignored and the call always succeeds, whereas Unity
            // projects the point onto the rectangle's plane and returns false when that plane is
            // not hit.
            worldPoint = screenPoint;
            return true;
        }
    }
}
