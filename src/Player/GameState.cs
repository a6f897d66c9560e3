/*
 * Player modes; CollectionTable switches between Walking and Viewing.
 */
namespace Player
{
    public enum GameState
    {
        Walking,
        Talking,
        Chilling,
        Viewing
    }
}
