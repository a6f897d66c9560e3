/*
 * Spawns customer frogs one after another from frogPrefabs and grades coffees for the frog
 * currently giving a task. SpawnNextFrog runs once at Start and again after each satisfied frog;
 * it advances an index and turns on the sosisochka object after the last prefab. BigFrog calls
 * BeginTask on first talk and GetSatisfaction when it is handed a coffee.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Misc;
using TMPro;
using UnityEngine;
using VContainer;

namespace Tasks
{
    public class TaskController : MonoBehaviour
    {
        [SerializeField] private List<BigFrog> frogPrefabs;
        [SerializeField] private Transform whereToSpawn;
        
        [Inject] private readonly Func<GameObject, Transform, GameObject> _factory;
        [SerializeField] private GameObject sosisochka;
        [Inject] private readonly Inventory.ItemsRegistry _items;
        public enum Satisfaction
        {
            Perfect,
            Fine,
            Bad
        }

        private BigFrog _currentTaskGiver;
        private int _currentFrogIndex;

        private void Awake()
        {
            Debug.Log("AWAKE");
        }

        private void Start()
        {
            Debug.Log("BEGINNING");
            SpawnNextFrog();
        }

        public void SpawnNextFrog()
        {
            // Extra calls after the list is used up do nothing.
            if (_currentFrogIndex >= frogPrefabs.Count) return;

            Debug.Log($"SHOULD SPAWN {frogPrefabs[_currentFrogIndex].gameObject} {whereToSpawn} {_factory}");
            _factory(frogPrefabs[_currentFrogIndex].gameObject, whereToSpawn);
            _currentFrogIndex++;

            if (_currentFrogIndex == frogPrefabs.Count)
            {
                sosisochka.SetActive(true);
            }
        }

        public void BeginTask(BigFrog taskGiver)
        {
            _currentTaskGiver = taskGiver;
        }

        public Satisfaction GetSatisfaction(string coffeeId)
        {
            // bestCoffee is checked first, so an id in both lists is Perfect, and an id in neither
            // list is Bad.
            return _currentTaskGiver.bestCoffee.Contains(coffeeId) == false
                ? _currentTaskGiver.goodCoffees.Contains(coffeeId) == false ? Satisfaction.Bad : Satisfaction.Fine
                : Satisfaction.Perfect;
        }
    }
}
