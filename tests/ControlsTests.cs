/*
 * Checks the numeric entry box and the two-image picture box by calling their protected event
 * handlers from small subclasses, with no form shown. KeyedBox feeds characters through OnKeyPress
 * one at a time, and the tests then read Text, DecimalValue and IntValue. PressBox raises mouse
 * down and up to switch images.
 */
using System.Drawing;
using System.Windows.Forms;
using CustomControls;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        private class KeyedBox : NumericTextBox
        {
            /// <summary>
            /// handled is ANDed over all keys, so true means the box consumed every key, including
            /// keys it refused to show.
            /// </summary>
            public bool Type(string keys)
            {
                bool handled = true;
                foreach (char c in keys)
                {
                    var e = new KeyPressEventArgs(c);
                    OnKeyPress(e);
                    handled &= e.Handled;
                }
                return handled;
            }
        }

        [Fact]
        public void DecimalEntryFillsFromTheRightAndRefusesOtherKeys()
        {
            using (var box = new KeyedBox { NumberOfDecimalPlaces = 2 })
            {
                // With two decimal places, digits fill from the right, so typing 125 reads 1.25.
                // Backspace drops the last digit, giving 0.12, and the letter and minus sign are
                // swallowed without changing the text.
                Assert.True(box.Type("125"));
                Assert.Equal("1.25", box.Text);
                Assert.Equal(1.25m, box.DecimalValue);
                Assert.Equal(1, box.IntValue);
                Assert.True(box.Type("\b"));
                Assert.Equal("0.12", box.Text);
                Assert.True(box.Type("a-"));
                Assert.Equal("0.12", box.Text);
            }
        }

        [Fact]
        public void DecimalEntryStopsAtItsMaximumAndReadsTheSameInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var box = new KeyedBox { NumberOfDecimalPlaces = 2, MaxValue = 50 })
                {
                    // The box shows a point even under a comma culture. A further 0 would turn
                    // 12.50 into 125.00, above MaxValue 50, so the key is dropped.
                    box.Type("1250");
                    Assert.Equal("12.50", box.Text);
                    box.Type("0");
                    Assert.Equal("12.50", box.Text);
                    Assert.Equal(12.50m, box.DecimalValue);
                    Assert.Equal(12, box.IntValue);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WholeNumberEntryStopsAtItsPlacesAndItsMaximum()
        {
            using (var box = new KeyedBox { NumberOfWholePlaces = 3, MaxValue = 500 })
            {
                // Keys go in at the caret, so it is moved to the end before appending. A fourth
                // digit after 499 is refused, as is a 1 after 50 (501 is above 500). Backspace at
                // position 2 removes the 0, and a 1 at position 0 goes before the 5.
                box.Type("4");
                box.SelectionStart = box.Text.Length;
                box.Type("99");
                Assert.Equal("499", box.Text);
                box.Type("1");
                Assert.Equal("499", box.Text);
                box.Text = "49";
                box.SelectionStart = 2;
                box.Type("9");
                Assert.Equal("499", box.Text);
                box.Text = "50";
                box.SelectionStart = 2;
                box.Type("1");
                Assert.Equal("50", box.Text);
                box.SelectionStart = 2;
                Assert.True(box.Type("\b"));
                Assert.Equal("5", box.Text);
                box.SelectionStart = 0;
                box.Type("1");
                Assert.Equal("15", box.Text);
            }
        }

        [Fact]
        public void NoPlacesAcceptsNothing()
        {
            using (var box = new KeyedBox())
            {
                // With no places set, every key is handled and none appears.
                Assert.True(box.Type("12."));
                Assert.Equal("", box.Text);
            }
        }

        [Fact]
        public void PictureBoxShowsThePressedImageWhileDown()
        {
            using (var normal = new Bitmap(1, 1))
            using (var pressed = new Bitmap(1, 1))
            using (var box = new PressBox { Image = normal, SelectedImage = pressed })
            {
                // SelectedImage shows while the button is down, and the original comes back on
                // release; both are checked by reference.
                box.Press(MouseButtons.Left, true);
                Assert.Same(pressed, box.Image);
                box.Press(MouseButtons.Left, false);
                Assert.Same(normal, box.Image);
            }
        }

        private class PressBox : PictureBoxEx
        {
            public void Press(MouseButtons button, bool down)
            {
                var e = new MouseEventArgs(button, 1, 0, 0, 0);
                if (down) OnMouseDown(e); else OnMouseUp(e);
            }
        }
    }
}
