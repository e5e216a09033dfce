/*
 * Named z-index layers from -100 at the bottom to 200 at the top; members without values count up
 * from the previous one, so Border is 3.
 */
namespace Torrerio.WindowsPhone.Common
{
    public enum UIElementZIndex
    {
        BottomZIndex = -100,
        background = 0,
        backgroundText,
        backgroundShadow,
        Border,
        Content = 100,
        ActiveContent,
        TopZIndex = 200
    }
}
