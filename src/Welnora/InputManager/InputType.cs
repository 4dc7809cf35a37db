namespace Welnora.InputManager
{
    public enum InputType
    {
        /// <summary>
        /// The values are explicit, so reordering members keeps each number.
        /// </summary>
        Left = 0,
        Right = 1
    }
}
