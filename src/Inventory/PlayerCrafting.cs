/*
 * Runs crafting on the player's inventory in response to event-bus ticks. Mixer and fridge ticks
 * advance a per-slot counter for each held item that matches a whip or freeze recipe, and swap the
 * item once the counter reaches the recipe's duration; the matching stop event clears those
 * counters. Hot springs picks a coffee recipe from the three slots once at start, and each later
 * tick advances it; on completion the slots are emptied and the player gets the coffee.
 * IngredientMatches holds the ID, tag and variant rules shared by all three.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using VContainer;

namespace Inventory
{
	public class PlayerCrafting : MonoBehaviour
	{
		[Inject] private readonly PlayerInventory _inventory;
		[Inject] private readonly Misc.EventBus _events;
		[Inject] private readonly CoffeeRegistry _coffee;
		[Inject] private readonly ItemsRecipeBook _recipes;

		/// <summary> Called in order to make this class connect to all events </summary>
		public void Start()
		{
			_events.onPlayerMixerTick.AddListener(MixerCheck);
			_events.onPlayerStopMixer.AddListener(() => { _mixerProgress.Clear(); });
			_events.onPlayerRefrigerateTick.AddListener(FridgeCheck);
			_events.onPlayerStopRefrigerate.AddListener(() => { _fridgeProgress.Clear(); });
			_events.onPlayerStartHotSprings.AddListener(HotSpringsPrepare);
			_events.onPlayerHotSpringsTick.AddListener(HotSpringsProgress);
		}

		/// <summary>
		/// Ticks spent per inventory slot. The count is keyed by slot, so an item swapped into a
		/// slot continues that slot's count.
		/// </summary>
		Dictionary<int, int> _mixerProgress = new();
		private void MixerCheck()
		{
			foreach (var (item, slot) in _inventory.GetItems())
			{
				var recipe = _recipes.mixedItems.FirstOrDefault(it => IngredientMatches(item.id, it.from));
				if (recipe != null)
				{
					_mixerProgress.TryAdd(slot, 0);
					// With durationSeconds 3, ticks 1 and 2 pulse the slot and tick 3 converts it;
					// a duration of 0 or 1 converts on the first tick.
					_mixerProgress[slot] += 1;

					if (_mixerProgress[slot] >= recipe.durationSeconds)
					{
						_inventory.SetItem(recipe.to, slot);
						_mixerProgress.Remove(slot);
					}
					else
					{
						_inventory.onPulse.Invoke(slot);
					}
				}
			}
		}

		/// <summary>
		/// Counts the same way as the mixer but is kept apart, so each stop event clears only its
		/// own progress.
		/// </summary>
		Dictionary<int, int> _fridgeProgress = new();
		private void FridgeCheck()
		{
			foreach (var (item, slot) in _inventory.GetItems())
			{
				var recipe = _recipes.refrigeratedItems.FirstOrDefault(it => IngredientMatches(item.id, it.from));
				if (recipe != null)
				{
					_fridgeProgress.TryAdd(slot, 0);
					_fridgeProgress[slot] += 1;

					if (_fridgeProgress[slot] >= recipe.durationSeconds)
					{
						_inventory.SetItem(recipe.to, slot);
						_fridgeProgress.Remove(slot);
					}
					else
					{
						_inventory.onPulse.Invoke(slot);
					}
				}
			}
		}

		ICoffeeRecipe _selectedRecipe;
		int _brewProgress;
		private void HotSpringsPrepare()
		{
			// Recipes with more additional items (empty entries not counted) are tried first, so a
			// specific recipe wins over a less specific one.
			ICoffeeRecipe recipe = _recipes.coffeeRecipes
				.OrderByDescending(it => it.additionalItems.Count(item => !string.IsNullOrEmpty(item)))
				.FirstOrDefault(it =>
				{
					// Empty slots are compared as the string "null", which only an empty or "null"
					// entry accepts.
					var baseMatches = IngredientMatches(_inventory.GetItem(0)?.id ?? "null", it.baseItem);
					var held = new string[] { _inventory.GetItem(1)?.id ?? "null", _inventory.GetItem(2)?.id ?? "null" };
					var want = new string[] { it.additionalItems.Count > 0 ? it.additionalItems[0] : "", it.additionalItems.Count > 1 ? it.additionalItems[1] : "" };
					// The two additions may sit in either slot, so held [ice, syrup] matches want
					// [syrup, ice].
					var additionalMatches = (IngredientMatches(held[0], want[0]) && IngredientMatches(held[1], want[1])) ||
											(IngredientMatches(held[1], want[0]) && IngredientMatches(held[0], want[1]));
					return baseMatches && additionalMatches;
				});

			// With no match and at least two items held, an improvised recipe taking 4 ticks is
			// used. Otherwise no recipe is set and later ticks do nothing.
			if (recipe == null && _inventory.GetItems().Count >= 2)
			{
				recipe = new ImplCoffeeRecipe(_inventory.GetItems(), 4);
			}

			_selectedRecipe = recipe;
			_brewProgress = 0;
		}

		/// <summary>
		/// An empty need matches anything. "#milk" matches any ID containing "milk", ignoring case;
		/// this checks the ID, not the item's tags field. Anything else is an ID compared without
		/// case.
		/// </summary>
		private bool IngredientMatches(string has, string need)
		{
			if (string.IsNullOrEmpty(need) || (has == "null" && need == "null"))
				return true;
			// Variants are listed with commas; any one of them matches.
			if (need.Contains(','))
				return need.Split(',').Any(variant => IngredientMatches(has, variant.Trim()));
			if (need.StartsWith("#"))
				return has.ToLower().Contains(need[1..].ToLower());
			return string.Equals(has, need, System.StringComparison.CurrentCultureIgnoreCase);
		}


		private void HotSpringsProgress()
		{
			if (_selectedRecipe == null)
				return;

			_brewProgress++;

			if (_brewProgress >= _selectedRecipe.Duration)
			{
				// The slots are emptied before the coffee is set, and the counter resets so the
				// next prepare starts from zero.
				_inventory.SetItem("null", 0);
				_inventory.SetItem("null", 1);
				_inventory.SetItem("null", 2);
				_inventory.SetCoffee(_selectedRecipe.ResultId);
				_selectedRecipe = null;
				_brewProgress = 0;
			}

			// All three slots pulse on every tick, including the one that finishes the brew.
			_inventory.onPulse.Invoke(0);
			_inventory.onPulse.Invoke(1);
			_inventory.onPulse.Invoke(2);
		}
	}
}
