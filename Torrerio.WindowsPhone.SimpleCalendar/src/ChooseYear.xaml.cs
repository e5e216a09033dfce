/*
 * Year-picker page that shows consecutive years in a grid, starting from the shared current date's
 * year. Vertical flicks on the canvas page forward or back by the grid's child count and relabel
 * the grid through FillYears. Tapping a year stores it in the shared date and navigates back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Input;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class ChooseYear : PhoneApplicationPage
    {
        private GestureHelper m_gestureHelper;
        /// <summary>
        /// First year shown on the page; its month and day also supply the month and day of the
        /// date stored when a year is tapped.
        /// </summary>
        private DateTime      m_currentTime;
        public ChooseYear()
        {
            InitializeComponent();
            m_gestureHelper     = new GestureHelper();
            m_currentTime       = CommonStaticData.CurrentTime;
            // Registered with handledEventsToo set to true so the canvas still sees manipulations
            // that child elements have already marked handled.
            this.canvasYears.AddHandler(Canvas.ManipulationStartedEvent, new EventHandler<ManipulationStartedEventArgs>(canvasYears_ManipulationStarted), true);
            this.canvasYears.AddHandler(Canvas.ManipulationDeltaEvent, new EventHandler<ManipulationDeltaEventArgs>(canvasYears_ManipulationDelta), true);
            this.canvasYears.AddHandler(Canvas.ManipulationCompletedEvent, new EventHandler<ManipulationCompletedEventArgs>(canvasYears_ManipulationCompleted), true);
           
            FillYears();
        }

        void textYear_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var textYear = sender as TextBlock;
            if (textYear != null)
            {
                var year = Convert.ToInt32(textYear.Text);
                // Keeps the month and day of m_currentTime and clamps the day, so 29 February with
                // 2025 tapped gives 28 February 2025.
                CommonStaticData.CurrentTime = new DateTime(year, m_currentTime.Month, Math.Min(m_currentTime.Day, DateTime.DaysInMonth(year, m_currentTime.Month)));
                this.NavigationService.GoBack();
            }
        }

        void canvasYears_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            e.Handled = true;
        }

        private void FillYears()
        {
            int index = 0;
            foreach (var child in this.gridYears.Children)
            {
                if (child is TextBlock)
                {
                    var text = child as TextBlock;
                    // Only TextBlock children are numbered, in child order, so the nth TextBlock
                    // shows the first year plus n.
                    text.Text = (this.m_currentTime.Year + index++).ToString();
                }
            }
        }

        private void MoveToNextPage()
        {
            if(m_currentTime.Year < 2080)
            {
                // Steps by the total child count: with 12 children and a first year of 2024, the
                // next page starts at 2036.
                m_currentTime = new DateTime(m_currentTime.Year + gridYears.Children.Count, m_currentTime.Month, m_currentTime.Day);
                FillYears();
            }
            
        }

        private void MoveToPreviousPage()
        {
            if (m_currentTime.Year > 1900)
            {
                // AddYears clamps the day, so a 29 February start pages back to 28 February in a
                // year such as 1900 that has no 29 February.
                m_currentTime = m_currentTime.AddYears(-gridYears.Children.Count);
                FillYears();
            }
        }

        void canvasYears_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            e.Handled = true;
        }

        void canvasYears_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // A downward flick shows later years and an upward flick shows earlier ones; drags
            // that are not flicks change nothing.
            if (m_gestureHelper.IsFlick(e.FinalVelocities))
            {
                if (m_gestureHelper.IsMovingDown(e.TotalManipulation))
                {
                    MoveToNextPage();
                }
                else if(m_gestureHelper.IsMovingUp(e.TotalManipulation))
                {
                    MoveToPreviousPage();
                }
            }
            e.Handled = true;
        }
    }
}
