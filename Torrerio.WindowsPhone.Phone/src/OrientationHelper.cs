/*
 * Maps a page orientation to a rotation angle in degrees: portrait up 0, landscape left 90,
 * portrait down 180, landscape right 270.
 */
using Microsoft.Phone.Controls;

namespace Torrerio.WindowsPhone.Phone
{
    public class OrientationHelper
    {
        public static double GetAngleFromPageOrientation(PageOrientation orientation)
        {
            double angle = 0;
            // Any other value, such as the combined Portrait or Landscape flags or None, matches
            // no case and returns 0.
            switch (orientation)
            {
                case PageOrientation.PortraitUp:
                    angle = 0;
                    break;
                case PageOrientation.LandscapeLeft:
                    angle = 90;
                    break;
                case PageOrientation.PortraitDown:
                    angle = 180;
                    break;
                case PageOrientation.LandscapeRight:
                    angle = 270;
                    break;
            }
            return angle;
        }
    }
}
