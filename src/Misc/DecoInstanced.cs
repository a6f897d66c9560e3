/*
 * Gives every renderer under this object an empty material property block when it wakes.
 */
using UnityEngine;

namespace Misc
{
    public class DecoInstanced : MonoBehaviour
    {
        private void Awake()
        {
            foreach (var r in GetComponentsInChildren<Renderer>())
            {
                r.SetPropertyBlock(new MaterialPropertyBlock());
            }
        }
    }
}
