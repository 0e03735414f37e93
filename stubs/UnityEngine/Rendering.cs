// Stand-in for the Unity engine (UnityEngine): the orthographic camera, renderers, sprites, and
// physics raycasts against box colliders. Nothing is drawn (a renderer is not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 3.6f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Player.Objects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera's rotation is ignored and the view always looks along +z, unlike Unity,
            // which applies the camera's whole transform.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f));
        }

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            orthographicSize = ((Camera)source).orthographicSize;
            backgroundColor = ((Camera)source).backgroundColor;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            enabled = ((Renderer)source).enabled;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            sprite = ((SpriteRenderer)source).sprite;
            color = ((SpriteRenderer)source).color;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                    + ") from a " + texture.width + "x" + texture.height + " texture.");
            }
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.name = texture.name;
            return s;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            enabled = ((Collider)source).enabled;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void CopyFrom(Component source, Func<object, object> map)
        {
            base.CopyFrom(source, map);
            center = ((BoxCollider)source).center;
            size = ((BoxCollider)source).size;
        }

        /// <summary>
        /// Where a ray along +z first meets the box, or -1 when it misses.
        /// </summary>
        internal float Hit(Ray ray)
        {
            Vector3 front = transform.TransformPoint(center);
            Vector3 local = transform.InverseTransformPoint(new Vector3(ray.origin.x, ray.origin.y, front.z));
            if (Math.Abs(local.x - center.x) > size.x / 2f || Math.Abs(local.y - center.y) > size.y / 2f)
            {
                return -1f;
            }
            float distance = front.z - Math.Abs(size.z * transform.lossyScale.z) / 2f - ray.origin.z;
            return distance < 0f ? -1f : distance;
        }
    }

    /// <summary>
    /// Rays go along +z from the camera: they hit the enabled box colliders of active objects,
    /// nearest first.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Player.Objects())
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy)
                {
                    continue;
                }
                // Only one BoxCollider per object is tested, and ray.direction is ignored, so
                // every ray goes along +z with no length limit. Unity's raycast tests every
                // collider type along the ray's own direction.
                float d = box.Hit(ray);
                if (d >= 0f)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.collider = box;
                    hit.distance = d;
                    hits.Add(hit);
                }
            }
            // OrderBy is stable, so objects at the same depth stay in scene order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
