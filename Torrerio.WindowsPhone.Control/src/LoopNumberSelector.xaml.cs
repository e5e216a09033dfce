/*
 * Feeds a looping selector with integers that step by a fixed increment and wrap around between a
 * minimum and a maximum. The control hands a new IntRangeDataSource to sltLoop when it is
 * constructed. The selector then asks GetNext and GetPrevious for neighbouring values and sets
 * SelectedItem, which raises SelectionChanged only when the value really changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;

namespace Torrerio.WindowsPhone.Control
{
    public partial class LoopNumberSelector : UserControl
    {
        public LoopNumberSelector()
        {
            InitializeComponent();
            this.sltLoop.DataSource = new IntRangeDataSource();
        }
    }

    internal class IntRangeDataSource : ILoopingSelectorDataSource
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public int IncrementWith { get; set; }

        /// <summary>
        /// The defaults give the inclusive range 0 to 100 in steps of 1; setting SelectedItem to 0
        /// raises no event, because the field already holds 0.
        /// </summary>
        public IntRangeDataSource()
        {
            Minimum = 0;
            Maximum = 100;
            IncrementWith = 1;
            SelectedItem = 0;
        }

        public object GetNext(object relativeTo)
        {
            int current = (int)relativeTo;
            // Wraps when the next step would pass Maximum, so with Minimum 0, Maximum 100,
            // IncrementWith 3 the sequence goes 99, 0.
            if (current + IncrementWith > Maximum)
                return Minimum;
            return current + IncrementWith;
        }

        /// <summary>
        /// Mirrors GetNext: with Minimum 0, Maximum 100 and IncrementWith 3, stepping back from 2
        /// would give -1, so it returns 100 instead.
        /// </summary>
        public object GetPrevious(object relativeTo)
        {
            int current = (int)relativeTo;
            if (current - IncrementWith < Minimum)
                return Maximum;
            return current - IncrementWith;
        }

        private int selectedItem;
        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            // The cast means any value that is not a boxed int throws; setting the same value
            // again leaves the field alone and raises nothing.
            set
            {
                if (selectedItem != (int)value)
                {
                    object previous = selectedItem;
                    selectedItem = (int)value;
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, new SelectionChangedEventArgs(new object[] { previous }, new object[] { value }));
                    }
                }
            }
        }

        /// <summary>
        /// Raised when SelectedItem changes, so the selector shows the new value.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}
