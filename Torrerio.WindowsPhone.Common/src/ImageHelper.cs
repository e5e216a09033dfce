/*
 * Points Image controls at bitmap sources given as a string or a Uri. It updates an existing Image
 * or creates a new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Torrerio.WindowsPhone.Common
{
    public class ImageHelper
    {
        public static void SetImage(Image image, string url)
        {
            // RelativeOrAbsolute accepts both relative paths and absolute URLs.
            SetImage(image, new Uri(url, UriKind.RelativeOrAbsolute));
        }

        public static void SetImage(Image image, Uri url)
        {
            // A new BitmapImage is made on every call instead of changing the UriSource of the
            // current one.
            image.Source = null;
            BitmapImage newSource = new BitmapImage();
            newSource.UriSource = url;
            image.Source = newSource;
        }

        public static Image CreateFromUrl(string url)
        {
            Image image = new Image(); 
            SetImage(image, url);
            return image;
        }
        public static Image CreateFromUrl(Uri url)
        {
            Image image = new Image();
            SetImage(image, url);
            return image;
        }
    }
}
