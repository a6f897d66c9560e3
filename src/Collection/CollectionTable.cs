/*
 * Table that opens a close-up view of the coffee collection. Interact switches the game to
 * Viewing, spawns a Cinemachine camera that takes over by priority, frees the cursor and opens the
 * tab. Cancel is wired only after a delay and runs Exit, which lowers the camera, waits for the
 * blend back, returns to Walking and destroys the camera. ShowCoffee, called by HoverChangeCoffee
 * on pointer enter, swaps the displayed coffee model and shakes it.
 */
using System.Collections;
using System.Linq;
using DI;
using DG.Tweening;
using Inventory;
using Player;
using TMPro;
using Misc;
using Unity.Cinemachine;
using Interactions;
using Input;
using Audio;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using VContainer;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Collection
{
    public class CollectionTable : AbstractPlayerInteractable
    {
        [Inject] private readonly GameInput _input;
        [Inject] private readonly GameStateManager _game;
        [Inject] private readonly ItemsRegistry _items;
        [Inject] private readonly PlayerInteractions _interactions;
        [Inject] private readonly AudioManager _audio;
        [Inject] private readonly MiscAssets _misc;

        private CinemachineCamera _currentCamera;
        [SerializeField] private CinemachineCamera cameraPrefab;
        [SerializeField] private Transform cameraLookAt;
        [SerializeField] private Transform cameraPosition;
        [SerializeField] private CinemachineBrain brain;
        [SerializeField] private Transform coffeeSpawnPos;
        [SerializeField] private GameObject coffeePrefab;
        [SerializeField] private CollectionTab tab;
        private GameObject _instCoffee;
        private Quaternion _initialRot;


        public override void Interact(Transform player)
        {
            Enter();
            tab.Open();
        }

        void Enter()
        {
            _game.SwitchState(GameState.Viewing);


            _interactions.Disconnect();
            _currentCamera = Instantiate(
                cameraPrefab,
                cameraPosition.position, Quaternion.identity);
            _currentCamera.Target.TrackingTarget = cameraLookAt;

            // Priority 5 lets this camera take over from lower-priority cameras; dropping it to 0
            // in Exit hands control back.
            _currentCamera.Priority = 5;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            // Cancel only starts listening 2.5 seconds after entering, so no exit can begin before
            // then.
            StartCoroutine(Coroutines.Delayed(
                () => _input.Cancel.performed += DoExit,
                2.5f));
        }

        void DoExit(InputAction.CallbackContext c)
        {
            StartCoroutine(Exit());
        }

        IEnumerator Exit()
        {
            // Unsubscribing first means further Cancel presses during the exit start no second
            // Exit.
            _input.Cancel.performed -= DoExit;
            _currentCamera.Priority = 0;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            tab.Close();
            yield return new WaitForSeconds(0.5f);
            // Returns to Walking only after at least half a second and once the brain has finished
            // blending.
            yield return new WaitUntil(() => !brain.IsBlending);


            _game.SwitchState(GameState.Walking);

            // The camera is destroyed last, after the blend away from it has ended.
            Destroy(_currentCamera.gameObject);
        }


        public void ShowCoffee(string id)
        {
            _audio.PlaySound3D(_misc.audio.placeGlass, transform.position);

            // Known coffees come from the registry; any other id is rebuilt from its own text.
            ICoffeeData existing = _items.coffeeRegistry.coffeeList.FirstOrDefault(it => it.coffeeId == id);
            // The id is stripped of "__impl/" and split on semicolons into item keys. For example,
            // "__impl/a;b" yields keys a and b, each looked up in _items.Items in that order.
            var coffeeData = existing ??
                             new ImplCoffeeData(
                                 id,
                                 id.Replace("__impl/", "").Split(";")
                                     .Select(it => _items.Items[it])
                                     .ToList());
            
            // Only one coffee model is shown at a time: the previous one is destroyed before the
            // next is crafted at coffeeSpawnPos.
            Destroy(_instCoffee);
            _instCoffee = coffeeData.CraftNewPrefab(coffeeSpawnPos);
            _initialRot = _instCoffee.transform.rotation;
            Debug.Log($"SPAWNING COFFEE {_instCoffee}", _instCoffee);

            // Kills earlier tweens on this model, then shakes it for 0.25 seconds. OnKill puts
            // back the saved rotation, so the shake leaves no lasting tilt.
            _instCoffee.transform.DOKill();
            _instCoffee.transform.DOShakeRotation(0.25f, 25.2f, 10, 90)
                .OnKill(() =>
                {
                    _instCoffee.transform.rotation = _initialRot;
                })
                .Play();
        }
    }


    /// <summary>
    /// Goes on a UI element whose table and coffeeId are set from code; hovering over it with the
    /// pointer shows that coffee on the table.
    /// </summary>
    public class HoverChangeCoffee : MonoBehaviour, IPointerEnterHandler
    {
        [HideInInspector] public CollectionTable table;
        [HideInInspector] public string coffeeId;

        public void OnPointerEnter(PointerEventData eventData)
        {
            table.ShowCoffee(coffeeId);
        }
    }
}
