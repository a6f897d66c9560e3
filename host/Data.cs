// Loads the game's data (src/Data, JSON) into the ScriptableObjects the scripts define, and makes the
// blank placeholder art (sprites, textures, sounds, materials) that no file holds.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dialogues;
using Inventory;
using Misc;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Data
    {
        public static T Load<T>(string file) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = Path.GetFileNameWithoutExtension(file);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)), asset);
            return asset;
        }

        /// <summary>A blank placeholder of an art type, named.</summary>
        public static T Blank<T>(string name) where T : Object => (T)Blank(typeof(T), name);

        static Object Blank(Type type, string name)
        {
            var o = type == typeof(AudioResource) ? new AudioClip() : (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        /// <summary>Fills every empty sprite, texture, sound and material field of a holder with a blank one.</summary>
        public static T FillBlanks<T>(T holder)
        {
            foreach (var f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(holder) == null && (f.FieldType == typeof(Sprite) || f.FieldType == typeof(Texture)
                        || f.FieldType == typeof(AudioResource) || f.FieldType == typeof(Material)))
                    f.SetValue(holder, Blank(f.FieldType, f.Name));
            return holder;
        }

        public static ItemsRegistry Items()
        {
            var items = Load<ItemsRegistry>("ItemsRegistry.json");
            foreach (var item in items.items) item.texture = Blank<Sprite>(item.id);
            items.coffeeRegistry = Load<CoffeeRegistry>("CoffeeRegistry.json");
            items.recipeBook = Load<ItemsRecipeBook>("ItemsRecipeBook.json");
            return items;
        }

        public static DialogueDefinition Dialogue(string name)
        {
            var d = Load<DialogueDefinition>(Path.Combine("Dialogues", name + ".json"));
            var letter = Blank<AudioResource>("letter");
            d.lines = d.lines.Select(l => new SingleDialogueLine { text = l.text, letterSound = letter }).ToList();
            return d;
        }

        public static MiscAssets Misc(GameObject twoLayerCoffee, GameObject threeLayerCoffee)
        {
            var misc = ScriptableObject.CreateInstance<MiscAssets>();
            misc.sprites = FillBlanks(new MiscSpriteData());
            misc.audio = FillBlanks(new MiscAudioData());
            misc.materials = FillBlanks(new MiscMaterialData());
            misc.prefabs = new MiscPrefabData { placedTwoLayerCoffee = twoLayerCoffee, placedThreeLayerCoffee = threeLayerCoffee };
            return misc;
        }
    }
}
