/*
 * Lays out a grid of cells over a Canvas and places visual map elements either inside cell frames
 * or floating directly on the canvas at pixel positions. Cell size comes from dividing the fixed
 * pixel size by the grid dimensions, and the mapping methods use it to convert between cell
 * coordinates and pixels. Removing and moving look at whether an element's parent is the canvas to
 * choose between the floating path and the cell-frame path. A framed element records its new frame
 * on itself after each cell move, so the next move or removal can find it there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Torrerio.ManagedCommon.Algorithm;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class ArrayMapPanel : ArrayGraph
    {
        /// <summary>
        /// Pixel size of the whole map, set once in the constructor and also copied onto the canvas
        /// so both agree.
        /// </summary>
        private readonly Size _size;
        private Canvas _mapContainer;

        public ArrayMapPanel(int xDimension, int yDimension, Canvas mapContainer, int width, int height)
            : base(xDimension, yDimension)
        {
            _mapContainer = mapContainer;
            _size.Height = height;
            _size.Width = width;
            mapContainer.Width = _size.Width;
            mapContainer.Height = _size.Height;
        }

        public Canvas UIContainer
        {
            get { return _mapContainer; }
        }

        /// <summary>
        /// These indexers hide the base ones and cast to ArrayMapPanelCell, so a stored cell of
        /// another type reads as null.
        /// </summary>
        public new ArrayMapPanelCell this[int x, int y]
        {
            get
            {
                return base[x, y] as ArrayMapPanelCell;
            }
            set
            {
                base[x, y] = value;
            }
        }

        public new ArrayMapPanelCell this[int i]
        {
            get
            {
                return base[i] as ArrayMapPanelCell;
            }
            set
            {
                base[i] = value;
            }
        }

        public new ArrayMapPanelCell this[Point point]
        {
            get
            {
                return base[point] as ArrayMapPanelCell;
            }
            set
            {
                base[point] = value;
            }
        }




        public Size Size
        {
            get
            {
                return _size;
            }
        }

        public virtual Size CellSize
        {
            get
            {
                var size = Size;
                // Example: a 480x800 map with an 8x10 grid gives 60x80 cells.
                return new Size(size.Width/XDimension,Size.Height/YDimension);
            }
        }

        public ArrayMapPanelCell GetCellByPixelPoint(Point pixelPoint)
        {
            // Converts the pixel point to cell coordinates, then looks the cell up with the Point
            // indexer.
            return this[MapPixelPositionToCell(pixelPoint)];
        }

        public Point MapCellPositionToPixel(Point point)
        {
            return new Point(point.X * CellSize.Width, point.Y * CellSize.Height);
        }

        public Point MapPixelPositionToCell(Point point)
        {
            return new Point(point.X / CellSize.Width, point.Y / CellSize.Height);
        }

        public Point MapPixelPositionToCell(double xPixel, double yPixel)
        {
            // Fractions are truncated: with 60x60 cells, pixel (130, 59) gives cell (2, 0).
            return new Point((int)(xPixel / CellSize.Width), (int)(yPixel / CellSize.Height));
        }

        public virtual void AddElement(MapFrameworkElement element, int x, int y, bool floating)
        {
            // A floating element goes onto the canvas, centred on the cell's centre pixel, instead
            // of inside the cell frame.
            if (floating)
            {
                var cell = this[x, y] as ArrayMapPanelElementCellFrame;
                var pixelPoint = cell.CenterPixelInMap;
                AddElement(element, pixelPoint.X, pixelPoint.Y);
            }
            else
            {
                AddElement(element, x, y);
            }
        }

        /// <summary>
        /// Does nothing when the cell at (x, y) is not an element frame.
        /// </summary>
        public virtual void AddElement(MapFrameworkElement element, int x, int y)
        {
            var cell = this[x, y] as ArrayMapPanelElementCellFrame;
            if (cell != null)
            {
                cell.AddElement(element);
            }
        }


        public virtual void AddElement(MapFrameworkElement element, double xCenterPixel, double yCenterPixel)
        {
            var frameworkElement = element.UIElement;
            _mapContainer.Children.Add(frameworkElement);

            // Canvas.Left/Top set the top-left corner, so half the size is subtracted to centre
            // the element; a centre of 100 with width 40 gives left 80.
            var left = xCenterPixel - frameworkElement.Width / 2;
            var top = yCenterPixel - frameworkElement.Height / 2;
            frameworkElement.SetValue(Canvas.LeftProperty, left);
            frameworkElement.SetValue(Canvas.TopProperty, top);
        }


        public virtual void RemoveElement(MapFrameworkElement element)
        {
            var frameworkElement = element.UIElement;
            // Floating elements are direct children of the canvas; any other element is detached
            // through the frame that holds it.
            if (frameworkElement.Parent==UIContainer)
            {
                UIContainer.Children.Remove(frameworkElement);
                return;
            }
            var parentCellFrame = element.Container;
            if (parentCellFrame != null)
            {
                parentCellFrame.RemoveElement(element);
            }


        }


        public virtual void AddContent(UIElement content, int x, int y)
        {
            var cell = this[x, y] as ArrayMapPanelContentCellFrame;
            if (cell != null)
            {
                cell.AddContent(content);
            }
        }



        /// <summary>
        /// Only repositions the element and does not change its parent, so it affects placement
        /// only for elements on the canvas.
        /// </summary>
        public void MoveElementTo(MapFrameworkElement element, double xCenterPixel, double yCenterPixel)
        {
            var frameworkElement = element.UIElement;
            var left = xCenterPixel - frameworkElement.Width / 2;
            var top = yCenterPixel - frameworkElement.Height / 2;
            frameworkElement.SetValue(Canvas.LeftProperty, left);
            frameworkElement.SetValue(Canvas.TopProperty, top);
        }

        public void MoveElement(MapFrameworkElement element, double xPixelDelta, double yPixelDelta)
        {
            var frameworkElement = element.UIElement;
            // Reads the current Left and Top and adds the deltas, giving a relative move in
            // pixels.
            frameworkElement.SetValue(Canvas.LeftProperty, (double)frameworkElement.GetValue(Canvas.LeftProperty) + xPixelDelta);
            frameworkElement.SetValue(Canvas.TopProperty, (double)frameworkElement.GetValue(Canvas.TopProperty) + yPixelDelta);
        }



        public virtual void MoveElementTo(MapFrameworkElement element, Point point)
        {
            // Truncates the point to whole cell coordinates, so (2.7, 3.2) moves to cell (2, 3).
            MoveElementTo(element, (int)point.X, (int)point.Y);
        }

        public virtual void MoveElementTo(MapFrameworkElement element, int x, int y)
        {
            var frameworkElement = element.UIElement;
            if (frameworkElement.Parent==_mapContainer)
            {
                // For floating elements the cell's top-left pixel is used, not its centre: with
                // 60x60 cells, cell (2, 3) gives (120, 180).
                Point pixelPoint = MapCellPositionToPixel(new Point(x,y));
                frameworkElement.SetValue(Canvas.LeftProperty,pixelPoint.X);
                frameworkElement.SetValue(Canvas.TopProperty,pixelPoint.Y);
            }
            else
            {
                // The old frame is found from the element's own map coordinates, which are set
                // to the new frame below, so the next move or detach finds it there.
                var container = this[element.XInMap, element.YInMap] as ArrayMapPanelElementCellFrame;
                if (container != null) container.RemoveElement(element);
                var newContainer = this[x, y] as ArrayMapPanelElementCellFrame;
                if (newContainer != null)
                {
                    newContainer.AddElement(element);
                    newContainer.SetActiveElement(element);
                }
                // Recorded even when the target is not an element frame, in which case the element
                // ends up with no container.
                element._container = newContainer;
            }
        }
       

    }
}
