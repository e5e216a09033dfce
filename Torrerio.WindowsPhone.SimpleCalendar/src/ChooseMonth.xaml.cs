/*
 * Month-picker page: tapping a month label stores that month in the shared current date and
 * navigates back to the calling page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Input;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class ChooseMonth : PhoneApplicationPage
    {
        public ChooseMonth()
        {
            InitializeComponent();
        }

        void textMonth_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var textMonth = sender as TextBlock;
            if (textMonth != null)
            {
                var currentTime = CommonStaticData.CurrentTime;
                var month = Convert.ToInt32(textMonth.Tag);
                // The month number comes from the label's Tag and the day is clamped, so 31 March
                // with Tag 4 becomes 30 April.
                CommonStaticData.CurrentTime = new DateTime(currentTime.Year, month, Math.Min(currentTime.Day, DateTime.DaysInMonth(currentTime.Year, month)));                
                this.NavigationService.GoBack();
            }
            
        }
    }
}
