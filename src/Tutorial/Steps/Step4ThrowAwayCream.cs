/*
 * Tutorial step in which the player must throw away a cream item. It opens that item's inventory
 * slot for dropping, shows a thought, and after 4 s shows a hint if nothing has been thrown yet.
 * Any throw advances the tutorial.
 */
using System.Collections;
using System.Linq;
using Attributes;
using Inventory;
using Misc;
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial.Steps
{
    public class Step4ThrowAwayCream: SingleTutorialStep
    {
        private bool _thrown;

        public override IEnumerator Begin()
        {
            EventBus.Instance.onPlayerThrowItem.AddListener(HandleThrow);
            // This requires an inventory item whose id contains "cream", or First throws. Item2 is
            // used as the slot index to unblock.
            var idx = AttributeCtl.Instance.gameObject.GetComponent<PlayerInventory>().GetItems().First(it => it.Item1.id.Contains("cream")).Item2;
            TutorialCtl.Instance.UnblockDropInSlot(idx);
            
            TutorialCtl.Instance.ShowThoughts("Ой, молоко случайно взбилось. Придется выбросить его");
            yield return new WaitForSeconds(4f);
            // A throw during the wait has already moved on to the next step and its thoughts.
            if (!_thrown)
                TutorialCtl.Instance.ShowThoughts("Надо выбрать сливки на колесико мышки и выплюнуть на Q");
        }
        
        /// <summary>
        /// The handler ignores which item was thrown. It starts NextStep on the controller, because
        /// this step object is not a MonoBehaviour and cannot run coroutines.
        /// </summary>
        private void HandleThrow(SingleItemData it)
        {
            // _thrown is never reset, so each instance of this step is meant to run once.
            _thrown = true;
            TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
        }

        public override IEnumerator End()
        {
            // The listener is removed first, so a later throw cannot advance the tutorial a second
            // time.
            EventBus.Instance.onPlayerThrowItem.RemoveListener(HandleThrow);
            TutorialCtl.Instance.HideThoughts();
            yield return new WaitForSeconds(1f);
        }
    }
}
