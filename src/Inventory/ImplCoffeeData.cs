/*
 * Builds coffee visuals from a list of ingredient items, each of which contributes one liquid
 * layer. Items are sorted by their ingredient buoyancy, and the lowest two plus the third (or
 * last) item fill three material slots on a renderer. For each slot, a fresh material is made from
 * a template chosen by the ingredient's layer type. Slot 2 uses the "Back" template and slots 0
 * and 1 the "Front" one. The ingredient's colours and detail settings are then copied onto that
 * material. Name and description are fixed strings, so every instance reports the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misc;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Experimental.Rendering;

namespace Inventory
{
    public class ImplCoffeeData : ICoffeeData
    {
        private readonly string _id;
        private readonly List<SingleItemData> _items;

        public ImplCoffeeData(string id, List<SingleItemData> items)
        {
            _id = id;
            _items = items;
        }

        public string Id => _id;
        public string Name => "Мешанина";

        public string Description => "Немного мутная и непонятная жидкость";

        /// <summary>
        /// Property ids for the Basic layer shader; the other layer types share
        /// MainColor/ShadowColor/ScrollSpeed and add their own detail colour and scale.
        /// </summary>
        private static readonly int BasicBaseColor = Shader.PropertyToID("_BaseColor");
        private static readonly int BasicStShadeColor = Shader.PropertyToID("_1st_ShadeColor");

        private static readonly int MainColor = Shader.PropertyToID("_MainColor");
        private static readonly int ShadowColor = Shader.PropertyToID("_ShadowColor");
        private static readonly int ScrollSpeed = Shader.PropertyToID("_ScrollSpeed");
        private static readonly int BubbleColor = Shader.PropertyToID("_BubbleColor");
        private static readonly int BubbleScale = Shader.PropertyToID("_BubbleScale");
        private static readonly int ChunkScale = Shader.PropertyToID("_ChunkScale");
        private static readonly int ChunkColor = Shader.PropertyToID("_ChunkColor");
        private static readonly int CloudScale = Shader.PropertyToID("_CloudScale");
        private static readonly int CloudColor = Shader.PropertyToID("_CloudColor");

        public GameObject CraftNewPrefab(Transform origin)
        {
            // Instantiates the shared three-layer bottle prefab as a child of origin; its third
            // child must carry the liquid renderer.
            var obj = UnityEngine.Object.Instantiate(GameAssetHolder.Assets.prefabs.placedThreeLayerCoffee, origin);
            // Ascending buoyancy: items[0] is the least buoyant ingredient.
            var items = _items.OrderBy(it => it.asIngredient.buoyancy).ToList();
            var renderer = obj.transform.GetChild(2).GetComponent<Renderer>();
            var mats = new Material[3];


            // Least buoyant goes to slot 0, second to slot 2, third to slot 1. With only two
            // items, Min(2, 1) = 1, so slot 1 repeats the second item. Fewer than two items makes
            // items[1] throw.
            ApplyToMaterial(items[0], mats, 0);
            ApplyToMaterial(items[1], mats, 2);
            ApplyToMaterial(items[Mathf.Min(2, items.Count - 1)], mats, 1);

            // Replaces all renderer materials with the three built here, so the renderer should
            // expect exactly three slots.
            renderer.SetMaterials(mats.ToList());

            return obj;
        }




        /// <summary>
        /// Each call creates a new Material from a template, so templates are never modified.
        /// Unknown layer types throw ArgumentOutOfRangeException.
        /// </summary>
        private void ApplyToMaterial(SingleItemData it, Material[] materials, int idx)
        {
            switch (it.asIngredient.layerType)
            {
                case CoffeeLayerType.Basic:
                    var basic = new Material(idx == 2
                        ? GameAssetHolder.Assets.materials.baseCoffeeBack
                        : GameAssetHolder.Assets.materials.baseCoffeeFront);
                    // Basic layers use the same colour for base and shade, giving a flat fill.
                    basic.SetColor(BasicBaseColor, it.asIngredient.layerColor);
                    basic.SetColor(BasicStShadeColor, it.asIngredient.layerColor);
                    materials[idx] = basic;
                    break;
                case CoffeeLayerType.Bubbly:
                    var bubbly = new Material(idx == 2
                        ? GameAssetHolder.Assets.materials.bubblyCoffeeBack
                        : GameAssetHolder.Assets.materials.bubblyCoffeeFront);
                    bubbly.SetColor(MainColor, it.asIngredient.layerColor);
                    bubbly.SetColor(ShadowColor, it.asIngredient.layerColor);
                    // Detail speed, colour and scale drive the scrolling bubbles; Chunky and
                    // Cloudy map the same three ingredient fields onto their own properties.
                    bubbly.SetFloat(ScrollSpeed, it.asIngredient.detailSpeed);
                    bubbly.SetColor(BubbleColor, it.asIngredient.detailColor);
                    bubbly.SetFloat(BubbleScale, it.asIngredient.detailScale);
                    materials[idx] = bubbly;
                    break;
                case CoffeeLayerType.Chunky:
                    var chunky = new Material(idx == 2
                        ? GameAssetHolder.Assets.materials.chunkyCoffeeBack
                        : GameAssetHolder.Assets.materials.chunkyCoffeeFront);
                    chunky.SetColor(MainColor, it.asIngredient.layerColor);
                    chunky.SetColor(ShadowColor, it.asIngredient.layerColor);
                    chunky.SetFloat(ScrollSpeed, it.asIngredient.detailSpeed);
                    chunky.SetColor(ChunkColor, it.asIngredient.detailColor);
                    chunky.SetFloat(ChunkScale, it.asIngredient.detailScale);
                    materials[idx] = chunky;
                    break;
                case CoffeeLayerType.Cloudy:
                    var cloudy = new Material(idx == 2
                        ? GameAssetHolder.Assets.materials.cloudyCoffeeBack
                        : GameAssetHolder.Assets.materials.cloudyCoffeeFront);

                    cloudy.SetColor(MainColor, it.asIngredient.layerColor);
                    cloudy.SetColor(ShadowColor, it.asIngredient.layerColor);
                    cloudy.SetFloat(ScrollSpeed, it.asIngredient.detailSpeed);
                    cloudy.SetColor(CloudColor, it.asIngredient.detailColor);
                    cloudy.SetFloat(CloudScale, it.asIngredient.detailScale);
                    materials[idx] = cloudy;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ApplyMaterialsToRenderer(Renderer rd)
        {
            // Same slot mapping as CraftNewPrefab, applied to a renderer the caller already owns.
            var items = _items.OrderBy(it => it.asIngredient.buoyancy).ToList();
            var mats = new Material[3];


            ApplyToMaterial(items[0], mats, 0);
            ApplyToMaterial(items[1], mats, 2);
            ApplyToMaterial(items[Mathf.Min(2, items.Count - 1)], mats, 1);

            rd.SetMaterials(mats.ToList());
        }
    }
}
