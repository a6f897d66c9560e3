/*
 * Holds the current game state and announces each real change through the event bus.
 */
using Misc;
using UnityEngine;
using VContainer;

namespace Player
{
    public class GameStateManager : MonoBehaviour
    {
        [Inject] private readonly EventBus _events;
        
        public GameState State { get; private set; }

        public void SwitchState(GameState state)
        {
            // Setting the same state again is ignored, so listeners only hear actual transitions.
            if (State == state)
            {
                return;
            }

            State = state;
            _events.onGameStateChange.Invoke(state);
        }
    }
}
