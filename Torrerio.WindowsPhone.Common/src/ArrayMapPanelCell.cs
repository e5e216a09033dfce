/*
 * Base for cells of an ArrayMapPanel grid. It turns a cell's integer column X and row Y into pixel
 * positions using the panel's CellSize, which all its cells share. It also gives the grid
 * coordinates of the four neighbours. The panel is the collection passed to the base constructor,
 * cast back to ArrayMapPanel each time MapPanel is read.
 */
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class ArrayMapPanelCell : ArrayGraphCell
    {
        public ArrayMapPanelCell(int x, int y, int xMargin, int yMargin, ArrayMapPanel collection)
            : base(x, y, xMargin, yMargin, collection) 
        {
        }

        public ArrayMapPanel MapPanel
        {
            get { return _graph as ArrayMapPanel;  }
        }

        public Size Size
        {
            get { return MapPanel.CellSize; }
        }

        public Point TopLeftPixelInMap
        {
            // Example: with 40x30 cells, the cell at X=2, Y=3 starts at pixel (80, 90).
            get { return new Point(X * Size.Width, Y * Size.Height); }
        }

        public Point CenterPixelInMap
        {
            // Same example: 80 + 40/2 and 90 + 30/2 give the centre (100, 105).
            get { return new Point((X * Size.Width) + (Size.Width / 2), (Y * Size.Height) + (Size.Height / 2)); }
        }


        /// <summary>
        /// Down adds one to Y and Up subtracts one. No bounds check is made, so an edge cell can
        /// return a position outside the grid. Any other direction returns the cell's own position.
        /// </summary>
        public Point GetNeighborPosition(LineDirection diretion)
        {
            switch (diretion)
            {
                case LineDirection.Down:
                    return new Point(X , Y + 1 );
                case LineDirection.Left :
                    return new Point(X - 1, Y);
                case LineDirection.Right :
                    return new Point(X + 1, Y);
                case LineDirection.Up :
                    return new Point(X , Y - 1);
                default:
                    break;
            }

            return new Point(X, Y);
        }

    }
}
