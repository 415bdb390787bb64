/*
 * Keeps the terminal clock from running backwards between logins. A stored last-login timestamp,
 * read and written through the injected repository, is compared with the current clock. On first
 * use, or when the clock is earlier than that timestamp, the user enters a date in a dialog. The
 * accepted date is pushed to the system clock and saved as the new last-login time, so each check
 * is measured against the previous one. Cancelling the dialog makes both public methods return
 * false without saving anything.
 */
using System;

using OpenNETCF.IoC;
using OpenNETCF.WindowsCE;

using VPOS;
using UI.Model;
using UI.Helpers;

namespace UI.Services.TerminalTime
{
    public class TerminalDateTimeService
    {
        private RepositoryService repository;

        [InjectionConstructor]
        public TerminalDateTimeService([ServiceDependency] RepositoryService repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Lets the user set the date on demand; the entered value also becomes the last-login
        /// time, so later validations compare against it.
        /// </summary>
        public bool ChangeDate()
        {
            DateTime? newDate = EnterDateTime();
            if (newDate == null)
                return false;
            SetWindowsDate(newDate.Value);
            SetLastLoginTime(newDate.Value);
            return true;
        }

        public bool ValidateTerminalDate()
        {
            DateTime? lastLoginTime = GetLastLoginTime();
            DateTime? newDate = null;
            DateTime terminalDate;
            if(lastLoginTime == null)//First login
            {
                newDate = EnterDateTime();
                if (newDate == null)
                    return false;
                terminalDate = newDate.Value;
                SetWindowsDate(terminalDate);
            }
            else
            {
                terminalDate = GetTerminalDate();
                SetWindowsDate(terminalDate);
                // Example: last login 10:00 and clock 09:30 means the clock went back, so the user
                // must enter a date; a clock of 10:00 or later is accepted as is.
                if(terminalDate < lastLoginTime)
                {
                    newDate = EnterDateTime();
                    if (newDate == null)
                        return false;
                    terminalDate = newDate.Value;
                    SetWindowsDate(terminalDate);
                }
            }
            SetLastLoginTime(terminalDate);
            return true;
        }

        private void SetWindowsDate(DateTime terminalDate)
        {
            //OpenNetCf library sets the time one hour later so we prevent it with this if
            DateTime now = WindowsCE.DateTime.Now;
            // Compares only down to the minute, so a clock at 12:05:10 is not rewritten for a
            // target of 12:05:50.
            if (now.Year != terminalDate.Year || now.Month != terminalDate.Month || now.Day != terminalDate.Day || now.Hour != terminalDate.Hour || now.Minute != terminalDate.Minute)
                DateTimeHelper.LocalTime = terminalDate;
        }

        private DateTime GetTerminalDate()
        {
            return DateTime.Now;
        }

        private void SetTerminalDate(DateTime dateTime)
        {
            if (dateTime.Year < 2000)
                throw new Exception("Terminal date must be greater than 1999");
            if (dateTime.Year > 2049)
                throw new Exception("Terminal date is out of range");
            string value = string.Format("{0}{1}{2}{3}{4}{5}{6}", (dateTime.Year - 2000).ToString("00"),
                dateTime.Month.ToString("00"), dateTime.Day.ToString("00"), dateTime.Hour.ToString("00"),
                dateTime.Minute.ToString("00"), dateTime.Second.ToString("00"), "00");
            int result = VPOS312.Lib_SetDateTime(BinaryHelper.StringToBCD(value));
            if(result != 0)
                throw new Exception(string.Format("Lib_SetDateTime error: {0}", result));
        }

        /// <summary>
        /// Returns null when the dialog closes with anything other than OK.
        /// </summary>
        private DateTime? EnterDateTime()
        {
            using (SetDateTimeForm setDateTimeForm= new SetDateTimeForm())
                if (setDateTimeForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return setDateTimeForm.SelectedDate;
            return null;
        }

        private DateTime? GetLastLoginTime()
        {
            // No stored timestamp yields null, which ValidateTerminalDate treats as a first login.
            TerminalTimestamp lastLogin = repository.GetTerminalTimeStamp();
            if (lastLogin != null)
                return lastLogin.Timestamp;
            return null;
        }

        private void SetLastLoginTime(DateTime terminalDate)
        {
            repository.SaveOrUpdateTerminalTimeStamp(new TerminalTimestamp{ Timestamp = terminalDate});
        }
    }
}
