/*
 * Acts as a global hub of UnityEvents: gameplay code invokes them and other components subscribe
 * to them.
 */
using Inventory;
using Player;
using UnityEngine;
using UnityEngine.Events;

namespace Misc
{
    public class EventBus : MonoBehaviour
    {
        public static EventBus Instance { get; private set; }

        public void Awake()
        {
            // A later instance replaces the earlier one here. Code that reads Instance before any
            // Awake gets null.
            Instance = this;
        }
        
        /// <summary>
        /// Each event with no parameter is only a signal. The typed ones below carry the item,
        /// coffee or new state involved.
        /// </summary>
        public UnityEvent onPlayerHotSpringsTick = new ();
        
        public UnityEvent onClientTalk = new ();
        
        public UnityEvent onCoffeeGiven = new();
        
        public UnityEvent onPlayerRefrigerateTick = new ();
        
        public UnityEvent onPlayerMixerTick = new ();
        public UnityEvent onPlayerStopMixer = new ();
        
        public UnityEvent onPlayerStartHotSprings = new ();
        public UnityEvent onPlayerStopHotSprings = new ();
        
        public UnityEvent onPlayerStopRefrigerate = new ();
        
        public UnityEvent onPlayerJump = new ();
        public UnityEvent onPlayerMove = new ();

        public UnityEvent<SingleItemData> onPlayerPickupItem = new();
        public UnityEvent<SingleItemData> onPlayerThrowItem = new();
        
        public UnityEvent<ICoffeeData> onPlayerBrewCoffee = new();
        
        public UnityEvent<GameState> onGameStateChange = new ();
    }
}
