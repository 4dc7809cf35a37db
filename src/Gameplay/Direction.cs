/*
 * Three directions with fixed values; there is no Up.
 */
namespace Gameplay
{
    public enum Direction
    {
        Right = 0,
        Left = 1,
        Down = 2
    }
}
