/*
 * Gives the player one item per interaction. On success it adds the item to the inventory, raises
 * the pickup event, plays the gather animation and, if a model is set, shrinks it away and regrows
 * it over restoreTime. Further gathers are refused until restoreTime × 1.1 seconds after the last
 * success. Subclasses can hook PostInteract and read LastGatherTime and restoreTime.
 */
using DG.Tweening;
using Inventory;
using Misc;
using Player;
using UnityEngine;
using VContainer;
using Object = UnityEngine.Object;

namespace Interactions.Impl
{
    public class SimpleGatheringSpot : AbstractPlayerInteractable,
        ISpecificTipProvider
    {
        [Header("Сосание")]
        [SerializeField]
        [Tooltip("Какой объект будет уменьшаться")]
        private Transform objectToScale;

        [SerializeField]
        [Tooltip("Время, необходимое для восстановления предмета")]
        protected float restoreTime;

        [SerializeField]
        [Tooltip("Время, за которое объект съедается")]
        private float eatTime = 0.4f;

        private SingleItemData _itemData;

        private static readonly int GoNo = Animator.StringToHash("GoNo");

        private static readonly int GoGather = Animator.StringToHash("GoGather");

        [Header("Давание")]
        [SerializeField]
        [ItemID]
        [Tooltip("Предмет который дадут")]
        private string itemToGive;

        [SerializeField]
        [Tooltip("Слот, в который положить предмет")]
        private ItemSlot slotToGive;

        [Inject]
        private readonly ItemsRegistry _items;

        [Inject]
        private readonly PlayerInventory _inventory;

        [Inject]
        protected readonly PlayerMovement Movement;

        private Animator _animator;

        protected float LastGatherTime;

        private Vector3 _initialObjectScale;

        public Sprite SpecificTipSprite => _itemData.texture;

        public bool ShouldHaveBackground => true;

        protected override void Start()
        {
            base.Start();

            // The item ID is resolved once to fetch the texture used as the tip sprite.
            _itemData = _items.Items[itemToGive];
            _animator = Movement.GetComponentInChildren<Animator>();

            if (!objectToScale) return;
            _initialObjectScale = objectToScale.localScale;
        }

        public override void Interact(Transform player)
        {
            GiveToPlayer();
        }

        private void GiveToPlayer()
        {
            // LastGatherTime starts at 0, so this also holds off gathering until 1.1 × restoreTime
            // seconds of play. The margin covers the regrowth: with restoreTime 10 and eatTime
            // 0.4, the model is whole again after 0.5 + 0.4 + 10 = 10.9 s, before the 11 s
            // cooldown ends.
            if (Time.time - LastGatherTime < restoreTime * 1.1f) return;

            // Base maps to slot 0 and Additional to slot 1.
            var slot = (int)slotToGive;

            if (_inventory.TryAddItem(itemToGive, slot))
            {
                EventBus.Instance.onPlayerPickupItem.Invoke(
                    _items.Items[itemToGive]
                );
                _animator.SetTrigger(GoGather);

                LastGatherTime = Time.time;
                // Runs before the scaling, so a subclass hook fires even when there is no model to
                // shrink.
                PostInteract();

                if (!objectToScale) return;

                // Stops any shrink or regrow still running so tweens do not fight over the scale;
                // the sequence is targeted at the model, so this call reaches it.
                objectToScale.DOKill();
                var shrink = objectToScale.DOScale(Vector3.zero, eatTime);
                var restore = objectToScale.DOScale(
                    _initialObjectScale,
                    restoreTime
                );

                var sequence = DOTween.Sequence(objectToScale);
                sequence.SetDelay(0.5f);
                sequence.Append(shrink);
                sequence.Append(restore);
                sequence.Play();
            }
            else
            {
                _animator.SetTrigger(GoNo);
            }
        }

        protected virtual void PostInteract()
        {
        }

        public enum ItemSlot
        {
            Base,
            Additional
        }
    }
}
