/*
 * Classifies and shifts axis-aligned movement between points in WPF coordinates, where y grows
 * downward, so Up means a smaller y. GetPointInLine and GetLineDirection share this convention:
 * moving a point a positive distance in a direction, then comparing the old point to the new one,
 * yields that same direction again.
 */
using System;
using System.Windows;

namespace Torrerio.ManagedCommon.Algorithm
{
    public static class LineHelper
    {
        public static LineDirection GetLineDirection(Point p1, Point p2)
        { 
            return LineHelper.GetLineDirection(p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Only a vertical line (equal x) is judged by y. Any other line is judged by x alone, so
        /// (0,0) to (3,5) gives Right. Identical points give Down.
        /// </summary>
        public static LineDirection GetLineDirection(double x1, double y1, double x2, double y2)
        {
            LineDirection direction;
            
            if (x1 == x2)
            {
                direction = (y1 > y2) ? LineDirection.Up : LineDirection.Down;
            }
            else
            {
                direction = (x1 > x2) ? LineDirection.Left : LineDirection.Right;
            }

            return direction;
        }

        /// <summary>
        /// Unknown, or any value that is not one of the four directions, maps to Unknown.
        /// </summary>
        public static LineDirection GetOppositeDirection(LineDirection direction)
        {
        	switch (direction)
        	{
        		case LineDirection.Right:
        			return LineDirection.Left;
				case LineDirection.Left:
					return LineDirection.Right;
				case LineDirection.Up:
					return LineDirection.Down;
				case LineDirection.Down:
					return LineDirection.Up;
			}
        	return LineDirection.Unknown;
        }

        public static double GetDistance(Point p1, Point p2)
        {
            double xOffset = Math.Abs(p1.X - p2.X);
            double yOffset = Math.Abs(p1.Y - p2.Y);

            return Math.Sqrt(xOffset * xOffset + yOffset * yOffset);
        }

        private static Random s_random = new Random();
        public static LineDirection GetRandomDirection()
        {
            // Next excludes its upper bound, so the +1 lets Down be returned. Every enum value
            // numerically from Left to Down can come back.
            return (LineDirection)s_random.Next((int)LineDirection.Left, (int)LineDirection.Down + 1);
        }

        /// <summary>
        /// Example: (2,2) moved Up by 3 gives (2,-1). An unmatched direction returns the point
        /// unchanged.
        /// </summary>
        public static Point GetPointInLine(Point point, LineDirection direction, double distance)
        {
            double x = point.X;
            double y = point.Y;

            switch (direction)
            {
                case LineDirection.Down:
                    y += distance;
                    break;
                case LineDirection.Up:
                    y -= distance;
                    break;
                case LineDirection.Right:
                    x += distance;
                    break;
                case LineDirection.Left:
                    x -= distance;
                    break;
                default:
                    break;
            }

            return new Point(x, y);
        }

		public static bool IsHorizonDirection(this LineDirection direction)
        {
 			return ((direction == LineDirection.Left) || (direction == LineDirection.Right));
       }

        /// <summary>
        /// Uses exact equality, so identical points count as in line.
        /// </summary>
        public static bool IsInLine(Point p1, Point p2)
        {
            return ((p1.X == p2.X) || (p1.Y == p2.Y));
        }
    }
}
