/*
 * Contract with a single Draw call onto a Graphics surface.
 */
namespace SmartControls
{
    public interface IOverDrawer
    {
        void Draw(System.Drawing.Graphics g);
    }
}
