/*
 * Final tutorial step: any coffee handed to a client advances TutorialCtl. End restores normal
 * play by resetting interactables and unblocking inventory slots 0–2.
 */
using System.Collections;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step7GiveToClient : SingleTutorialStep
    {
        public override IEnumerator Begin()
        {
            // Subscribed before the prompts, so handing over coffee during them still ends the
            // step.
            EventBus.Instance.onCoffeeGiven.AddListener(HandleGiven);
            yield return new WaitForSeconds(1f);
            TutorialCtl.Instance.ShowThoughts("Теперь можно давать клиенту!");
            yield return new WaitForSeconds(3f);
            TutorialCtl.Instance.ShowThoughts("Надо поставить на столик и поговорить с жабкой");
        }

        private void HandleGiven()
        {
            TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            EventBus.Instance.onCoffeeGiven.RemoveListener(HandleGiven);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(.5f);
            // Runs after the half-second wait, so interactables stay restricted until the thought
            // bubble has hidden.
            TutorialCtl.Instance.ResetAllInteractable();
            // The tutorial is over, so every slot can be thrown from again.
            TutorialCtl.Instance.UnblockDropInSlot(0);
            TutorialCtl.Instance.UnblockDropInSlot(1);
            TutorialCtl.Instance.UnblockDropInSlot(2);
        }
    }
}
