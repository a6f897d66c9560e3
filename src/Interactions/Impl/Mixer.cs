/*
 * Lets the player sit in a mixer. Interact takes control away, and JumpIn opens the mixer, flies
 * the player's root along a raised curve to the seat, then closes the mixer and starts cooking.
 * While cooking, a tick event fires about once a second until a Continue press, caught by
 * GatherEscapeStatus, sets the shared escape flag. JumpOut stops the cooking, waits, flies the
 * player back to the position saved at entry and restores rotation, physics, collision and the
 * Walking state. The mixer's own collider is off from the start of JumpIn until the very end of
 * JumpOut.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Input;
using Inventory;
using Misc;
using Player;
using UnityEngine;
using UnityEngine.Serialization;
using VContainer;
using Object = UnityEngine.Object;

namespace Interactions.Impl
{
    public class Mixer : AbstractPlayerInteractable, ISpecificTipProvider
    {
        [Header("Настройки миксера")]
        [SerializeField]
        [Tooltip("Скорость прыжка из и в миксер")]
        private float jumpSpeed = 0.8f;

        /// <summary>
        /// Values saved under the field name waterJumpPeakHeight still load into this field.
        /// </summary>
        [FormerlySerializedAs("waterJumpPeakHeight")]
        [SerializeField]
        [Tooltip("Высота на которую жабка прыгает чтобы запрыгнуть сюда и отсюда")]
        private float jumpPeakHeight = 4f;

        [SerializeField]
        [Tooltip("Позиция отдыха (здесь жаба будет сидеть)")]
        private Transform sitPosition;

        [SerializeField]
        [Tooltip("Точка в которую жабка будет смотреть пока сидит")]
        private Transform lookDirection;

        private static readonly int StopCooking = Animator.StringToHash("StopCooking");

        private static readonly int GoIdle = Animator.StringToHash("GoIdle");

        private static readonly int GoSpin = Animator.StringToHash("GoSpin");

        [SerializeField]
        [Tooltip("Аниматор миксера")]
        private Animator animator;

        [SerializeField]
        [Tooltip("Коллайдер миксера")]
        private Collider mixerCollider;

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

        public Sprite SpecificTipSprite => _misc.sprites.iconInteractMixer;

        private static readonly int Jump = Animator.StringToHash("Jump");

        private static readonly int OnGround = Animator.StringToHash("OnGround");

        private static readonly int GoLand = Animator.StringToHash("GoLand");

        public override void Interact(Transform player)
        {
            // The given transform is a child of the player; its parent is the root that is moved.
            var playerRoot = player.parent;
            _interactions.Disconnect();
            _game.SwitchState(GameState.Chilling);

            StartCoroutine(JumpIn(playerRoot));
        }

        private IEnumerator JumpIn(Transform player)
        {
            mixerCollider.enabled = false;

            // Saved so JumpOut can return the player to the same spot and facing.
            _oldPlayerPos = player.position;
            _oldPlayerRot = player.rotation;

            // The player's box collider stays off and its body kinematic for the whole stay, so
            // neither collisions nor gravity pull it off the arc or the seat.
            player.GetComponentInChildren<BoxCollider>().enabled = false;
            player.GetComponent<Rigidbody>().isKinematic = true;

            animator.Play("MixerOpen");

            var beginPos = player.position;
            var endPos = sitPosition.position;

            var midPos = (endPos + beginPos) / 2;
            midPos = new Vector3(
                midPos.x,
                midPos.y + jumpPeakHeight,
                midPos.z
            );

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
            // The jump lasts about 1/jumpSpeed seconds, 1.25 s at 0.8. currentTime can end just
            // past 1, and the snap to endPos puts the player exactly on the seat.
            while (currentTime < 1f)
            {
                currentTime += jumpSpeed * Time.deltaTime;
                player.position = Curves.BezierInterpolate(
                    currentTime,
                    controlPoints
                );

                yield return null;
            }

            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);

            player.position = endPos;
            player.transform.DOLookAt(lookDirection.position, 0.5f).Play();

            animator.Play("MixerClose");
            // The 0.5 s wait lets the close play before cooking starts and the player begins
            // spinning.
            yield return new WaitForSeconds(0.5f);

            animator.Play("MixerCook");
            player.GetComponentInChildren<Animator>().SetTrigger(GoSpin);

            StartCoroutine(GatherEscapeStatus());

            var timer = 0f;
            // A tick fires each time more than a second has gathered; the reset drops the
            // overshoot, so ticks come slightly more than a second apart.
            while (!_shouldEscape)
            {
                timer += Time.deltaTime;
                if (timer > 1f)
                {
                    _eventBus.onPlayerMixerTick.Invoke();
                    timer = 0f;
                }
                yield return null;
            }

            // Cleared so the next use starts with the flag off.
            _shouldEscape = false;
            yield return JumpOut(player);
        }

        private IEnumerator GatherEscapeStatus()
        {
            // Checks Continue every frame and ends on the first press, leaving the flag set for
            // the loop in JumpIn.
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
                midPos.y + jumpPeakHeight,
                midPos.z
            );

            // Cooking stops and the player goes idle; the 0.8 s wait lets those animations play
            // before the jump out.
            animator.SetTrigger(StopCooking);
            var playerAnimator = player.GetComponentInChildren<Animator>();
            playerAnimator.SetTrigger(GoIdle);
            yield return new WaitForSeconds(0.8f);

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

            // Collision, physics, the Walking state and finally the mixer's collider come back
            // only once the player has landed at the saved spot.
            player.GetComponentInChildren<BoxCollider>().enabled = true;

            player.GetComponent<Rigidbody>().isKinematic = false;

            animator.Play("MixerClose");

            _eventBus.onPlayerStopMixer.Invoke();
            _game.SwitchState(GameState.Walking);

            mixerCollider.enabled = true;
        }
    }
}
