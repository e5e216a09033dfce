using System;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// Area Identifier used to describe the distribution of an area.
    /// </summary>
    [Flags]
    public enum RectAreaDistribution
    {
        /// <summary>
        /// For those areas that is far outside the inspected rect.
        /// </summary>
        OutScope = 0,
        /// <summary>
        /// For those areas that is in the left half area of the inspected rect.
        /// </summary>
        Left = 1,
        /// <summary>
        /// For those areas that is in the right half area of the inspected rect.
        /// </summary>
        Right = 2,
        /// <summary>
        /// For those areas that is in the top half area of the inspected rect.
        /// </summary>
        Top = 4,
        /// <summary>
        /// For those areas that is in the bottom half area of the inspected rect.
        /// </summary>
        Bottom = 8
    };

    /// <summary>
    /// Encapsule some basic and common algorithms for the basic geometric shapes, such as Position, Size, Rect.
    /// </summary>
    public static class BasicShapeHelper
    {
        /// <summary>
        /// Add a offset to a position and return the changed position.
        /// </summary>
        /// <param name="start">The point to be plused.</param>
        /// <param name="offset">The offset that appending to 'start'</param>
        /// <returns>new position plus the offset on both X and Y direction.</returns>
        public static Point Add(this Point start, Point offset)
        {
            return new Point(start.X + offset.X, start.Y + offset.Y);
        }

        /// <summary>
        /// Subtract a offset from a position and return the changed position.
        /// </summary>
        /// <param name="start">The point to be subtracted from.</param>
        /// <param name="offset">The offset that needs to be subtracted.</param>
        /// <returns>new position less the offset on both X and Y direction.</returns>
        public static Point Subtract(this Point start, Point offset)
        {
            return new Point(start.X - offset.X, start.Y - offset.Y);
        }


        /// <summary>
        /// Check whether the point is in the left area of the rect. The left area means (left, width/2, height)
        /// </summary>
        /// <param name="point">The point needs checking.</param>
        /// <param name="rect">The rect to be tested.</param>
        /// <returns>Return true only if the testing point is in the rect's left area, else return false.</returns>
        public static bool InLeftArea(Point point, Rect rect)
        {
            // The midpoint belongs to both halves, so a point on it is reported as both Left and
            // Right.
            double rectHalfWidth = rect.Width / 2;
            return (point.X >= rect.Left) && (point.X <= (rect.Left + rectHalfWidth));
        }

        /// <summary>
        /// Check whether the point is in the right area of the rect. The right area means (left + width/2, width/2, height)
        /// </summary>
        /// <param name="point">The point needs checking.</param>
        /// <param name="rect">The rect to be tested.</param>
        /// <returns>Return true only if the testing point is in the rect's right area, else return false.</returns>
        public static bool InRightArea(Point point, Rect rect)
        {
            double rectHalfWidth = rect.Width / 2;
            return (point.X <= rect.Right) && (point.X >= (rect.Left + rectHalfWidth));
        }


        /// <summary>
        /// Check whether the point is in the top area of the rect. The top area means (left, top, width, height/2)
        /// </summary>
        /// <param name="point">The point needs checking.</param>
        /// <param name="rect">The rect to be tested.</param>
        /// <returns>Return true only if the testing point is in the rect's top area, else return false.</returns>
        public static bool InTopArea(Point point, Rect rect)
        {
            // The vertical midpoint also belongs to both halves.
            double rectHalfHeight = rect.Height / 2;
            return (point.Y >= rect.Top) && (point.Y <= (rect.Top + rectHalfHeight));
        }

        /// <summary>
        /// Check whether the point is in the bottom area of the rect. The bottom area means (left, top + height/2, width, height/2)
        /// </summary>
        /// <param name="point">The point needs checking.</param>
        /// <param name="rect">The rect to be tested.</param>
        /// <returns>Return true only if the testing point is in the rect's bottom area, else return false.</returns>
        public static bool InBottomArea(Point point, Rect rect)
        {
            double rectHalfHeight = rect.Height / 2;
            return (point.Y >= (rect.Top + rectHalfHeight)) && (point.Y <= rect.Bottom);
        }
        
        /// <summary>
        /// Get the area distribution that this point is involved, the return value can be used to identify whether the point is
        /// in the side or corner part of the Rect.
        /// </summary>
        /// <param name="point">The point needs checking.</param>
        /// <param name="rect">The rect to be tested.</param>
        /// <returns>Return the area distribution.</returns>
        public static RectAreaDistribution GetAreaDistribution(Point point, Rect rect)
        {
            // The flags are combined, so a point in a corner gives, for example, Left|Top. A point
            // on the exact centre gives all four flags.
            RectAreaDistribution areaType = RectAreaDistribution.OutScope;
            if (InLeftArea(point, rect))
            {
                areaType |= RectAreaDistribution.Left;
            }
            if (InRightArea(point, rect))
            {
                areaType |= RectAreaDistribution.Right;
            }
            if (InTopArea(point, rect))
            {
                areaType |= RectAreaDistribution.Top;
            }
            if (InBottomArea(point, rect))
            {
                areaType |= RectAreaDistribution.Bottom;
            }
            return areaType;
        }
    }
}
