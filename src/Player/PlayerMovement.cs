/*
 * Drives the player's rigidbody from input. Update checks the ground, reads input, applies the
 * jump, caps speed, speeds up falling, sets drag and updates the animator. FixedUpdate then pushes
 * the body toward the input direction, relative to the orientation transform, and plays footsteps.
 * All of this runs only in the Walking state. Outside it the body is stopped, unless something
 * else, such as a jump shroom, has made it kinematic.
 */
using System.Collections;
using Audio;
using Input;
using Misc;
using UnityEngine;
using VContainer;

namespace Player
{
    [RequireComponent(typeof(Rigidbody))]
    public class PlayerMovement : MonoBehaviour
    {
        [Header("Movement configuration")] [SerializeField]
        [Tooltip("Скорость передвижения игрока")]
        public float moveSpeed = 6;

        [SerializeField] [Tooltip("Максимальная скорость жабки")]
        public float maxSpeed = 9;
        
        [SerializeField]
        [Tooltip("Вектор по которому прыгает игрок. Задает только направление, а не силу")]
        private Vector2 jumpVector;
        
        [SerializeField] [Tooltip("Сила с которой игрок прыгает")]
        public float jumpForce = 15;
        
        [SerializeField] [Tooltip("Кулдаун прыжка игрока")]
        public float jumpCooldown = 1;
        
        [SerializeField] [Tooltip("Скорость поворота жабки")]
        private float rotationSpeed = 2;
        
        [SerializeField] [Tooltip("Замедление по земле")]
        public float groundDrag = 8;
        
        [SerializeField] [Tooltip("Замедление в воздухе")]
        private float airDrag = 6;
        
        [SerializeField] [Tooltip("Сила которая будет тащить жабку вниз при достижении максимальной высоты")]
        public float peakGravity = 8;

        [SerializeField] [Tooltip("Максимальная скорость падения жабки")]
        public float maxFallingSpeed = 25;

        [SerializeField] private float stepDelay = 0.2f;
        
        [Header("Movement-related")]
        [SerializeField] [Tooltip("Объект поворота игрока в мире")]
        private Transform orientation;
        
        [SerializeField] [Tooltip("Аниматор жабки")]
        private Animator animator;
        
        [SerializeField] [Tooltip("Маска слоя для земли (чтобы игрок мог прыгать и тд)")]
        private LayerMask groundMask;
        
        [SerializeField]
        public float groundDistance = 1.1f;
        
        [Inject] private readonly GameInput _input;
        [Inject] private readonly GameStateManager _game;
        [Inject] private readonly AudioManager _audio;
        [Inject] private readonly MiscAssets _misc;
        [Inject] private readonly EventBus _events;
        
        private Rigidbody _rb;
        private GatheredInput _gatheredInput;
        private bool _isGrounded;
        private Coroutine _jumpResetCoroutine;
        /// <summary>
        /// Cleared when a jump fires and set again jumpCooldown seconds later by ResetJumpCooldown.
        /// </summary>
        private bool _canJump = true;
        /// <summary>
        /// Time of the last footstep sound, which spaces out footsteps by stepDelay.
        /// </summary>
        private float _lastStepTime;
        
        private static readonly int Velocity = Animator.StringToHash("Velocity");
        private static readonly int Jump = Animator.StringToHash("Jump");
        private static readonly int GoLand = Animator.StringToHash("GoLand");
        private static readonly int OnGround = Animator.StringToHash("OnGround");
        
        /// <summary>
        /// Input read once per Update and reused by FixedUpdate, so both act on the same frame's
        /// values.
        /// </summary>
        private struct GatheredInput
        {
            public bool ShouldMove;
            public Vector2 Movement;
            public bool Jump;
        }

        private void Start()
        {
            _rb = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            // Outside Walking the player is held still. Kinematic bodies are skipped, for example
            // while JumpShroom moves the player along a spline.
            if (_game.State != GameState.Walking)
            {
                animator.SetFloat(Velocity, 0);
                if (!_rb.isKinematic)
                {
                    _rb.linearVelocity = Vector3.zero;
                }

                return;
            }

            // The ground check must run before GatherInput, because a jump is only accepted while
            // _isGrounded is true.
            GroundCheck();

            GatherInput();
            DoJump();
            LimitSpeed();
            SpeedupFalling();

            // Ground and air use different drag, so the player slows down differently on land and
            // while airborne.
            _rb.linearDamping = _isGrounded ? groundDrag : airDrag;

            ApplyAnimations();

            if (_gatheredInput.ShouldMove)
            {
                _events.onPlayerMove.Invoke();   
            }
        }

