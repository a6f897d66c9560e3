/*
 * Scales PlayerMovement fields by modifier amounts. ApplyAttribute multiplies the fields tied to a
 * modifier's type, and RemoveAttribute divides them by the same amount, so removing an applied
 * modifier restores the earlier values. Size works differently: it is animated over 1.5 seconds
 * with a DOTween scale tween. Other scripts reach the component through the static Instance, which
 * is set in Start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace Attributes
{
    public class AttributeCtl : MonoBehaviour
    {
        [SerializeField] private PlayerMovement movement;
        [SerializeField] private Image freezeOverlay;

        public static AttributeCtl Instance { get; set; }

        public void Start()
        {
            // Instance stays unset until this Start runs, and a second AttributeCtl would
            // overwrite it.
            Instance = this;
        }

        /// <summary>
        /// Records the applied modifiers. Remove matches by reference, because AttributeModifier
        /// defines no equality of its own.
        /// </summary>
        private List<AttributeModifier> _modifiers = new ();


        [ContextMenu("shluha")]
        public void TryRandomAttribute()
        {
            // Applies the same two fixed modifiers on every call, triggered from the component's
            // context menu.
            ApplyAttribute(new AttributeModifier(AttributeType.Freeze, 0.8f));
            ApplyAttribute(new AttributeModifier(AttributeType.Size, 1.2f));
        }

        private Tween _scaleTween;

        public void ApplyAttribute(AttributeModifier mod)
        {
            // The modifier is added before the switch, so an unknown type is still recorded when
            // the default case throws.
            _modifiers.Add(mod);
            
            switch (mod.attributeType)
            {
                case AttributeType.MovementSpeed:
                    movement.moveSpeed *= mod.amount;
                    movement.maxSpeed *= mod.amount;
                    break;
                case AttributeType.Freeze:
                    // Freeze scales the same fields as MovementSpeed: 0.8 on a moveSpeed of 5
                    // gives 4, and removing it divides back to 5.
                    movement.moveSpeed *= mod.amount;
                    movement.maxSpeed *= mod.amount;
                    break;
                case AttributeType.Gravitation:
                    movement.peakGravity *= mod.amount;
                    movement.maxFallingSpeed *= mod.amount;
                    break;
                case AttributeType.Size:
                    // A new size tween replaces a running one, which is completed first so scaling
                    // starts from the scale it was heading to.
                    _scaleTween?.Kill(true);
                    _scaleTween =
                        movement.transform.DOScale(movement.transform.localScale * mod.amount, 1.5f)
                            .Play();
                    break;
                case AttributeType.WingJump:
                    movement.groundDistance *= mod.amount;
                    // An amount of 2 doubles groundDistance and halves jumpCooldown;
                    // RemoveAttribute reverses both.
                    movement.jumpCooldown /= mod.amount;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void RemoveAttribute(AttributeModifier mod)
        {
            // The fields are divided even when mod was not in the list. An amount of 0 cannot be
            // reversed by division.
            _modifiers.Remove(mod);
            
            switch (mod.attributeType)
            {
                case AttributeType.MovementSpeed:
                    movement.moveSpeed /= mod.amount;
                    movement.maxSpeed /= mod.amount;
                    break;
                case AttributeType.Freeze:
                    movement.moveSpeed /= mod.amount;
                    movement.maxSpeed /= mod.amount;
                    break;
                case AttributeType.Gravitation:
                    movement.peakGravity /= mod.amount;
                    movement.maxFallingSpeed /= mod.amount;
                    break;
                case AttributeType.Size:
                    _scaleTween?.Kill(true);
                    _scaleTween =
                        movement.transform.DOScale(movement.transform.localScale / mod.amount, 1.5f)
                            .Play();
                    break;
                case AttributeType.WingJump:
                    movement.groundDistance /= mod.amount;
                    movement.jumpCooldown *= mod.amount;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
