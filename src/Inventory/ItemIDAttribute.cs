/*
 * Marker attributes with no members that tag string fields as holding an item ID or a coffee ID.
 */
using UnityEngine;

namespace Inventory
{
	public class ItemIDAttribute : PropertyAttribute { }

	public class CoffeeIDAttribute : PropertyAttribute { }
}
