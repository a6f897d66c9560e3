/*
 * Enum of three generic values, Val1 through Val3.
 */
namespace Extra
{
    public enum DebugEnum
    {
        Val1,
        Val2,
        Val3
    }
}
