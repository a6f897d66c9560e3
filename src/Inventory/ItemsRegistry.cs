/*
 * Defines item data and the ItemsRegistry asset, which lists every item and links the coffee
 * registry and the recipe book. Items turns the list into a lookup by ID, built on first use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Unity.VisualScripting;
using Attributes;
using System;

namespace Inventory
{
	[Serializable]
	public class SingleItemData
	{
		public string id;
		public string itemName;
		public string tags;
		public Sprite texture;
		public ItemAsIngredient asIngredient;
		public List<AttributeModifier> attributeMap;
	}

	[Serializable]
	public class ItemAsIngredient
	{
		[Tooltip("The higher buoayncy gets, the more likely the item is to end up at the top")]
		public int buoyancy;
		public Color layerColor;
		public CoffeeLayerType layerType;
        public Color detailColor;
		public float detailScale;
		public float detailSpeed;
	}

	[Serializable]
	[CreateAssetMenu(menuName = "Жабки/Список предметов", fileName = "ItemsRegistry")]
	public class ItemsRegistry : ScriptableObject
	{
		[SerializeField]
		public List<SingleItemData> items;

		public CoffeeRegistry coffeeRegistry;
		public ItemsRecipeBook recipeBook;
		[DoNotSerialize]
		private Dictionary<string, SingleItemData> _itemsLazy;
		[DoNotSerialize]
		public Dictionary<string, SingleItemData> Items
		{
			get
			{
				// The map is rebuilt only when it is missing or its size differs from the list
				// length. ToDictionary throws if two items share an id, and an entry swapped in
				// place without changing the count keeps the old map.
				if (_itemsLazy == null || _itemsLazy.Count != items.Count)
				{
					_itemsLazy = items.ToDictionary(it => it.id, it => it);
				}

				return _itemsLazy;
			}
		}
	}
}
