/*
 * VContainer scope that wires the game's services. It registers factories for the hotbar
 * controller and for injected instantiation, registers the asset and registry objects as
 * instances, and registers scene components found under the scope's hierarchy. It then adds to
 * autoInjectGameObjects each root object of the active scene that carries an IPlayerInteractable,
 * JumpShroom or IArea component. This fills their [Inject] fields, such as the EventBus used by
 * the area triggers.
 */
using Input;
using Inventory;
using Misc;
using Player;
using Tasks;
using Audio;
using Dialogues;
using Interactions;
using Tutorial;
using VContainer;
using VContainer.Unity;
using System;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DI
{
    public class GameLifetimeScope : LifetimeScope
    {
        #region Editor's props

        [Header("Attached components")]
        [SerializeField] private MiscAssets miscAssets;
        [SerializeField] private ItemsRegistry items;
        [SerializeField] private CoffeeHotbarController hotbarControllerPrefab;
        [SerializeField] private Transform realCanvas;

        #endregion
        protected override void Configure(IContainerBuilder builder)
        {
            // Each call of the resolved factory creates a fresh CoffeeHotbarController under
            // realCanvas, with its dependencies injected by the container.
            builder.RegisterFactory<CoffeeHotbarController>(c => () =>
                c.Instantiate(hotbarControllerPrefab, realCanvas), Lifetime.Scoped);
            
            // Factory taking a prefab and a parent; instantiating through the container also
            // injects the new copy.
            builder.RegisterFactory<GameObject, Transform, GameObject>(
                c => (GameObject obj, Transform tf) =>
                {
                    Debug.Log($"TRYING TO INSTANTIATE {obj} {tf}");
                    return c.Instantiate(obj, tf);
                },Lifetime.Scoped);
            
            builder.RegisterInstance(miscAssets);
            builder.RegisterInstance(items);
            // The coffee registry and recipe book are registered on their own, so they can be
            // injected directly without going through ItemsRegistry.
            builder.RegisterInstance(items.coffeeRegistry);
            builder.RegisterInstance(items.recipeBook);
            
            // AddInHierarchy looks up each component type in this scope's GameObject hierarchy and
            // registers it.
            builder.UseComponents(components =>
            {
                components.AddInHierarchy<EventBus>();
                components.AddInHierarchy<ToastController>();
                
                components.AddInHierarchy<PlayerMovement>();
                components.AddInHierarchy<GameInput>();
                components.AddInHierarchy<GameStateManager>();
                
                components.AddInHierarchy<AudioManager>();
                
                components.AddInHierarchy<DialogueController>();
                components.AddInHierarchy<PlayerInteractions>();
                components.AddInHierarchy<PlayerInventory>();
                components.AddInHierarchy<HotbarController>();
                components.AddInHierarchy<PlayerCrafting>();
                
                components.AddInHierarchy<TaskController>();
                components.AddInHierarchy<TutorialCtl>();
            });


            // Only root objects, and only their own components, are checked, so an interactable
            // nested under another object is not added here.
            foreach (var interactable in SceneManager.GetActiveScene().GetRootGameObjects()
                         .Where(it => it.TryGetComponent(out IPlayerInteractable _)))
                autoInjectGameObjects.Add(interactable);
            foreach (var jumpShroom in SceneManager.GetActiveScene().GetRootGameObjects()
                         .Where(it => it.TryGetComponent(out JumpShroom _)))
                autoInjectGameObjects.Add(jumpShroom);
            foreach (var area in SceneManager.GetActiveScene().GetRootGameObjects()
                         .Where(it => it.TryGetComponent(out IArea _)))
                autoInjectGameObjects.Add(area);
        }
    }
}
