/*
 * Asset listing every configured coffee entry, created from the editor asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Inventory
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Жабки/Спсиок кофе", fileName = "CoffeeRegistry")]
    public class CoffeeRegistry : ScriptableObject
    {
        public List<CoffeeData> coffeeList;
    }
}
