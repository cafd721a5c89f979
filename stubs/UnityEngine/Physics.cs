// Stand-in for Unity's physics queries and trigger messages: Collider, BoxCollider, Rigidbody,
// RaycastHit and Physics. Nothing is simulated: rays and trigger overlaps are tested against box
// colliders in their world pose. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledFlag = true;
        internal bool isTriggerFlag;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }

        public bool isTrigger
        {
            get { return isTriggerFlag; }
            set { isTriggerFlag = value; }
        }

        /// <summary>The Rigidbody on this object or on its nearest parent that has one, as Unity
        /// attaches a collider to a body.</summary>
        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>Whether queries and triggers see it: enabled, not destroyed, on an active object
        /// in the scene.</summary>
        internal bool Live
        {
            get { return enabledFlag && !destroyed && !gameObject.isPrefab && gameObject.activeInHierarchy; }
        }

        /// <summary>The world box: false for a collider that has no box shape.</summary>
        internal virtual bool WorldBox(out Box box)
        {
            box = default(Box);
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private Vector3 _size = Vector3.one;

        /// <summary>In the transform's local space.</summary>
        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        /// <summary>In the transform's local space (scaled by its lossy scale).</summary>
        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override bool WorldBox(out Box box)
        {
            Transform t = transform;
            Quaternion rotation = t.rotation;
            Vector3 scale = t.lossyScale;
            box = new Box
            {
                center = t.TransformPoint(_center),
                axisX = rotation * Vector3.right,
                axisY = rotation * Vector3.up,
                axisZ = rotation * Vector3.forward,
                half = new Vector3(
                    Math.Abs(_size.x * scale.x) * 0.5f,
                    Math.Abs(_size.y * scale.y) * 0.5f,
                    Math.Abs(_size.z * scale.z) * 0.5f),
            };
            return true;
        }
    }

    /// <summary>An oriented box in world space: centre, unit axes and half-extents along them.</summary>
    internal struct Box
    {
        public Vector3 center;
        public Vector3 axisX;
        public Vector3 axisY;
        public Vector3 axisZ;
        public Vector3 half;

        public Vector3 Axis(int i)
        {
            return i == 0 ? axisX : i == 1 ? axisY : axisZ;
        }

        public float Half(int i)
        {
            return i == 0 ? half.x : i == 1 ? half.y : half.z;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>The object's world position: setting it moves the object at once.</summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    public struct RaycastHit
    {
        private Collider _collider;
        private Vector3 _point;
        private float _distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            _collider = collider;
            _point = point;
            _distance = distance;
        }

        public Collider collider
        {
            get { return _collider; }
        }

        /// <summary>As in Unity: the transform of the Rigidbody the collider is attached to, if
        /// any, otherwise the collider's own transform.</summary>
        public Transform transform
        {
            get
            {
                if (_collider == null)
                {
                    return null;
                }
                Rigidbody body = _collider.Body;
                return body != null ? body.transform : _collider.transform;
            }
        }

        public Vector3 point
        {
            get { return _point; }
        }

        public float distance
        {
            get { return _distance; }
        }
    }

    public static class Physics
    {
        // Unity's default for queries without a mask: every layer but 2 ("Ignore Raycast").
        private const int DefaultRaycastLayers = ~(1 << 2);

        // Trigger overlaps must be deeper than this, so boxes that only share a face do not touch.
        private const float OverlapTolerance = 1e-4f;

        private static readonly HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>(new PairComparer());

        static Physics()
        {
            Engine.Resetting += () => overlapping.Clear();
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray, maxDistance, layerMask).Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, DefaultRaycastLayers);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        /// <summary>Every collider the ray enters within the distance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Cast(ray, maxDistance, DefaultRaycastLayers).ToArray();
        }

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.WorldBox(out Box box))
                {
                    continue;
                }
                if (RayBox(ray, box, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit(c, ray.GetPoint(distance), distance));
                }
            }
            // A stable sort: equal distances keep the colliders' creation order.
            return hits.OrderBy(h => h.distance).ToList();
        }

        /// <summary>Slab test in the box's frame. A ray that starts inside the box does not hit it
        /// (Unity's rule); one that starts on its surface and goes in hits at distance 0.</summary>
        private static bool RayBox(Ray ray, Box box, out float distance)
        {
            distance = 0f;
            double enter = double.NegativeInfinity;
            double exit = double.PositiveInfinity;
            Vector3 offset = ray.origin - box.center;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = box.Axis(i);
                double o = Vector3.Dot(offset, axis);
                double d = Vector3.Dot(ray.direction, axis);
                double h = box.Half(i);
                if (Math.Abs(d) < 1e-9)
                {
                    if (Math.Abs(o) > h)
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (-h - o) / d;
                double t2 = (h - o) / d;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                enter = Math.Max(enter, t1);
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            if (enter < 0 || double.IsInfinity(enter))
            {
                // Behind the origin, or the origin is inside (or the ray has no direction).
                return false;
            }
            distance = (float)enter;
            return true;
        }

        /// <summary>Called by the engine each frame: sends OnTriggerEnter to both objects of each pair
        /// that has begun to overlap, one a trigger and one with a Rigidbody (or under one).</summary>
        internal static void UpdateTriggers()
        {
            List<(Collider collider, Box box, Rigidbody body)> live = new List<(Collider, Box, Rigidbody)>();
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (c.Live && c.WorldBox(out Box box))
                {
                    live.Add((c, box, c.Body));
                }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    if (a.collider.gameObject == b.collider.gameObject
                        || (!a.collider.isTriggerFlag && !b.collider.isTriggerFlag)
                        || (a.body == null && b.body == null)
                        || (a.body != null && ReferenceEquals(a.body, b.body)))
                    {
                        continue;
                    }
                    if (!Overlap(a.box, b.box))
                    {
                        continue;
                    }
                    now.Add((a.collider, b.collider));
                    if (!overlapping.Contains((a.collider, b.collider)))
                    {
                        entered.Add((a.collider, b.collider));
                    }
                }
            }
            overlapping.Clear();
            overlapping.UnionWith(now);

            foreach ((Collider a, Collider b) in entered)
            {
                SendEnter(a.gameObject, b);
                SendEnter(b.gameObject, a);
            }
        }

        // As in Unity, the message goes to the object's scripts whether or not they are enabled
        // (so a script can enable itself in response); not to destroyed ones or inactive objects.
        private static void SendEnter(GameObject target, Collider other)
        {
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed && !target.destroyed && target.activeInHierarchy)
                {
                    Engine.Send(mb, "OnTriggerEnter", other);
                }
            }
        }

        /// <summary>Separating axis test for two oriented boxes: the 3 + 3 face axes and the 9
        /// edge cross products. They overlap when every axis shows a depth above the tolerance.</summary>
        private static bool Overlap(Box a, Box b)
        {
            Vector3 between = b.center - a.center;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(a.Axis(i), between, a, b) || Separated(b.Axis(i), between, a, b))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(a.Axis(i), b.Axis(j));
                    float length = axis.magnitude;
                    if (length < 1e-5f)
                    {
                        // Parallel edges: the face axes already cover this direction.
                        continue;
                    }
                    if (Separated(axis / length, between, a, b))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool Separated(Vector3 axis, Vector3 between, Box a, Box b)
        {
            float depth = Radius(a, axis) + Radius(b, axis) - Math.Abs(Vector3.Dot(between, axis));
            return depth <= OverlapTolerance;
        }

        private static float Radius(Box box, Vector3 axis)
        {
            return box.half.x * Math.Abs(Vector3.Dot(box.axisX, axis))
                + box.half.y * Math.Abs(Vector3.Dot(box.axisY, axis))
                + box.half.z * Math.Abs(Vector3.Dot(box.axisZ, axis));
        }

        // Pairs of colliders by reference, in either order (a destroyed Object equals null, so
        // Unity's equality would confuse two destroyed colliders).
        private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }

            public int GetHashCode((Collider, Collider) pair)
            {
                return RuntimeHelpers.GetHashCode(pair.Item1) ^ RuntimeHelpers.GetHashCode(pair.Item2);
            }
        }
    }
}
