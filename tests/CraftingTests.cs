/*
 * Plays the game scene through short scripts of commands such as enter, press, scroll and wait,
 * and checks the crafting stations, hotbar, throwing, gathering, audio pool and coffee model. Each
 * test boots without the tutorial and sets the held items or coffee directly on PlayerInventory.
 * It then runs a script and asserts on the inventory's private fields, the game state, positions,
 * UI layout and materials, ending with NoErrors. Empty slots and no coffee read as the string
 * "null". Many timed effects are pinned from both sides, with one assert just before the change
 * and one just after it.
 */
using System.Collections.Generic;
using System.Linq;
using Inventory;
using Misc;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CraftingTests : Play
    {
        /// <summary>
        /// Re-evaluated on every access rather than cached, so it finds the Player of whichever
        /// scene is loaded.
        /// </summary>
        static PlayerInventory Inventory => Get<PlayerInventory>("Player");
        /// <summary>
        /// Reads a private field by its string name, so renaming _heldItems in PlayerInventory is
        /// not caught by the compiler.
        /// </summary>
        static string[] Held => Field<string[]>(Inventory, "_heldItems");
        static string Coffee => Field<string>(Inventory, "_heldCoffee");
        static GameState State => Get<GameStateManager>("GameStateManager").State;
        /// <summary>
        /// In the asserts below, a selected slot sits at y 10 and a resting one at y 0.
        /// </summary>
        static float SlotY(string slot) => ((RectTransform)Obj("Canvas/Hotbar/" + slot).transform).anchoredPosition.y;

        static void Hold(params string[] items)
        {
            // Fills slots from index 0 and leaves later slots untouched; a null argument is
            // written as the string "null", the inventory's mark for an empty slot.
            for (var i = 0; i < items.Length; i++) Inventory.SetItem(items[i] ?? "null", i);
        }

        static Material[] Layers(string coffee) => Get<Renderer>(coffee + "/Liquid").materials;

        /// <summary>
        /// Recipes get a 1-second duration, so the 1.1 s waits in the brew test are enough for
        /// them.
        /// </summary>
        static void AddCoffeeRecipe(string result, string baseItem, params string[] additional) =>
            GameAssetHolder.Recipes.coffeeRecipes.Add(new CoffeeRecipe
                { result = result, baseItem = baseItem, additionalItems = additional.ToList(), durationSeconds = 1 });

        [Fact]
        public void MixerTicksMixTheHeldItemsAndContinueJumpsOut()
        {
            BootWithoutTutorial();
            Hold("coffee_beans", "milk", "sugar");
            // The item change lands between 2.9 and 5.0 s after Interact; until then the player is
            // parked at (10, 1, 10) in Chilling.
            Do("enter Mixer\npress Interact\nwait 2.9");
            Assert.Equal(GameState.Chilling, State);
            Assert.Equal(new Vector3(10, 1, 10), Obj("Player").transform.position);
            Assert.Equal(new[] { "coffee_beans", "milk", "sugar" }, Held);
            Do("wait 2.1");
            // Beans become ground_coffee and milk becomes cream; sugar has no mix result and
            // stays.
            Assert.Equal(new[] { "ground_coffee", "cream", "sugar" }, Held);
            // Continue leaves Chilling, and 2.2 s later the player is Walking at the origin again.
            Do("press Continue\nwait 2.2");
            Assert.Equal(GameState.Walking, State);
            Assert.Equal(Vector3.zero, Obj("Player").transform.position);
            NoErrors();
        }

        [Fact]
        public void FridgeTicksFreezeTheHeldItemsAndContinueJumpsOut()
        {
            BootWithoutTutorial();
            Hold("coffee_beans", "milk");
            // Only milk changes, into ice, between 2.5 and 3.4 s; beans stay and the empty third
            // slot stays "null".
            Do("enter Fridge\npress Interact\nwait 2.5");
            Assert.Equal(GameState.Chilling, State);
            Assert.Equal(new[] { "coffee_beans", "milk", "null" }, Held);
            Do("wait 0.9");
            Assert.Equal(new[] { "coffee_beans", "ice", "null" }, Held);
            Do("press Continue\nwait 1.4");
            Assert.Equal(GameState.Walking, State);
            Assert.Equal(Vector3.zero, Obj("Player").transform.position);
            NoErrors();
        }

        [Fact]
        public void HotSpringsBrewTheMatchingRecipeAndShowTheCoffeePanel()
        {
            BootWithoutTutorial();
            // Cappuccino asks for milk then cream; the slots hold them the other way round.
            Hold("ground_coffee", "cream", "milk");
            // The brew lands between 5.2 and 6.6 s: before it there is no coffee; after it there
            // is a cappuccino, all three slots are emptied and the player has moved to (0, -0.5,
            // -15).
            Do("enter HotSprings\npress Interact\nwait 5.2");
            Assert.Equal("null", Coffee);
            Do("wait 1.4");
            Assert.Equal("cappuccino", Coffee);
            Assert.Equal(new[] { "null", "null", "null" }, Held);
            Assert.Equal(new Vector3(0, -0.5f, -15), Obj("Player").transform.position);
            Do("wait 0.3");
            // 0.3 s later the coffee panel shows the recipe's display name and has slid to y 65,
            // while the item hotbar has dropped to -65, each within one unit.
            Assert.Equal("Капучино", Get<TMP_Text>("Canvas/CoffeeHotbar(Clone)/Name").text);
            Assert.Equal(65, ((RectTransform)Obj("Canvas/CoffeeHotbar(Clone)").transform).anchoredPosition.y, 1);
            Assert.Equal(-65, ((RectTransform)Obj("Canvas/Hotbar").transform).anchoredPosition.y, 1);
            Do("press Continue\nwait 1.4");
            Assert.Equal(GameState.Walking, State);
            NoErrors();
        }

        [Fact]
        public void AreasTickEachSecondWhileThePlayerIsInside()
        {
            BootWithoutTutorial();
            var bus = Get<EventBus>("EventBus");
            int mix = 0, cold = 0, hot = 0;
            bus.onPlayerMixerTick.AddListener(() => mix++);
            bus.onPlayerRefrigerateTick.AddListener(() => cold++);
            bus.onPlayerHotSpringsTick.AddListener(() => hot++);
            // 2.1 s inside gives two ticks, near 1 s and 2 s; the 1.1 s wait after leaving the
            // last area adds none, so every counter ends at 2.
            Do("enter MixerArea\nwait 2.1\nleave MixerArea");
            Do("enter FreezerArea\nwait 2.1\nleave FreezerArea");
            Do("enter HotSpringArea\nwait 2.1\nleave HotSpringArea\nwait 1.1");
            Assert.Equal((2, 2, 2), (mix, cold, hot));
            NoErrors();
        }

        [Fact]
        public void HotbarScrollsCancelsThrowsPulsesHidesAndGlitches()
        {
            BootWithoutTutorial();
            Hold("coffee_beans", "milk");
            // From the first slot up to the last, then down past the last to the first and on.
            Do("wait 0.1\nscroll 1\nwait 0.3");
            // Scroll 1 from slot 0 wraps to the last slot, Extra, which rises to y 10.
            Assert.Equal(10, SlotY("Extra"), 1);
            // Each scroll -1 moves one slot onward with wrap, Extra to Base and then Base to
            // Liquid; the 0.3 s waits keep the second notch from being dropped.
            Do("scroll -1\nwait 0.3\nscroll -1\nwait 0.3");
            Assert.Equal(0, SlotY("Extra"), 1);
            Assert.Equal(10, SlotY("Liquid"), 1);
            // The first Throw empties Liquid (milk). Scroll 1 goes back to Base and Cancel clears
            // the selection, so the last Throw takes nothing and Base rests at y 0.
            Do("press Throw\nwait 0.8\nscroll 1\npress Cancel\nwait 0.3\npress Throw");
            Assert.Equal(new[] { "coffee_beans", "null", "null" }, Held);
            Assert.Equal(0, SlotY("Base"), 1);
            // Just over one tick in the mixer area leaves the Base slot mid-pulse, scaled away
            // from one.
            Do("enter MixerArea\nwait 1.06");
            Assert.NotEqual(Vector3.one, Obj("Canvas/Hotbar/Base").transform.localScale);
            Do("leave MixerArea\nenter GlitchSpot\npress Interact\nleave GlitchSpot");
            var icon = Get<Image>("Canvas/Hotbar/Extra/Icon");
            // The Extra icon switches to the glitch sprite and, 0.65 s later, to the Glitch1
            // frame.
            Assert.Equal("glitch", icon.sprite.name);
            Do("wait 0.65");
            Assert.Equal("Glitch1", icon.sprite.name);
            Do("enter Villager\npress Interact\nwait 0.3");
            // Talking to the Villager drops the whole hotbar to y -65.
            Assert.Equal(-65, ((RectTransform)Obj("Canvas/Hotbar").transform).anchoredPosition.y, 1);
            NoErrors();
        }

        [Fact]
        public void ThrowingAnItemOrTheCoffeeFreezesMovementForAMoment()
        {
            BootWithoutTutorial();
            var thrown = new List<string>();
            Get<EventBus>("EventBus").onPlayerThrowItem.AddListener(it => thrown.Add(it.id));
            Hold("coffee_beans");
            Do("press Throw");
            // The throw event fires and the slot empties within the same script step.
            Assert.Equal(new[] { "coffee_beans" }, thrown);
            Assert.Equal("null", Held[0]);
            // Movement is still off at 0.7 s after the throw and back on at 0.8 s.
            Do("wait 0.7");
            Assert.False(Get<PlayerMovement>("Player").enabled);
            Do("wait 0.1");
            Assert.True(Get<PlayerMovement>("Player").enabled);
            Inventory.SetCoffee("latte");
            Do("wait 0.3\npress Throw");
            Assert.Equal("null", Coffee);
            Assert.False(Get<PlayerMovement>("Player").enabled);
            Do("wait 0.8");
            Assert.True(Get<PlayerMovement>("Player").enabled);
            // Obj throwing ArgumentException is how the test checks that the coffee panel is gone
            // after the coffee is thrown.
            Assert.Throws<System.ArgumentException>(() => Obj("Canvas/CoffeeHotbar(Clone)"));
            NoErrors();
        }

        [Fact]
        public void AudioPoolDropsSoundsWhileEverySourceIsBusy()
        {
            BootWithoutTutorial();
            Do("wait 2.5\nenter OfferingTable");
            var sources = Obj("AudioManager").GetComponentsInChildren<AudioSource>().Where(s => s.name == "Source3D(Clone)").ToList();
            var before = sources.Sum(s => s.playCount);
            // Five quick presses: four sources start playing and playCount rises by 4, not 5, so
            // the fifth sound is dropped while every pooled source is busy.
            Do("press Interact\npress Interact\npress Interact\npress Interact\npress Interact");
            Assert.Equal(4, sources.Count(s => s.isPlaying));
            Assert.Equal(before + 4, sources.Sum(s => s.playCount));
            Do("wait 0.5\npress Interact");
            // After 0.5 s one more press plays, bringing the total to before + 5.
            Assert.Equal(before + 5, sources.Sum(s => s.playCount));
            NoErrors();
        }

        [Fact]
        public void CoffeeModelStacksLayersByBuoyancyWithAMaterialPerLayerType()
        {
            BootWithoutTutorial();
            // Sugar floats highest, coffee beans lowest.
            Inventory.SetCoffee("__impl/sugar;milk;coffee_beans");
            Do("wait 0.1\nenter OfferingTable\npress Interact");
            var layers = Layers("OfferingTable/Place/PlacedThreeLayerCoffee(Clone)");
            // Each layer type has a shader property of its own, checked below: a main colour, a
            // bubble scale and a cloud colour.
            Assert.Equal(new[] { "chunkyCoffeeFront", "bubblyCoffeeFront", "cloudyCoffeeBack" }, layers.Select(m => m.name));
            Assert.Equal(new Color(0.36f, 0.22f, 0.12f), layers[0].GetColor(Shader.PropertyToID("_MainColor")));
            Assert.Equal(3f, layers[1].GetFloat(Shader.PropertyToID("_BubbleScale")));
            Assert.Equal(new Color(0.85f, 0.83f, 0.78f), layers[2].GetColor(Shader.PropertyToID("_CloudColor")));
            NoErrors();
        }

        [Fact]
        public void BrewMatchesTagsEmptySlotsEitherOrderAndTheMostSpecificRecipeFirst()
        {
            BootWithoutTutorial();
            // "#coffee" is a tag in the base slot that coffee_beans satisfies.
            AddCoffeeRecipe("latte", "#coffee", "null", "sugar");
            AddCoffeeRecipe("cappuccino", "sugar", "milk", "");
            // The raf's first extra slot takes either cream or milk.
            AddCoffeeRecipe("raf", "sugar", "cream, milk", "ice");
            // A recipe's "null" slot must be empty: this is no latte but a free-form coffee.
            Hold("coffee_beans", "sugar", "milk");
            Do("enter HotSpringArea\nwait 1.1");
            Assert.Equal("null", Coffee);
            // With no recipe matching, nothing is ready at 1.1 s, and by 4.1 s a free-form coffee
            // appears that lists the slots in order.
            Do("wait 3\nleave HotSpringArea");
            Assert.Equal("__impl/coffee_beans;sugar;milk", Coffee);
            Hold("coffee_beans", "sugar", null);
            // With the third slot empty, latte matches and brews within its 1 s.
            Do("enter HotSpringArea\nwait 1.1\nleave HotSpringArea");
            Assert.Equal("latte", Coffee);
            Hold("sugar", "milk", "ice");
            // Cappuccino could also take sugar and milk, but raf, which also names ice, is
            // expected to win as the more specific recipe.
            Do("enter HotSpringArea\nwait 1.1\nleave HotSpringArea");
            Assert.Equal("raf", Coffee);
            NoErrors();
        }

        [Fact]
        public void OneItemBrewsNothing()
        {
            BootWithoutTutorial();
            Hold("coffee_beans");
            // A single held item brews nothing even after 4.1 s, the time that was enough for the
            // free-form coffee, and the item stays.
            Do("enter HotSpringArea\nwait 4.1");
            Assert.Equal("null", Coffee);
            Assert.Equal("coffee_beans", Held[0]);
            NoErrors();
        }

        [Fact]
        public void MixAndFridgeProgressStartOverAfterLeaving()
        {
            BootWithoutTutorial();
            Hold("coffee_beans", "milk");
            // Mixing needs more than 2.1 s in one stay: 1.1 s plus 2.1 s across two stays mixes
            // nothing, while 1 s more in the same stay does.
            Do("enter MixerArea\nwait 1.1\nleave MixerArea\nenter MixerArea\nwait 2.1");
            Assert.Equal(new[] { "coffee_beans", "milk", "null" }, Held);
            Do("wait 1\nleave MixerArea");
            Assert.Equal(new[] { "ground_coffee", "cream", "null" }, Held);
            Inventory.SetItem("milk", 2);
            // The freezer needs between 1.1 and 2.1 s in one stay: two 1.1 s stays leave slot 2 as
            // milk, and 1 s more turns it to ice.
            Do("enter FreezerArea\nwait 1.1\nleave FreezerArea\nenter FreezerArea\nwait 1.1");
            Assert.Equal("milk", Held[2]);
            Do("wait 1");
            Assert.Equal("ice", Held[2]);
            NoErrors();
        }

        [Fact]
        public void GatheringScansForwardForAFreeSlotAndNoneWhileHoldingCoffee()
        {
            BootWithoutTutorial();
            var animator = Get<Animator>("Player/Model");
            Hold(null, "glitch", "glitch");
            // The cow gives to slot 1 and on; slot 0 is not looked at.
            Do("wait 5.5\nenter Cow\npress Interact\nleave Cow");
            Assert.Equal(new[] { "null", "glitch", "glitch" }, Held);
            // With slots 1 and 2 full, the cow gives nothing and sets the model's GoNo trigger.
            Assert.True(animator.IsTriggerSet(Animator.StringToHash("GoNo")));
            Hold("glitch", "glitch", null);
            // The bush skips the two glitch slots and fills slot 2.
            Do("enter CoffeeBush\npress Interact\nleave CoffeeBush");
            Assert.Equal(new[] { "glitch", "glitch", "coffee_beans" }, Held);
            Hold(null, null, null);
            Inventory.SetCoffee("latte");
            // Holding a coffee stops gathering even with every slot empty.
            Do("enter SugarField\npress Interact");
            Assert.Equal(new[] { "null", "null", "null" }, Held);
            NoErrors();
        }

        [Fact]
        public void ThrowIsRefusedOutsideWalkingForBlockedSlotsAndForEmptySlots()
        {
            BootWithoutTutorial();
            var movement = Get<PlayerMovement>("Player");
            Hold("coffee_beans", "milk");
            // Slot 0 is marked as blocked for throwing before the throw is tried.
            Inventory.BlockedDropSlots.Add(0);
            Do("wait 0.1\npress Throw");
            Assert.Equal("coffee_beans", Held[0]);
            // The two scroll -1 notches, 0.2 s apart to pass the 0.1 s notch filter, move from
            // slot 0 to 1 to 2, the empty slot; throwing there does not freeze movement.
            Do("scroll -1\nwait 0.2\nscroll -1\npress Throw");
            Assert.True(movement.enabled);
            // Scroll 1 returns to slot 1 (milk); Interact at the Mixer leaves Walking, so the
            // throw right after is refused.
            Do("wait 0.2\nscroll 1\nenter Mixer\npress Interact\npress Throw");
            Assert.Equal("milk", Held[1]);
            NoErrors();
        }

        [Fact]
        public void ScrollingFromNoSelectionLandsOnTheFirstOrLastSlot()
        {
            BootWithoutTutorial();
            var hotbar = Get<HotbarController>("Canvas/Hotbar");
            // The 0.1 s wait before each Cancel keeps the notches more than 0.1 s apart.
            Do("wait 0.1\npress Cancel\nscroll 1");
            Assert.Equal(2, Field<int>(hotbar, "_selectedIdx"));
            Do("wait 0.1\npress Cancel\nscroll -1");
            Assert.Equal(0, Field<int>(hotbar, "_selectedIdx"));
            // A second notch within 0.1 s is dropped.
            Do("scroll -1");
            Assert.Equal(0, Field<int>(hotbar, "_selectedIdx"));
            NoErrors();
        }

        [Fact]
        public void TwoItemCoffeeFillsTheTopLayersWithTheLighterItem()
        {
            BootWithoutTutorial();
            Inventory.SetCoffee("latte");
            Do("wait 0.1");
            // A held latte builds its model inside the coffee panel's Bottle; the base layer takes
            // the base item and both upper layers take the lighter second item.
            var layers = Layers("Canvas/CoffeeHotbar(Clone)/Bottle/PlacedThreeLayerCoffee(Clone)");
            Assert.Equal(new[] { "baseCoffeeFront", "cloudyCoffeeFront", "cloudyCoffeeBack" }, layers.Select(m => m.name));
            Assert.Equal(new Color(0.29f, 0.17f, 0.09f), layers[0].GetColor(Shader.PropertyToID("_1st_ShadeColor")));
            NoErrors();
        }
    }
}
