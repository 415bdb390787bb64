using System.Drawing;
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
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (stack.Current != null)
                stack.Current.KeyPressed(e);
        }
    }
}
