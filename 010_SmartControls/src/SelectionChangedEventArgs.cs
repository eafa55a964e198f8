/*
 * Declares delegate types for selection changes, exit attempts in a direction, cell clicks and
 * strokes, plus the four stroke directions used by the stroke delegate.
 */
using System;
using SmartControls.DataValue;

namespace SmartControls
{
    public delegate void SelectionChangedHandler(Object sender, SelectionChangedEventArgs evntArgs);

    public delegate void TrySelectExitHandler(DirectionExit direction);

    public delegate void CellClickEventHandler(Object sender, CellClickEventArgs e);

    public delegate void StrokeTouthHanlder(StrokeDirection direction);


    public enum StrokeDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
