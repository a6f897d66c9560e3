/*
 * Component beside a PlayerInput that looks up the game's named actions once and exposes them as
 * properties for other components to read.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Input
{
    [RequireComponent(typeof(PlayerInput))]
    public class GameInput : MonoBehaviour
    {
        private PlayerInput _input;

        public InputAction Move { get; private set; }

        public InputAction Look { get; private set; }

        public InputAction Interact { get; private set; }

        public InputAction Jump { get; private set; }

        public InputAction Zoom { get; private set; }

        public InputAction ZoomEnable { get; private set; }

        public InputAction Continue { get; private set; }

        public InputAction HotbarScroll { get; private set; }

        public InputAction Cancel { get; private set; }

        public InputAction Throw { get; private set; }

        /// <summary>
        /// The properties stay null until this runs, and FindAction yields null for any name the
        /// action asset lacks, so each property depends on an action of exactly that name existing.
        /// </summary>
        private void Awake()
        {
            _input = GetComponent<PlayerInput>();
            Move = _input.actions.FindAction("Move");
            Look = _input.actions.FindAction("Look");
            Interact = _input.actions.FindAction("Interact");
            Jump = _input.actions.FindAction("Jump");
            Zoom = _input.actions.FindAction("Zoom");
            ZoomEnable = _input.actions.FindAction("ZoomEnable");
            Continue = _input.actions.FindAction("Continue");
            HotbarScroll = _input.actions.FindAction("HotbarScroll");
            Cancel = _input.actions.FindAction("Cancel");
            Throw = _input.actions.FindAction("Throw");
        }
    }
}
