using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Infrastructure.IoC;

namespace UI.Infrastructure.GUI
{
    /// <summary>
    /// The main window: the terminal's whole 240x320 screen, showing the view stack. The keypad's
    /// keys go to the screen on top.
    /// </summary>
    public class FormContainer : Form
    {
        private readonly FormStack stack;
        private readonly Timer keys = new Timer { Interval = 200 };

        public FormContainer()
        {
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(240, 320);
            KeyPreview = true;
            Text = "mWIC";
            Workspace workspace = new Workspace { Name = WorkspaceNames.StackWorkspace, Dock = DockStyle.Fill };
            Controls.Add(workspace);
            stack = RootWorkItem.Items.Get<FormStack>(ItemNames.ViewStack);
            stack.Workspace = workspace;
            keys.Tick += TakeBackKeys;
            keys.Start();
        }

        /// <summary>
        /// Mono leaves the keys with a modal form that closed, or a view that went away: the main
        /// window takes them back while no modal form is open. A timer, as loops that wait for a
        /// key pump messages without going idle.
        /// </summary>
        private void TakeBackKeys(object sender, System.EventArgs e)
        {
            if (!ContainsFocus && !IsDisposed && Application.OpenForms.Cast<Form>().All(form => !form.Modal))
                Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                keys.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (stack.Current != null)
                stack.Current.KeyPressed(e);
        }
    }
}
