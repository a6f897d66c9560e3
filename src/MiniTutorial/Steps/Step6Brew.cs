/*
 * Tutorial step that waits for the player to brew by staying in the hot spring. Each hot-spring
 * tick increments a counter, and four or more ticks advance TutorialCtl.
 */
using System.Collections;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step6Brew : SingleTutorialStep
    {
        private int _tickAmount;

        public override IEnumerator Begin()
        {
            TutorialCtl.Instance.ResetAllInteractable();
            // Listening starts before the two timed thoughts, so ticks count even while the
            // prompts are still appearing.
            EventBus.Instance.onPlayerHotSpringsTick.AddListener(HandleCoffeeBrew);
            yield return new WaitForSeconds(1f);
            TutorialCtl.Instance.ShowThoughts("Пора сварить кофе.");
            yield return new WaitForSeconds(3f);
            TutorialCtl.Instance.ShowThoughts("Как хорошо что я могу просто прыгнуть в горячий источник");
        }

        private void HandleCoffeeBrew()
        {
            _tickAmount++;

            // >= 4 keeps starting NextStep on every further tick until End removes the listener.
            if (_tickAmount >= 4) TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            EventBus.Instance.onPlayerHotSpringsTick.RemoveListener(HandleCoffeeBrew);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(.5f);
        }
    }
}
