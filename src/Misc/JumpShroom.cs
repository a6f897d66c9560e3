/*
 * Launches the player along a spline when the player enters this trigger. While it moves the
 * player, it takes over the rigidbody and animator and plays a sound.
 */
using System.Collections;
using Audio;
using Player;
using UnityEngine;
using UnityEngine.Splines;
using VContainer;

namespace Misc
{
    public class JumpShroom : MonoBehaviour
    {
        [Header("грибочки")] 
        [SerializeField] private SplineContainer spline;
        [SerializeField] private float movementTime;
        
        private static readonly int Jump = Animator.StringToHash("Jump");
        private static readonly int OnGround = Animator.StringToHash("OnGround");
        private static readonly int GoLand = Animator.StringToHash("GoLand");

        [Inject] private readonly PlayerMovement _movement;
        [Inject] private readonly AudioManager _audio;
        [Inject] private readonly MiscAssets _misc;
        
        private float _lastLaunched;
        
        private void Start()
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            StartCoroutine(Launch());
        }

        private IEnumerator Launch()
        {
            // Triggers within 3 seconds of the last launch do nothing. Because _lastLaunched
            // starts at 0, a trigger in the first 3 seconds of play is ignored too.
            if (Time.time - _lastLaunched < 3)
            {
                yield break;
            }

            _lastLaunched = Time.time;
            // A kinematic body ignores physics, so PlayerMovement neither pushes the player nor
            // zeroes its velocity while the spline moves it.
            _movement.GetComponent<Rigidbody>().isKinematic = true;
            var trans = _movement.transform;
            var playerAnimator = trans.GetComponentInChildren<Animator>();
            playerAnimator.ResetTrigger(GoLand);
            playerAnimator.SetTrigger(Jump);
            playerAnimator.SetBool(OnGround, false);
            // A new SplineAnimate is added for each launch and removed once it finishes, so the
            // player carries none between launches.
            var splineAnimate = trans.gameObject.AddComponent<SplineAnimate>();
            splineAnimate.Container = spline;
            splineAnimate.Loop = SplineAnimate.LoopMode.Once;
            splineAnimate.Duration = movementTime;
            splineAnimate.Easing = SplineAnimate.EasingMode.EaseOut;
            splineAnimate.Play();
            _audio.PlaySound3D(_misc.audio.jumpShroom, transform.position);
            // Execution waits here until the spline animation stops playing.
            yield return new WaitUntil(() => !splineAnimate.IsPlaying);
            Destroy(splineAnimate);
            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);
            // Physics is restored only after the landing animation state is set.
            _movement.GetComponent<Rigidbody>().isKinematic = false;
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(transform.position, 0.5f);
        }
    }
}
