using System;
using System.ComponentModel;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Wraps a BackgroundWorker and turns progress, text, pause and cancel requests into events for
    /// the UI.
    /// </summary>
    public class AsyncWorker : BaseObject
    {
        public event SetFileNameEventHandler SetFileNameEventHandler;

        /// <summary>
        /// Triggered when additional text needs to be displayed next to the progress bar. This will be shown normally in the dialog.
        /// </summary>
        public event SetProgressTextEventHandler SetProgressTextEventHandler;

        /// <summary>
        /// Triggered when the progress for the layered process has changed.
        /// </summary>
        public event ReportProgressEventHandler ReportProgressEventHandler;

        /// <summary>
        /// Triggered when a terminate is requested.
        /// </summary>
        public event EventHandlers.CancelEventHandler CancelEventHandler;

        /// <summary>
        /// Triggered when the progress color is changed.
        /// </summary>
        public event ReportProgressStateEventHandler ReportProgressStateEventHandler;

        /// <summary>
        /// Triggered when the progress of a sub-step has changed, optionally with text to display.
        /// </summary>
        public event ReportSubProgress ReportSubProgressEventHandler;

        readonly BackgroundWorker backgroundWorker;

        private volatile bool pause;
        private bool workerSupportsCancellation = true;

        public AsyncWorker()
        {
            backgroundWorker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
        }

        /// <summary>
        /// Setting Pause always shows the pausing text first, and shows the resuming text once
        /// unpaused without a pending cancel.
        /// </summary>
        public virtual bool Pause
        {
            get
            {
                return pause;
            }
            set
            {
                pause = value;
                UpdateFileNameText(ResourceMap.AsyncWorker_Pausing);
                // This CancellationPending call runs after pause is stored, so it returns at once
                // when unpausing but busy-waits when pausing.
                if (pause == false && CancellationPending() == false)
                {
                    UpdateFileNameText(ResourceMap.AsyncWorker_Resuming);
                }
            }
        }

        public virtual bool WorkerSupportsCancellation
        {
            get
            {
                return workerSupportsCancellation;
            }
            set
            {
                workerSupportsCancellation = value;
                backgroundWorker.WorkerSupportsCancellation = value;
            }
        }

        /// <summary>
        /// Blocks the calling thread with a busy loop while Pause is true, so cancellation is only
        /// seen after resuming.
        /// </summary>
        public virtual bool CancellationPending()
        {
            while (Pause)
            {
                // do nothing now! lets wait a little bit.
            }

            // A cancel request counts only while WorkerSupportsCancellation is true, so it can be
            // suppressed during steps that must not stop.
            bool cancellationPending = backgroundWorker.CancellationPending && WorkerSupportsCancellation;

            if (cancellationPending)
            {
                // Each positive check turns the bar to the error colour, and this happens on every
                // call.
                ReportProgressState(new EventHandlers.ProgressStates.ErrorStateColor());
            }

            return cancellationPending;
        }

        public virtual bool GetWorkerSupportsCancellation()
        {
            return backgroundWorker.WorkerSupportsCancellation;
        }

        /// <summary>
        /// Shows the canceling text before signalling the worker, then raises CancelEventHandler at
        /// once without waiting for the worker to stop.
        /// </summary>
        public virtual void CancelAsync()
        {
            UpdateFileNameText(ResourceMap.AsyncWorker_Canceling);
            backgroundWorker.CancelAsync();

            // Send cancel event.
            if (CancelEventHandler != null)
            {
                CancelEventHandler(this, new EventArgs());
            }
        }

        public virtual void ReportProgress(int percentageComplete, EventHandlers.ProgressStates.BaseStateColor state = null)
        {
            // Send Report Progress event.
            if (ReportProgressEventHandler != null)
            {
                ReportProgressEventHandler(this, new EventArgs(), percentageComplete, state);
            }
        }

        public virtual void ReportSubProgress(int percentageComplete, String text = null)
        {
            // Send Report Sub Progress event
            if (ReportSubProgressEventHandler != null)
            {
                ReportSubProgressEventHandler(this, new EventArgs(), percentageComplete, text);
            }
        }

        public virtual void UpdateProgressText(String text)
        {
            // Send Set Progress Text event
            if (SetProgressTextEventHandler != null)
            {
                SetProgressTextEventHandler(this, new EventArgs(), text);
            }
        }

        public virtual void UpdateFileNameText(String text)
        {
            // Send Update File Name Text event
            if (SetFileNameEventHandler != null)
            {
                SetFileNameEventHandler(this, new EventArgs(), text);
            }
        }

        public virtual void ReportProgressState(EventHandlers.ProgressStates.BaseStateColor state)
        {
            // Send Report Progress Event
            if (ReportProgressStateEventHandler != null)
            {
                ReportProgressStateEventHandler(this, new EventArgs(), state);
            }
        }
    }
}
