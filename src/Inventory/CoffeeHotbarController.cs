/*
 * Drives the on-screen coffee panel while the player holds a coffee. On Start it subscribes to the
 * Throw input and the inventory's coffee-taken event, and slides the panel up to y 65. It spawns
 * the held coffee's bottle model under coffeePos and briefly shows its name. Either throwing or
 * the coffee being taken slides the panel back down to y -100 and destroys it. Teardown in
 * OnDisable and OnDestroy undoes the two subscriptions.
 */
using DG.Tweening;
using Input;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using VContainer;

namespace Inventory
{
    public class CoffeeHotbarController : MonoBehaviour
    {
        [Inject] private readonly ItemsRegistry _items;
        [Inject] private readonly PlayerInventory _inventory;
        [Inject] private readonly GameInput _input;

        [SerializeField] private TMP_Text coffeeText;
        [SerializeField] private Transform coffeePos;

        public void Start()
        {
            _input.Throw.performed += PerformThrow;
            _inventory.onCoffeeTaken.AddListener(Close);
            ((RectTransform)transform).DOAnchorPosY(65, .25f);
            var coffee = _inventory.GetCoffee();
            var bottle = coffee.CraftNewPrefab(coffeePos);
            bottle.transform.localPosition = Vector3.zero;
            // Fixed local scale and tilt so the spawned bottle sits at the right size and angle
            // inside the panel's coffeePos anchor.
            bottle.transform.localScale = new Vector3(12.87f, 12.87f, 12.87f);
            bottle.transform.localRotation = Quaternion.Euler(21.61f, 66.86f, 8.5f);
            coffeeText.text = coffee.Name;
            coffeeText.alpha = 0f;
            // Name fades in over 0.25 s, holds 1.5 s, then dims to half alpha over 1 s and stays
            // visible.
            var seq = DOTween.Sequence(transform);
            seq.Append(coffeeText.DOFade(1, .25f));
            seq.AppendInterval(1.5f);
            seq.Append(coffeeText.DOFade(.5f, 1f));
            seq.Play();
        }

        private void PerformThrow(InputAction.CallbackContext c)
        {
            // -1 is passed straight to VomitItem; the panel is then closed regardless of what that
            // call does.
            _inventory.VomitItem(-1);
            Close();
        }

        private void Close()
        {
            ((RectTransform)transform).DOAnchorPosY(-100, .25f).OnComplete(() => { Destroy(gameObject); }).Play();
        }

        /// <summary>
        /// Only the input handler is removed here; the onCoffeeTaken listener is removed at destroy.
        /// </summary>
        private void OnDisable()
        {
            _input.Throw.performed -= PerformThrow;
        }

        private void OnDestroy()
        {
            _inventory.onCoffeeTaken.RemoveListener(Close);
        }

        private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");
        private static readonly int StShadeColor = Shader.PropertyToID("_1st_ShadeColor");
    }
}
