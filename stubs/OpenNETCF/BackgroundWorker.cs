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

    public class BackgroundWorker
    {
        readonly System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();

        public event DoWorkEventHandler DoWork;

        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public BackgroundWorker()
        {
            worker.DoWork += (sender, e) =>
            {
                if (DoWork != null)
                    DoWork(this, new DoWorkEventArgs(e.Argument));
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (RunWorkerCompleted != null)
                    RunWorkerCompleted(this, new RunWorkerCompletedEventArgs());
            };
        }

        public bool IsBusy
        {
            get { return worker.IsBusy; }
        }

        public void RunWorkerAsync(object argument)
        {
            worker.RunWorkerAsync(argument);
        }
    }
}
