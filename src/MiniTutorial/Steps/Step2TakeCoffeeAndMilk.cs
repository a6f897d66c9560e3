/*
 * Tutorial step requiring the player to pick up both a coffee item and a milk item. Begin blocks
 * dropping from inventory slots 0–2 and restricts interaction to coffee bushes and cows. It then
 * listens for pickups. Each pickup matched by id substring sets one flag and shows a prompt for
 * the other ingredient. Once both flags are set, TutorialCtl advances.
 */
using System.Collections;
using Inventory;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step2TakeCoffeeAndMilk : SingleTutorialStep
    {
        private bool _shownCoffeeTip;
        private bool _shownMilkTip;

        public override IEnumerator Begin()
        {
            yield return new WaitForSeconds(.5f);
            yield return new WaitForSeconds(.5f);
            TutorialCtl.Instance.ShowThoughts("Для начала мне нужно собрать кофе и молоко");

            TutorialCtl.Instance.BlockDropInSlot(0);
            TutorialCtl.Instance.BlockDropInSlot(1);
            TutorialCtl.Instance.BlockDropInSlot(2);

            TutorialCtl.Instance.EnableOnlyCoffeeBushes();
            TutorialCtl.Instance.EnableOnlyCows();
            EventBus.Instance.onPlayerPickupItem.AddListener(OnPickupItem);
        }

        private void OnPickupItem(SingleItemData data)
        {
            Debug.Log("DONE: " + data.id);
            // Picking up coffee sets _shownMilkTip because it shows the milk prompt. Ids
            // containing both words count as coffee only.
            if (data.id.Contains("coffee"))
            {
                if (!_shownMilkTip)
                {
                    TutorialCtl.Instance.ShowThoughts("Теперь нужно достать еще молоко от коровы");
                    _shownMilkTip = true;
                }
            }
            else if (data.id.Contains("milk"))
            {
                if (!_shownCoffeeTip)
                {
                    TutorialCtl.Instance.ShowThoughts("Теперь нужно достать еще кофе с куста");
                    _shownCoffeeTip = true;
                }
            }

            // Example: coffee then milk sets _shownMilkTip, then _shownCoffeeTip, and the second
            // pickup advances. Two coffees never advance.
            if (_shownCoffeeTip && _shownMilkTip)
                TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            // Disables interactables before the next step's Begin re-enables them with
            // ResetAllInteractable.
            TutorialCtl.Instance.DisableAllInteractable();
            EventBus.Instance.onPlayerPickupItem.RemoveListener(OnPickupItem);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(.5f);
        }
    }
}
