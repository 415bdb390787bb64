using System.Collections.Generic;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;

namespace UI.Infrastructure.GUI
{
    /// <summary>
    /// The screens of the main window, one over the other: the top one is shown and gets the
    /// keys. A screen is deactivated before the next one is activated, so the shared smart parts
    /// it shows are free for the next.
    /// </summary>
    public class FormStack
    {
        private readonly List<ViewBase> views = new List<ViewBase>();

        /// <summary>
        /// Where the screens are shown; the main window hands in its workspace.
        /// </summary>
        public Workspace Workspace { get; set; }

        public ViewBase Current
        {
            get { return views.Count == 0 ? null : views[views.Count - 1]; }
        }

        /// <summary>
        /// Builds the screen through the container, which hands it its services, and shows it.
        /// </summary>
        public ViewBase Push<T>() where T : ViewBase
        {
            T view = RootWorkItem.SmartParts.AddNew<T>(typeof(T).FullName);
            Push(view);
            return view;
        }

        public void Push(ViewBase view)
        {
            if (Current != null)
                Workspace.Deactivate(Current);
            views.Add(view);
            Workspace.Show(view);
        }

        /// <summary>
        /// Takes the top screen away and shows the one below again.
        /// </summary>
        public void Back()
        {
            ViewBase top = Current;
            views.RemoveAt(views.Count - 1);
            Workspace.Deactivate(top);
            Workspace.Close(top);
            if (Current != null)
                Workspace.Show(Current);
            // The keys must not stay with a control of the screen taken away.
            if (Current != null && !Current.ContainsFocus)
                Current.Focus();
        }
    }
}
