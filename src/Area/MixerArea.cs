/*
 * Invisible trigger that raises onPlayerMixerTick through the injected EventBus every second while
 * the Player-tagged collider is inside. Leaving raises onPlayerStopMixer and stops the ticks;
 * entering raises no separate start event.
 */
using System.Collections;
using DI;
using DG.Tweening;
using Misc;
using VContainer;
using UnityEngine;

namespace Area
{
    public class MixerArea : MonoBehaviour, IArea
    {
        [Inject] private readonly EventBus _events;

        private Coroutine _ticker;

        private void Start()
        {
            // Destroying the renderer hides the volume at runtime but leaves its trigger collider
            // working.
            Destroy(GetComponent<MeshRenderer>());
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            // Restarting on entry keeps a single tick loop and delays the first tick by one
            // second.
            if (_ticker != null)
                StopCoroutine(_ticker);
            _ticker = StartCoroutine(MixerTick());
        }

        private IEnumerator MixerTick()
        {
            yield return new WaitForSeconds(1);
            _events.onPlayerMixerTick.Invoke();
            // Yielding into a fresh call repeats the tick each second until StopCoroutine on
            // _ticker ends it.
            yield return MixerTick();
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            _events.onPlayerStopMixer.Invoke();
            if (_ticker != null)
                StopCoroutine(_ticker);
        }
    }
}
