/*
 * Shakes a bush's rotation, spawns a particle burst and plays a positional rustle whenever the
 * player enters its trigger. The shake restarts from the resting pose if it is triggered again.
 */
using Audio;
using DG.Tweening;
using UnityEngine;

namespace Misc
{
    public class ShakeBush: MonoBehaviour
    {
        [SerializeField] private Transform bushToShake;
        [SerializeField] private ParticleSystem particles;
        [SerializeField] private MiscAssets assets;
        private Tween _shakeTween;
        private Quaternion _initialRotation;
        private AudioManager _audio;

        private void Start()
        {
            // This looks up the audio manager by object name once at start, so an object named
            // AudioManager must exist in the scene.
            _audio = GameObject.Find("AudioManager").GetComponent<AudioManager>();
            // The resting rotation is captured here so each shake can put the bush back exactly
            // where it started.
            _initialRotation = bushToShake.localRotation;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            
            // Killing the running shake fires its OnKill, which resets the rotation before the new
            // shake starts. Without this, repeated hits would stack offsets.
            _shakeTween?.Kill();
            // The shake lasts 0.4 s, with strength 25, vibrato 12 and randomness 53.
            _shakeTween = bushToShake.DOShakeRotation(0.4f, 25, 12, 53)
                .OnKill(() => bushToShake.localRotation = _initialRotation);
            
            
            // The particle system is created as a child of this bush, so the burst plays at its
            // position.
            Instantiate(particles, transform).Play();
            _audio.PlaySound3D(assets.audio.bush, transform.position);
        }
    }
}
