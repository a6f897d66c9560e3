/*
 * Drives the three-slot hotbar UI, mirroring the player inventory into the base, liquid and extra
 * slot widgets and animating them with DOTween. Start subscribes to inventory, input and
 * game-state events. Inventory changes flow through Recalculate into RecalculateSlot, which
 * compares each slot with the last item it drew (kept in _currentItemData) to choose a punch, a
 * shake or a silent update. Scroll, cancel and throw input move or clear _selectedIdx, and
 * UpdateSelection then raises the chosen slot. While a coffee is held, selection and slot redraws
 * are skipped and the bar sits off screen.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using VContainer;

namespace Inventory
{
	public class HotbarController : MonoBehaviour
	{
		[SerializeField] RectTransform baseSlot, liquidSlot, extraSlot;

		/// <summary>
		/// Last item drawn for each slot index 0–2; it is compared by reference with the
		/// inventory's current item to tell whether the slot changed.
		/// </summary>
		private Dictionary<int, SingleItemData> _currentItemData = new();

		[SerializeField] List<Sprite> glitchSprites;

		[Inject] private readonly Misc.MiscAssets _misc;
		[Inject] private readonly PlayerInventory _inventory;
		[Inject] private readonly Misc.EventBus _events;
		[Inject] private readonly Input.GameInput _input;

		/// <summary>
		/// Selected slot 0–2, or -1 when nothing is selected; it indexes the slot array in
		/// UpdateSelection and the inventory in Throw.
		/// </summary>
		int _selectedIdx = 0;
		RectTransform _self;

		/// <summary>
		/// Time of the last accepted scroll, so scroll events less than 0.1 s apart are ignored.
		/// </summary>
		float _lastScroll;

		private void ScrollPerformed(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
		{
			if (_input.ZoomEnable.IsPressed() || Time.time - _lastScroll < 0.1f)
				return;

			_lastScroll = Time.time;
			var dir = ctx.ReadValue<float>();
			// A positive scroll moves left and wraps. From 0, 0 - 1 = -1 becomes 2. From 2, a
			// negative scroll gives 3, and 3 % 3 = 0. From -1, the result is 2 or 0.
			var newIdx = _selectedIdx - (int)Mathf.Sign(dir);
			_selectedIdx = newIdx < 0 ? 2 : Mathf.Max(newIdx % 3, 0);

			UpdateSelection();
		}

		private void Cancel(UnityEngine.InputSystem.InputAction.CallbackContext c)
		{
			Deselect();
		}

		private void Throw(UnityEngine.InputSystem.InputAction.CallbackContext c)
		{
			// Nothing is dropped while a coffee is held, and with no selection (-1) the call does
			// nothing.
			if (_inventory.GetCoffee() != null)
				return;

			if (_selectedIdx != -1)
			{
				_inventory.VomitItem(_selectedIdx);
				UpdateSelection();
			}
		}

		void Start()
		{
			_self = (RectTransform)transform;
			_inventory.onInventoryChange.AddListener(Recalculate);
			_inventory.onPulse.AddListener(Pulse);
			_input.HotbarScroll.performed += ScrollPerformed;
			_input.Cancel.performed += Cancel;
			_input.Throw.performed += Throw;
			
			_inventory.onCoffeeAdded.AddListener(Hide);
			_inventory.onCoffeeTaken.AddListener(Show);

			// Dialogue and viewing states hide the bar. Any other state calls Show, which still
			// keeps the bar down while a coffee is held.
			_events.onGameStateChange.AddListener((Player.GameState state) =>
			{
				if (state == Player.GameState.Talking || state == Player.GameState.Viewing)
					Hide();
				else
					Show();
			});

			// First draw. With _currentItemData still empty, occupied slots get the change punch
			// and empty slots take the silent branch.
			Recalculate();
		}

		private void OnDestroy()
		{
			_input.HotbarScroll.performed -= ScrollPerformed;
			_input.Cancel.performed -= Cancel;
			_input.Throw.performed -= Throw;
		}

		private void Deselect()
		{
			if (_inventory.HasCoffee())
				return;

			_selectedIdx = -1;
			UpdateSelection();
		}

		/// <summary>
		/// Lowers every slot to Y 0 and fades its label out, then lifts the selected slot by 10 and
		/// shows its label: 0.25 s fade in, a 1 s hold, then a 1 s fade out. Each DOKill stops the
		/// running tween first, so quick repeated scrolls don't stack animations.
		/// </summary>
		private void UpdateSelection()
		{
			if (_inventory.HasCoffee())
				return;

			var slots = new[] { baseSlot, liquidSlot, extraSlot };

			foreach (var slot in slots)
			{
				var text = slot.GetComponentInChildren<TMP_Text>();
				text.DOKill();
				text.DOFade(0f, 0.15f).Play();

				slot.DOKill();
				slot.DOAnchorPosY(0f, 0.25f).Play();
			}

			// A cleared selection leaves all slots lowered with hidden labels.
			if (_selectedIdx == -1)
				return;

			var newSlot = slots[_selectedIdx];

			newSlot.DOKill();
			newSlot.DOAnchorPosY(10, 0.25f).Play();

			var newText = newSlot.GetComponentInChildren<TMP_Text>();

			// The sequence takes the label as its target, so the label's DOKill on the next call
			// stops it too.
			var seq = DOTween.Sequence(newText);
			seq.Append(newText.DOFade(1, 0.25f));
			seq.AppendInterval(1);
			seq.Append(newText.DOFade(0, 1));
		}

		/// <summary>
		/// idx must be 0–2. OnKill restores the scale so an interrupted shake doesn't leave the
		/// slot distorted.
		/// </summary>
		private void Pulse(int idx)
		{
			var slots = new[] { baseSlot, liquidSlot, extraSlot };
			var slot = slots[idx];

			slot.DOShakeScale(0.25f, 0.8f, 10, 90, true)
				.OnKill(() => slot.localScale = Vector3.one)
				;
		}

		private void Recalculate()
		{
			RecalculateSlot(baseSlot, 0);
			RecalculateSlot(liquidSlot, 1);
			RecalculateSlot(extraSlot, 2);
		}

		/// <summary>
		/// Hide and Show move the whole bar to -65 or 65 on Y. Show is ignored while a coffee is
		/// held, so the bar stays down until the coffee is taken.
		/// </summary>
		public void Hide()
		{
			_self.DOKill();
			_self.DOAnchorPosY(-65, 0.25f).Play();
		}

		public void Show()
		{
			if (_inventory.HasCoffee())
				return;
			_self.DOKill();
			_self.DOAnchorPosY(65, 0.25f).Play();
		}
		
		/// <summary>
		/// Cycles the glitch sprites on a slot image, waiting 0.45–0.6 s per step (0.5 times 0.9 to
		/// 1.2). Each step rechecks the inventory slot and stops once it holds a non-glitch item or
		/// nothing; the next step runs as a nested coroutine.
		/// </summary>
		IEnumerator GlitchSpriteAnimator(int itemSlot, Image slot, int idx)
		{
			var data = _inventory.GetItem(itemSlot);
			
			if (data == null || data.id != "glitch")
				yield break;
			
			slot.sprite = glitchSprites[idx];
			yield return new WaitForSeconds(0.5f * UnityEngine.Random.Range(0.9f, 1.2f));
			
			yield return GlitchSpriteAnimator(itemSlot, slot, (idx + 1) % glitchSprites.Count);
		}

		/// <summary>
		/// Each slot's children must be in order: child 0 the Image, child 1 the TMP_Text label.
		/// There are three outcomes: an item is present (punch if it is a new object), an item was
		/// just removed (shake, then the empty look), or the slot stays empty (empty look, no
		/// animation).
		/// </summary>
		private void RecalculateSlot(RectTransform slot, int idx)
		{
			if (_inventory.GetCoffee() != null)
				return;

			SingleItemData item = _inventory.GetItem(idx);
			var oldItem = _currentItemData.GetValueOrDefault(idx, null);

			_currentItemData[idx] = item;

			if (item != null)
			{
				// This is a reference comparison, so the same item object seen again is redrawn
				// without the punch.
				if (oldItem != item)
				{
					slot.DOKill();
					// The scale is reset before punching so a punch cut short by DOKill still
					// starts from normal size.
					slot.localScale = Vector3.one;

					slot.DOPunchScale(Vector3.one * 0.3f, 0.25f, 16, 0.2f)
						.OnKill(() => slot.localScale = Vector3.one)
						.Play();
				}

				// The animator runs on while the item stays, so it starts only when the item changes.
				if (item.id == "glitch" && oldItem != item)
					StartCoroutine(GlitchSpriteAnimator(idx, slot.GetChild(0).GetComponent<Image>(), 0));
				// StartCoroutine runs the animator up to its first wait at once, so this texture
				// replaces the first glitch sprite until that wait ends.
				slot.GetChild(0).GetComponent<Image>().sprite = item.texture;
				
				slot.GetChild(1).GetComponent<TMP_Text>().text = item.itemName;
				return;
			}

			if (oldItem != null)
			{
				// The empty look is indexed by slot: 0 base, 1 liquid, 2 extra.
				var sprites = new Sprite[] { _misc.sprites.baseEmpty, _misc.sprites.liquidEmpty, _misc.sprites.extraEmpty };
				var texts = new string[] { "Основа (пусто)", "Доп. (пусто)", "Доп. (пусто)" };

				slot.DOKill();
				// OnKill puts the slot back at anchored position zero once the shake ends or is
				// stopped.
				slot.DOShakeAnchorPos(0.25f, 30, 8)
					.OnKill(() => slot.anchoredPosition = Vector3.zero)
					.Play();

				slot.GetChild(0).GetComponent<Image>().sprite = sprites[idx];
				slot.GetChild(1).GetComponent<TMP_Text>().text = texts[idx];
				return;
			}

			{
				var sprites = new Sprite[] { _misc.sprites.baseEmpty, _misc.sprites.liquidEmpty, _misc.sprites.extraEmpty };
				var texts = new string[] { "Основа (пусто)", "Доп. (пусто)", "Доп. (пусто)" };

				slot.GetChild(0).GetComponent<Image>().sprite = sprites[idx];
				slot.GetChild(1).GetComponent<TMP_Text>().text = texts[idx];
			}
		}
	}
}
