/*
 * Creates Line shapes inside a panel and moves their endpoints later. DrawLine adds the line to
 * the container's children and returns it, so UpdateLine can reposition it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Torrerio.WindowsPhone.Common
{
    public class LineShapeHelper
    {
        public static Line DrawLine(Panel container, Point start, Point end)
        {
            // Only the coordinates are set here. The stroke and its thickness are left to the
            // caller.
            Line newLine = new Line();
            newLine.X1 = start.X;
            newLine.Y1 = start.Y;
            newLine.X2 = end.X;
            newLine.Y2 = end.Y;
            container.Children.Add(newLine);
            return newLine;
        }

        public static void UpdateLine(Line line, Point start, Point end)
        {
            line.X1 = start.X;
            line.Y1 = start.Y;
            line.X2 = end.X;
            line.Y2 = end.Y;
        }
    }
}
