using System.Linq;
using Inventory;
using TMPro;
using UnityEngine;
using VContainer;

namespace Collection
{
    /// <summary>
    /// The collection table's list: Open shows it with one entry per coffee the player has
    /// crafted, Close hides it.
    /// </summary>
    public class CollectionTab : MonoBehaviour
    {
        [SerializeField] private CollectionTable table;
        [SerializeField] private GameObject entryPrefab;
        [SerializeField] private Transform entriesRoot;

        [Inject] private readonly PlayerInventory _inventory;
        [Inject] private readonly ItemsRegistry _items;

        public void Open()
        {
            gameObject.SetActive(true);
            // The list is rebuilt on every open, so coffees crafted since the last visit show up.
            foreach (Transform old in entriesRoot)
                Destroy(old.gameObject);

            foreach (var coffeeId in _inventory.CraftedCoffee)
            {
                var entry = Instantiate(entryPrefab, entriesRoot);
                var hover = entry.GetComponent<HoverChangeCoffee>();
                hover.table = table;
                hover.coffeeId = coffeeId;
                // Free-form coffees are not in the registry and carry the generic mix name.
                ICoffeeData coffee = _items.coffeeRegistry.coffeeList.FirstOrDefault(it => it.coffeeId == coffeeId);
                entry.GetComponentInChildren<TMP_Text>().text = (coffee ?? new ImplCoffeeData(coffeeId, null)).Name;
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
