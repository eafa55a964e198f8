/*
 * Four exit directions, passed to TrySelectExitHandler, plus an Undefined value.
 */
namespace SmartControls
{
    public enum DirectionExit
    {
        Up,
        Bottom,
        Left,
        Right,
        Undefined
        
    }
}
