/*
 * A ScriptableObject that groups shared sprites, audio clips, materials and prefabs into four
 * serializable containers, so that other components can read them through one asset reference.
 * ShakeBush, for example, reads its rustle sound from audio.bush.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Misc
{
    /// <summary>
    /// CreateAssetMenu adds an entry to the editor's Create menu that makes new instances, named
    /// MiscAssets by default.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Жабки/Доп. ассеты", fileName = "MiscAssets")]
    public class MiscAssets: ScriptableObject
    {
        [Tooltip("Различные спрайты")]
        public MiscSpriteData sprites;
        [Tooltip("Различное аудио")]
        public MiscAudioData audio;
        [Tooltip("Различные материалы")]
        public MiscMaterialData materials;
        [Tooltip("Различные префабы")]
        public MiscPrefabData prefabs;
    }

    [Serializable]
    public class MiscMaterialData
    {
        /// <summary>
        /// Materials come in front and back pairs, one pair for each coffee variant.
        /// </summary>
        public Material bubblyCoffeeFront, bubblyCoffeeBack;
        public Material baseCoffeeFront, baseCoffeeBack;
        public Material cloudyCoffeeFront, cloudyCoffeeBack;
        public Material chunkyCoffeeFront, chunkyCoffeeBack;
    }
    
    [Serializable]
    public class MiscPrefabData
    {
        /// <summary>
        /// Prefabs for a placed coffee with two layers and with three layers.
        /// </summary>
        public GameObject placedTwoLayerCoffee, placedThreeLayerCoffee;
    }
    
    [Serializable]
    public class MiscSpriteData
    {
        /// <summary>
        /// Header only draws a group label in the inspector and has no effect at runtime.
        /// </summary>
        [Header("Interactions")]
        public Sprite iconInteractKeyboard;
        public Sprite iconInteractFreezer, iconInteractHotSprings, iconInteractMixer;
        [Header("Inventory")]
        public Sprite baseEmpty;
        public Sprite liquidEmpty, extraEmpty;
    }
    
    [Serializable]
    public class MiscAudioData
    {
        /// <summary>
        /// AudioResource fields can be passed straight to AudioManager's PlaySound2D and
        /// PlaySound3D calls, as ShakeBush does with bush.
        /// </summary>
        public AudioResource splash;
        public AudioResource bush;
        public AudioResource splat;
        public AudioResource congrats;
        public AudioResource blender;
        public AudioResource goodCoffee;
        public AudioResource badCoffee;
        public AudioResource placeGlass;
        public AudioResource swoosh;
        public AudioResource jumpShroom;
        public AudioResource explode;
        public AudioResource footsteps;
    }
}
