/*
 * Contract for objects the player can use: a TipPoint transform, and Interact, which receives the
 * player's transform.
 */
using UnityEngine;

namespace Interactions
{
    public interface IPlayerInteractable
    {
        Transform TipPoint { get; }
        void Interact(Transform player);
    }
}
