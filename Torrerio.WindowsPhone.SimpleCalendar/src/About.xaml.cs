/*
 * Code-behind for the About page, whose constructor only loads the page's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class About : PhoneApplicationPage
    {
       
        public About()
        {
            InitializeComponent();
        }
    }
}
