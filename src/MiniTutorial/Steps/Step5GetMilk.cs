/*
 * Tutorial step asking for milk again, with only cows interactable and dropping from slots 0–2
 * blocked. Any pickup advances TutorialCtl, whatever the item.
 */
using System.Collections;
using Inventory;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step5GetMilk : SingleTutorialStep
    {
        private bool _shownCoffeeTip;

        public override IEnumerator Begin()
        {
            // Subscribed before the one-second delay, so a pickup during that delay already ends
            // the step.
            EventBus.Instance.onPlayerPickupItem.AddListener(OnPickupItem);
            yield return new WaitForSeconds(.5f);
            yield return new WaitForSeconds(.5f);
            TutorialCtl.Instance.ShowThoughts("Так, заново взять молоко");

            TutorialCtl.Instance.BlockDropInSlot(0);
            TutorialCtl.Instance.BlockDropInSlot(1);
            TutorialCtl.Instance.BlockDropInSlot(2);
            TutorialCtl.Instance.DisableAllInteractable();
            TutorialCtl.Instance.EnableOnlyCows();
        }

        private void OnPickupItem(SingleItemData data)
        {
            // The item data is ignored, so only the cow restriction keeps this step about milk.
            TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            EventBus.Instance.onPlayerPickupItem.RemoveListener(OnPickupItem);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(.5f);
        }
    }
}
