/*
 * Holds at most one coffee on a table and shows it as a spawned model under whereToPlace. Other
 * scripts read and replace it through GetCoffee and SetCoffee. A player interaction takes, swaps
 * or places a coffee against the inventory, or shows a toast when neither side has one. Every
 * change goes through UpdateCoffee, which removes the old model before spawning the new one.
 */
using DG.Tweening;
using Interactions;
using Inventory;
using UnityEngine;
using Misc;
using VContainer;

namespace Tasks
{
    public class OfferingTable : AbstractPlayerInteractable
    {
        [Header("Настройки стола")]
        [SerializeField] private GameObject coffeePrefab;
        [SerializeField] private Transform whereToPlace;
        
        [Inject] private TaskController _tasks;
        [Inject] private PlayerInventory _inventory;
        [Inject] private ToastController _toast;
        private ICoffeeData _placedCoffee;
        [Inject] private Audio.AudioManager _audio;
        [Inject] private MiscAssets _misc;
        
        private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");
        
        private static readonly int StShadeColor = Shader.PropertyToID("_1st_ShadeColor");

        // Этот метод для других скриптов чтобы они могли узнать что на столике стоит
        public ICoffeeData GetCoffee()
        {
            // A coffee with an empty id counts as nothing placed.
            return _placedCoffee == null || _placedCoffee.Id == "" ? null : _placedCoffee;
        }
        
        // Этот метод тоже для других скриптов чтобы они могли переключить кофе на столе
        public void SetCoffee(CoffeeData d)
        {
            _placedCoffee = d;
            UpdateCoffee();
        }
        
        
        // А этот метод уже конкретно для текущего окружения - для игрока
        public override void Interact(Transform player)
        {
            // The placing sound plays on every interaction, including the toast case.
            _audio.PlaySound3D(_misc.audio.placeGlass, transform.position);
            if (!_inventory.HasCoffee() && _placedCoffee != null && _placedCoffee.Id != "")
            {
                _inventory.SetCoffee(_placedCoffee.Id);
                _placedCoffee = null;
                UpdateCoffee();
                return;
            }

            if (_inventory.HasCoffee() && _placedCoffee != null && _placedCoffee.Id != "")
            {
                // The held coffee is saved before the inventory is given the table's id.
                ICoffeeData tmp = _inventory.GetCoffee();
                _inventory.SetCoffee(_placedCoffee.Id);
                _placedCoffee = tmp;
                UpdateCoffee();
                return;
            }

            if (_inventory.HasCoffee() && (_placedCoffee == null || _placedCoffee.Id == ""))
            {
                _placedCoffee = _inventory.GetCoffee();
                _inventory.VomitItem(-1);
                UpdateCoffee();
                return;
            }
            
            // Reached only when neither side has coffee, because each of the three cases above
            // returns.
            if (!_inventory.HasCoffee() && (_placedCoffee == null || _placedCoffee.Id == ""))
            {
                _toast.ShowToast("У вас нет кофе! Сначала приготовьте его");
            }
        }

        
        // Визуальное обновление того что сейчас лежит на столике
        private void UpdateCoffee()
        {
            // Only the first child is removed, which matches the single model this method spawns.
            if (whereToPlace.childCount > 0)
            {
                Destroy(whereToPlace.GetChild(0).gameObject);
            }

            if (_placedCoffee == null)
            {
                return;
            }

             // The new model gets a brief 0.25 s scale shake to mark the change.
             _placedCoffee.CraftNewPrefab(whereToPlace).transform.DOShakeScale(0.25f, 0.2f).Play();
        }
    }
}
