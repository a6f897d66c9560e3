/*
 * Copies asset, recipe and item references set in the inspector into static properties for global
 * access.
 */
using Inventory;
using UnityEngine;

namespace Misc
{
    public class GameAssetHolder : MonoBehaviour
    {
        [SerializeField] private MiscAssets assets;
        [SerializeField] private ItemsRecipeBook recipes;
        [SerializeField] private ItemsRegistry items;
        
        public static MiscAssets Assets { get; private set; }
        public static ItemsRecipeBook Recipes { get; private set; }
        public static ItemsRegistry Items { get; private set; }     
        
        /// <summary>
        /// The static properties stay null until this Awake runs, and they point to the last holder
        /// to wake.
        /// </summary>
        private void Awake()
        {
            Assets = assets;
            Recipes = recipes;
            Items = items;
        }
    }
}
