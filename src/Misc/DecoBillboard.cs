/*
 * Turns a decoration about the vertical axis only, so it faces away from the camera while staying
 * upright, and skips the turn when the camera is far away.
 */
using UnityEngine;

namespace Misc
{
    public class DecoBillboard : MonoBehaviour
    {
        private Camera _mainCamera;
        
        private void Start()
        {
            _mainCamera = Camera.main;
        }

        private void Awake()
        {
            GetComponentInChildren<Renderer>().SetPropertyBlock(new MaterialPropertyBlock());
        }

        private void Update()
        {
            // A squared distance of 250 is about 15.8 units, and beyond that the last rotation is
            // kept.
            if ((_mainCamera.transform.position - transform.position).sqrMagnitude > 250)
            {
                return;
            }
            Vector3 angles = Quaternion.LookRotation(transform.position - _mainCamera.transform.position).eulerAngles;
            // Only the yaw is kept, so the object never tilts toward a camera above or below it.
            transform.rotation = Quaternion.Euler(0, angles.y, 0);
        }
    }
}
