/*
 * Kinds of player modifier; AttributeCtl maps each one to PlayerMovement fields.
 */
namespace Attributes
{
    public enum AttributeType
    {
        MovementSpeed,
        Freeze,
        Gravitation,
        Size,
        WingJump
    }
}
