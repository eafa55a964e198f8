/*
 * Declares a disposable drawer that paints into a destination rectangle through either a Graphics
 * or a raw device-context handle, optionally from a source rectangle. It also reports which target
 * it prefers and its own width and height.
 */
using System;
using System.Drawing;

namespace SmartControls.Interfaces
{
    /// <summary>
    /// Обертка для GDI объектов
    /// </summary>
    public interface IDrawer:IDisposable
    {

        void Draw(Graphics graphics, int destX, int destY, int destWidht, int destHeigth);

        void Draw(Graphics graphics, int destX, int destY, int destWidht, 
            int destHeigth, Rectangle scrRect);

        void Draw(IntPtr handleDeviceContext, int destX, int destY, int destWidht, int destHeigth);

        void Draw(IntPtr handleDeviceContext, int destX, int destY, 
            int destWidht, int destHeigth, Rectangle scrRect);

        Boolean isGraphicsPrefered { get; }
        Boolean isHandleDeviceContextPrefered { get; }
        int Width{ get; }
        int Height { get; }
    }
}
