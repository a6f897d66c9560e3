/*
 * Starts a dialogue when the player interacts, first turning a chosen transform to face the player
 * if that is enabled. The first interaction plays firstTalkDialogue. Later ones play
 * secondTalkDialogue when it is assigned, and otherwise repeat the first. The dialogue is launched
 * at a point 1.5 units above the player, with dialogueCameraTarget as the camera focus, and the
 * editor gizmo marks that target in green.
 */
using Dialogues;
using UnityEngine;
using VContainer;

namespace Interactions.Impl
{
    public class DialoguePlayerInteractable : AbstractPlayerInteractable
    {
        [Header("Настройки диалогов")]
        [SerializeField]
        [Tooltip("Куда будет смотреть камера во время диалога")]
        protected Transform dialogueCameraTarget; 
    
        [SerializeField]
        [Tooltip("Диалог первого взаимодействия")]
        protected DialogueDefinition firstTalkDialogue;
    
        [SerializeField]
        [Tooltip("Диалог последствующих взаимодействий. Может отсутствовать")]
        protected DialogueDefinition secondTalkDialogue;
    
        [SerializeField]
        [Tooltip("Стоит ли поворачивать объект к жабке при разговоре")]
        protected bool shouldRotateTowardsPlayer = true;
    
        [SerializeField]
        [Tooltip("Что будет поворачиваться к игрок при разговоре")]
        protected Transform thingToRotate;
    
        [Inject]
        protected readonly DialogueController Dialogues;
    
        /// <summary>
        /// False until the first Interact call.
        /// </summary>
        protected bool TalkedTo;

        protected override void Start()
        {
            base.Start();
        }

        public override void Interact(Transform player)
        {
            if (shouldRotateTowardsPlayer && thingToRotate)
            {
                // The direction runs from this object to the player, not from thingToRotate. Only
                // the yaw is kept so the rotated object stays upright. Example: a player straight
                // along +X gives a yaw of 90.
                var eulers = Quaternion.LookRotation(player.position - transform.position).eulerAngles;
                thingToRotate.rotation = Quaternion.Euler(new Vector3(0, eulers.y, 0));
            }
            
            if (TalkedTo && secondTalkDialogue)
            {
                Dialogues.LaunchDialogue(secondTalkDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget);
            }
            else
            {
                Dialogues.LaunchDialogue(firstTalkDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget);
            }
        
            // Set after launching, so the very first call still takes the firstTalkDialogue
            // branch.
            TalkedTo = true;
        }

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.green;
            if (dialogueCameraTarget)
            {
                Gizmos.DrawSphere(dialogueCameraTarget.position, 0.2f);
            }
        }
    }
}
