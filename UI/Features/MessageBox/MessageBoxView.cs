/*
 * Asks a yes/no question on a screen pushed onto the owner's stack. It passes the answer back by
 * calling the owner's OnDialogClosed with the caller's tag, giving true for F1 and false for F2.
 * The screen never pops itself, so the owner must remove it. The tag lets one owner tell several
 * open questions apart.
 */
using System.Drawing;
using System.Windows.Forms;
using UI.Infrastructure.GUI;

namespace UI.Features.MessageBox
{
    /// <summary>
    /// A question on its own screen over its owner: [F1] Confirm answers yes, [F2] Cancel no. The
    /// owner hears the answer through OnDialogClosed and takes this screen away itself.
    /// </summary>
    public class MessageBoxView : NavigableViewBase
    {
        public enum MessageIcon { Question }

        private readonly ViewBase owner;
        private readonly object tag;

        private MessageBoxView(MessageIcon icon, ViewBase owner, object tag, string title, string message)
        {
            this.owner = owner;
            this.tag = tag;
            Label titleLabel = new Label { Name = "titleLabel", Text = title, Location = new Point(0, 45), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            PictureBox iconBox = new PictureBox { Location = new Point(8, 90), Size = new Size(32, 32), Image = SystemIcons.Question.ToBitmap() };
            Label messageLabel = new Label { Name = "messageLabel", Text = message, Location = new Point(48, 80), Size = new Size(184, 120) };
            Controls.Add(titleLabel);
            Controls.Add(iconBox);
            Controls.Add(messageLabel);
            SetNavigationKeys(NavigationKey.F1Confirm, NavigationKey.F2Cancel);
        }

        /// <summary>
        /// Returns as soon as the screen is pushed; the answer arrives later through
        /// OnDialogClosed, not as a return value.
        /// </summary>
        public static void ShowDialog(MessageIcon icon, ViewBase owner, object tag, string title, string message)
        {
            owner.Stack.Push(new MessageBoxView(icon, owner, tag, title, message));
        }

        public void OnF1_Confirm()
        {
            owner.OnDialogClosed(tag, true);
        }

        public void OnF2_Cancel()
        {
            owner.OnDialogClosed(tag, false);
        }
    }
}
