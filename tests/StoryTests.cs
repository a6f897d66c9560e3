using System.Collections.Generic;
using System.Linq;
using Collection;
using DG.Tweening;
using Dialogues;
using Interactions.Impl;
using Inventory;
using Misc;
using Player;
using Tasks;
using TMPro;
using Tutorial;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The offering table, the frogs' tasks, dialogues, the collection table and the tutorial.</summary>
    public class StoryTests : Play
    {
        const string Frog1 = "OfferingTable/FrogSpot/BigFrog1(Clone)";
        const string Frog2 = "OfferingTable/FrogSpot/BigFrog2(Clone)";
        const string Impl = "__impl/coffee_beans;milk";

        static PlayerInventory Inventory => Get<PlayerInventory>("Player");
        static GameState State => Get<GameStateManager>("GameStateManager").State;
        static string Said => Field<DialogueDefinition>(Get<DialogueController>("DialogueController"), "_currentDialogue").name;
        static int Step => Field<int>(Get<TutorialCtl>("TutorialCtl"), "_stepIndex");
        static string Thoughts => Get<TMP_Text>("Canvas/Thoughts/Text").text;

        /// <summary>A whole two-line talk: each line typed out, Continue to the next, Continue to close.</summary>
        static void Talk(string who) =>
            Do($"enter {who}\npress Interact\nwait 1.5\npress Continue\nwait 1.5\npress Continue\nwait 0.1\npress Continue\nwait 1.2\nleave {who}");

        /// <summary>Hands the player a coffee (as brewing does) and puts it on the offering table.</summary>
        static void Place(string coffee)
        {
            Inventory.SetCoffee(coffee);
            Do("wait 0.1\nenter OfferingTable\npress Interact\nleave OfferingTable");
        }

        [Fact]
        public void OfferingTablePlacesSwapsTakesAndToastsWhenBothHandsAreEmpty()
        {
            BootWithoutTutorial();
            var table = Get<OfferingTable>("OfferingTable");
            var toasts = Obj("Canvas/Toasts").transform;
            Do("enter OfferingTable" + string.Concat(Enumerable.Repeat("\npress Interact", 7)));
            Assert.Equal(5, toasts.childCount);
            Assert.Equal("У вас нет кофе! Сначала приготовьте его", toasts.GetChild(0).GetComponentInChildren<TMP_Text>().text);
            Do("wait 2.3");
            Assert.Equal(5, toasts.childCount);
            Do("wait 0.3");
            Assert.Equal(0, toasts.childCount);

            Inventory.SetCoffee("latte");
            Do("wait 0.1\npress Interact");
            Assert.False(Inventory.HasCoffee());
            Assert.Equal("latte", table.GetCoffee().Id);
            Assert.Equal(1, Obj("OfferingTable/Place").transform.childCount);

            Inventory.SetCoffee(Impl);
            Do("wait 0.1\npress Interact");
            Assert.Equal("latte", Inventory.GetCoffee().Id);
            Assert.Equal(Impl, table.GetCoffee().Id);

            Do("wait 0.3\npress Throw\nwait 0.1\npress Interact");
            Assert.Equal(Impl, Inventory.GetCoffee().Id);
            Assert.Null(table.GetCoffee());
            Assert.Equal(0, Obj("OfferingTable/Place").transform.childCount);
            Assert.Equal(0, toasts.childCount);
            NoErrors();
        }

        [Fact]
        public void FrogsJudgeTheCoffeeExplodeAndTheNextComesEightSecondsLater()
        {
            BootWithoutTutorial();
            var spot = Obj("OfferingTable/FrogSpot").transform;
            Place(Impl);
            Talk(Frog1);
            Assert.Equal("Frog1Initial", Said);
            Assert.Equal(Impl, Get<OfferingTable>("OfferingTable").GetCoffee().Id);
            Talk(Frog1);
            Assert.Equal("Frog1Sad", Said);
            Assert.Null(Get<OfferingTable>("OfferingTable").GetCoffee());
            Assert.Equal("AngryFace", Get<BigFrogAnimator>(Frog1 + "/Animator").standardFace.name);
            Talk(Frog1);
            Assert.Equal("Frog1Subsequent", Said);

            Place("latte");
            Talk(Frog1);
            Assert.Equal("Frog1SuperHappy", Said);
            Do("wait 1.5");
            Assert.Equal(0, spot.childCount);
            Assert.Contains(StandIn.Engine.RootObjects(), o => o.name == "Explosion(Clone)");
            Do("wait 5.5");
            Assert.Equal(0, spot.childCount);
            Assert.False(Obj("sosisochka").activeSelf);
            Do("wait 1");
            Assert.Equal("BigFrog2(Clone)", spot.GetChild(0).name);
            Assert.True(Obj("sosisochka").activeSelf);

            Do("wait 3");
            Talk(Frog2);
            Place("latte");
            Talk(Frog2);
            Assert.Equal("Frog2Happy", Said);
            Do("wait 2.5");
            Assert.Equal(0, spot.childCount);
            NoErrors();
        }

        [Fact]
        public void DialogueTypesWithSoundsCompletesAdvancesClosesAndPlaysTheSecondOneLater()
        {
            BootWithoutTutorial();
            var text = Get<TMP_Text>("Canvas/DialogueBox/Text");
            const string first = "О, привет, соседка! Слышала, ты открыла кофейню?";
            Do("enter Villager\npress Interact\nwait 0.2");
            Assert.Equal(GameState.Talking, State);
            Assert.Equal("Соседка Тина", Get<TMP_Text>("Canvas/DialogueBox/Author").text);
            Assert.InRange(text.text.Length, 5, 15);
            Assert.StartsWith(text.text, first);
            Assert.Contains(Obj("AudioManager").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.resource.name == "letter");
            Do("press Continue");
            Assert.Equal(first, text.text);
            Do("wait 0.5\npress Continue\nwait 1.5");
            Assert.Equal("Вся округа только о ней и квакает!", text.text);
            Do("press Continue\nwait 0.5");
            Assert.Equal(GameState.Talking, State);
            Do("press Continue\nwait 0.5");
            Assert.Equal(Vector3.zero, Obj("Canvas/DialogueBox").transform.localScale);
            Assert.Equal(GameState.Talking, State);
            Do("wait 0.1");
            Assert.Equal(GameState.Walking, State);
            Assert.DoesNotContain(StandIn.Engine.RootObjects(), o => o.name == "DialogueCamera(Clone)");

            Do("leave Villager\nenter Villager\npress Interact\nwait 1");
            Assert.Equal("VillagerAgain", Said);
            Assert.Equal("Снова ты! Как идут дела в кофейне?", text.text);
            NoErrors();
        }

        [Fact]
        public void CollectionTableListsCraftedCoffeesPreviewsThemAndCancelsAfterTwoAndAHalfSeconds()
        {
            BootWithoutTutorial();
            Inventory.SetCoffee("latte");
            Inventory.SetCoffee(Impl);
            Do("wait 0.1\nenter CollectionTable\npress Interact");
            Assert.Equal(GameState.Viewing, State);
            var entries = Obj("CollectionTable/Tab/Entries").transform;
            Assert.True(entries.gameObject.activeInHierarchy);
            Assert.Equal(new[] { "Латте", "Мешанина" }, entries.Cast<Transform>().Select(e => e.GetComponentInChildren<TMP_Text>().text));

            var spawn = Obj("CollectionTable/CoffeeSpawn").transform;
            Do("hover CollectionTable/Tab/Entries/Entry(Clone)");
            Assert.Equal("baseCoffeeFront", spawn.GetChild(0).GetChild(2).GetComponent<Renderer>().materials[0].name);
            entries.GetChild(1).GetComponent<HoverChangeCoffee>().OnPointerEnter(null);
            Do("wait 0.1");
            Assert.Equal(1, spawn.childCount);
            Assert.Equal("chunkyCoffeeFront", spawn.GetChild(0).GetChild(2).GetComponent<Renderer>().materials[0].name);

            Do("wait 2.2\npress Cancel\nwait 1.2");
            Assert.Equal(GameState.Viewing, State);
            Assert.True(entries.gameObject.activeInHierarchy);
            Do("press Cancel");
            Assert.False(entries.gameObject.activeInHierarchy);
            Do("wait 1.1");
            Assert.Equal(GameState.Walking, State);
            Assert.DoesNotContain(StandIn.Engine.RootObjects(), o => o.name == "CollectionCamera(Clone)");

            Inventory.SetCoffee("raf");
            Do("wait 0.1\nleave CollectionTable\nenter CollectionTable\npress Interact");
            Assert.Equal(3, entries.childCount);
            NoErrors();
        }

        [Fact]
        public void TutorialRunsItsStepsWithTheCreamStepAndBlockedDropsToFreePlay()
        {
            Boot("Game_Rose");
            var held = Field<string[]>(Inventory, "_heldItems");
            Do("wait 8\nhold Move 0 1\nwait 2\nrelease Move\nhold Move 0 -1\nwait 2\nrelease Move\npress Jump\nwait 1.2\npress Jump\nwait 1.2\npress Jump\nwait 1.2");
            Assert.Equal(1, Step);
            Assert.False(Get<Mixer>("Mixer").enabled);
            Talk(Frog1);
            Do("wait 1");
            Assert.Equal(2, Step);
            Assert.False(Get<LargeGatheringSpot>("SugarField").enabled);
            Assert.True(Get<SimpleGatheringSpot>("CoffeeBush").enabled && Get<Animals.AnimalGatheringSpot>("Cow").enabled);
            Do("enter CoffeeBush\npress Interact\nleave CoffeeBush\npress Throw\nwait 0.5");
            Assert.Equal("coffee_beans", held[0]);
            Do("enter Cow\npress Interact\nleave Cow\nwait 2");
            Assert.Equal(3, Step);
            Do("enter Mixer\npress Interact\nwait 5\npress Continue\nwait 2.3");
            Assert.Equal(new[] { "ground_coffee", "cream", "null" }, held);
            Assert.Equal(4, Step);
            Assert.Equal(new[] { 0, 2 }, Inventory.BlockedDropSlots.OrderBy(i => i));
            Do("press Throw");
            Assert.Equal(4, Step);
            Do("scroll -1\npress Throw\nwait 6");
            Assert.Equal(new[] { "ground_coffee", "null", "null" }, held);
            Assert.Equal(5, Step);
            Assert.Equal("Так, заново взять молоко", Thoughts);
            Do("enter Cow\npress Interact\nleave Cow\nwait 2");
            Assert.Equal(6, Step);
            Do("enter HotSprings\npress Interact\nwait 5.8\npress Continue\nwait 2");
            Assert.Equal("latte", Inventory.GetCoffee().Id);
            Assert.Equal(7, Step);
            Do("enter OfferingTable\npress Interact\nleave OfferingTable");
            Talk(Frog1);
            Do("wait 0.5");
            Assert.Equal(8, Step);
            Assert.Equal("Frog1SuperHappy", Said);
            Assert.True(Get<Mixer>("Mixer").enabled && Get<DialoguePlayerInteractable>("Villager").enabled);
            Assert.Empty(Inventory.BlockedDropSlots);
            NoErrors();
        }

        [Fact]
        public void LittleFrogsTalkAdvancesTheTutorialWhenItsDialogueCloses()
        {
            Boot("Game_Rose");
            Do("wait 8\nenter TutorialLittleFrog\npress Interact\nwait 1.5");
            Assert.Equal(Vector3.zero, Obj("Canvas/Thoughts").transform.localScale);
            Do("press Continue\nwait 1.5\npress Continue\nwait 1.5\npress Continue\nwait 0.1\npress Continue\nwait 0.5");
            Assert.Equal("LittleFrog", Said);
            Assert.Equal(GameState.Talking, State);
            Do("wait 1.2");
            Assert.Equal(GameState.Walking, State);
            Assert.Equal(1, Step);
            Do("wait 2.5");
            Assert.Equal("О! Новый клиент. Надо спросить что она хочет: E", Thoughts);
            NoErrors();
        }

        [Fact]
        public void TutorialDoorOpensWhenACoffeeIsGivenAndClosesOnATalk()
        {
            // The scene wires the door to the bus that BigFrog raises.
            BootWithoutTutorial();
            var inner = Obj("TutorialDoor/Door").transform;
            EventBus.Instance.onCoffeeGiven.Invoke();
            Do("wait 1.1");
            Assert.Equal(90f, inner.localEulerAngles.y, 2);
            EventBus.Instance.onClientTalk.Invoke();
            Do("wait 0.5");
            EventBus.Instance.onCoffeeGiven.Invoke();
            Do("wait 0.3");
            var midway = inner.localEulerAngles.y;
            EventBus.Instance.onClientTalk.Invoke();
            Do("wait 0.2");
            Assert.True(inner.localEulerAngles.y < midway);
            Do("wait 1");
            Assert.Equal(0f, inner.localEulerAngles.y, 2);
            NoErrors();
        }

        [Fact]
        public void SatisfactionPrefersBestOverGoodThenBad()
        {
            BootWithoutTutorial();
            var frog = Get<BigFrog>(Frog1);
            var tasks = Get<TaskController>("TaskController");
            tasks.BeginTask(frog);
            frog.goodCoffees.Add("latte");
            Assert.Equal(TaskController.Satisfaction.Perfect, tasks.GetSatisfaction("latte"));
            Assert.Equal(TaskController.Satisfaction.Fine, tasks.GetSatisfaction("cappuccino"));
            Assert.Equal(TaskController.Satisfaction.Bad, tasks.GetSatisfaction("raf"));
            Assert.Equal(TaskController.Satisfaction.Bad, tasks.GetSatisfaction(Impl));
        }

        [Fact]
        public void AnimatedTextShowsTheRoundedShareOfItsCharacters()
        {
            BootWithoutTutorial();
            var text = Get<TMP_Text>("Canvas/Thoughts/Text");
            text.text = "old";
            text.DOAnimateText("0123456789", 1f).SetEase(Ease.Linear).Play();
            Assert.Equal("", text.text);
            Do("wait 0.44");
            Assert.Equal("0123", text.text);
            Do("wait 0.02");
            Assert.Equal("01234", text.text);
            Do("wait 0.6");
            Assert.Equal("0123456789", text.text);
        }

        [Fact]
        public void BezierWeighsItsPointsAndClampsOutsideZeroToOne()
        {
            var arc = new List<Vector3> { new(0, 0, 0), new(2, 4, 0), new(4, 0, 0) };
            Assert.Equal(new Vector3(2, 2, 0), Curves.BezierInterpolate(0.5f, arc));
            Assert.Equal(new Vector3(4, 0, 0), Curves.BezierInterpolate(1.2f, arc));
            Assert.Equal(new Vector3(0, 0, 0), Curves.BezierInterpolate(-0.1f, arc));
            var cubic = new List<Vector3> { new(0, 0, 0), new(0, 4, 0), new(4, 4, 0), new(4, 0, 0) };
            Assert.Equal(new Vector3(2, 3, 0), Curves.BezierInterpolate(0.5f, cubic));
        }
    }
}
