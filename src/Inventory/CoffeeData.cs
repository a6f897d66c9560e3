/*
 * Holds one inspector-configured coffee entry (id, display name, description) and builds its
 * bottle visuals from the matching recipe. It does not hold layer data itself. Both visual methods
 * look up the recipe whose result equals coffeeId and collect its up to three non-empty ingredient
 * ids as item data. They then hand that list to a throwaway ImplCoffeeData, which does the actual
 * prefab and material work.
 */
using System.Linq;
using Misc;
using UnityEngine;
using UnityEngine.Serialization;

namespace Inventory
{
    [System.Serializable]
    public class CoffeeData : ICoffeeData
    {
        [Tooltip("Айдишник кофе")] public string coffeeId;

        [Tooltip("Название кофе")] public string coffeeName;

        [Tooltip("Описание кофе")] [TextArea(3, 4)]
        public string coffeeDescription;

        [Tooltip("Опциональный особый префаб для кофе")]
        public GameObject specialBottlePrefab;
        
        public string Id => coffeeId;
        public string Name => coffeeName;

        public string Description => coffeeDescription;

        public GameObject CraftNewPrefab(Transform origin)
        {
            Debug.Log("LOOKING FOR A RECIPE TOWARDS: "+coffeeId);
            // First throws if no recipe produces this coffeeId, so every configured coffee needs a
            // recipe entry.
            var recipe = GameAssetHolder.Recipes.coffeeRecipes.First(it => it.result == coffeeId);
            var items = new string[]
                {
                    recipe.GetItemAt(0), recipe.GetItemAt(1), recipe.GetItemAt(2)
                }.Where(it => it != "").Select(it => GameAssetHolder.Items.Items[it])
                .ToList();
            Debug.Log("FOUND ITEMS "+string.Join(',', items.Select(it => it.id)));
            return new ImplCoffeeData("", items).CraftNewPrefab(origin);
        }

        public void ApplyMaterialsToRenderer(Renderer rd)
        {
            var recipe = GameAssetHolder.Recipes.coffeeRecipes.First(it => it.result == coffeeId);
            var items = new string[]
                {
                    recipe.GetItemAt(0), recipe.GetItemAt(1), recipe.GetItemAt(2)
                }.Where(it => it != "").Select(it => GameAssetHolder.Items.Items[it])
                .ToList();
            // Same recipe lookup as CraftNewPrefab, but recolours an existing renderer instead of
            // spawning a bottle.
            new ImplCoffeeData("", items).ApplyMaterialsToRenderer(rd);
        }
    }
}
