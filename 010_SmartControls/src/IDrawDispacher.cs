/*
 * Contract for custom drawing of one cell at a given width and height.
 */
using System.Drawing;
using SmartControls.DataValue;

namespace SmartControls
{
    public interface IDrawDispacher
    {
        bool IsDrawDefault{ get; }
        void Draw(Graphics e, CellItem cellItem, int width, int height);
    }
}
