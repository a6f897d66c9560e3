/*
 * The four kinds of coffee layer: basic, bubbly, chunky and cloudy.
 */
namespace Inventory
{
    public enum CoffeeLayerType
    {
        Basic,
        Bubbly,
        Chunky,
        Cloudy
    }
}
