/*
 * Shows SelectedImage while a mouse button is held on the box and puts the previous image back on
 * release, with the constructor hooking both mouse handlers to get this effect.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    public class PictureBoxEx : PictureBox
    {
        public Image SelectedImage { get; set; }

        private Image _image;

        public PictureBoxEx()
        {
            MouseDown += ImageButton_MouseDown;
            MouseUp += ImageButton_MouseUp;
        }

        private int _key = 0;
        public int Key
        {
            get { return _key; }
            set { _key = value; }
        }

        void ImageButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (_image != null)
            {
                Image = _image;
            }
        }

        void ImageButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (SelectedImage != null)
            {
                // Saves the current image first so the mouse-up handler can restore it; when
                // SelectedImage is null nothing is swapped.
                _image = Image;
                Image = SelectedImage;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
