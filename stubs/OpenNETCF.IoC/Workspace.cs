// Stand-in for the outside library OpenNETCF.IoC.UI (smart parts and the workspaces that host
// them), written from the program's calls. A workspace shows its parts docked over its whole
// area, the latest on top; closing a part only takes it out of the workspace, so a shared part
// can be shown again in another one.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace OpenNETCF.IoC.UI
{
    public interface ISmartPart
    {
    }

    public class SmartPart : UserControl, ISmartPart
    {
        /// <summary>
        /// Called each time a workspace shows this part.
        /// </summary>
        public virtual void OnActivated()
        {
        }

        /// <summary>
        /// Called when a workspace that shows this part deactivates it.
        /// </summary>
        public virtual void OnDeactivated()
        {
        }
    }

    public class Workspace : ContainerControl
    {
        readonly List<ISmartPart> smartParts = new List<ISmartPart>();

        public ReadOnlyCollection<ISmartPart> SmartParts
        {
            get { return smartParts.AsReadOnly(); }
        }

        public void Show(ISmartPart smartPart)
        {
            Control control = (Control)smartPart;
            if (!smartParts.Contains(smartPart))
            {
                smartParts.Add(smartPart);
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
            control.Visible = true;
            control.BringToFront();
            SmartPart part = smartPart as SmartPart;
            if (part != null)
                part.OnActivated();
        }

        /// <summary>
        /// Hides a part of this workspace; a part shown elsewhere is left alone.
        /// </summary>
        public void Deactivate(ISmartPart smartPart)
        {
            if (!smartParts.Contains(smartPart))
                return;
            ((Control)smartPart).Visible = false;
            SmartPart part = smartPart as SmartPart;
            if (part != null)
                part.OnDeactivated();
        }

        /// <summary>
        /// Takes the part out of this workspace without disposing it.
        /// </summary>
        public void Close(ISmartPart smartPart)
        {
            if (smartParts.Remove(smartPart))
                Controls.Remove((Control)smartPart);
        }
    }
}
