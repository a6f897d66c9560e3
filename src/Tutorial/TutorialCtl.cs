/*
 * Runs the tutorial as a fixed, ordered list of steps and gives them helpers for the thought
 * bubble, inventory drop blocking and enabling scene objects. Steps reach it through the static
 * Instance. They move on by starting NextStep as a coroutine on this controller, usually from an
 * event handler. NextStep always waits for the current step's End before the next step's Begin
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Animals;
using DG.Tweening;
using Interactions;
using Interactions.Impl;
using Inventory;
using Misc;
using Tutorial.Steps;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer;

namespace Tutorial
{
    public class TutorialCtl: MonoBehaviour
    {
        [SerializeField] private RectTransform thoughtBubble;
        [SerializeField] private TMP_Text thoughts;
        public static TutorialCtl Instance { get; private set; }
        [Serializable]
        private class DoorDefinition
        {
            public string doorId;
            public TutorialDoor door;
        }

        private List<SingleTutorialStep> _steps = new();
        [Inject] private readonly EventBus _bus;
        [Inject] private readonly PlayerInventory _inventory;
        /// <summary>
        /// Index of the active step. After the last step ends it equals _steps.Count.
        /// </summary>
        private int _stepIndex;

        private void Awake()
        {
            // Instance is set in Awake, so steps can use it from the first Begin, which runs in
            // Start.
            Instance = this;
            // The order of the list is the order of play. Each step is created once and never
            // rebuilt.
            _steps.Add(new MiniTutorial.Steps.Step1Move());
            _steps.Add(new MiniTutorial.Steps.StepPreTalkToClient());
            _steps.Add(new MiniTutorial.Steps.Step2TakeCoffeeAndMilk());
            _steps.Add(new MiniTutorial.Steps.Step3BlendCoffee());
            _steps.Add(new Step4ThrowAwayCream());
            _steps.Add(new MiniTutorial.Steps.Step5GetMilk());
            _steps.Add(new MiniTutorial.Steps.Step6Brew());
            _steps.Add(new MiniTutorial.Steps.Step7GiveToClient());
        }

        private void Start()
        {
            _stepIndex = 0;
            StartCoroutine(_steps[0].Begin());
        }

        public IEnumerator NextStep()
        {
            // Waiting for End lets the old step unsubscribe and hide its thoughts before the next
            // step subscribes. For example, from index 4 it ends Step4ThrowAwayCream and then
            // begins Step5GetMilk at index 5.
            yield return _steps[_stepIndex].End();
            _stepIndex += 1;
            // After index 7 ends, the index becomes 8, which equals the count, so no further step
            // begins.
            if (_stepIndex >= _steps.Count) yield break;
            yield return _steps[_stepIndex].Begin();
        }
        
        public void ShowThoughts(string thoughtsText)
        {
            // Killing running bubble tweens stops a hide that is still in progress from shrinking
            // the bubble again after this show.
            thoughtBubble.DOKill();
            thoughtBubble.DOScale(Vector3.one, 0.5f).Play();
            thoughts.DOKill();
            // The text is typed out at an even rate over 1.5 s.
            thoughts.DOAnimateText(thoughtsText, 1.5f).SetEase(Ease.Linear).Play();
        }

        public void HideThoughts()
        {
            thoughtBubble.DOKill();
            thoughtBubble.DOScale(Vector3.zero, 0.5f).Play();
        }

        public void BlockDropInSlot(int slotIdx)
        {
            // Slot indices added here cannot be dropped from until they are removed again.
            _inventory.BlockedDropSlots.Add(slotIdx);
        }
        public void UnblockDropInSlot(int slotIdx)
        {
            _inventory.BlockedDropSlots.Remove(slotIdx);
        }
        
        public void DisableAllInteractable()
        {
            // Only root objects of the active scene are checked. Interactables on child objects
            // are not changed.
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var root in roots.Where(it => it.TryGetComponent<AbstractPlayerInteractable>(out var _)))
            {
                // Interactables stay enabled only if the root's name contains "Frog",
                // case-sensitive, so only the frog can be talked to.
                root.GetComponent<AbstractPlayerInteractable>().enabled = root.name.Contains("Frog");
            }
        }

        public void ResetAllInteractable()
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var root in roots.Where(it => it.TryGetComponent<AbstractPlayerInteractable>(out var _)))
            {
                // This re-enables every root interactable that DisableAllInteractable may have
                // turned off.
                root.GetComponent<AbstractPlayerInteractable>().enabled = true;
            }
        }

        public void EnableOnlyCoffeeBushes()
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var bush in roots.Where(it => it.TryGetComponent<SimpleGatheringSpot>(out _)))
            {
                Debug.Log(bush.gameObject.name);
                // Only gathering spots whose root name contains "Coffee" stay usable.
                bush.GetComponent<SimpleGatheringSpot>().enabled = bush.gameObject.name.Contains("Coffee");
            }
        }
        
        public void ResetBushes()
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var bush in roots.Where(it => it.TryGetComponent<SimpleGatheringSpot>(out _)))
            {
                bush.GetComponent<SimpleGatheringSpot>().enabled = true;
            }
        }

        public void EnableOnlyCows()
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var cow in roots.Where(it => it.TryGetComponent<AnimalGatheringSpot>(out _)))
            {
                // Only animal gathering spots whose root name contains "Cow" stay enabled.
                cow.GetComponent<AnimalGatheringSpot>().enabled = cow.gameObject.name.Contains("Cow");
            }
        }
        
        public void ResetCows()
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var cow in roots.Where(it => it.TryGetComponent<AnimalGatheringSpot>(out _)))
            {
                cow.GetComponent<AnimalGatheringSpot>().enabled = true;
            }
        }
    }
}
