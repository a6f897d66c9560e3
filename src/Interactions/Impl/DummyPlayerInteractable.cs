/*
 * Concrete interactable with only the base behaviour, which logs a message on interaction.
 */
using UnityEngine;

namespace Interactions.Impl
{
    public class DummyPlayerInteractable : AbstractPlayerInteractable
    {
        
    }
}
