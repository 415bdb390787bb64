/*
 * Provides a borderless, topmost dialog in which the operator picks a date on the calendar and a
 * time on the picker. Escape and Enter set the dialog result, which closes the form when it is
 * shown modally. SelectedDate then combines the two controls into one value.
 */
using System;
using System.Windows.Forms;
using UI.Infrastructure.GUI;

namespace UI.Services.TerminalTime
{
    public partial class SetDateTimeForm : Form
    {
        public SetDateTimeForm()
        {
            InitializeComponent();
            // The hint line shows the labels of the cancel and OK keys.
            optionsLabel.Text = string.Format("{0} {1}", NavigationKey.EscCancel.Label, NavigationKey.EntOK.Label);
        }

        private void SetDateTimeForm_Load(object sender, EventArgs e)
        {
            // The calendar's MaxDate is fixed at design time; if the device clock is later than
            // that, today's mark is clamped to MaxDate.
            if (monthCalendar1.MaxDate < WindowsCE.DateTime.Now)
            {
                monthCalendar1.TodayDate = monthCalendar1.MaxDate;
            }
            else
            {
                monthCalendar1.TodayDate = WindowsCE.DateTime.Now;
            }
            // The time picker starts at the current device time.
            dateTimePicker1.Value = WindowsCE.DateTime.Now;
        }

        public DateTime SelectedDate
        {
            get
            {
                // Takes the date from the calendar selection and the time from the picker,
                // dropping milliseconds; a selection of 5 March with the picker at 14:30:15.7
                // gives 5 March 14:30:15.
                return new DateTime(monthCalendar1.SelectionStart.Year, monthCalendar1.SelectionStart.Month, monthCalendar1.SelectionStart.Day, dateTimePicker1.Value.Hour, dateTimePicker1.Value.Minute, dateTimePicker1.Value.Second);
            }
        }

        private void SetDateTimeForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see these keys before the focused control does.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

    }
}
