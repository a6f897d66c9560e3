/*
 * A frog that turns toward the player, hides the tutorial thought bubble, plays its first dialogue
 * and then advances the tutorial. It also marks itself as talked to.
 */
using Interactions.Impl;
using UnityEngine;

namespace Tutorial
{
    public class TutorialLittleFrog: DialoguePlayerInteractable
    {
        public override void Interact(Transform player)
        {
            if (shouldRotateTowardsPlayer && thingToRotate)
            {
                var targetedAngle = Quaternion.LookRotation(player.position - transform.position).eulerAngles;
                // Only the yaw from the look rotation is kept, so the frog turns to face the
                // player while staying upright.
                thingToRotate.rotation = Quaternion.Euler(new Vector3(0, targetedAngle.y, 0));
            }

            TutorialCtl.Instance.HideThoughts();
            // The dialogue appears 1.5 units above the player. The callback given to
            // LaunchDialogue starts the controller's NextStep.
            Dialogues.LaunchDialogue(firstTalkDialogue, player.position + Vector3.up*1.5f, dialogueCameraTarget, () =>
            {
                TutorialCtl.Instance.StartCoroutine(TutorialCtl.Instance.NextStep());
            });
            TalkedTo = true;
        }
    }
}
