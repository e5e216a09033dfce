/*
 * Gives each map cell its own Canvas, sized to the panel's cell size and placed at the cell's
 * top-left pixel inside the panel's UI container. An optional border, background text and content
 * are layered on that canvas by z-index. Subclasses decide how content is added and removed. A
 * looping opacity animation on the whole canvas is built on first use and lets the cell flash
 * until it is stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.Common
{
    public abstract class ArrayMapPanelContentCellFrame : ArrayMapPanelCell
    {
        /// <summary>
        /// Milliseconds for one fade from full to half opacity. With AutoReverse, one full flash
        /// cycle takes twice this.
        /// </summary>
        const int c_contentFlashDuration = 500;

        protected Canvas _cvsCell;
        protected Border _border;
        protected TextBlock _backgroundText;

        private Storyboard _sbContentFlash = null;
        private DoubleAnimation _dbaContentFlash = null;

        public abstract void AddContent(UIElement content);

        public abstract void RemoveContent(UIElement content);

        public ArrayMapPanelContentCellFrame(int x, int y, int xMarin, int yMargin, ArrayMapPanel collection)
            : base(x, y, xMarin, yMargin, collection)
        {
            _cvsCell = new Canvas();
            _cvsCell.Width = Size.Width;
            _cvsCell.Height = Size.Height;
            _cvsCell.SetValue(Canvas.LeftProperty, this.TopLeftPixelInMap.X);
            _cvsCell.SetValue(Canvas.TopProperty, this.TopLeftPixelInMap.Y);
            _cvsCell.SetValue(Canvas.ZIndexProperty, 0);


            // The canvas joins the panel's container as soon as the cell is constructed, whether
            // or not it ever gets content.
            this.MapPanel.UIContainer.Children.Add(_cvsCell);
        }

        /// <summary>
        /// Drops every child of the cell canvas to the content z-index, including the border and
        /// background text, then raises the given element to the active-content layer. The element
        /// is not added to the canvas if it is absent.
        /// </summary>
        public void SetActiveContent(UIElement content)
        {
            foreach (UIElement e in _cvsCell.Children)
            {
                e.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.Content);
            }

            content.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.ActiveContent);
        }

        /// <summary>
        /// Assigning a new border detaches the previous one, and null just removes it. A new border
        /// is stretched to the cell size and put on the border layer.
        /// </summary>
        public Border Border
        {
            get { return _border;}
            set
            {
                if (_border != null)
                {
                    _cvsCell.Children.Remove(_border);
                }

                _border = value;

                if (_border != null)
                {
                    _border.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.Border);
                    _border.Width = Size.Width;
                    _border.Height = Size.Height;

                    _cvsCell.Children.Add(_border);
                }
            }
        }

        /// <summary>
        /// Works like Border: the old text is detached, and the new one fills the cell on the
        /// background-text layer.
        /// </summary>
        public TextBlock BackgroundText
        {
            get { return _backgroundText; }
            set
            {
                if (_backgroundText != null)
                {
                    _cvsCell.Children.Remove(_backgroundText);
                }

                _backgroundText = value;

                if (_backgroundText != null)
                {
                    _backgroundText.SetValue(Canvas.ZIndexProperty, (int)UIElementZIndex.backgroundText);
                    _backgroundText.Width = Size.Width;
                    _backgroundText.Height = Size.Height;

                    _cvsCell.Children.Add(_backgroundText);
                }

            }
        }

        /// <summary>
        /// Begins the looping fade. Calling it again restarts the storyboard from its start.
        /// </summary>
        public void StartFlashing()
        {
            this.SbContentFlashing.Begin();
        }

        /// <summary>
        /// Stopping the storyboard returns the canvas opacity to its unanimated value.
        /// </summary>
        public void StopFlashing()
        {
            this.SbContentFlashing.Stop();
        }

        /// <summary>
        /// Built once and cached. The fade runs from 1 to 0.5 opacity on the cell canvas,
        /// auto-reverses and repeats forever. It is also added to the canvas's Resources under a
        /// fixed key, which can succeed only once per canvas; the null check keeps it from being
        /// added twice.
        /// </summary>
        private Storyboard SbContentFlashing
        {
            get
            {
                if (_sbContentFlash == null)
                {
                    Duration duration = new Duration(TimeSpan.FromMilliseconds(c_contentFlashDuration));

                    _dbaContentFlash = new DoubleAnimation();
                    _dbaContentFlash.Duration = duration;

                    _sbContentFlash = new Storyboard();
                    _sbContentFlash.Duration = duration;
                    _sbContentFlash.Children.Add(_dbaContentFlash);


                    Storyboard.SetTargetProperty(_dbaContentFlash, new PropertyPath("(UIElement.Opacity)"));
                    _dbaContentFlash.From = 1;
                    _dbaContentFlash.To = 0.5;
                    Storyboard.SetTarget(_dbaContentFlash, _cvsCell);

                    _sbContentFlash.AutoReverse = true;
                    _sbContentFlash.RepeatBehavior = RepeatBehavior.Forever;

                    _cvsCell.Resources.Add("_sbContentFlash", _sbContentFlash);
                }

                return _sbContentFlash;
            }
        }
    }
}
