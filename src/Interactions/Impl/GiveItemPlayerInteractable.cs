/*
 * Puts a configured item into a configured inventory slot when the player interacts. It passes the
 * slot index straight to PlayerInventory.SetItem, which replaces whatever that slot held.
 */
using Inventory;
using UnityEngine;
using VContainer;

namespace Interactions.Impl
{
    public class GiveItemPlayerInteractable : AbstractPlayerInteractable
    {
        [SerializeField]
        [ItemID]
        [Tooltip("Предмет")]
        private string itemId;

        [SerializeField]
        [Tooltip("Слот предмета (0 - база, 1 - жидкость, 2 - экстра)")]
        private int slot;

        [Inject] private PlayerInventory _inventory;
        
        public override void Interact(Transform player)
        {
            _inventory.SetItem(itemId, slot);
        }
    }
}
