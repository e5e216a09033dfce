/*
 * Cell frame that can hold several UI elements on its canvas at once, leaving the tracking of map
 * elements and of the active element to subclasses. Each added element is resized to the cell and
 * placed at the canvas origin on the content layer. Images are also set to stretch and fill the
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class ArrayMapPanelElementCellFrame : ArrayMapPanelContentCellFrame
    {
        public abstract void AddElement(MapFrameworkElement content);

        public abstract void RemoveElement(MapFrameworkElement content);

        public abstract void SetActiveElement(MapFrameworkElement element);

        public ArrayMapPanelElementCellFrame(int x, int y, int xMarin, int yMargin, ArrayMapPanel collection)
            : base(x, y, 0,0,collection)
        {
        }

        public override void AddContent(UIElement content)
        {
            // Adding an element that is already on the canvas does nothing, so repeated calls
            // never create a duplicate child.
            if (!_cvsCell.Children.Contains(content))
            {
                FrameworkElement contentFramework = content as FrameworkElement;
                if (contentFramework != null)
                {
                    contentFramework.Width = _cvsCell.Width;
                    contentFramework.Height = _cvsCell.Height;
                }

                Image contentImage = content as Image;
                if (contentImage != null)
                {
                    contentImage.Stretch = Stretch.Fill;
                }

                content.SetValue(Canvas.TopProperty, 0.0);
                content.SetValue(Canvas.LeftProperty, 0.0);
                content.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.Content);
                _cvsCell.Children.Add(content);
            }
        }

        public override void RemoveContent(UIElement content)
        {
            if (_cvsCell.Children.Contains(content))
            {
                _cvsCell.Children.Remove(content);

                // The flash stops only once the canvas has no children left, so a border or
                // background text still on the canvas keeps it running.
                if (_cvsCell.Children.Count <= 0)
                {
                    StopFlashing();
                }
            }
        }
    }
}
