/*
 * Two-value enum naming a move direction, either up or down.
 */
namespace TallaRo.Controls
{
    internal enum MoveDirection
    {
        Up,
        Down
    }
}
