/*
 * Scene component holding one reference, parentForPrefabs, to a GameObject.
 */
using UnityEngine;

namespace nTools.PrefabPainter
{
    public class PrefabPainterSceneSettings : MonoBehaviour
    {
        public GameObject parentForPrefabs;
    }
}
