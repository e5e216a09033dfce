/*
 * Moving element that swaps its Image source after every step. A subclass picks the bitmap from
 * the current direction and a running step count. Elements whose UI is not an Image still move but
 * never change their picture.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Torrerio.ManagedCommon.Algorithm;
using System.Windows.Controls;
using System.Windows.Media.Imaging;



namespace Torrerio.WindowsPhone.Common
{
    public abstract class MapOneStepMovingElement : MapMovingElement
    {
        public MapOneStepMovingElement(FrameworkElement content)
            : base(content)
        { 
        }

        public override void  MoveOneStep()
        {
 	        base.MoveOneStep();

            SetBitmapImageForDirection();

            // The counter grows on every call, including steps that only start the clock or are
            // skipped, and it wraps at uint's maximum.
            _movingStepCounter++;
        }

        private void SetBitmapImageForDirection()
        {
            Image image = UIElement as Image;
            if (image != null)
            {
                image.Source = GetBitmapImageForDirection(this.MovingDirection, _movingStepCounter);
            }
        }

        protected abstract BitmapImage GetBitmapImageForDirection(LineDirection direction, uint movingStepCounter);

        private uint _movingStepCounter = 0;
    }
}
