/*
 * Plays one-shot sounds from two fixed pools of AudioSources: one built from a 2D prefab and one
 * from a 3D prefab. Each pool is poolSize long and is created as children in Start. A request
 * takes the first source that is not playing. When every source is busy, or the resource is
 * missing, the sound is skipped.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] private AudioSource prefabSource2D;
        [SerializeField] private AudioSource prefabSource3D;
        [SerializeField] private int poolSize;
        private AudioSource[] _pool2D;
        private AudioSource[] _pool3D;

        private void Start()
        {
            // The pools exist only after Start, so playing a sound earlier throws on the null
            // array. A poolSize of 0 leaves both pools empty, and nothing plays.
            _pool2D = new AudioSource[poolSize];
            for (var i = 0; i < poolSize; i++)
                _pool2D[i] = Instantiate(prefabSource2D, transform);
            _pool3D = new AudioSource[poolSize];
            for (var i = 0; i < poolSize; i++)
                _pool3D[i] = Instantiate(prefabSource3D, transform);
        }

        public void PlaySound2D(AudioResource sfx)
        {
            if (!sfx) return;
            var free = _pool2D.FirstOrDefault(it => !it.isPlaying);
            if (!free) return;
            free.resource = sfx;
            free.Play();
        }
        public void PlaySound3D(AudioResource sfx,Vector3 position)
        {
            if (!sfx) return;
            var free = _pool3D.FirstOrDefault(it => !it.isPlaying);
            if (!free) return;
            // Moves the pooled source to the requested point before it plays.
            free.transform.position = position;
            free.resource = sfx;
            free.Play();
        }

        /// <summary>
        /// Skips one frame, waits for playback to end, then destroys the source's GameObject.
        /// </summary>
        IEnumerator DestroyOnComplete(AudioSource src)
        {
            yield return null;
            yield return new WaitUntil(() => !src.isPlaying);
            Destroy(src.gameObject);
        }
    }
}
