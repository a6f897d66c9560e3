/*
 * Creatable asset with one serialized field of each of several kinds, from a number and a colour
 * to a prefab, an enum and a string list; it has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extra
{
    [CreateAssetMenu(menuName = "Frogguccino/Debug")]
    public class DebugScriptableObject : ScriptableObject
    {
        public float floatVal;

        public Texture textureVal;

        public string longStringVal;

        public Sprite spriteVal;

        public GameObject gameObjectVal;

        public Color colorVal;

        public DebugEnum debugEnumVal;

        public List<string> stringListVal;

        public Material materialVal;
    }
}
