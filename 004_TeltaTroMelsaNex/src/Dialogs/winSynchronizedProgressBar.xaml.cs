/*
 * Runs one IBackgroundWork job on a background thread while this modal window is open, then closes
 * itself. The worker starts when the window loads. When it finishes, the completion handler marks
 * the work done and closes the window; until then, every close attempt is cancelled.
 * OperationCompletedSuccessfully holds the job's result and stays false if the job throws.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// Interaction logic for winSynchronizedProgressBar.xaml
    /// </summary>
    public partial class winSynchronizedProgressBar : TeltaTro.MelsaNex.Base.WpfModalDialog
    {
        readonly BackgroundWorker _backgroundWorkerThread = new BackgroundWorker();
        readonly IBackgroundWork _iBackgroundWork;
        private bool _backgroundProcessCompleted = false;
        /// <summary>
        /// This variable returns "true" if operation completed successfully
        /// </summary>
        public bool OperationCompletedSuccessfully { get; private set; }

        public winSynchronizedProgressBar(IBackgroundWork iBackgroundWork)
            : base(iBackgroundWork)
        {
            InitializeComponent();
            _iBackgroundWork = iBackgroundWork;
            _backgroundWorkerThread.WorkerReportsProgress = false;
            _backgroundWorkerThread.WorkerSupportsCancellation = false;
            _backgroundWorkerThread.DoWork += BackgroundWorkerThreadDoWork;
            _backgroundWorkerThread.RunWorkerCompleted += BackgroundWorkerThreadRunWorkerCompleted;
        }

        void winSynchronizedProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            _backgroundWorkerThread.RunWorkerAsync();
        }

        void BackgroundWorkerThreadDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // If the job throws, OperationCompletedSuccessfully keeps its default false and
                // the exception message is shown.
                this.OperationCompletedSuccessfully = _iBackgroundWork.DoWork();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        void BackgroundWorkerThreadRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This flag must be set before Close, or the Closing handler would cancel this close.
            _backgroundProcessCompleted = true;
            this.Close();
        }

        void winSynchronizedProgressBar__Closing(object sender, CancelEventArgs e)
        {
            if (!_backgroundProcessCompleted)
            {
                // Blocks any close, such as one by the user, while the job is still running.
                e.Cancel = true;
            }

        }

    }
}
