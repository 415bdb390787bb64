/*
 * Runs one synchronization on a BackgroundWorker. The view starts it when first activated, shows
 * each step through ShowStep, then shows the outcome or the error message. ESC stays disabled
 * until the run is over. The result field is shared between the worker and the UI, and it keeps a
 * finished or running synchronization from starting again.
 */
using System;
using System.Drawing;
using OpenNETCF.ComponentModel;
using OpenNETCF.IoC;
using UI.Infrastructure.GUI;
using UI.Services;
using Label = System.Windows.Forms.Label;

namespace UI.Features.Synchronization
{
    /// <summary>
    /// Synchronization with the back office: it starts when the view opens and runs off the UI
    /// thread, showing each step and then the result. ESC goes back once it is over.
    /// </summary>
    public class View : NavigableViewBase
    {
        private SynchronizerService synchronizer;
        private BackgroundWorker worker = new BackgroundWorker();
        private NavigationKey back = NavigationKey.EscBack;
        private Label statusLabel = new Label { Location = new Point(10, 80), Size = new Size(220, 180) };
        /// <summary>
        /// Stays null until the worker has finished; once it is set, OnActivated never starts
        /// another run.
        /// </summary>
        private string result;

        [InjectionConstructor]
        public View([ServiceDependency] SynchronizerService synchronizer)
        {
            this.synchronizer = synchronizer;
            Label titleLabel = new Label { Text = "Synchronization", Location = new Point(0, 45), Size = new Size(240, 25), TextAlign = ContentAlignment.MiddleCenter };
            titleLabel.Font = new Font(titleLabel.Font, FontStyle.Bold);
            Controls.Add(titleLabel);
            Controls.Add(statusLabel);
            SetNavigationKeys(back);
            worker.DoWork += delegate
            {
                try
                {
                    // Synchronize reports its steps by calling ShowStep from the worker thread,
                    // which is why ShowStep marshals to the UI thread.
                    result = synchronizer.Synchronize(ShowStep);
                }
                catch (Exception e)
                {
                    // Turning the exception into a message lets the completed handler still show
                    // it and enable ESC again.
                    result = "Synchronization failed: " + e.Message;
                }
            };
            worker.RunWorkerCompleted += delegate
            {
                statusLabel.Text = result;
                back.Enabled = true;
            };
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Both checks are needed: activating the view again while the worker is busy, or after
            // it is done, must not start a second run.
            if (result == null && !worker.IsBusy)
            {
                // Disabling ESC keeps the view from being closed in the middle of a run.
                back.Enabled = false;
                ShowStep("Connecting to the back office");
                worker.RunWorkerAsync(null);
            }
        }

        private void ShowStep(string step)
        {
            // BeginInvoke posts the update to the UI thread without making the worker wait for it.
            BeginInvoke((Action)delegate { statusLabel.Text = step + "..."; });
        }

        public void OnESC_Back()
        {
            CloseView();
        }
    }
}
