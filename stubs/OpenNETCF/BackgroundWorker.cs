// Stand-in for OpenNETCF.ComponentModel.BackgroundWorker, the background worker of the outside
// library OpenNETCF for the .NET Compact Framework. It hands the work on to
// System.ComponentModel.BackgroundWorker and raises its own events with its own argument types,
// as the program's calls expect.
using System;

namespace OpenNETCF.ComponentModel
{
    public delegate void DoWorkEventHandler(object sender, DoWorkEventArgs e);

    public delegate void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e);

    public class DoWorkEventArgs : EventArgs
    {
        public DoWorkEventArgs(object argument)
        {
            Argument = argument;
        }

        public object Argument { get; private set; }
    }

    public class RunWorkerCompletedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The work runs on a System.ComponentModel.BackgroundWorker of its own each time, and
    /// RunWorkerCompleted comes back on the caller's thread. IsBusy ends with the work, without
    /// waiting for the caller's thread: a caller may wait for it on that thread.
    /// </summary>
    public class BackgroundWorker
    {
        private volatile bool busy;

        public event DoWorkEventHandler DoWork;

        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public bool IsBusy
        {
            get { return busy; }
        }

        public void RunWorkerAsync(object argument)
        {
            if (busy)
                throw new InvalidOperationException("The worker is busy.");
            busy = true;
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                try
                {
                    if (DoWork != null)
                        DoWork(this, new DoWorkEventArgs(e.Argument));
                }
                finally
                {
                    busy = false;
                }
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                worker.Dispose();
                if (RunWorkerCompleted != null)
                    RunWorkerCompleted(this, new RunWorkerCompletedEventArgs());
            };
            worker.RunWorkerAsync(argument);
        }
    }
}
