/*
 * Moves a gathering spot around the NavMesh like a wandering animal. After Start, MakeDecision
 * runs in a loop, and each pass either stands still or walks to a sampled point nearby.
 * PostInteract sets _cooldown for restoreTime seconds. That cuts a walk short and holds the next
 * decision until the cooldown clears. FixedUpdate copies the agent's speed into the Animator on
 * every physics step.
 */
using System.Collections;
using Interactions.Impl;
using Misc;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;

namespace Animals
{
    /// <summary>
    /// A NavMeshAgent must sit on the same object, while the Animator may be on a child.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    public class AnimalGatheringSpot : SimpleGatheringSpot
    {
        [SerializeField] private float speed = 3f;

        #region Editor's props

        [Header("СОСАЛ200")]
        [SerializeField] private ParticleSystem starParticles;

        [Header("Убегает от сосания")]
        [SerializeField, Range(2, 10)]
        private float standingTime;

        [SerializeField, Range(0, 50)] private float walkingDistance;
        [SerializeField, Range(0, 1)] private float chanceToStand;

        #endregion

        private Animator _anim;
        private NavMeshAgent _nma;
        private NavMeshSurface _surface;
        private bool _cooldown;
        private bool _shouldStop;

        /// <summary>
        /// The hash is computed once, so SetFloat avoids a string lookup on every step.
        /// </summary>
        static readonly int Velocity = Animator.StringToHash("Velocity");

        protected override void Start()
        {
            base.Start();
            _anim = GetComponentInChildren<Animator>();
            _nma = GetComponent<NavMeshAgent>();
            // Needs a scene object named Ground that has a NavMeshSurface; otherwise GetComponent
            // is called on null and Start throws.
            _surface = GameObject.Find("Ground").GetComponent<NavMeshSurface>();
            
            _nma.speed = speed;
            
            StartCoroutine(MakeDecision());
        }

        /// <summary>
        /// Each pass either stands for standingTime or walks to a random nearby point, then
        /// starts the next pass as a new coroutine and ends, so passes do not nest.
        /// </summary>
        private IEnumerator MakeDecision()
        {
            if (_shouldStop)
                yield break;
            // An interaction that lands during a walk makes this pass wait here until the cooldown
            // ends.
            yield return new WaitUntil(() => !_cooldown);
            if (Random.Range(0f, 1f) < chanceToStand)
            {
                yield return new WaitForSeconds(standingTime);
                StartCoroutine(MakeDecision());
            }
            else
            {
                // onUnitSphere times walkingDistance gives an offset of at most walkingDistance.
                // Only its x and z are used, so with walkingDistance 10 the target lies up to 10
                // units away horizontally, at the animal's own height.
                var position = Random.onUnitSphere * walkingDistance;
                // The candidate point is snapped to the nearest NavMesh position within 6 units.
                NavMesh.SamplePosition(
                    new Vector3(
                        position.x + transform.position.x,
                        transform.position.y,
                        position.z + transform.position.z),
                    out var hit, 6,
                    NavMesh.AllAreas);
                _nma.SetDestination(hit.position);
                // remainingDistance is only meaningful once the path has been computed, so the
                // arrival check waits for pathPending to clear first.
                yield return new WaitUntil(() => !_nma.pathPending);
                // Either reaching the stopping distance or the start of a cooldown ends the walk.
                yield return new WaitUntil(() =>
                    _nma.remainingDistance <= _nma.stoppingDistance || _cooldown);
                StartCoroutine(MakeDecision());
            }
        }

        protected override void PostInteract()
        {
            Debug.Log("INTERACTED");
            if (starParticles)
                starParticles.Play();
            _cooldown = true;
            StartCoroutine(Coroutines.Delayed(() =>
            {
                _cooldown = false;
            }, restoreTime));
        }

        private void FixedUpdate()
        {
            // Writes the squared speed: an agent moving at 3 units per second writes 9.
            _anim.SetFloat(Velocity, _nma.velocity.sqrMagnitude);
        }
    }
}
