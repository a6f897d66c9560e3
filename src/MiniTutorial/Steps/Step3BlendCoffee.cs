/*
 * Tutorial step that waits for the player to spend three mixer ticks in the blender. Begin
 * re-enables interactables and subscribes. The first tick prompts the player to keep sitting, and
 * the third tick advances.
 */
using System.Collections;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step3BlendCoffee : SingleTutorialStep
    {
        private int _timeSpentInMixer;

        public override IEnumerator Begin()
        {
            TutorialCtl.Instance.ResetAllInteractable();
            TutorialCtl.Instance.ShowThoughts("Теперь нужно смолоть моё кофе. Блендер есть возле клиентов");
            EventBus.Instance.onPlayerMixerTick.AddListener(HandleMixerTick);
            // Zero-second wait just makes Begin yield once as a coroutine.
            yield return new WaitForSeconds(0f);
        }

        private void HandleMixerTick()
        {
            _timeSpentInMixer++;

            if (_timeSpentInMixer == 1) TutorialCtl.Instance.ShowThoughts("Теперь посидеть чтобы все смололось...");

            // An equality check, so NextStep starts only on exactly the third tick even if more
            // ticks arrive before End.
            if (_timeSpentInMixer == 3) TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            EventBus.Instance.onPlayerMixerTick.RemoveListener(HandleMixerTick);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(1f);
        }
    }
}
