/*
 * First tutorial step: the player must both walk and jump before moving on. Begin disables all
 * interactables, shows three timed thoughts and then starts listening for move and jump events.
 * Each move event adds the straight-line distance since the previous event to a running total.
 * Each jump event adds one to a counter. Whichever handler sees both thresholds met (25 units
 * walked, 3 jumps) asks TutorialCtl to advance. Until then, a one-time reminder names the missing
 * half.
 */
using System.Collections;
using Attributes;
using Misc;
using Tutorial;
using UnityEngine;

namespace MiniTutorial.Steps
{
    public class Step1Move : SingleTutorialStep
    {
        private int _jumpCount;
        private float _movementDistance;

        /// <summary>
        /// Last sampled player position; it must be set before the first move event so the first
        /// delta is not measured from the origin.
        /// </summary>
        private Vector3 _oldPlayerPosition;

        private bool _shownJumpMessage;

        private bool _shownMoveMessage;

        public override IEnumerator Begin()
        {
            yield return new WaitForSeconds(1f);
            TutorialCtl.Instance.DisableAllInteractable();
            yield return new WaitForSeconds(1.5f);
            TutorialCtl.Instance.ShowThoughts("Новый день в кофейне, новые клиенты!");
            yield return new WaitForSeconds(3f);
            TutorialCtl.Instance.ShowThoughts("Но сначала надо бы размяться");
            yield return new WaitForSeconds(2f);
            TutorialCtl.Instance.ShowThoughts("Двигаться: WASD. Прыгать: Пробел");

            EventBus.Instance.onPlayerMove.AddListener(HandlePlayerMove);
            EventBus.Instance.onPlayerJump.AddListener(HandlePlayerJump);

            _oldPlayerPosition = AttributeCtl.Instance.transform.position;
        }

        private void HandlePlayerMove()
        {
            // Summing per-event deltas counts path length, not net displacement, so walking in
            // circles still counts.
            var diffDistance = (AttributeCtl.Instance.transform.position - _oldPlayerPosition).magnitude;
            _movementDistance += diffDistance;
            _oldPlayerPosition = AttributeCtl.Instance.transform.position;

            // Example: 25 units walked but 2 jumps shows the jump reminder once; after the third
            // jump, HandlePlayerJump advances instead.
            if (_movementDistance >= 25f)
                if (_jumpCount < 3)
                {
                    if (_shownJumpMessage) return;
                    _shownJumpMessage = true;
                    TutorialCtl.Instance.ShowThoughts("Еще бы попрыгать несколько раз...");
                }
                else
                {
                    TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
                }
        }

        private void HandlePlayerJump()
        {
            _jumpCount++;

            // Mirrors HandlePlayerMove: 3 jumps but 20 units walked shows the move reminder once,
            // and further movement completes the step.
            if (_jumpCount >= 3)
                if (_movementDistance < 25f)
                {
                    if (_shownMoveMessage) return;
                    _shownMoveMessage = true;
                    TutorialCtl.Instance.ShowThoughts("Еще немножко походить, размять старые кости...");
                }
                else
                {
                    TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
                }
        }

        public override IEnumerator End()
        {
            // Listeners are removed here, so handlers stop firing once the step ends.
            TutorialCtl.Instance.HideThoughts();
            EventBus.Instance.onPlayerJump.RemoveListener(HandlePlayerJump);
            EventBus.Instance.onPlayerMove.RemoveListener(HandlePlayerMove);
            yield return new WaitForSeconds(1f);
        }
    }
}