        private void ApplyAnimations()
        {
            animator.SetFloat(Velocity, _rb.linearVelocity.magnitude);
            if (_gatheredInput.Jump)
            {
                animator.SetTrigger(Jump);
            }
        }

        private void SpeedupFalling()
        {
            // Extra downward force is added only while airborne and already descending, which
            // shortens the fall after the peak of a jump.
            if (!_isGrounded && _rb.linearVelocity.y < 0)
            {
                _rb.AddForce(new Vector3(0, -peakGravity, 0), ForceMode.Force);
            }

            // Downward speed is clamped at maxFallingSpeed. Horizontal speed and upward speed are
            // left as they are.
            if (_rb.linearVelocity.y < -maxFallingSpeed)
            {
                _rb.linearVelocity = new Vector3(_rb.linearVelocity.x, -maxFallingSpeed, _rb.linearVelocity.z);
            }
        }

        private void LimitSpeed()
        {
            var flatVel = new Vector3(_rb.linearVelocity.x, 0f, _rb.linearVelocity.z);
            // When the horizontal speed goes above maxSpeed, it is set to moveSpeed, not to
            // maxSpeed. With the defaults, a flat speed of 10 is above 9, so it drops to 6.
            // Vertical speed is kept.
            if (flatVel.sqrMagnitude > maxSpeed * maxSpeed)
            {
                var limitedVel = flatVel.normalized * moveSpeed;
                _rb.linearVelocity = new Vector3(limitedVel.x, _rb.linearVelocity.y, limitedVel.z);
            }
        }

        private void FixedUpdate()
        {
            ApplyMovement();
        }
        
        private void ApplyMovement()
        {
            if (_game.State != GameState.Walking)
            {
                return;
            }

            if (_gatheredInput.ShouldMove)
            {
                // Input y maps to orientation forward and input x maps to orientation right. The
                // result is normalised, so diagonal movement is no faster.
                Vector3 targetVector = (orientation.forward * _gatheredInput.Movement.y + orientation.right * _gatheredInput.Movement.x).normalized;
                _rb.AddForce(moveSpeed * targetVector, ForceMode.Force);
                
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the turn rate
                // follows the physics rate.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetVector), Time.deltaTime * rotationSpeed);

                // A footstep plays at most once every stepDelay seconds, and only while the player
                // is grounded.
                if (Time.time - _lastStepTime > stepDelay && _isGrounded)
                {
                    _lastStepTime = Time.time;
                    _audio.PlaySound3D(_misc.audio.footsteps, transform.position);
                }
            }
        }

        private void DoJump()
        {
            if (_gatheredInput.Jump && _canJump)
            {
                // Only the y component of jumpVector scales the impulse, and the impulse points
                // along orientation.up.
                _rb.AddForce(jumpVector.y * jumpForce * orientation.up, ForceMode.Impulse);
                _canJump = false;
                // Any earlier cooldown is stopped, so only one reset coroutine is ever pending.
                if (_jumpResetCoroutine != null)
                {
                    StopCoroutine(_jumpResetCoroutine);
                }

                _jumpResetCoroutine = StartCoroutine(ResetJumpCooldown());
                animator.SetTrigger(Jump);
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(orientation.forward), Time.deltaTime * rotationSpeed);
                
                _events.onPlayerJump.Invoke();
            }
        }

        private IEnumerator ResetJumpCooldown()
        {
            yield return new WaitForSeconds(jumpCooldown);
            _canJump = true;
            // A jump trigger still pending when the cooldown ends is cleared, so it will not fire
            // later.
            animator.ResetTrigger(Jump);
        }

        private void GroundCheck()
        {
            var oldGround = _isGrounded;
            // The sphere of radius 0.2 starts 1 unit above the pivot and moves down groundDistance
            // units. With 1.1, its centre stops 0.1 below the pivot.
            _isGrounded = Physics.SphereCast(new Ray(transform.position + Vector3.up, Vector3.down), 0.2f, groundDistance, groundMask);
            
           animator.SetBool(OnGround, _isGrounded);
           // GoLand fires only on the frame the player changes from airborne to grounded.
           if (!oldGround && _isGrounded)
           { 
               animator.SetTrigger(GoLand);
           } else if (!_isGrounded)
           {
               // While airborne, pending land and jump triggers are cleared, so they cannot fire
               // late.
               animator.ResetTrigger(GoLand);
               animator.ResetTrigger(Jump);
           }
        }
        
        private void GatherInput()
        {
            _gatheredInput = new()
            {
                ShouldMove = _input.Move.IsPressed(),
                Movement = _input.Move.ReadValue<Vector2>(),
                Jump = _input.Jump.triggered && _isGrounded
            };
        }
    }
}
