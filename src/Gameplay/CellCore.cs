/*
 * What a cell contains; Empty is 0, the default value.
 */
namespace Gameplay
{
    public enum CellCore
    {
        Empty,
        Mineral,
        Tnt
    }
}
