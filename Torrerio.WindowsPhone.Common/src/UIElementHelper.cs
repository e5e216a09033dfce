/*
 * Positions and shows elements on a Canvas through its attached Left, Top and ZIndex properties.
 * It moves elements by a scaled delta, shows or hides them at a set Z index, and marks them by
 * opacity. It also filters panel or transform children by type and finds an element's centre from
 * its canvas offset and explicit size.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace Torrerio.WindowsPhone.Common
{
    public static class UIElementHelper
    {
        public static void Move(FrameworkElement element, double deltaX, double deltaY, double scale, Rect frame)
        {
            double newLeft = (double)element.GetValue(Canvas.LeftProperty) + deltaX * scale;
            // The delta is multiplied by scale before it is added. For example, Left 10, deltaX 4
            // and scale 2 give 18.
            double newTop = (double)element.GetValue(Canvas.TopProperty) + deltaY * scale;

            element.SetValue(Canvas.LeftProperty, newLeft);
            element.SetValue(Canvas.TopProperty, newTop);
        }

        public static void Move(FrameworkElement element, Point delta, double scale, FrameworkElement frame)
        {
            Move(element, delta.X, delta.Y, scale, new Rect(0, 0, frame.Width, frame.Height));
        }

        public static void Show(this UIElement element)
        {
            // The default layer is UIElementZIndex.Content.
            Show(element, UIElementZIndex.Content);
        }

        public static void Show(UIElement element, UIElementZIndex zIndex)
        {
            Show(element, (int)zIndex);
        }

        public static void Show(UIElement element, int zIndex)
        {
            element.Visibility = Visibility.Visible;
            element.SetValue(Canvas.ZIndexProperty, zIndex);
        }

        public static void Hide(this UIElement element)
        {
            element.Visibility = Visibility.Collapsed;
            // Hiding also drops the element to BottomZIndex, so a later Show must set the Z index
            // again, as every Show overload does.
            element.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.BottomZIndex);
        }

        public static void Highlight(UIElement element)
        {
            element.Opacity = 0.5;
        }

        public static void Dehighlight(UIElement element)
        {
            // Dehighlight always restores full opacity, not whatever value the element had before
            // Highlight.
            element.Opacity = 1.0;
        }

        public static void BringToForeground(UIElement element)
        {
            element.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.TopZIndex);
        }

        public static void SetToBackground(UIElement element)
        {
            element.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.BottomZIndex);
        }

        public static List<T> GetChildren<T>(Panel element) where T: UIElement
        {
            List<T> result = new List<T>();
            foreach (UIElement el in element.Children)
            {
                // Only direct children are checked, and matches keep the panel's order.
                if (el != null && el is T)
                {
                    result.Add((T)el);
                }
            }
            return result;
        }

        public static List<T> GetChildren<T>(TransformGroup element) where T : Transform
        {
            List<T> result = new List<T>();
            foreach (Transform el in element.Children)
            {
                if (el != null && el is T)
                {
                    result.Add((T)el);
                }
            }
            return result;
        }

        public static T GetFirst<T>(this Panel element) where T : UIElement
        {
            foreach (UIElement el in element.Children)
            {
                if (el != null && el is T)
                {
                    return (T)el;
                }
            }
            // Returns null when no child is of type T.
            return null;
        }

        public static Point GetCenterPointCoordinateInCanvas(FrameworkElement uiElement)
        {
            Point topLeft = new Point(((double)uiElement.GetValue(Canvas.LeftProperty))
                , ((double)uiElement.GetValue(Canvas.TopProperty)));

            // Uses Width and Height, the explicit size properties, so the element needs them set.
            // For example, Left 10 and Width 40 give a centre X of 30.
            return new Point(topLeft.X + uiElement.Width / 2, topLeft.Y + uiElement.Height / 2);
        }
    }
}
