using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// Title bar of a screen: its Title in white bold on the header's background.
    /// </summary>
    public class ViewHeader : Control
    {
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Font font = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, title, font, ClientRectangle, Color.White,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
