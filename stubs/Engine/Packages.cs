// Stand-ins for the engine's packages, plain: Cinemachine (the brain blends briefly after the live
// camera changes), navigation (an agent walks straight to its destination at its speed; samples land
// on a NavMeshSurface's collider) and splines (SplineAnimate moves along the knots over Duration).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Cinemachine
{
    [Serializable]
    public class CameraTarget
    {
        public Transform TrackingTarget;
    }

    public class CinemachineCamera : MonoBehaviour
    {
        public int Priority;
        public CameraTarget Target = new();
    }

    /// <summary>The live camera is the enabled one with the highest priority.</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public float blendTime = 0.5f;
        CinemachineCamera _live;
        float _blendEnds = float.MinValue;

        public CinemachineCamera ActiveVirtualCamera => _live;
        public bool IsBlending => Time.time < _blendEnds;

        private void Update()
        {
            // Equal priorities go to the camera found first in scene order, whereas Cinemachine
            // prefers the most recently enabled one.
            var live = StandIn.Engine.SceneObjects().SelectMany(o => o.GetComponents<CinemachineCamera>())
                .Where(c => c.isActiveAndEnabled).OrderByDescending(c => c.Priority).FirstOrDefault();
            if (live == _live) return;
            if (_live) _blendEnds = Time.time + blendTime;
            _live = live;
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : Behaviour { }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest point on top of a surface's collider, if within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // areaMask is ignored here, while Unity keeps only the navmesh areas in the mask.
            hit = new NavMeshHit { position = sourcePosition };
            var best = float.MaxValue;
            foreach (var surface in StandIn.Engine.SceneObjects().Where(o => o.activeInHierarchy)
                         .SelectMany(o => o.GetComponents<Unity.AI.Navigation.NavMeshSurface>()))
            {
                var col = surface.GetComponent<Collider>();
                if (!col) continue;
                var b = col.bounds;
                var p = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
                var d = (p - sourcePosition).magnitude;
                if (d >= best) continue;
                best = d;
                hit.position = p;
            }
            hit.hit = best <= maxDistance;
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool pathPending => false;
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }
        bool _hasPath;

        public float remainingDistance => _hasPath ? Flat(destination - transform.position).magnitude : 0f;

        static Vector3 Flat(Vector3 v) => new(v.x, 0, v.z);

        /// <summary>
        /// Always succeeds at once with no path computed, where Unity returns false when no path
        /// can be requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            _hasPath = true;
            return true;
        }

        private void Update()
        {
            if (!_hasPath || remainingDistance <= stoppingDistance)
            {
                velocity = Vector3.zero;
                return;
            }
            var from = transform.position;
            // Moves in a straight line at full speed with no acceleration, turning or obstacle
            // avoidance, unlike a Unity agent.
            var to = Vector3.MoveTowards(from, new Vector3(destination.x, from.y, destination.z), speed * Time.deltaTime);
            velocity = (to - from) / Time.deltaTime;
            transform.position = to;
        }
    }
}

namespace UnityEngine.Splines
{
    public class SplineContainer : Component
    {
        /// <summary>The knots, local to the container.</summary>
        public List<Vector3> Knots = new();

        /// <summary>The world point at fraction t of the path's length.</summary>
        public Vector3 EvaluatePosition(float t)
        {
            var pts = Knots.Select(k => transform.TransformPoint(k)).ToList();
            if (pts.Count == 0) return transform.position;
            var total = 0f;
            for (var i = 1; i < pts.Count; i++) total += (pts[i] - pts[i - 1]).magnitude;
            var want = Mathf.Clamp01(t) * total;
            // Knots are joined by straight segments, unlike the Splines package, which evaluates
            // curves between them.
            for (var i = 1; i < pts.Count; i++)
            {
                var seg = (pts[i] - pts[i - 1]).magnitude;
                if (want <= seg && seg > 0) return Vector3.Lerp(pts[i - 1], pts[i], want / seg);
                want -= seg;
            }
            return pts[pts.Count - 1];
        }
    }

    public class SplineAnimate : Behaviour
    {
        public enum LoopMode { Once, Loop }
        public enum EasingMode { None, EaseIn, EaseOut, EaseInOut }

        public SplineContainer Container { get; set; }
        public LoopMode Loop { get; set; }
        public float Duration { get; set; } = 1;
        public EasingMode Easing { get; set; }
        public bool IsPlaying { get; private set; }
        float _elapsed;

        public void Play() => IsPlaying = true;

        private void Update()
        {
            if (!IsPlaying || !Container) return;
            _elapsed += Time.deltaTime;
            var t = Duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / Duration);
            var eased = Easing switch
            {
                EasingMode.EaseIn => t * t,
                EasingMode.EaseOut => 1 - (1 - t) * (1 - t),
                EasingMode.EaseInOut => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                _ => t,
            };
            transform.position = Container.EvaluatePosition(eased);
            if (t < 1) return;
            if (Loop == LoopMode.Once) IsPlaying = false;
            else _elapsed = 0;
        }
    }
}
