using System.Linq;
using Animals;
using Interactions;
using Inventory;
using Misc;
using Player;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests : Play
    {
        static string[] Slots() => Field<string[]>(Get<PlayerInventory>("Player"), "_heldItems");
        static Transform Player => Obj("Player").transform;
        static Rigidbody Body => Get<Rigidbody>("Player");
        static bool Trigger(string path, string name) => Get<Animator>(path).IsTriggerSet(Animator.StringToHash(name));
        static string Icon(string tip) => Get<SpriteRenderer>(tip + "/Icon").sprite.name;
        static int Logged(string line) => Engine.Log.Count(l => l == line);

        static void Near(Vector3 want, Vector3 got, float within = 0.01f) =>
            Assert.True((want - got).magnitude < within, $"want {want}, got {got}");

        [Fact]
        public void WalkingAndJumpingMoveThePlayerWithinTheSpeedLimit()
        {
            BootWithoutTutorial();
            int moves = 0, jumps = 0;
            EventBus.Instance.onPlayerMove.AddListener(() => moves++);
            EventBus.Instance.onPlayerJump.AddListener(() => jumps++);
            Do("hold Move 0 1\nwait 1");
            Assert.True(Player.position.z > 5 && moves > 40);
            Do("press Jump");
            var top = 0f;
            for (var i = 0; i < 25; i++)
            {
                Do("wait 0.02");
                top = Mathf.Max(top, new Vector3(Body.linearVelocity.x, 0, Body.linearVelocity.z).magnitude);
            }
            Assert.True(Player.position.y > 1 && jumps == 1);
            // In the air the drag is lower and the pull would reach 10; above 9 it is cut back.
            Assert.InRange(top, 8.5f, 9f);
            NoErrors();
        }

        [Fact]
        public void NoJumpDuringTheCooldownAndNoMovingWhileTalking()
        {
            BootWithoutTutorial();
            Do("press Jump\nwait 0.7");
            Assert.Equal(0, Player.position.y);
            Do("press Jump\nwait 0.1");
            Assert.Equal(0, Player.position.y);
            Do("wait 0.3\npress Jump\nwait 0.1");
            Assert.True(Player.position.y > 0.5);
            Do("wait 1\nenter Villager\npress Interact\nhold Move 0 1\npress Jump\nwait 0.5");
            Assert.Equal(GameState.Talking, Get<GameStateManager>("GameStateManager").State);
            Near(Vector3.zero, Player.position);
            NoErrors();
        }

        [Fact]
        public void PromptShowsTheRightTipRunsAndDropsADisabledInteractable()
        {
            Boot("Game_Rose");
            Do("enter Dummy\npress Interact");
            Assert.Equal("iconInteractKeyboard", Icon("Tip(Clone)"));
            Assert.Equal(1, Logged("JUST INTERACTED"));
            Do("leave Dummy\nwait 0.2");
            Assert.Throws<System.ArgumentException>(() => Obj("Tip(Clone)"));
            Do("enter Mixer");
            Assert.Equal("iconInteractMixer", Icon("Tip(Clone)"));
            Assert.Equal(1, Obj("Tip(Clone)").transform.childCount);
            Do("leave Mixer\nwait 0.2\nenter CoffeeBush");
            Assert.Equal("coffee_beans", Icon("BackgroundTip(Clone)"));
            Assert.Equal(2, Obj("BackgroundTip(Clone)").transform.childCount);
            Do("leave CoffeeBush\nwait 0.2\nenter Dummy");
            Assert.Equal("iconInteractKeyboard", Icon("Tip(Clone)"));
            // The tutorial switches the interactables off at 1 s.
            Do("wait 0.5\npress Interact\nwait 0.2");
            Assert.Equal(1, Logged("JUST INTERACTED"));
            Assert.Throws<System.ArgumentException>(() => Obj("Tip(Clone)"));
            Assert.Null(Field<IPlayerInteractable>(Get<PlayerInteractions>("Player/Interactions"), "_activeInteractable"));
            NoErrors();
        }

        [Fact]
        public void BushShakesGivesBeansIntoTheNextFreeSlotAndRegrows()
        {
            BootWithoutTutorial();
            var bush = Obj("CoffeeBush/Bush").transform;
            Do("wait 5.5\nenter CoffeeBush\nwait 0.1");
            Assert.NotEqual(Quaternion.identity, bush.localRotation);
            Do("wait 0.4\npress Interact\npress Interact");
            Assert.Equal(new[] { "coffee_beans", "null", "null" }, Slots());
            Assert.Equal(Quaternion.identity, bush.localRotation);
            Do("wait 1");
            Assert.True(bush.localScale.x < 0.1f);
            Do("wait 4\npress Interact");
            Assert.Equal(new[] { "coffee_beans", "null", "null" }, Slots());
            Do("wait 0.6\npress Interact");
            Near(Vector3.one, bush.localScale);
            Assert.Equal(new[] { "coffee_beans", "coffee_beans", "null" }, Slots());
            NoErrors();
        }

        [Fact]
        public void GatheringIntoAFullInventoryIsRefused()
        {
            BootWithoutTutorial();
            Do("wait 5.5\nenter CoffeeBush\npress Interact\nleave CoffeeBush\nenter Cow\npress Interact\nleave Cow");
            Do("enter GlitchSpot\npress Interact\nleave GlitchSpot\nenter SugarField\npress Interact");
            Assert.Equal(new[] { "coffee_beans", "milk", "glitch" }, Slots());
            Assert.True(Trigger("Player/Model", "GoNo"));
            // A refusal leaves the regrow timer alone: with room made, the field gives at once.
            Do("scroll -1\npress Throw\npress Interact");
            Assert.Equal(new[] { "coffee_beans", "sugar", "glitch" }, Slots());
            NoErrors();
        }

        [Fact]
        public void CowWandersGivesMilkAndPausesAfterGathering()
        {
            BootWithoutTutorial();
            var cow = Obj("Cow").transform;
            var start = cow.position;
            Do("wait 5.5");
            Assert.NotEqual(start, cow.position);
            Do("enter Cow\npress Interact");
            Assert.Equal(new[] { "null", "milk", "null" }, Slots());
            Assert.True(Get<ParticleSystem>("Cow/Stars").isPlaying);
            var goal = Get<UnityEngine.AI.NavMeshAgent>("Cow").destination;
            Do("wait 4.9");
            Assert.Equal(goal, Get<UnityEngine.AI.NavMeshAgent>("Cow").destination);
            Do("wait 4");
            Assert.NotEqual(goal, Get<UnityEngine.AI.NavMeshAgent>("Cow").destination);
            NoErrors();
        }

        [Fact]
        public void LargeSpotTipFollowsThePlayer()
        {
            BootWithoutTutorial();
            var tipPoint = Obj("SugarField/TipPoint").transform;
            Do("hold Move 1 0\nwait 0.4\nrelease Move\nwait 0.5\nenter SugarField");
            Assert.True(Player.position.x > 1);
            // Above the area's edge nearest the player.
            Near(new Vector3(Player.position.x, 1.5f, 12), tipPoint.position);
            Near(tipPoint.position, Obj("BackgroundTip(Clone)").transform.position);
            NoErrors();
        }

        [Fact]
        public void GiveItemSpotPutsItsItemInItsSlot()
        {
            BootWithoutTutorial();
            Do("enter GlitchSpot\npress Interact\npress Interact");
            Assert.Equal(new[] { "null", "null", "glitch" }, Slots());
            // Replacing the item takes its wing jump off first, so it counts once.
            Assert.Equal(0.5f, Get<PlayerMovement>("Player").jumpCooldown);
            NoErrors();
        }

        [Fact]
        public void AttributesChangeAndRestoreStatsAndSize()
        {
            BootWithoutTutorial();
            var movement = Get<PlayerMovement>("Player");
            Do("wait 5.5\nenter Cow\npress Interact\nleave Cow");
            Assert.Equal(6.6f, movement.moveSpeed, 3);
            Assert.Equal(9.9f, movement.maxSpeed, 3);
            // The mixer area whips the milk into cream: speed back, size up.
            Do("enter MixerArea\nwait 3.1\nleave MixerArea\nwait 1.5");
            Assert.Equal(new[] { "null", "cream", "null" }, Slots());
            Assert.Equal(6f, movement.moveSpeed, 3);
            Near(Vector3.one * 1.2f, Player.localScale);
            Do("scroll -1\npress Throw\nwait 1.5");
            Assert.Equal(new[] { "null", "null", "null" }, Slots());
            Near(Vector3.one, Player.localScale);
            NoErrors();
        }

        [Fact]
        public void JumpShroomFliesThePlayerAlongItsSplineWithACooldown()
        {
            BootWithoutTutorial();
            Do("wait 3\nenter JumpShroom\nwait 0.75");
            Assert.True(Body.isKinematic && Player.position.y > 2);
            Do("wait 0.8");
            Near(new Vector3(-15, 0, 15), Player.position);
            Assert.False(Body.isKinematic);
            Do("leave JumpShroom\nhold Move 0 -1\nwait 0.2\nrelease Move\nenter JumpShroom\nwait 0.5");
            Assert.False(Body.isKinematic);
            Assert.True(Player.position.z < 15 && Player.position.y == 0);
            NoErrors();
        }

        [Fact]
        public void OutOfBoundsTeleportsToSpawnAndToasts()
        {
            BootWithoutTutorial();
            Do("hold Move 1 0\nwait 0.5\nrelease Move\nwait 0.5\nenter OutOfBounds");
            Near(Obj("Spawn").transform.position, Player.position);
            Assert.Equal("ой ой ой...", Obj("Canvas/Toasts/Toast(Clone)").GetComponentInChildren<TMP_Text>().text);
            NoErrors();
        }

        [Fact]
        public void BillboardsFaceTheCamera()
        {
            BootWithoutTutorial();
            var camera = Obj("Main Camera").transform.position;
            var billboard = Obj("Billboard").transform;
            Near((billboard.position - camera).normalized, billboard.forward);
            // The decoration turns about the vertical only.
            var deco = Obj("Deco/DecoBillboard").transform;
            var flat = deco.position - camera;
            flat.y = 0;
            Near(flat.normalized, deco.forward);
            NoErrors();
        }
    }
}
