/*
 * Shows how many whole days lie between the selected date and today, with the earlier of the two
 * as the start. The constructor seeds both date pickers and date labels from that pair.
 * OnNavigatedTo runs each time the page is shown: it reads the pickers back, refreshes the labels
 * and recomputes the count.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Torrerio.WindowsPhone.Common;

namespace Torrerio.WindowsPhone.SimpleCalendar
{
    public partial class CountDays : PhoneApplicationPage
    {
        DateTime m_startTime;
        DateTime m_endTime;

        public CountDays()
        {
            InitializeComponent();
            
            DateTime today = DateTimeHelper.Today;
            
            if(CommonStaticData.SelectedTime > today)
            {
                m_startTime = today;
                m_endTime = CommonStaticData.SelectedTime;
            }
            else
            {
                m_startTime = CommonStaticData.SelectedTime;
                m_endTime = today;
            }
            
            dPcrStartDate2.Value = m_startTime;
            dPcrEndDate2.Value = m_endTime;

            tbkStartDate2.Text = m_startTime.ToShortDateString();
            tbkEndDate2.Text = m_endTime.ToShortDateString();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (dPcrStartDate2.Value.HasValue)
            {
                m_startTime = dPcrStartDate2.Value.Value;
            }

            if (dPcrEndDate2.Value.HasValue)
            {
                m_endTime = dPcrEndDate2.Value.Value;
            } 

            tbkStartDate2.Text = m_startTime.ToShortDateString();
            tbkEndDate2.Text = m_endTime.ToShortDateString();

            // Days is the whole-day part of the difference, so a start on the 10th and an end on
            // the 7th gives -3.
            txtTimeSpan0.Text = (m_endTime - m_startTime).Days.ToString();
        }
    }
}
