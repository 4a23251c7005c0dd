// Stand-in for Unity's cameras and physics, plain and not a renderer: an orthographic camera maps
// screen pixels to world points, and sphere casts find the colliders whose centres lie near a ray.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>z of the screen point is the distance from the camera along its forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = (p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect;
            float y = (p.y / pixelHeight - 0.5f) * 2f * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth,
                (local.y / (2f * orthographicSize) + 0.5f) * pixelHeight, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>A hit for every enabled collider on an active object whose centre lies within
        /// radius of the ray from origin along direction.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.sqrMagnitude > 0 ? direction.normalized : Vector3.zero;
            foreach (var c in Host.AllComponents())
            {
                if (!(c is Collider col) || !col.enabled || !col.gameObject.activeInHierarchy) continue;
                Vector3 centre = col.transform.position;
                float t = Mathf.Clamp(Vector3.Dot(centre - origin, dir), 0f, maxDistance);
                Vector3 nearest = origin + dir * t;
                if (Vector3.Distance(centre, nearest) <= radius)
                    hits.Add(new RaycastHit { collider = col, point = nearest, distance = t });
            }
            return hits.ToArray();
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point seen through cam, on the plane of the rectangle.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            Vector3 dir = cam.transform.rotation * Vector3.forward;
            Vector3 normal = rect.rotation * Vector3.forward;
            float denom = Vector3.Dot(normal, dir);
            if (Mathf.Abs(denom) < 1e-6f) { worldPoint = Vector3.zero; return false; }
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            worldPoint = origin + dir * t;
            return true;
        }
    }
}
