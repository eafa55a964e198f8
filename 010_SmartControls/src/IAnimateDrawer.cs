/*
 * Contract for drawing that advances frame by frame into a rectangle of a set size.
 */
using System.Drawing;

namespace SmartControls
{
    public interface IAnimateDrawer
    {
        void NextFrame();
        bool IsStopped();
        void Draw(Graphics graphics);
        void SetDrawRectSize(int widht, int heigth);
    }
}
