/*
 * Locks and hides the cursor, then each frame while walking sets this transform's yaw to the
 * camera's. PlayerMovement uses it as the frame for movement input.
 */
using UnityEngine;

namespace Player
{
    public class PlayerOrientation : MonoBehaviour
    {
        [SerializeField] private Camera mainCamera;
        [SerializeField] private GameStateManager game;
        
        private float _rotation;

        private void Start()
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        private void LateUpdate()
        {
            // Outside the Walking state the orientation keeps its last heading.
            if (game.State != GameState.Walking)
            {
                return;
            }

            Vector3 angles = Quaternion.LookRotation(mainCamera.transform.forward).eulerAngles;
            // The pitch of the camera is dropped, so forward stays level even when the camera
            // looks down.
            transform.rotation = Quaternion.Euler(0, angles.y, 0);
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawRay(transform.position, transform.forward);
        }
    }
}
