using System;
using System.Windows.Forms;
using log4net;

namespace UI.Features.MessageBox
{
    /// <summary>
    /// Reports an unexpected error to the cashier and to the log.
    /// </summary>
    public static class MessageForm
    {
        private static ILog logger = LogManager.GetLogger(typeof(MessageForm));

        public static void ShowSystemError(string message, Exception ex)
        {
            logger.Error(message, ex);
            System.Windows.Forms.MessageBox.Show(message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }
    }
}
