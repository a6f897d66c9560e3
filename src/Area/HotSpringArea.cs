/*
 * Invisible trigger for the player: it raises onPlayerStartHotSprings on entry,
 * onPlayerHotSpringsTick every second while the Player-tagged collider stays inside, and
 * onPlayerStopHotSprings on exit. All three go through the injected EventBus.
 */
using System.Collections;
using DI;
using DG.Tweening;
using Misc;
using VContainer;
using UnityEngine;

namespace Area
{
    public class HotSpringArea : MonoBehaviour, IArea
    {
        [Inject] private readonly EventBus _events;

        private Coroutine _ticker;

        private void Start()
        {
            // The renderer is removed so the area is unseen at runtime, while its collider still
            // fires trigger events.
            Destroy(GetComponent<MeshRenderer>());
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            // A second entry stops the old loop before raising the start event again, so ticks
            // never double up.
            if (_ticker != null)
                StopCoroutine(_ticker);
            _events.onPlayerStartHotSprings.Invoke();
            _ticker = StartCoroutine(HotSpringsTick());
        }

        private IEnumerator HotSpringsTick()
        {
            yield return new WaitForSeconds(1);
            _events.onPlayerHotSpringsTick.Invoke();
            // The nested call keeps the ticks running inside the same coroutine, so stopping
            // _ticker halts all of them.
            yield return HotSpringsTick();
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            _events.onPlayerStopHotSprings.Invoke();

            if (_ticker != null)
                StopCoroutine(_ticker);
        }
    }
}
