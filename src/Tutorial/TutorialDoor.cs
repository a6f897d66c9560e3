/*
 * A door whose inner part swings between its starting rotation and a set Euler rotation over one
 * second.
 */
using DG.Tweening;
using UnityEngine;

namespace Tutorial
{
    public class TutorialDoor: MonoBehaviour
    {
        [SerializeField] private Transform innerDoor;
        [SerializeField] private Vector3 targetRotation;
        private Quaternion _initialRotation;

        
        public void Close()
        {
            // Killing the current tween lets a reversed call start from the door's present angle
            // and not fight the earlier swing.
            innerDoor.DOKill();
            innerDoor.DOLocalRotateQuaternion(_initialRotation, 1f).Play();
        }
        public void Open()
        {
            innerDoor.DOKill();
            innerDoor.DOLocalRotate(targetRotation, 1f).Play();
        }

        private void Start()
        {
            // The closed pose is captured at Start, so Close returns to the rotation set up in the
            // scene.
            _initialRotation = innerDoor.localRotation;
        }
    }
}
