/*
 * Holds the recipe data: coffee, freezing and whipping recipes serialized in an ItemsRecipeBook
 * asset, plus a coffee recipe built in code from whatever the player holds. Both coffee recipe
 * types answer ResultId, Duration and GetItemAt, where slot 0 is the base and slots 1 and 2 are
 * the additions. PlayerCrafting matches the serialized recipes against the inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.VisualScripting;
using Attributes;
using System;
using System.Linq;
using System.Security;

namespace Inventory
{
	[Serializable]
	public class CoffeeRecipe : ICoffeeRecipe
	{
		[Tooltip("Айди кофе, которое мы получаем")]
		[CoffeeID] public string result;
		[Tooltip("Основа кофе. Может быть ID кофе или же теги (начинаются на #). Вариации перечисляются через запятую")]
		public string baseItem;
		[Tooltip("Дополнение к кофе. Та же система с ID и т.д.")]
		public List<string> additionalItems = new() { "", "" };
		[Tooltip("Время варки")]
		public int durationSeconds;

		public string ResultId => result;
		public int Duration => durationSeconds;

		/// <summary>
		/// Returns the base first, then every additional entry, empty ones included.
		/// </summary>
		public List<string> AllItems()
		{
			List<string> res = new();
			res.Add(baseItem);
			res.AddRange(additionalItems);
			return res;
		}

		/// <summary>
		/// Returns an empty string for a missing entry or for any index outside 0–2 instead of
		/// throwing.
		/// </summary>
		public string GetItemAt(int idx)
		{
			return idx switch
			{
				0 => baseItem,
				1 => additionalItems.Count > 0 ? additionalItems[0] : "",
				2 => additionalItems.Count > 1 ? additionalItems[1] : "",
				_ => "",
			};
        }

		public void SetItemAt(int idx, string item)
		{
			switch (idx)
			{
				case 0: baseItem = item; break;
				// Writes additionalItems[0] directly, so the list must already hold an entry;
				// indexes outside 0–2 are ignored.
				case 1: additionalItems[0] = item; break;
				case 2:
					// An empty slot 1 is kept so the item lands at index 1.
					if (additionalItems.Count == 0)
						additionalItems.Add("");
					// An empty list becomes ["", item], ["a"] becomes ["a", item], and with two or
					// more entries index 1 is replaced.
					if (additionalItems.Count < 2)
						additionalItems.Add(item);
					else
						additionalItems[1] = item;
					break;
			}
        }
    }

	public class ImplCoffeeRecipe : ICoffeeRecipe
	{
		/// <summary>
		/// The result ID is "__impl/" followed by the ingredient IDs joined with ";", so milk and
		/// ice give "__impl/milk;ice". GetItemAt reads by list position, not by the int stored in
		/// each pair.
		/// </summary>
		public ImplCoffeeRecipe(List<(SingleItemData, int)> ingredients, int duration)
		{
			_ingredients = ingredients;
			_result = "__impl/" + string.Join(";", ingredients.Select(it => it.Item1.id));
			_duration = duration;
		}
		
		string _result;
		int _duration;
		List<(SingleItemData, int)> _ingredients;

		public string ResultId => _result;
		public int Duration => _duration;

		public string GetItemAt(int idx)
		{
			return idx < _ingredients.Count ? _ingredients[idx].Item1.id : "";
		}
	}

	[Serializable]
	public class RefrigerateRecipe
	{
		[Tooltip("Исходный предмет")]
		[ItemID] public string from;
		[Tooltip("Получаемый предмет")]
		[ItemID] public string to;

		/// <summary>
		/// PlayerCrafting counts this one unit per fridge tick; the mix duration is counted the
		/// same way per mixer tick.
		/// </summary>
		[Tooltip("Сколько секунд нужно для заморозки")]
		public int durationSeconds;
	}

	[Serializable]
	public class MixRecipe
	{
		[Tooltip("Исходный предмет")]
		[ItemID] public string from;
		[Tooltip("Получаемый предмет")]
		[ItemID] public string to;

		[Tooltip("Сколько секунд нужно для взбивания")]
		public int durationSeconds;
	}

	[Serializable]
	[CreateAssetMenu(menuName = "Жабки/Список рецептов", fileName = "RecipeBook")]
	public class ItemsRecipeBook : ScriptableObject
	{
		[Tooltip("Список предметов которые замерзают")]
		public List<RefrigerateRecipe> refrigeratedItems;

		[Tooltip("Список предметов которые взбиваются")]
		public List<MixRecipe> mixedItems;

		[Tooltip("Список рецептов кофе")]
		public List<CoffeeRecipe> coffeeRecipes;
	}
}
