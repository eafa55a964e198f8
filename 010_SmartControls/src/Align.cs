/*
 * Nine anchor positions, each pairing a vertical and a horizontal placement.
 */
namespace SmartControls
{
    public enum Align
    {
        TopLeft,
        TopRight,
        TopCenter,
        BottomLeft,
        BottomRight,
        BottomCenter,
        CenterCenter,
        CenterLeft,
        CenterRight

    }
}
