/*
 * Invisible trigger that raises onPlayerRefrigerateTick once per second through the injected
 * EventBus while the Player-tagged collider stays inside. It raises onPlayerStopRefrigerate on
 * exit; entering raises no start event.
 */
using System.Collections;
using DI;
using DG.Tweening;
using Misc;
using VContainer;
using UnityEngine;

namespace Area
{
    public class FreezerArea : MonoBehaviour, IArea
    {
        [Inject] private readonly EventBus _events;

        private Coroutine _ticker;

        private void Start()
        {
            // Removing the renderer hides the area at runtime while its collider keeps detecting
            // the player.
            Destroy(GetComponent<MeshRenderer>());
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            // Re-entering restarts the ticker, so one tick loop runs and the first tick comes a
            // full second after entry.
            if (_ticker != null)
                StopCoroutine(_ticker);
            _ticker = StartCoroutine(RefrigerateTick());
        }

        private IEnumerator RefrigerateTick()
        {
            yield return new WaitForSeconds(1);
            _events.onPlayerRefrigerateTick.Invoke();
            // Each tick yields into the next call, so ticks repeat every second until
            // StopCoroutine on _ticker ends the whole chain.
            yield return RefrigerateTick();
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            _events.onPlayerStopRefrigerate.Invoke();

            if (_ticker != null)
                StopCoroutine(_ticker);
        }
    }
}
