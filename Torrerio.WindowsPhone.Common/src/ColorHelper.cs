/*
 * Builds Color values from packed 32-bit integers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.Common
{
    public class ColorHelper
    {
        public static Color FromArgb(uint argbValue)
        { 
            // The bytes are read from high to low as A, R, G and B. For example, 0x80FF0000 gives
            // A=0x80, R=0xFF, G=0 and B=0.
            return Color.FromArgb((byte)((argbValue & 0xFF000000u) >> 24), 
                (byte)((argbValue & 0x00FF0000u) >> 16), 
                (byte)((argbValue & 0x0000FF00u) >> 8), 
                (byte)(argbValue & 0x000000FFu));
        }

        /// <summary>
        /// OR-ing in 0xFF000000 forces the alpha to fully opaque, overriding any high byte the
        /// input had.
        /// </summary>
        public static Color FromRgb(uint rgbValue)
        {
            return FromArgb(rgbValue | 0xFF000000u);
        }
    }
}
