using System;

namespace SmartControls.DataValue
{
    /// <summary>
    /// One cell of a CellGrid; the drawers and event dispatchers are handed it.
    /// </summary>
    public class CellItem
    {
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class CellClickEventArgs : EventArgs
    {
    }
}
