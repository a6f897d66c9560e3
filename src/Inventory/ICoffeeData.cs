/*
 * Read-only description of a coffee and how to build it: id, name, description, CraftNewPrefab to
 * spawn its model at an origin, and a call that applies its materials to a renderer.
 */
using UnityEngine;

namespace Inventory
{
    public interface ICoffeeData
    {
        public string Id { get; }
        public string Name { get; }
        public string Description { get; }

        public GameObject CraftNewPrefab(Transform origin);
        
        public void ApplyMaterialsToRenderer(Renderer rd);
    }
}
