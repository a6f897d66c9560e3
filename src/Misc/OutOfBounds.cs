/*
 * A trigger volume that moves the configured player to a respawn point when any collider tagged
 * Player enters it, then shows a toast.
 */
using UnityEngine;

namespace Misc
{
    public class OutOfBounds: MonoBehaviour
    {
        [SerializeField] private GameObject player;
        [SerializeField] private Transform teleportTo;
        [SerializeField] private ToastController toasts;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            // This moves the serialized player object, not other, so the collider that carries the
            // tag may be a child of that object.
            player.transform.position = teleportTo.position;
            toasts.ShowToast("ой ой ой...");
        }
    }
}
