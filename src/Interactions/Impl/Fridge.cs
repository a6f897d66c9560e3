/*
 * Lets the player jump into a fridge, sit there while a tick event fires about once per second,
 * and jump back out when the Continue input is pressed. Interact clears the player's current
 * interaction and tip, switches the game to the Chilling state and starts JumpIn. JumpIn saves the
 * player's pose, turns off the player's collider and physics, and moves the player along a
 * three-point Bezier arc to the sit position. It then waits on the _shouldEscape flag set by
 * GatherEscapeStatus and finishes with JumpOut. JumpOut flies back along a mirrored arc, restores
 * collider and physics, and returns the state to Walking.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Input;
using Misc;
using Player;
using UnityEngine;
using UnityEngine.Serialization;
using VContainer;

namespace Interactions.Impl
{
    public class Fridge : AbstractPlayerInteractable, ISpecificTipProvider
    {
        /// <summary>
        /// Animator parameter hashes, used by both the jump-in and jump-out sequences on the
        /// player's animator.
        /// </summary>
        private static readonly int Jump = Animator.StringToHash("Jump");
        private static readonly int OnGround = Animator.StringToHash("OnGround");
        private static readonly int GoLand = Animator.StringToHash("GoLand");

        [SerializeField]
        [Tooltip("Позиция отдыха (здесь жаба будет сидеть)")]
        private Transform sitPosition;
        
        [SerializeField]
        [Tooltip("Точка в которую жабка будет смотреть пока сидит")]
        private Transform lookDirection;

        [Header("Настройки холодильника")]
        [SerializeField]
        [Tooltip("Скорость прыжка из и в холодильник")]
        private float jumpSpeed = 0.8f;

        [FormerlySerializedAs("waterJumpPeakHeight")] [SerializeField]
        [Tooltip("Высота на которую жабка прыгает чтобы запрыгнуть сюда и отсюда")]
        private float jumpPeakHeight = 4f;

        [SerializeField]
        [Tooltip("Аниматор холодильника")]
        private Animator animator;

        [SerializeField]
        [Tooltip("Коллайдер холодильника")]
        private BoxCollider fridgeCollider;
    
        /// <summary>
        /// Written by GatherEscapeStatus and polled by the wait loop in JumpIn. It is reset to
        /// false before jumping out so the next visit waits again.
        /// </summary>
        private bool _shouldEscape;

        /// <summary>
        /// Player pose before entering. JumpOut lands at this position and turns back to this
        /// rotation.
        /// </summary>
        private Vector3 _oldPlayerPos;
        private Quaternion _oldPlayerRot;

        /// <summary>
        /// The tip sprite supplied through ISpecificTipProvider, read from the injected MiscAssets.
        /// </summary>
        public Sprite SpecificTipSprite => _misc.sprites.iconInteractFreezer;

        [Inject] private readonly EventBus _eventBus;
        [Inject] private readonly GameStateManager _game;
        [Inject] private readonly GameInput _input;
        [Inject] private readonly PlayerInteractions _interactions;
        [Inject] private readonly MiscAssets _misc;
        
        public override void Interact(Transform player)
        {
            var playerRoot = player.parent; //parent is outer container, player is inner
            _interactions.Disconnect();
            _game.SwitchState(GameState.Chilling);
            StartCoroutine(JumpIn(playerRoot));
        }

        private IEnumerator JumpIn(Transform player)
        {
            // Stays off for the whole stay so the fridge does not block the arc. JumpOut turns it
            // back on as its very last step.
            fridgeCollider.enabled = false;
            
            _oldPlayerPos = player.position;
            _oldPlayerRot = player.rotation;
            
            player.GetComponentInChildren<BoxCollider>().enabled = false;
            
            // Физику не используем, чтобы по дороге не цепляться ни за какие коллайдеры.
            player.GetComponent<Rigidbody>().isKinematic = true;
            
            animator.Play("FridgeOpen");
            
            var startPos = player.position;
            var endPos = sitPosition.position;
            
            // The peak sits jumpPeakHeight above the midpoint of start and end. Example: start
            // (0,0,0), end (2,1,0) and height 4 give a peak of (1,4.5,0).
            var peakPos = (endPos + startPos) / 2f;
            peakPos = new Vector3(peakPos.x, peakPos.y + jumpPeakHeight, peakPos.z);
            
            var playerAnimator = player.GetComponentInChildren<Animator>();
            playerAnimator.ResetTrigger(GoLand);
            playerAnimator.SetTrigger(Jump);
            playerAnimator.SetBool(OnGround, false);
            
            var controlPoints = new List<Vector3> {
                startPos,
                peakPos,
                endPos
            };
            
            // t grows by jumpSpeed per second, so the arc takes about 1/jumpSpeed seconds (0.8
            // gives about 1.25 s). The last step can push t past 1, which is why the position is
            // snapped to endPos after the loop.
            var t = 0f;
            while (t < 1f) {
                t += jumpSpeed * Time.deltaTime; 
                player.position = Curves.BezierInterpolate(t, controlPoints);
                yield return null;
            }
            
            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);
            
            player.position = endPos;
            player.transform.DOLookAt(lookDirection.position, 0.5f).Play();

            animator.Play("FridgeClose");
            
            // GatherEscapeStatus runs as a separate coroutine and stops once it sets the flag. The
            // loop below polls that flag every frame.
            StartCoroutine(GatherEscapeStatus());
            // tick accumulates frame time and raises onPlayerRefrigerateTick once it exceeds 1
            // second. It then restarts from zero, so any excess time is dropped.
            var tick = 0f;
            while (!_shouldEscape)
            {
                tick += Time.deltaTime;
                if (tick > 1)
                {
                    _eventBus.onPlayerRefrigerateTick.Invoke();
                    tick = 0f;
                }
                
                yield return null;
            }
            _shouldEscape = false;

            // Yielding the nested coroutine keeps JumpIn running until JumpOut has finished.
            yield return JumpOut(player);
        }
        
        private IEnumerator GatherEscapeStatus()
        {
            while (true)
            {
                // Overwritten every frame, so it becomes true only in the frame Continue was
                // pressed. The coroutine exits right after, leaving the flag true until JumpIn
                // resets it.
                _shouldEscape = _input.Continue.WasPressedThisFrame();
                
                if (_shouldEscape)
                    yield break;
                
                yield return null;
            }
        }

        private IEnumerator JumpOut(Transform player)
        {
            var startPos = sitPosition.position;
            var endPos = _oldPlayerPos;

            var peakPos = (endPos + startPos) / 2f;
            peakPos = new Vector3(peakPos.x, peakPos.y + jumpPeakHeight, peakPos.z);
            
            animator.Play("FridgeOpen");
            
            var playerAnimator = player.GetComponentInChildren<Animator>();
            playerAnimator.ResetTrigger(GoLand);
            playerAnimator.SetTrigger(Jump);
            playerAnimator.SetBool(OnGround, false);
            
            var controlPoints = new List<Vector3> {
                startPos,
                peakPos,
                endPos
            };
            
            var t = 0f;
            while (t < 1f) {
                t += jumpSpeed * Time.deltaTime; 
                player.position = Curves.BezierInterpolate(t, controlPoints);
                yield return null;
            }
            
            playerAnimator.SetTrigger(GoLand);
            playerAnimator.SetBool(OnGround, true);
            
            player.position = endPos;
            // Only the rotation is tweened back; the position was already snapped to the saved
            // one.
            player.transform.DORotateQuaternion(_oldPlayerRot, 0.25f).Play();

            player.GetComponentInChildren<BoxCollider>().enabled = true;

            player.GetComponent<Rigidbody>().isKinematic = false;
            
            animator.Play("FridgeClose");
            
            _eventBus.onPlayerStopRefrigerate.Invoke();
            // Returning to Walking lets PlayerInteractions handle interact input again.
            _game.SwitchState(GameState.Walking);
            
            fridgeCollider.enabled = true;
        }
    }
}
