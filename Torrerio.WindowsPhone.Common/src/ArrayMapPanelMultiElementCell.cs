/*
 * Cell that keeps an ordered list of map elements alongside their UI on the shared canvas, and
 * tracks one of them as active. Emptiness and blocking are judged from that list. Adding or
 * removing an element updates both the list and the canvas, through the frame's content methods.
 */
using System.Collections.Generic;
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;

namespace Torrerio.WindowsPhone.Common
{
    public class ArrayMapPanelMultiElementCell : ArrayMapPanelElementCellFrame
    {
        public ArrayMapPanelMultiElementCell(int x, int y, ArrayMapPanel collection)
            :this(x,y,0,0,collection)
        {
        }

        public ArrayMapPanelMultiElementCell(int x, int y, int xMarin, int yMargin, ArrayMapPanel collection)
            : base(x, y, xMarin,yMargin, collection)
        {
            _elementList = new List<MapFrameworkElement>();
        }

        public override bool IsEmpty
        {
            get
            {
                return _elementList.Count == 0;
            }
        }

        /// <summary>
        /// The cell is blocked as soon as any element it holds is a blocker, and an empty cell is
        /// never blocked. Example: for a list with a non-blocker and then a blocker, the loop stops
        /// at the second element and returns true.
        /// </summary>
        public override bool IsBlocked
        {
            get
            {
                bool retValue = false;

                if (this.IsEmpty)
                {
                    retValue = false;
                }
                else
                {
                    foreach (MapFrameworkElement content in _elementList)
                    {
                        if (content.IsBlocker)
                        {
                            retValue = true;
                            break;
                        }
                    }
                }

                return retValue;
            }
        }

        public override void AddElement(MapFrameworkElement element)
        {
            // Duplicates are kept in the list, while the frame's AddContent skips a UI element
            // that is already on the canvas.
            _elementList.Add(element);

            this.AddContent(element.UIElement);
        }

        public override void RemoveElement(MapFrameworkElement element)
        {
            // When the active element is removed, the first remaining element takes its place;
            // removing another element keeps the active one. The z-order is not reapplied here.
            if (_activeContent == element)
            {
                _activeContent = null;
            }

            // List.Remove drops only the first matching entry.
            _elementList.Remove(element);

            this.RemoveContent(element.UIElement);

            if (_activeContent == null && _elementList.Count > 0)
            {
                _activeContent = _elementList[0];
            }
        }

        /// <summary>
        /// Raises the element's UI above the other children. The element is not checked to be in
        /// this cell's list.
        /// </summary>
        public override void SetActiveElement(MapFrameworkElement element)
        {
            _activeContent = element;

            this.SetActiveContent(_activeContent.UIElement);
        }

        /// <summary>
        /// Returns the live list, so callers that change it bypass the canvas updates done by
        /// AddElement and RemoveElement.
        /// </summary>
        public List<MapFrameworkElement> Elements
        {
            get { return _elementList; }
        }

        private MapFrameworkElement _activeContent;
        private List<MapFrameworkElement> _elementList;
    }
}
