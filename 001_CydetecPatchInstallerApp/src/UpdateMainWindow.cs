/*
 * Runs a single patch in a progress dialog. When the window is first shown, it reads the package
 * description and then runs the install stages in a fixed order, one awaited thread-pool task at a
 * time. Meanwhile an AsyncWorker raises events that the form turns into label, tooltip and
 * progress-bar updates, each marshalled to the UI thread through Invoke. Each stage method catches
 * failures, turns the bar to the error colour and asks whether to retry, calling itself again on
 * Yes. The worker's cancel event trips a shared CancellationTokenSource whose token most stage
 * tasks carry. ErrorCode stays 0 on success and becomes -1 when the Shown handler catches any
 * exception.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cydetec.Patch.InstallerApp.Enumerables;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Operations;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers;
using Cydetec.Patch.InstallerApp.RegistryUtility;
using Cydetec.Patch.InstallerApp.UI;
using ProgressStates = Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;

namespace Cydetec.Patch.InstallerApp
{
    /// <summary>
    /// Form with File info and buttons Cancel
    /// </summary>
    public class UpdateMainWindow : MainWindowBase
    {
        /// <summary>
        /// Represents windows handler for Close button disabling <see cref="https://social.msdn.microsoft.com/Forums/vstudio/en-US/36de6005-8f09-4be0-91c3-8d24040aa46d/how-to-disable-exit-close-x-button-from-form-in-c?forum=csharpgeneral">"How to disable exit/close (X) button from form in C#"</see>
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;

        /// <summary>
        /// General last error code
        /// </summary>
        private const int GeneralError = -1;

        /// <summary>
        /// The source
        /// </summary>
        private readonly CancellationTokenSource source = new CancellationTokenSource();

        /// <summary>
        /// The file operations
        /// </summary>
        private readonly IHandleFileOperations fileOperations = default;

        /// <summary>
        /// The asynchronous worker
        /// </summary>
        private readonly AsyncWorker asyncWorker = default;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly LogBase logger = default;

        /// <summary>
        /// Container that owns the tooltip, so Dispose releases it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LblProgress;
        private System.Windows.Forms.Label LblFileName;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button BtnClose;
        /// <summary>
        /// The major bar shows overall progress and carries the running, paused, error or complete
        /// colours; the sub bar shows progress within one step and is hidden outside 1 to 99.
        /// </summary>
        private ProgressBarEx majorProgressBar;
        private ProgressBarEx subProgressBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateMainWindow" /> class.
        /// </summary>
        public UpdateMainWindow()
        {
            // Controls are created first because the worker event handlers wired below write to
            // them.
            InitializeComponent();

            // Zero means success; only the catch in UpdateMainWindow_Shown changes it.
            ErrorCode = 0;
            // The reader is kept in a local so it can be handed to HandleFileOperations now and
            // receive the logger later, once the package model exists.
            IPackageXmlReader packageXmlReader = new PackageXmlReader();
            asyncWorker = new AsyncWorker();

            // Event Handlers
            asyncWorker.SetFileNameEventHandler += SetFileNameText;
            // Each worker event is routed to a form method, so progress and text from stage code
            // reach the controls through Invoke.
            asyncWorker.SetProgressTextEventHandler += SetProgressText;
            asyncWorker.ReportProgressEventHandler += SetMajorProgressBarValue;
            asyncWorker.ReportSubProgressEventHandler += SetMinorProgressBarValue;
            // The worker's cancel event trips the shared token source via Cancel.
            asyncWorker.CancelEventHandler += Cancel;
            asyncWorker.ReportProgressStateEventHandler += SetMajorProgressBarColors;

            // All stage operations are injected here, and the form drives them only through the
            // IHandleFileOperations interface.
            this.fileOperations = new HandleFileOperations(
                asyncWorker,
                packageXmlReader,
                new InstallPrerequesitesOperation(),
                new FinishingOperation(),
                new BackupFilesOperation(),
                new RestoreBackupOperation(),
                new CopyFilesOperation(),
                new RemoveFilesOperation(),
                new UpgradeComponentOperation(),
                new RestorableFilesOperation(),
                new ProcessFileEngine(),
                new KillProcessOperation(),
                new RegistryUtil());

            // The logger is built from the package model, so it can only be created after
            // fileOperations exists.
            this.logger = new GeneralFileLogger(this.fileOperations.GetInstallPackageModel());

            // The reader gets the logger only after construction, because the logger itself
            // depends on the operations object that holds the reader.
            packageXmlReader.SetLogger(this.logger);
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Handles the Click event of the BtnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // The worker is paused while the confirmation box is open, and unpaused whichever way
            // the user answers: below on No, inside ClosePatch on Yes.
            this.asyncWorker.Pause = true;
            this.SetFileNameText(this, EventArgs.Empty, ResourceMap.AsyncWorker_CancellationPendingPopUpOpen);
            this.SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.PauseStateColor());

            // False means the user declined, or the Cancel button was already hidden, so the
            // running colour is restored and work resumes.
            if (!this.ClosePatch())
            {
                this.asyncWorker.Pause = false;
                this.SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.RunningStateColor());
            }
        }

        /// <summary>
        /// Handles the Click event of the BtnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            // The Close button is shown only by the finally block in the Shown handler, so this
            // exits after the run has ended.
            Application.Exit();
        }

        /// <summary>
        /// Handles the Shown event of the UpdateMainWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void UpdateMainWindow_Shown(object sender, EventArgs e)
        {
            Focus();

            try
            {
                // Must run first: everything below reads the package model it fills, and a missing
                // package file ends up in the FileNotFoundException branch of the catch.
                this.fileOperations.ReadXml();
                this.SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.RunningStateColor());

                // Used only to append " - [Elevated]" to the title when the process identity is in
                // the built-in Administrators role.
                var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                var component = this.fileOperations.GetInstallPackageModel().Component;

                this.Text = $"{component.Name} {fileOperations.GetInstallPackageModel().ProductVersion}";
                if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    this.Text += " - [Elevated]";
                }

                // A MAJOR component whose installed version already reaches the upgrade version is
                // not patched. For example, installed 3.2 against upgrade 3.1 or 3.2 shows the
                // up-to-date text and runs no stage, and the finally block then offers Close.
                if (component.Type == TypeEnum.MAJOR && component.GetCurrentVersion() >= component.Content.Upgrade.GetVersion())
                {
                    SetProgressText(this, EventArgs.Empty, string.Format(ResourceMap.UpdateMainWindow_ComponentUpToDate, component.Name));
                    SetFileNameText(this, EventArgs.Empty, string.Empty);
                }
                else
                {
                    // Stage order is kill processes, before-commands, kill, check, backup, kill,
                    // upgrade commands, remove, copy, restore restorable files, after-commands.
                    // Each stage is awaited, so a thrown exception skips every later stage and
                    // lands in the catch. Once the source is cancelled, a Task.Run that carries
                    // the token and has not started faults with TaskCanceledException.
                    await Task.Run(() => { return this.fileOperations.KillProcesses(); }, this.source.Token);

                    // This task and the upgrade, restore and after-command tasks carry no token,
                    // so they still start after cancellation has been requested.
                    await Task.Run(async () => { await RunBeforeCommands(); });

                    await Task.Run(() => { return this.fileOperations.KillProcesses(); }, this.source.Token);

                    // Checked again after the second kill, before backing up.
                    await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                    await Task.Run(async () => { await BackupFiles(); }, this.source.Token);

                    await Task.Run(() => { return this.fileOperations.KillProcesses(); }, this.source.Token);

                    await Task.Run(async () => { await RunUpgradeCommands(); });

                    // Old files are removed before new ones are copied; a failure or cancellation
                    // in either leads to the rollback branch of the catch.
                    await Task.Run(async () => { await RemoveFiles(); }, this.source.Token);

                    await Task.Run(async () => { await CopyFiles(); }, this.source.Token);

                    // Runs after the copy, so files marked restorable are put back over the
                    // freshly copied set.
                    await Task.Run(async () => { await RestoreRestorableFiles(); });

                    await Task.Run(async () => { await RunAfterCommands(); });

                    // Success path: report the applied version, paint the bar complete and clear
                    // the file name.
                    SetProgressText(this, EventArgs.Empty, string.Format(ResourceMap.UpdateMainWindow_PatchAppliedSuccessfully, this.fileOperations.GetInstallPackageModel().ProductVersion));
                    SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.CompleteStateColor());
                    SetFileNameText(this, EventArgs.Empty, string.Empty);
                    // Both buttons are hidden while the final message and cleanup run, so neither
                    // cancel nor exit can be clicked during them.
                    BtnCancel.Visible = false;
                    BtnClose.Visible = false;

                    // Modal, so cleanup and exit wait until the user dismisses the optional final
                    // message.
                    ShowFinalMessage();

                    // Cleanup runs only on the success path, then the application exits without
                    // reaching the Close button.
                    await Task.Run(() => { this.fileOperations.CleanUp(); });

                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // Every failure is recorded as -1, painted red and logged before the type-specific
                // handling below.
                this.ErrorCode = GeneralError;
                this.SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());
                this.logger.Error(ex.Message, ex, "UpdateMainWindow_Shown");

                // A missing package or uninstalled component stops before any file was touched, so
                // only the message is shown.
                if (ex is FileNotFoundException || ex is ComponentNotInstalledException)
                {
                    string message = ex.Message;
                    SetProgressText(this, EventArgs.Empty, message);
                    SetFileNameText(this, EventArgs.Empty, ResourceMap.UpdateMainWindow_PatchCanceled);

                    MessageBox.Show(message, ResourceMap.UpdateMainWindow_ErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (ex is InstallationFilesNotFoundException)
                {
                    string caption = ResourceMap.UpdateMainWindow_PatchCanceled;
                    SetProgressText(this, EventArgs.Empty, string.Empty);
                    SetFileNameText(this, EventArgs.Empty, caption);

                    // The user is shown a restart message rather than the exception text.
                    MessageBox.Show(ResourceMap.UpgradeComponentOperation_UpgradeCommandsFailedRestartPc, ResourceMap.UpdateMainWindow_ErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (ex is RemoveOperationException || ex is CopyOperationException || ex is FileOperationCanceledException)
                {
                    // Cancel is disabled, then restorable files and then the backup are restored
                    // on a pool thread, putting the installation back after a failed or cancelled
                    // remove or copy.
                    BtnCancel.Enabled = false;
                    await Task.Run(async () =>
                    {
                        await RestoreRestorableFiles();
                        await RestoreBackup();
                        SetProgressText(this, EventArgs.Empty, ResourceMap.UpdateMainWindow_PatchCanceled);
                    });

                    if (ex is FileOperationCanceledException)
                    {
                        // Overwrites the text set inside the task, telling the user that the
                        // backup was restored after a cancellation.
                        SetProgressText(this, EventArgs.Empty, ResourceMap.UpdateMainWindow_PatchCanceledAndBackupRestored);
                    }
                }
                else if (ex is TaskCanceledException || ex is BackupOperationCanceledException)
                {
                    // Cancellation surfaced as a task or backup cancellation; only the text
                    // changes, and no restore runs in this branch.
                    SetProgressText(this, EventArgs.Empty, ResourceMap.UpdateMainWindow_PatchCanceled);
                }
                else
                {
                    // Any other exception is shown with its raw message in a box captioned with
                    // the patch-canceled text.
                    MessageBox.Show(ex.Message, ResourceMap.UpdateMainWindow_PatchCanceled, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SetProgressText(this, EventArgs.Empty, ex.Message);
                }

                // Every catch path ends in the error colour with the exception message in the
                // file-name label, replacing the label text set by the branches above.
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());
                SetFileNameText(this, EventArgs.Empty, ex.Message);
            }
            finally
            {
                // Runs on every outcome, including the up-to-date case, so the user can leave
                // through Close. On success the application has already been told to exit.
                BtnCancel.Visible = false;
                BtnClose.Visible = true;
            }
        }

        /// <summary>
        /// Runs the before commands.
        /// </summary>
        /// <returns>A task</returns>
        /// <exception cref="TaskCanceledException"></exception>
        /// <exception cref="FileOperationCanceledException"></exception>
        private async Task RunBeforeCommands()
        {
            // Stage pattern: check running processes on a pool task that carries the token, then
            // run the before-commands on the current thread.
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                this.fileOperations.RunBeforeCommands();
            }
            catch (TaskCanceledException)
            {
                // Cancellation is rethrown untouched, so it reaches the Shown handler without a
                // retry prompt.
                throw;
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                // Any other failure paints the bar red and asks whether to retry.
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_BeforeCommandsFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // Yes re-enters this method with no retry limit, repeating the process check
                    // first; No rethrows the original exception to the Shown handler.
                    await RunBeforeCommands();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the upgrade commands.
        /// </summary>
        /// <returns>A task</returns>
        /// <exception cref="TaskCanceledException"></exception>
        /// <exception cref="FileOperationCanceledException"></exception>
        /// <exception cref="InstallationFilesNotFoundException"></exception>
        private async Task RunUpgradeCommands()
        {
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                // Cancel is disabled on the UI thread before the upgrade commands run, and it
                // stays disabled even through retries.
                this.Invoke(
                        (MethodInvoker)delegate
                        {
                            this.BtnCancel.Enabled = false;
                            this.Refresh();
                        });

                this.fileOperations.RunUpgradeCommands();
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (InstallationFilesNotFoundException ex)
            {
                // Missing installation files are not offered a retry; the error goes to the Shown
                // handler, which shows the restart message.
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());
                throw ex;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(string.Format(ResourceMap.UpgradeComponentOperation_UpgradeCommandsFailedTryAgain, this.fileOperations.GetInstallPackageModel().Component.Name), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // Retrying re-runs the process check and the upgrade commands from the start.
                    await RunUpgradeCommands();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the after commands.
        /// </summary>
        /// <returns>A task</returns>
        /// <exception cref="TaskCanceledException"></exception>
        /// <exception cref="FileOperationCanceledException"></exception>
        private async Task RunAfterCommands()
        {
            try
            {
                // Unlike the other stages, no exception type passes straight through: cancellation
                // also leads to the retry question.
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                this.fileOperations.RunAfterCommands();
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_AfterCommandsFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // No retry limit; each Yes repeats the check and the after-commands.
                    await RunAfterCommands();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Backups files.
        /// </summary>
        /// <returns>A task</returns>
        /// <exception cref="System.Exception">TaskCanceledException,BackupOperationCanceledException</exception>
        /// <exception cref="TaskCanceledException"></exception>
        /// <exception cref="BackupOperationCanceledException"></exception>
        private async Task BackupFiles()
        {
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                // A BackupOperationCanceledException passes through to the Shown handler's
                // plain-canceled branch, which does no restore.
                this.fileOperations.BackupFiles();
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (BackupOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_BackupFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    await BackupFiles();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the files.
        /// </summary>
        /// <exception cref="System.Exception">FileOperationCanceledException</exception>
        private async Task CopyFiles()
        {
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                // A FileOperationCanceledException passes through unchanged, which sends the Shown
                // handler into its restore branch.
                this.fileOperations.CopyFiles();
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_CopyFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // Each Yes re-runs the whole copy after a fresh process check.
                    await CopyFiles();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the files.
        /// </summary>
        /// <exception cref="System.Exception">FileOperationCanceledException</exception>
        private async Task RemoveFiles()
        {
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); }, this.source.Token);

                // Like the copy stage, cancellation passes through and leads to the rollback in
                // the Shown handler.
                this.fileOperations.RemoveFiles();
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_RemoveFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // Each Yes re-runs the whole removal after a fresh process check.
                    await RemoveFiles();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Restores the backup.
        /// </summary>
        /// <exception cref="FileOperationCanceledException">Restore operation has been canceled</exception>
        private async Task RestoreBackup()
        {
            try
            {
                // No token here, so the restore still starts when the source is already cancelled.
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); });

                // The worker's cancellation support is turned off before restoring, and nothing in
                // this class turns it back on.
                this.asyncWorker.WorkerSupportsCancellation = false;

                this.fileOperations.RestoreBackupFiles();
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_RestoreBackupFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // A failed restore can be retried as often as the user answers Yes.
                    await RestoreBackup();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Restore Restorable Files.
        /// </summary>
        /// <exception cref="System.Exception">FileOperationCanceledException</exception>
        private async Task RestoreRestorableFiles()
        {
            try
            {
                await Task.Run(() => { this.fileOperations.CheckRunningProcess(); });

                // The same switch as in RestoreBackup. This method runs both on the success path
                // and at the start of the rollback.
                this.asyncWorker.WorkerSupportsCancellation = false;

                this.fileOperations.RestoreRestorableFiles();
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                var question = ShowMessage(ResourceMap.UpdateMainWindow_RestorableFilesFailedTryAgain, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (question == DialogResult.Yes)
                {
                    // Each Yes repeats the process check and the restore.
                    await RestoreRestorableFiles();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Shows final message.
        /// </summary>
        private void ShowFinalMessage()
        {
            // The final message is shown only when both Content and Title are non-empty.
            var finalMessage = this.fileOperations.GetInstallPackageModel().Component.FinalMessage;
            if (!string.IsNullOrEmpty(finalMessage?.Content))
            {
                if (!string.IsNullOrEmpty(finalMessage?.Title))
                {
                    // Each value is first looked up as a resource key and falls back to the
                    // literal text. For example, a title "Done" with no resource of that name is
                    // shown as "Done".
                    var message = ResourceMap.ResourceManager.GetString(finalMessage.Content) ?? finalMessage.Content;
                    var title = ResourceMap.ResourceManager.GetString(finalMessage.Title) ?? finalMessage.Title;

                    ShowMessage(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Sets the text of LblProgress object
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        /// <param name="text">The text to set</param>
        private void SetProgressText(object sender, EventArgs e, string text)
        {
            // Invoke blocks the calling stage until the UI thread has applied the text. The
            // tooltip repeats the text so the full string stays readable when AutoEllipsis
            // truncates the label.
            Invoke((MethodInvoker)delegate
            {
                LblProgress.Text = text;
                toolTip.SetToolTip(LblProgress, text);
                Refresh();
            });
        }

        /// <summary>
        /// Sets the text of FileName object
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        /// <param name="text">The text to set</param>
        private void SetFileNameText(object sender, EventArgs e, string text)
        {
            Invoke((MethodInvoker)delegate
            {
                LblFileName.Text = text;
                toolTip.SetToolTip(LblFileName, text);
                Refresh();
            });
        }

        /// <summary>
        /// Sets the value of major ProgressBar object on form
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        /// <param name="percentageComplete">The complete percent to set on routine</param>
        /// <param name="state">The object to set the appropriate color object</param>
        private void SetMajorProgressBarValue(object sender, EventArgs e, int percentageComplete, ProgressStates.BaseStateColor state = null)
        {
            // Called from worker events on pool threads, so the whole update is marshalled to the
            // UI thread.
            Invoke((MethodInvoker)delegate
            {
                if (state != null)
                {
                    // An optional state recolours the bar before the value is set; the nested
                    // Invoke runs inline because this code is already on the UI thread.
                    SetMajorProgressBarColors(sender, e, state);
                }

                majorProgressBar.Visible = true;
                majorProgressBar.Value = percentageComplete;
                // The bar's tooltip mirrors the current file-name label.
                toolTip.SetToolTip(majorProgressBar, LblFileName.Text);

                majorProgressBar.Show();
                Refresh();
            });
        }

        /// <summary>
        /// Sets the major colors ProgressBar object on form
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        /// <param name="state">State object for getting colors</param>
        private void SetMajorProgressBarColors(object sender, EventArgs e, ProgressStates.BaseStateColor state)
        {
            Invoke((MethodInvoker)delegate
            {
                this.majorProgressBar.ForeColor = state.ForeColor;
                this.majorProgressBar.BackColor = state.BackColor;

                // Error and Complete states force the major bar to 100 and the sub bar to 0, which
                // hides it. This call passes no state, so it cannot recurse back into this method.
                if (state is ProgressStates.ErrorStateColor || state is ProgressStates.CompleteStateColor)
                {
                    SetMajorProgressBarValue(this, EventArgs.Empty, 100);
                    SetMinorProgressBarValue(this, EventArgs.Empty, 0);
                }

                Refresh();
            });
        }

        /// <summary>
        /// Sets the value of minor ProgressBar object on form
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        /// <param name="percentageComplete">The complete percent to set on routine</param>
        /// <param name="text">The optional string tooltip to set on the Minor ProgressBar</param>
        private void SetMinorProgressBarValue(object sender, EventArgs e, int percentageComplete, string text = null)
        {
            Invoke((MethodInvoker)delegate
            {
                // The sub bar always uses the base state foreground on a transparent background,
                // whatever the major bar's state.
                subProgressBar.ForeColor = new ProgressStates.BaseStateColor().ForeColor;
                subProgressBar.BackColor = System.Drawing.Color.Transparent;
                // Visible only strictly between 0 and 100: 0 and 100 hide it, 42 shows it.
                subProgressBar.Visible = percentageComplete < 100 && percentageComplete > 0;
                subProgressBar.Style = ProgressBarStyle.Blocks;
                subProgressBar.Value = percentageComplete;
                // Without explicit text, the tooltip falls back to the current file-name label.
                toolTip.SetToolTip(subProgressBar, text ?? LblFileName.Text);

                Refresh();
            });
        }

        /// <summary>
        /// Cancels the running operations.
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">The <see cref="EventArgs"/></param>
        private void Cancel(object sender, EventArgs e)
        {
            // The guard makes repeated cancel events harmless: only the first trips the token
            // source and disables the button.
            if (!this.source.IsCancellationRequested)
            {
                this.source.Cancel();

                this.Invoke(
                    (MethodInvoker)delegate
                    {
                        BtnCancel.Enabled = false;
                        this.Refresh();
                    });
            }
        }

        /// <summary>
        /// Closes the patch and cancels.
        /// </summary>
        private bool ClosePatch()
        {
            // Once the Cancel button is hidden, the short-circuit skips the question and nothing
            // is cancelled.
            if (BtnCancel.Visible && ShowMessage(ResourceMap.UpdateMainWindow_CancelUpdateQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Unpaused before requesting cancellation, so the worker is no longer held when
                // the cancel request arrives.
                this.asyncWorker.Pause = false;
                this.fileOperations.CancelAsync();

                this.SetMajorProgressBarColors(this, EventArgs.Empty, new ProgressStates.ErrorStateColor());

                return true;
            }

            return false;
        }

        /// <summary>
        /// Show message in the UI thread.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="messageBoxButtons">MessageBoxButtons</param>
        /// <param name="messageBoxIcon">MessageBoxIcon Info</param>
        /// <returns>Displays the message in the UI</returns>
        private DialogResult ShowMessage(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            // All retry and cancel questions use the patch-canceled text as their caption.
            return ShowMessage(message, ResourceMap.UpdateMainWindow_PatchCanceled, messageBoxButtons, messageBoxIcon);
        }

        /// <summary>
        /// Show message in the UI thread.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">Message caption</param>
        /// <param name="messageBoxButtons">Message buttons</param>
        /// <param name="messageBoxIcon">MessageBoxIcon Info</param>
        /// <returns>Displays the message in the UI</returns>
        private DialogResult ShowMessage(string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            // The result is captured by the delegate. Invoke blocks until the box closes, so the
            // value is set before it is returned.
            DialogResult result = DialogResult.None;

            Invoke((MethodInvoker)delegate
            {
                // Passing the form as owner makes the box modal to this window, even when it is
                // requested from a pool thread.
                result = MessageBox.Show(this, message, caption, messageBoxButtons, messageBoxIcon);
            });

            return result;
        }

        /// <summary>
        /// Clean the resources.
        /// </summary>
        /// <param name="disposing">If <see langword="true"/> manage resources</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the container that owns the tooltip before the base form disposes the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Method to initialize components.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateMainWindow));
            this.majorProgressBar = new ProgressBarEx();
            this.LblProgress = new System.Windows.Forms.Label();
            this.LblFileName = new System.Windows.Forms.Label();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.BtnClose = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.subProgressBar = new ProgressBarEx();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // majorProgressBar
            // 
            resources.ApplyResources(this.majorProgressBar, "majorProgressBar");
            this.majorProgressBar.MarqueeAnimationSpeed = 1;
            this.majorProgressBar.Name = "majorProgressBar";
            // 
            // LblProgress
            // 
            resources.ApplyResources(this.LblProgress, "LblProgress");
            this.LblProgress.AutoEllipsis = true;
            this.LblProgress.BackColor = System.Drawing.Color.Transparent;
            this.LblProgress.Name = "LblProgress";
            this.LblProgress.Text = global::Cydetec.Patch.InstallerApp.Languages.ResourceMap.UpdateMainWindow_LblProgress;
            // 
            // LblFileName
            // 
            resources.ApplyResources(this.LblFileName, "LblFileName");
            this.LblFileName.AutoEllipsis = true;
            this.LblFileName.Name = "LblFileName";
            this.LblFileName.Text = global::Cydetec.Patch.InstallerApp.Languages.ResourceMap.UpdateMainWindow_LblFileName;
            this.LblFileName.UseCompatibleTextRendering = true;
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.BtnCancel, "BtnCancel");
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Text = global::Cydetec.Patch.InstallerApp.Languages.ResourceMap.UpdateMainWindow_BtnCancel;
            this.BtnCancel.UseVisualStyleBackColor = true;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.BtnCancel);
            this.flowLayoutPanel1.Controls.Add(this.BtnClose);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // BtnClose
            // 
            resources.ApplyResources(this.BtnClose, "BtnClose");
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Text = global::Cydetec.Patch.InstallerApp.Languages.ResourceMap.UpdateMainWindow_BtnClose;
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // subProgressBar
            // 
            resources.ApplyResources(this.subProgressBar, "subProgressBar");
            this.subProgressBar.Name = "subProgressBar";
            // 
            // UpdateMainWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.BtnCancel;
            this.Controls.Add(this.majorProgressBar);
            this.Controls.Add(this.LblFileName);
            this.Controls.Add(this.LblProgress);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.subProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "UpdateMainWindow";
            this.Text = global::Cydetec.Patch.InstallerApp.Languages.ResourceMap.UpdateMainWindow;
            this.Shown += new System.EventHandler(this.UpdateMainWindow_Shown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The close style is ORed into the window class style, disabling the title-bar close
        /// command, so the run ends only through the Cancel button (also bound to Escape) with its
        /// confirmation, or through Close once the run has finished.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;
                return cp;
            }
        }
    }
}
