/*
 * Four slide directions that are passed to an effect's Init to choose its direction.
 */
namespace SmartControls
{
    public enum AnimateOption
    {
        SlideTop,
        SlideDown,
        SlideRight,
        SlideLeft
    }
}
