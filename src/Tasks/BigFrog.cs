/*
 * Drives one customer frog through its conversation and coffee request. The first interaction
 * plays the opening dialogue and registers the frog with TaskController as the current task giver.
 * Later interactions either repeat a reminder dialogue when the offering table is empty, or take
 * the coffee from the table and let TaskController grade its id against bestCoffee and
 * goodCoffees. A perfect or fine grade ends with the frog exploding and the next frog being
 * spawned, while a bad grade leaves it waiting for another try, with BigFrogAnimator showing the
 * matching face.
 */
using System;
using System.Collections.Generic;
using Dialogues;
using DG.Tweening;
using Interactions;
using Inventory;
using Misc;
using UnityEngine;
using VContainer;

namespace Tasks
{
    public class BigFrog : AbstractPlayerInteractable
    {
        [Header("Диалоги жабы")]
        [SerializeField] [Tooltip("Куда будет смотреть камера во время диалога")]
        private Transform dialogueCameraTarget;

        [SerializeField] [Tooltip("Имя жабы")] public string frogName;

        [Space(25)] [SerializeField] [Tooltip("Первый диалог жабы")]
        private DialogueDefinition initialDialogue;

        [SerializeField] [Tooltip("Последующие диалоги жабы")]
        private DialogueDefinition subsequentDialogue;

        [SerializeField] [Tooltip("Диалог когда жаба в экстазе от кофе")]
        private DialogueDefinition superHappyDialogue;

        [SerializeField] [Tooltip("Диалог когда жаба в целом довольна кофе")]
        private DialogueDefinition happyDialogue;

        [SerializeField] [Tooltip("Диалог когда жаба просит приготовить еще раз")]
        private DialogueDefinition sadDialogue;

        [Header("Запросы жабы")] [SerializeField]
        private OfferingTable offeringTable;

        [SerializeField] [CoffeeID] public List<string> bestCoffee;
        [SerializeField] [CoffeeID] public List<string> goodCoffees;

        [Header("Лица жабы")] [SerializeField] [Tooltip("Лицо супер довольной жабы")]
        private Texture veryHappyFace;

        [SerializeField] [Tooltip("Лицо довольной жабы")]
        private Texture happyFace;

        [SerializeField] [Tooltip("Лицо очень недовольной жабы")]
        private Texture angryFace;


        [Inject] private readonly TaskController _tasks;
        [Inject] private readonly DialogueController _dialogue;
        [Inject] private readonly PlayerInteractions _interactions;
        [Inject] private readonly Audio.AudioManager _audio;
        [Inject] private readonly MiscAssets _misc;
        private bool _talkedBefore;
        private BigFrogAnimator _animator;


        protected override void Start()
        {
            base.Start();
            _animator = GetComponentInChildren<BigFrogAnimator>();
            // The serialized table is replaced at start by the first OfferingTable found under the
            // grandparent, so the frog uses the table from its own spawned hierarchy rather than
            // an Inspector reference.
            offeringTable = transform.parent.parent.GetComponentInChildren<OfferingTable>();
        }

        public override void Interact(Transform player)
        {
            EventBus.Instance.onClientTalk.Invoke();
            
            _interactions.Disconnect();

            if (!_talkedBefore)
            {
                _dialogue.LaunchDialogue(initialDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget);
                // Registering here means GetSatisfaction has a task giver, since the coffee branch
                // below runs only after this frog's first talk.
                _tasks.BeginTask(this);
                _talkedBefore = true;
                return;
            }

            var coffee = offeringTable.GetCoffee();
            if (coffee == null)
            {
                _dialogue.LaunchDialogue(subsequentDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget);
                return;
            }


            EventBus.Instance.onCoffeeGiven.Invoke();
            // The coffee is removed from the table before grading, so even a bad coffee is used up
            // and must be made again.
            offeringTable.SetCoffee(null);
            switch (_tasks.GetSatisfaction(coffee.Id))
            {
                case TaskController.Satisfaction.Perfect:
                    _audio.PlaySound3D(_misc.audio.goodCoffee, transform.position);
                    // Setting standardFace changes the face that BlinkRoutine restores after its
                    // next blink.
                    _animator.standardFace = veryHappyFace;
                    _dialogue.LaunchDialogue(superHappyDialogue, player.position + Vector3.up * 1.5f,
                        dialogueCameraTarget, () =>
                        {
                            _animator.Explode();
                            // The 8 s delay runs as a TaskController coroutine, so it keeps going
                            // after Explode destroys the animator's parent object.
                            _tasks.StartCoroutine(Coroutines.Delayed(_tasks.SpawnNextFrog, 8f));
                        });
                    break;
                case TaskController.Satisfaction.Fine:
                    _animator.standardFace = happyFace;
                    _dialogue.LaunchDialogue(happyDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget,
                        () =>
                        {
                            _animator.Explode();
                            _tasks.StartCoroutine(Coroutines.Delayed(_tasks.SpawnNextFrog, 8f));
                        });
                    break;
                case TaskController.Satisfaction.Bad:
                    _audio.PlaySound3D(_misc.audio.badCoffee, transform.position);
                    _animator.standardFace = angryFace;
                    // A bad grade passes no callback, so the frog stays and the next interaction
                    // can receive a new coffee.
                    _dialogue.LaunchDialogue(sadDialogue, player.position + Vector3.up * 1.5f, dialogueCameraTarget);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
