/*
 * Contract that exposes a change event and a callback for a clicked cell.
 */
using System;
using SmartControls.DataValue;

namespace SmartControls
{
    public interface EventDispacher
    {
        event EventHandler onChanged;

        void OnClick(CellItem cellItem);
    }
}
