namespace Gameplay
{
    /// <summary>
    /// DiggingPhase maps InputType.Left (0) to 1 and InputType.Right (1) to 0, so Right is 0 and
    /// Left is 1.
    /// </summary>
    public enum Direction
    {
        Right = 0,
        Left = 1,
        Down = 2
    }
}
