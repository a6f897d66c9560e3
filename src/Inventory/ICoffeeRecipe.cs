/*
 * A recipe: the id of what it produces, an integer duration, and the item at a given index.
 */
namespace Inventory
{
    public interface ICoffeeRecipe
    {
        public string ResultId { get; }
        public int Duration { get; }

        public string GetItemAt(int idx);
    }
}
