/*
 * Cell that holds at most one UI element. Setting Content detaches the previous element from the
 * cell canvas built by the frame base. The new element is then placed at the canvas's top-left on
 * the content z-layer. The cell counts as empty exactly when no content is set, and removing the
 * current content also stops the flash animation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.Common
{
    public class ArrayMapPanelContentCell : ArrayMapPanelContentCellFrame
    {
        public ArrayMapPanelContentCell(int x, int y, ArrayMapPanel collection)
            : this(x, y, 0, 0, collection)
        {
        }

        public ArrayMapPanelContentCell(int x, int y, int xMarin, int yMargin, ArrayMapPanel collection)
            : base(x, y, xMarin, yMargin, collection) 
        {
        }

        public override bool IsEmpty
        {
            get
            {
                return _content == null;
            }
        }

        public override void AddContent(UIElement content)
        {
            this.Content = content;
        }

        public override void RemoveContent(UIElement content)
        {
            // Only the element currently held is removed; passing any other element does nothing.
            if (this.Content == content )
            {
                this.Content = null;
                this.StopFlashing();
            }
        }

        public virtual UIElement Content
        {
            get { return _content;}
            set
            {
                // The old element is detached and forgotten only when the canvas still contains
                // it.
                if (_content != null && _cvsCell.Children.Contains(_content))
                {
                    _cvsCell.Children.Remove(_content);
                    _content = null;
                }

                if (value != null)
                {
                    _content = value;
                    _content.SetValue(Canvas.TopProperty, 0.0);
                    _content.SetValue(Canvas.LeftProperty, 0.0);
                    _content.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.Content);
                    _cvsCell.Children.Add(_content);
                }
            }
        }

        private UIElement _content;
    }
}
