namespace DI
{
    /// <summary>
    /// Marks a trigger area; GameLifetimeScope injects root objects that carry one.
    /// </summary>
    public interface IArea
    {
    }
}
