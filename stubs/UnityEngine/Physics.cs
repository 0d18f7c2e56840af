// A plain stand-in for the Unity engine: rays against box-shaped colliders, layers read from the
// game's ProjectSettings/TagManager.asset, simple rigidbodies (gravity, no collisions) and the camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public struct LayerMask
    {
        private static Dictionary<string, int> layers;
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>The layer of that name in the game's project settings, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int>();
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
                {
                    int space = line.LastIndexOf(' ');
                    if (space > 0) layers[line.Substring(0, space)] = int.Parse(line.Substring(space + 1));
                }
            }
            int layer;
            return layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public static class Physics
    {
        /// <summary>Every collider of an active object on a masked layer that the ray crosses within the distance.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject g in GameObject.all)
            {
                if (!g.active || !g.InScene || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.components)
                {
                    Collider collider = c as Collider;
                    float t;
                    if (collider != null && collider.Hit(ray, out t) && t <= distance)
                    {
                        hits.Add(new RaycastHit { point = ray.origin + ray.direction * t, collider = collider });
                    }
                }
            }
            return hits.ToArray();
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>A collider is a box in its transform's space (so scaled with it).</summary>
    public abstract class Collider : Component
    {
        protected abstract Bounds Box { get; }

        internal bool Hit(Ray ray, out float t)
        {
            t = 0;
            if (Box.size.sqrMagnitude == 0) return false;
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = Box.center - Box.size / 2, max = Box.center + Box.size / 2;
            float enter = 0, exit = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                // A ray that starts inside the box gets a hit at distance 0 here, unlike Unity,
                // whose raycasts skip colliders that contain the ray's origin.
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            t = enter;
            return enter <= exit;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        protected override Bounds Box { get { return new Bounds(center, size); } }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// The hit test uses only the mesh's bounding box, while Unity tests the mesh's triangles.
        /// </summary>
        protected override Bounds Box { get { return sharedMesh == null ? new Bounds() : sharedMesh.bounds; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>Pushes away from the point, fading to nothing at the radius (one 0.02 s physics step of the force).</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            // Mass plays no part here, as if every body weighed 1, while Unity divides the force
            // by the body's mass.
            Vector3 away = transform.position - position;
            float fade = 1 - away.magnitude / radius;
            if (fade > 0) velocity += away.normalized * force * fade * 0.02f;
        }

        internal void Move(float deltaTime)
        {
            velocity += Vector3.down * 9.81f * deltaTime;
            transform.position += velocity * deltaTime;
        }
    }

    /// <summary>A perspective camera, 60 degrees of vertical view over the whole screen.</summary>
    public class Camera : Behaviour
    {
        private static readonly float tanHalfView = (float)Math.Tan(Math.PI / 6);

        public static Camera main
        {
            get
            {
                // The camera chosen is the first one found in the scene, whatever its tag, unlike
                // Unity, which returns the camera tagged MainCamera.
                GameObject g = GameObject.all.Find(o => o.InScene && o.camera != null);
                return g == null ? null : g.camera;
            }
        }

        /// <summary>The direction, in camera space, through a screen point, at depth 1.</summary>
        private Vector3 View(Vector3 screen)
        {
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((screen.x / Screen.width * 2 - 1) * tanHalfView * aspect, (screen.y / Screen.height * 2 - 1) * tanHalfView, 1);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 v = View(screen);
            return new Ray(transform.position, Transform.Rotate(transform.rotation, v.x, v.y, v.z));
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 v = View(screen) * screen.z;
            return transform.position + Transform.Rotate(transform.rotation, v.x, v.y, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 d = world - transform.position;
            Vector3 v = Transform.Rotate(System.Numerics.Quaternion.Inverse(transform.rotation), d.x, d.y, d.z);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((v.x / v.z / (tanHalfView * aspect) + 1) / 2 * Screen.width, (v.y / v.z / tanHalfView + 1) / 2 * Screen.height, v.z);
        }
    }
}
