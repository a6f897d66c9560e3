/*
 * Holds the player's three ingredient slots and a single coffee as string ids, where the literal
 * "null" marks an empty slot. Changing an item removes the old item's attributes and applies the
 * new one's through AttributeCtl. Each change ends in PollInventoryChanges, which resizes the frog
 * cheeks by ingredient count and raises onInventoryChange. A coffee id either names an entry in
 * the coffee registry or, when it has the "__impl/" prefix, lists ingredient ids joined by
 * semicolons. VomitItem drops the coffee if one is held and otherwise the item in the given slot,
 * pausing movement briefly either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Attributes;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Interactions;
using Misc;
using Player;
using UnityEngine;
using UnityEngine.Events;
using VContainer;

namespace Inventory
{
    public class PlayerInventory : MonoBehaviour
    {
        private static readonly int GoVomit = Animator.StringToHash("GoVomit");

        /// <summary>
        /// Fixed at three slots; GetItems and HasItem rely on that count.
        /// </summary>
        private string[] _heldItems = { "null", "null", "null" };
        private string _heldCoffee = "null";
        private int _ingredientCount;
        private PlayerInteractions _interactions;

        public UnityEvent onInventoryChange = new();
        public UnityEvent<int> onPulse = new();
        public UnityEvent onCoffeeAdded = new();
        public UnityEvent onCoffeeTaken = new();

        /// <summary>
        /// Слоты, которые нельзя выблевать.
        /// Нужно для туториала, чтобы игрок не выблевал пре-подготовленный сырок
        /// </summary>
        public HashSet<int> BlockedDropSlots = new();

        [SerializeField]
        public Transform frogCheeks;

        [CoffeeID]
        public HashSet<string> CraftedCoffee = new();

        [Inject] private readonly PlayerMovement _movement;
        [Inject] private readonly ItemsRegistry _items;
        [Inject] private readonly GameStateManager _game;
        [Inject] private readonly Func<CoffeeHotbarController> _coffeeHotbarFactory;

        private void Start()
        {
            PollInventoryChanges();
        }

        public void PollInventoryChanges()
        {
            _ingredientCount = _heldItems.Count(it => it != "null");

            // Cheek scale by ingredient count: one gives 0.69, two 0.75, three 0.9, and none 0,
            // which hides the cheeks.
            var scale = _ingredientCount switch
            {
                1 => 0.69f,
                2 => 0.75f,
                3 => 0.9f,
                _ => 0f,
            };

            // Killing the previous tween lets rapid changes restart from the current scale. The
            // new size starts only after a 0.85 s delay.
            frogCheeks.DOKill();
            frogCheeks.DOScale(Vector3.one * scale, 0.3f)
                .SetDelay(0.85f)
                .Play();

            onInventoryChange.Invoke();
        }

        public void SetCoffee(string id)
        {
            // Replacing one coffee with another raises onCoffeeTaken for the old one before
            // onCoffeeAdded for the new one.
            if (_heldCoffee != "null" && id != "null")
            {
                onCoffeeTaken.Invoke();
            }

            _heldCoffee = id;

            // Clearing the coffee raises onCoffeeTaken once, here.
            if (id == "null")
            {
                onCoffeeTaken.Invoke();
                PollInventoryChanges();
                return;
            }

            // CraftedCoffee keeps every id ever set; repeated ids collapse in the set.
            CraftedCoffee.Add(id);
            PollInventoryChanges();
            onCoffeeAdded.Invoke();
            // The factory is invoked for its effect; its result is not kept.
            _coffeeHotbarFactory();
        }

        public bool HasCoffee()
        {
            return _heldCoffee != "null";
        }

        public ICoffeeData GetCoffee()
        {
            if (_heldCoffee == "null")
                return null;

            // Example: "__impl/a;b" yields ingredients a and b, each looked up in _items.Items.
            if (_heldCoffee.StartsWith("__impl/"))
            {
                var ingredients = _heldCoffee
                    .Replace("__impl/", "")
                    .Split(";")
                    .Select(it => _items.Items[it])
                    .ToList();

                return new ImplCoffeeData(_heldCoffee, ingredients);
            }

            if (_heldCoffee != "null")
            {
                // Looks up the registry by coffeeId and returns null when no entry matches.
                return _items.coffeeRegistry.coffeeList.FirstOrDefault(it => it.coffeeId == _heldCoffee);
            }

            return null;
        }

        /// <summary>
        /// idx must be 0 to 2. The outgoing item's attributes are removed before the incoming
        /// item's are applied, so setting the same id again leaves them balanced.
        /// </summary>
        public void SetItem(string id, int idx)
        {
            if (_heldItems[idx] != "null")
            {
                foreach (var attribute in _items.Items[_heldItems[idx]].attributeMap)
                {
                    AttributeCtl.Instance.RemoveAttribute(attribute);
                }
            }

            if (id != "null")
            {
                foreach (var attribute in _items.Items[id].attributeMap)
                {
                    AttributeCtl.Instance.ApplyAttribute(attribute);
                }
            }

            _heldItems[idx] = id;
            PollInventoryChanges();
        }

        public List<(SingleItemData, int)> GetItems()
        {
            // Pairs each occupied slot with its index. Slots whose id is missing from the registry
            // are also skipped, because GetItem returns null for them.
            return Enumerable.Range(0, 3)
                .Select(it => (GetItem(it), it))
                .Where(it => it.Item1 != null)
                .ToList();
        }

        /// <summary>
        /// Holding a coffee makes every slot count as occupied, and so does any index of 3 or more.
        /// This stops TryAddItem from going past the last slot.
        /// </summary>
        public bool HasItem(int idx) => _heldCoffee != "null" || idx >= 3 || _heldItems[idx] != "null";

        public bool TryAddItem(string item, int idx)
        {
            // Scans upward from idx for the first free slot, stopping at 2. Example: idx 0 with
            // slot 0 full and slot 1 free adds to slot 1, while all three full returns false. With
            // a coffee held, every slot reads as full, so nothing is added.
            var addIdx = idx;
            for (; addIdx < 2; addIdx++)
            {
                if (!HasItem(addIdx))
                    break;
            }

            if (HasItem(addIdx))
                return false;

            SetItem(item, addIdx);
            return true;
        }

        public SingleItemData GetItem(int idx)
        {
            if (_heldItems[idx] != "null")
                return _items.Items.GetValueOrDefault(_heldItems[idx], null);

            return null;
        }

        public void VomitItem(int idx)
        {
            // Nothing happens outside Walking or for a blocked slot. The blocked check applies
            // even when a coffee would be the thing dropped.
            if (_game.State != GameState.Walking || BlockedDropSlots.Contains(idx))
                return;

            // A held coffee is dropped instead of the slot's item, whatever idx is.
            if (_heldCoffee != "null")
            {
                SetCoffee("null");
                _movement.enabled = false;
                _movement.GetComponentInChildren<Animator>().SetTrigger(GoVomit);
                PollInventoryChanges();
                
                // Movement is re-enabled after 0.8 s through a delayed callback.
                StartCoroutine(
                    Misc.Coroutines.Delayed(() => { _movement.enabled = true; }, 0.8f)
                );
                
                return;
            }

            // An empty slot causes no animation and no movement pause.
            if (_heldItems[idx] == "null") return;

            foreach (var attribute in _items.Items[_heldItems[idx]].attributeMap)
            {
                AttributeCtl.Instance.RemoveAttribute(attribute);
            }

            // Listeners receive the item data before the slot is cleared.
            EventBus.Instance.onPlayerThrowItem.Invoke(_items.Items[_heldItems[idx]]);

            _heldItems[idx] = "null";
            _movement.enabled = false;
            _movement.GetComponentInChildren<Animator>().SetTrigger(GoVomit);

            PollInventoryChanges();

            StartCoroutine(
                Misc.Coroutines.Delayed(() => { _movement.enabled = true; }, 0.8f)
            );
        }
    }
}
