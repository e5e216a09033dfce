/*
 * Gives each image button the templated style from its own resources, applied right after its XAML
 * loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Torrerio.WindowsPhone.Control
{
    public partial class ImageButton : Button
    {
        public ImageButton() {
            InitializeComponent();

            this.Style = (Style)this.Resources["styleTemplatedImageButton"];
        }       
    }
}
