/*
 * A Windows Forms text box that accepts only numeric entry, with all keystroke handling done in
 * its KeyPress handler. When NumberOfDecimalPlaces is nonzero, typed digits are pushed into the
 * integerValue accumulator and the text is redrawn as that number scaled down by 10^places, like a
 * calculator display; otherwise digits and backspace edit the text at the caret, limited in length
 * by NumberOfWholePlaces. Both modes refuse a key that would take the value above MaxValue.
 * DecimalValue and IntValue read the number back from Text, and focusing the control selects all
 * of its text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

namespace CustomControls
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Running count of typed digits for the fixed-point mode; it is changed only by the key
        /// handler, so it follows the keys typed rather than whatever Text holds.
        /// </summary>
        private int integerValue;

        public NumericTextBox()
        {
            this.KeyPress += new KeyPressEventHandler(NumericTextBox_KeyPress);
        }

        /// <summary>
        /// Maximum count of digits in integer mode; the fixed-point path never reads it.
        /// </summary>
        public int NumberOfWholePlaces { get; set; }
        public int NumberOfDecimalPlaces { get; set; }
        /// <summary>
        /// Null means no upper limit.
        /// </summary>
        public decimal? MaxValue { get; set; }

        /// <summary>
        /// Empty text reads as 0; otherwise the text is parsed with the invariant culture, matching
        /// the '.' separator the key handler writes.
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                    return 0;
                else
                    return decimal.Parse(Text, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Cuts the text at the first '.' and parses the whole part, so "12.75" gives 12 and ".5"
        /// leaves an empty string, which gives 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                string localNumberString = this.Text;
                if (localNumberString.Contains('.'))
                    localNumberString = localNumberString.Remove(localNumberString.IndexOf('.'),
                        localNumberString.Length - localNumberString.IndexOf('.'));

                if (string.IsNullOrEmpty(localNumberString))
                    return 0;
                else
                    return int.Parse(localNumberString);
            }
        }

        private void NumericTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Character 8 is backspace; anything that is not a digit, '.' or backspace is
            // swallowed here in both modes.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != 8)
            {
                e.Handled = true;
                return;
            }

            // Fixed-point mode: the caret position is ignored and the number is rebuilt from
            // integerValue on every key.
            if (NumberOfDecimalPlaces != 0)
            {
                if (char.IsDigit(e.KeyChar))
                {
                    int newDigit = e.KeyChar - '0';
                    // A digit that would overflow the accumulator is refused.
                    if (integerValue > (int.MaxValue - newDigit) / 10)
                    {
                        e.Handled = true;
                        return;
                    }
                    // With two decimal places, typing 1, 2, 3 gives integerValue 1, 12, 123 and
                    // the text "0.01", "0.12", "1.23".
                    integerValue = (integerValue * 10) + newDigit;
                    string format = "{0:F" + NumberOfDecimalPlaces + "}";
                    // The scaling is done in double and then cast to decimal before formatting to
                    // exactly NumberOfDecimalPlaces digits.
                    decimal formattedValue = (decimal)(integerValue / Math.Pow(10, NumberOfDecimalPlaces));
                    // A digit that takes the value above MaxValue is refused.
                    if (this.MaxValue != null && formattedValue > this.MaxValue.Value)
                        integerValue = integerValue / 10;
                    else
                        Text = string.Format(CultureInfo.InvariantCulture, format, formattedValue);
                }

                // Dropping the last digit by integer division shifts the display right, so "1.23"
                // becomes "0.12".
                if (e.KeyChar == 8)    //Backspace key
                {
                    integerValue = integerValue / 10;
                    string format = "{0:F" + NumberOfDecimalPlaces + "}";
                    decimal formattedValue = (decimal)(integerValue / Math.Pow(10, NumberOfDecimalPlaces));
                    Text = string.Format(CultureInfo.InvariantCulture, format, formattedValue);
                }

                // Every key is marked handled, so the base TextBox never inserts characters in
                // this mode; a '.' reaches here and changes nothing.
                e.Handled = true;
                return;
            }


            // Value and selection as they were before the key, used by the finally block to undo
            // an edit that exceeds MaxValue.
            decimal backupOfDecimalValue = this.DecimalValue;
            int backupSelectionStart = this.SelectionStart;
            int backupSelectionLength = this.SelectionLength;
            try
            {
                if (!char.IsDigit(e.KeyChar))
                {
                    if (e.KeyChar == '.' && this.NumberOfDecimalPlaces > 0)
                    {
                    }
                    else
                    {
                        if (e.KeyChar == 8)
                        {
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                }

                // Integer-mode backspace. With a selection, the caret is moved to the selection's
                // end and only the one character before it is deleted, so "1234" with "23"
                // selected becomes "124" with the caret at 2.
                if (NumberOfDecimalPlaces == 0 && e.KeyChar == 8)
                {
                    if (this.SelectionLength > 0)
                    {
                        this.SelectionStart += this.SelectionLength;
                        this.SelectionLength = 0;
                    }

                    // Caret at the end: the last character is cut off and the caret follows it
                    // back one place.
                    if (this.SelectionStart == this.Text.Length && this.Text.Length > 0)
                    {
                        int selectionStart = this.SelectionStart;
                        this.Text = this.Text.Substring(0, this.SelectionStart - 1);
                        this.SelectionStart = selectionStart - 1;
                        e.Handled = true;
                    }
                    else if (this.Text.Length > 0 && this.SelectionStart > 0)
                    {
                        int selectionStart = this.SelectionStart;
                        this.Text = this.Text.Substring(0, this.SelectionStart - 1) + this.Text.Substring(this.SelectionStart);
                        this.SelectionStart = selectionStart - 1;
                        e.Handled = true;
                    }

                    // The return still goes through the finally block, so the MaxValue check also
                    // covers deletions.
                    return;
                }

                // From here the key is consumed and every change to the text is made explicitly
                // below.
                e.Handled = true;
                if (this.NumberOfWholePlaces == 0 && this.NumberOfDecimalPlaces == 0)
                    return;

                // When the text is empty or anything is selected, the typed digit replaces the
                // whole text, not only the selection; after focus selects all, typing 7 over "456"
                // leaves "7" with the caret after it.
                if (this.Text.Length == 0 || this.SelectionLength > 0)
                {
                    this.Select(0, 0);
                    if (char.IsDigit(e.KeyChar))
                    {
                        if (this.NumberOfWholePlaces == 0)
                        {
                            this.Text = string.Format(".{0}{1}", e.KeyChar.ToString(), "0".PadRight(this.NumberOfDecimalPlaces - 1, '0'));
                            this.SelectionStart = 2;
                        }
                        else
                        {
                            // With no decimal places both optional parts are empty, so the text
                            // becomes just the typed digit.
                            this.Text = string.Format("{0}{1}{2}", e.KeyChar.ToString(), this.NumberOfDecimalPlaces > 0 ? "." : string.Empty,
                                 this.NumberOfDecimalPlaces > 0 ? "0".PadRight(this.NumberOfDecimalPlaces, '0') : string.Empty);
                            this.Select(1, 0);
                        }

                    }
                    else if (e.KeyChar == '.')
                    {
                        this.Text = string.Format("0.{0}", "0".PadRight(this.NumberOfDecimalPlaces, '0'));
                        this.SelectionStart = 2;
                    }

                    return;
                }

                if (char.IsDigit(e.KeyChar))
                {
                    if (NumberOfDecimalPlaces == 0)
                    {
                        // When the text already holds NumberOfWholePlaces characters the digit is
                        // dropped, since Handled is already set.
                        if (this.NumberOfWholePlaces == this.Text.Length)
                            return;
                        int selectionStart = this.SelectionStart;
                        // The digit is inserted at the caret and the caret is moved past it,
                        // because assigning Text resets the caret.
                        this.Text = this.Text.Insert(this.SelectionStart, e.KeyChar.ToString());
                        this.SelectionStart = selectionStart + 1;
                        return;
                    }

                    if (this.Text.IndexOf('.') == this.SelectionStart)
                    {
                        if (this.Text.IndexOf('.') == this.NumberOfWholePlaces)
                            return;

                        this.Text = string.Format("{0}{1}.{2}", this.Text.Substring(0, this.Text.IndexOf('.')), e.KeyChar.ToString(),
                            this.Text.Substring(this.Text.IndexOf('.') + 1));

                        this.SelectionStart = this.Text.IndexOf('.');
                    }
                    else if (this.Text.IndexOf('.') > this.SelectionStart)
                    {

                        if (this.Text.IndexOf('.') == this.NumberOfWholePlaces)
                            return;

                        int selectionStart = this.SelectionStart;
                        this.Text = string.Format("{0}{1}{2}", this.Text.Substring(0, this.SelectionStart), e.KeyChar.ToString(),
                            this.Text.Substring(this.SelectionStart + 1));
                        this.SelectionStart = selectionStart + 1;
                    }
                    else if (this.Text.IndexOf('.') < this.SelectionStart)
                    {
                        if (this.SelectionStart == this.Text.Length)
                            return;

                        int selectionStart = this.SelectionStart;
                        this.Text = string.Format("{0}{1}{2}", this.Text.Substring(0, this.SelectionStart), e.KeyChar.ToString(),
                            this.Text.Substring(this.SelectionStart + 1));
                        this.SelectionStart = selectionStart + 1;
                    }
                }
                else if (e.KeyChar == '.')
                {
                    if (this.Text.IndexOf('.') >= this.SelectionStart)
                    {
                        string newRightText = this.Text.Substring(this.SelectionStart).Replace(".", "");
                        if (newRightText.Length > NumberOfDecimalPlaces)
                            newRightText = newRightText.Substring(0, NumberOfDecimalPlaces);

                        this.Text = string.Format("{0}.{1}", this.Text.Substring(0, this.SelectionStart), newRightText);
                        this.SelectionStart = this.Text.IndexOf('.') + 1;
                    }
                    else if (this.Text.IndexOf('.') < this.SelectionStart)
                    {
                        return;
                    }
                }
                else
                {
                    if (this.Text.IndexOf('.') >= this.SelectionStart)
                    {
                        if (this.SelectionStart == 0)
                            return;
                        int selectionStart = this.SelectionStart;
                        string newDecimalValue;

                        newDecimalValue = string.Format("{0}{1}", this.Text.Substring(0, this.SelectionStart - 1),
                            this.Text.Substring(this.SelectionStart));

                        if (newDecimalValue.IndexOf('.') == 0)
                            newDecimalValue = "0" + newDecimalValue;

                        this.Text = newDecimalValue;
                        this.SelectionStart = selectionStart - 1;
                    }
                    else if (this.Text.IndexOf('.') + 1 == this.SelectionStart)
                    {
                        this.SelectionStart -= 1;
                    }
                    else if (this.SelectionStart == this.Text.Length)
                    {
                        int selectionStart = this.SelectionStart;
                        this.Text = string.Format("{0}0", this.Text.Substring(0, this.SelectionStart - 1));
                        this.SelectionStart = selectionStart - 1;
                    }
                    else
                    {
                        int selectionStart = this.SelectionStart;
                        this.Text = string.Format("{0}{1}0", this.Text.Substring(0, this.SelectionStart - 1),
                                this.Text.Substring(this.SelectionStart));
                        this.SelectionStart = selectionStart - 1;
                    }
                }
            }
            finally
            {
                // Runs after every path above, including the early returns; if the new text parses
                // above MaxValue the old value and selection are written back, which cancels the
                // key.
                if (this.MaxValue != null && this.DecimalValue > this.MaxValue.Value)
                {
                    // In integer mode the backup is written without a decimal point, so the text
                    // keeps its whole-number form.
                    if (this.NumberOfDecimalPlaces == 0)
                        this.Text = decimal.ToInt32(backupOfDecimalValue).ToString();
                    else
                        this.Text = backupOfDecimalValue.ToString(CultureInfo.InvariantCulture);
                    this.SelectionStart = backupSelectionStart;
                    this.SelectionLength = backupSelectionLength;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // SelectAll is queued with BeginInvoke so it runs after focus handling has finished
            // instead of inside it, leaving the whole text selected so the next digit replaces it.
            BeginInvoke(new Action(this.SelectAll));
        }

    }
}
