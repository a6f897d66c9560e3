/*
 * Lets the player soak in a hot spring. Interact takes control away, and JumpIn flies the player's
 * root along a raised curve to the seat. While the player is seated, a tick event fires about once
 * a second until a Continue press, caught by GatherEscapeStatus, sets the shared escape flag.
 * JumpOut then flies the player back to the position saved at entry, restores rotation, physics
 * and collision, and returns the game to Walking. The saved position and rotation are the state
 * shared between the jump in and the jump out.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using DG.Tweening;
using Input;
using Inventory;
using VContainer;
using Misc;
using Player;
using UnityEngine;
using VContainer.Unity;
using Object = UnityEngine.Object;

namespace Interactions.Impl
{
    public class HotSprings : AbstractPlayerInteractable, ISpecificTipProvider
    {
        [Header("Настройки источников")]
        [SerializeField]
        [Tooltip("Скорость прыжка из и в источник")]
        private float jumpSpeed = 0.8f;

        [SerializeField]
        [Tooltip("Высота на которую жабка прыгает чтобы запрыгнуть сюда и отсюда")]
        private float waterJumpPeakHeight = 4f;

        [SerializeField]
        [Tooltip("Позиция отдыха (здесь жаба будет сидеть в источниках)")]
        private Transform sitPosition;

        [SerializeField]
        [Tooltip("Точка в которую жабка будет смотреть пока сидит")]
        private Transform lookDirection;

        [SerializeField]
        [Tooltip("Частицы всплеска")]
        private ParticleSystem splashParticles;

        private bool _shouldEscape;

        [Inject]
        private readonly EventBus _eventBus;

        [Inject]
        private readonly GameStateManager _game;

        [Inject]
        private readonly GameInput _input;

        private Vector3 _oldPlayerPos;

        private Quaternion _oldPlayerRot;

        [Inject]
        private readonly PlayerInteractions _interactions;

        [Inject]
        private readonly MiscAssets _misc;

        [Inject]
        private readonly AudioManager _audio;

        private static readonly int Jump = Animator.StringToHash("Jump");

        private static readonly int OnGround = Animator.StringToHash("OnGround");

        private static readonly int GoLand = Animator.StringToHash("GoLand");

        public Sprite SpecificTipSprite => _misc.sprites.iconInteractHotSprings;

        protected override void Start()
        {
            Debug.Log(
                $"STARTING HOT SPRINGS {_eventBus} {_game} {_input} {_interactions} {_misc} {_audio}"
            );
            base.Start();
        }

        private void Awake()
        {
        }

        public override void Interact(Transform player)
        {
            // The given transform is a child of the player; its parent is the root that gets
            // moved.
            var playerRoot = player.parent;
            _interactions.Disconnect();
            _game.SwitchState(GameState.Chilling);

            StartCoroutine(JumpIn(playerRoot));
        }

        private IEnumerator JumpIn(Transform player)
        {
            // Saved here so JumpOut can return the player exactly where the soak began, facing the
            // same way.
            _oldPlayerPos = player.position;
            _oldPlayerRot = player.rotation;

            // The player's box collider stays off for the whole soak so it cannot hit the spring's
            // geometry mid-jump, and the body is kinematic so gravity does not pull it off the arc
            // or the seat; JumpOut turns both back.
            player.GetComponentInChildren<BoxCollider>().enabled = false;
            player.GetComponent<Rigidbody>().isKinematic = true;

            var beginPos = player.position;
            var endPos = sitPosition.position;

            // The curve's middle control point sits halfway between the start and the seat, raised
            // by waterJumpPeakHeight, which lifts the arc above both ends.
            var midPos = (endPos + beginPos) / 2;
            midPos = new Vector3(
                midPos.x,
                midPos.y + waterJumpPeakHeight,
                midPos.z
            );

            var playerAnimator = player.GetComponentInChildren<Animator>();
            // GoLand is reset first so a landing trigger left from earlier cannot end the jump
            // animation at once.
            playerAnimator.ResetTrigger(GoLand);
            playerAnimator.SetTrigger(Jump);
            playerAnimator.SetBool(OnGround, false);

            var controlPoints = new List<Vector3>
            {
                beginPos,
                midPos,
                endPos
            };

            var currentTime = 0f;
            // currentTime rises by jumpSpeed per second, so the jump takes about 1/jumpSpeed
            // seconds, 1.25 s at 0.8. The last step can pass 1, and the snap to endPos below lands
            // the player exactly on the seat.
            while (currentTime < 1f)
            {
                currentTime += jumpSpeed * Time.deltaTime;
                player.position = Curves.BezierInterpolate(
                    currentTime,
                    controlPoints
                );

                yield return null;
            }

            splashParticles.Play();
            _audio.PlaySound3D(_misc.audio.splash, transform.position);

            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);

            _eventBus.onPlayerStartHotSprings.Invoke();

            player.position = endPos;
            player.transform.DOLookAt(lookDirection.position, 0.5f).Play();

            StartCoroutine(GatherEscapeStatus());

            var timer = 0f;
            // A tick fires each time more than a second has gathered; resetting to 0 drops the
            // overshoot, so ticks come slightly more than a second apart.
            while (!_shouldEscape)
            {
                timer += Time.deltaTime;
                if (timer > 1f)
                {
                    _eventBus.onPlayerHotSpringsTick.Invoke();
                    timer = 0f;
                }
                yield return null;
            }

            // Cleared so the next soak starts with the flag off.
            _shouldEscape = false;
            yield return JumpOut(player);
        }

        private IEnumerator GatherEscapeStatus()
        {
            // Polls Continue every frame and stops on the first press, leaving the flag set for
            // the soak loop to see.
            while (true)
            {
                _shouldEscape = _input.Continue.WasPressedThisFrame();
                if (_shouldEscape) yield break;

                yield return null;
            }
        }

        private IEnumerator JumpOut(Transform player)
        {
            var beginPos = sitPosition.position;
            var endPos = _oldPlayerPos;

            var midPos = (endPos + beginPos) / 2;
            midPos = new Vector3(
                midPos.x,
                midPos.y + waterJumpPeakHeight,
                midPos.z
            );

            splashParticles.Play();
            _audio.PlaySound3D(_misc.audio.splash, transform.position);

            var playerAnimator = player.GetComponentInChildren<Animator>();
            playerAnimator.ResetTrigger(GoLand);
            playerAnimator.SetTrigger(Jump);
            playerAnimator.SetBool(OnGround, false);

            var controlPoints = new List<Vector3>
            {
                beginPos,
                midPos,
                endPos
            };

            var currentTime = 0f;
            while (currentTime < 1f)
            {
                currentTime += jumpSpeed * Time.deltaTime;
                player.position = Curves.BezierInterpolate(
                    currentTime,
                    controlPoints
                );

                yield return null;
            }

            player.position = endPos;
            player.transform.DORotateQuaternion(_oldPlayerRot, 0.25f).Play();

            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);

            // Collision and physics come back only once the player has landed at the saved spot,
            // and the state returns to Walking last.
            player.GetComponentInChildren<BoxCollider>().enabled = true;
            player.GetComponent<Rigidbody>().isKinematic = false;

            _eventBus.onPlayerStopHotSprings.Invoke();
            _game.SwitchState(GameState.Walking);
        }
    }
}
