/*
 * Tutorial step that waits for the player to talk to a client. Any client-talk event advances
 * TutorialCtl, and End removes the listener and hides the prompt.
 */
using System.Collections;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class StepPreTalkToClient : SingleTutorialStep
    {
        public override IEnumerator Begin()
        {
            EventBus.Instance.onClientTalk.AddListener(HandleTalk);
            yield return new WaitForSeconds(1f);
            TutorialCtl.Instance.ShowThoughts("О! Новый клиент. Надо спросить что она хочет: E");
        }

        private void HandleTalk()
        {
            TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            EventBus.Instance.onClientTalk.RemoveListener(HandleTalk);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(.5f);
        }
    }
}
