/*
 * Drives the installer's phases for one package. ReadXml loads the package model, replaces its
 * installation information with the values looked up in the registry by installation name, and
 * creates the general logger. Every later method reads that stored model, so ReadXml must run
 * first. The phase methods share one AsyncWorker: most of them set the running state color and a
 * progress text, pass the worker and the model to an injected operation, and return that
 * operation's result. The copy, remove and restorable-file phases return true without calling
 * their operation when their lists are empty, and a package that is not a major update skips the
 * upgrade. CleanUp deletes the installer folder and the backup, then schedules delayed folder
 * removal.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Cydetec.Patch.InstallerApp.Enumerables;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Copy;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Remove;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;
using Cydetec.Patch.InstallerApp.RegistryUtility;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Defines an concrete class to handle the install operation.
    /// </summary>
    public class HandleFileOperations : IHandleFileOperations
    {
        /// <summary>
        /// The package XML reader
        /// </summary>
        private readonly IPackageXmlReader packageXmlReader;

        /// <summary>
        /// The install pre requesites operation
        /// </summary>
        private readonly IInstallPreRequesitesOperation installPreRequesitesOperation;

        /// <summary>
        /// The finishing operation
        /// </summary>
        private readonly IFinishingOperation finishingOperation;

        /// <summary>
        /// The backup files operation
        /// </summary>
        private readonly IBackupFilesOperation backupFilesOperation;

        /// <summary>
        /// The restore backup operation
        /// </summary>
        private readonly IRestoreBackupOperation restoreBackupOperation;

        /// <summary>
        /// The copy files operation
        /// </summary>
        private readonly ICopyFilesOperation copyFilesOperation;

        /// <summary>
        /// The remove files operation
        /// </summary>
        private readonly IRemoveFilesOperation removeFilesOperation;

        /// <summary>
        /// The upgrade component operation
        /// </summary>
        private readonly IUpgradeComponentOperation upgradeComponentOperation;

        /// <summary>
        /// The restorable files operation
        /// </summary>
        private readonly IRestorableFilesOperation restorableFilesOperation;

        /// <summary>
        /// The file utilitary
        /// </summary>
        private readonly IProcessFileEngine processFileEngine;

        /// <summary>
        /// The kill process operation
        /// </summary>
        private readonly IKillProcessOperation killProcessOperation;

        /// <summary>
        /// The async worker
        /// </summary>
        private readonly AsyncWorker asyncWorker;

        /// <summary>
        /// Configuration utility
        /// </summary>
        private readonly RegistryUtil registryUtil;

        /// <summary>
        /// The model
        /// </summary>
        private Model.InstallPackageModel model;

        /// <summary>
        /// The logger
        /// </summary>
        private LogBase logger;

        /// <summary>
        /// Create a new instance of this class.
        /// </summary>
        /// <param name="asyncWorker">The async worker.</param>
        /// <param name="packageXmlReader">The package XML reader.</param>
        /// <param name="installPreRequesitesOperation">The install pre requesites operation.</param>
        /// <param name="finishingOperation">The finishing operation.</param>
        /// <param name="backupFilesOperation">The backup files operation.</param>
        /// <param name="restoreBackupOperation">The restore backup operation.</param>
        /// <param name="copyFilesOperation">The copy files operation.</param>
        /// <param name="removeFilesOperation">The remove files operation.</param>
        /// <param name="upgradeComponentOperation">The upgrade component operation.</param>
        /// <exception cref="System.ArgumentNullException">asyncWorker
        /// or
        /// packageXmlReader
        /// or
        /// installPreRequesitesOperation
        /// or
        /// finishingOperation
        /// or
        /// backupFilesOperation
        /// or
        /// restoreBackupOperation
        /// or
        /// copyFilesOperation
        /// or
        /// removeFilesOperation
        /// or
        /// upgradeComponentOperation</exception>
        public HandleFileOperations(AsyncWorker asyncWorker,
            IPackageXmlReader packageXmlReader,
            IInstallPreRequesitesOperation installPreRequesitesOperation,
            IFinishingOperation finishingOperation,
            IBackupFilesOperation backupFilesOperation,
            IRestoreBackupOperation restoreBackupOperation,
            ICopyFilesOperation copyFilesOperation,
            IRemoveFilesOperation removeFilesOperation,
            IUpgradeComponentOperation upgradeComponentOperation,
            IRestorableFilesOperation restorableFilesOperation,
            IProcessFileEngine processFileEngine,
            IKillProcessOperation killProcessOperation,
            RegistryUtil registryUtil)
        {
            // Validate
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(packageXmlReader, nameof(packageXmlReader));
            Guard.ThrowIfNull(installPreRequesitesOperation, nameof(installPreRequesitesOperation));
            Guard.ThrowIfNull(finishingOperation, nameof(finishingOperation));
            Guard.ThrowIfNull(backupFilesOperation, nameof(backupFilesOperation));
            Guard.ThrowIfNull(restoreBackupOperation, nameof(restoreBackupOperation));
            Guard.ThrowIfNull(copyFilesOperation, nameof(copyFilesOperation));
            Guard.ThrowIfNull(removeFilesOperation, nameof(removeFilesOperation));
            Guard.ThrowIfNull(upgradeComponentOperation, nameof(upgradeComponentOperation));
            Guard.ThrowIfNull(restorableFilesOperation, nameof(restorableFilesOperation));
            Guard.ThrowIfNull(processFileEngine, nameof(processFileEngine));
            Guard.ThrowIfNull(registryUtil, nameof(registryUtil));

            // The worker stored here is passed to every delegated DoIt call and to the process
            // engine, so progress, cancellation and state color from all phases go through the
            // same worker.
            this.asyncWorker = asyncWorker;
            this.packageXmlReader = packageXmlReader;
            this.installPreRequesitesOperation = installPreRequesitesOperation;
            this.finishingOperation = finishingOperation;
            this.backupFilesOperation = backupFilesOperation;
            this.restoreBackupOperation = restoreBackupOperation;
            this.copyFilesOperation = copyFilesOperation;
            this.removeFilesOperation = removeFilesOperation;
            this.upgradeComponentOperation = upgradeComponentOperation;
            this.restorableFilesOperation = restorableFilesOperation;
            this.processFileEngine = processFileEngine;
            this.killProcessOperation = killProcessOperation;
            this.registryUtil = registryUtil;
        }

        public virtual void ReadXml()
        {
            // Replaces any model read before. The logger below is rebuilt for the new model as
            // well.
            this.model = this.packageXmlReader.Read();
            // Overwrites whatever installation information the XML supplied. CopyFilesOperation
            // builds its destinations from InstallLocation, and RunUpgradeCommands reads
            // AppVersion, so both values come from this registry lookup.
            this.model.Component.InstallationInformation = this.registryUtil.GetInstallationInformation(model.Component.InstallationName);
            this.logger = new GeneralFileLogger(this.model);
        }

        public virtual InstallPackageModel GetInstallPackageModel()
        {
            return this.model;
        }

        /// <summary>
        /// Cancellation is requested only when the worker supports it and no request is pending
        /// yet, so repeated calls produce a single request. After CleanUp turns support off, this
        /// method does nothing.
        /// </summary>
        public virtual void CancelAsync()
        {
            if (this.asyncWorker.GetWorkerSupportsCancellation())
            {
                if (!this.asyncWorker.CancellationPending())
                {
                    this.asyncWorker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Polls until no running process is reported, putting each reported name into the progress
        /// text. It stops early only when cancellation is pending while a process is still
        /// reported, and it returns nothing, so callers can tell that case apart only by checking
        /// CancellationPending.
        /// </summary>
        public virtual void CheckRunningProcess()
        {
            var process = string.Empty;
            var progressText = ResourceMap.ProcessRunCheck_RunningProcessOrDependency;
            do
            {
                process = ProcessRunCheck.GetRunningProcess(this.GetInstallPackageModel().Component, this.logger);
                if (process != null)
                {
                    if (this.asyncWorker.CancellationPending())
                        break;
                    this.asyncWorker.UpdateProgressText(string.Format(progressText, process));
                }

            } while (process != null);
        }

        /// <summary>
        /// Unlike the other phase methods, this sets no state color or progress text before it
        /// delegates.
        /// </summary>
        public virtual bool KillProcesses()
        {
            return this.killProcessOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        /// <summary>
        /// Running color and phase text are set first, and then the operation reports its own
        /// progress. RunAfterCommands, BackupFiles and RestoreBackupFiles follow the same pattern.
        /// </summary>
        public virtual bool RunBeforeCommands()
        {
            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.InstallPreRequesitesOperation_GeneralProgress);
            return this.installPreRequesitesOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool RunUpgradeCommands()
        {
            // Name and version are read before the type check, so InstallationInformation must
            // already have been set by ReadXml even for packages that skip the upgrade.
            var model = GetInstallPackageModel();
            var name = model.Component.Name;
            var version = model.Component.InstallationInformation.AppVersion;

            // Any type other than MAJOR returns true and never reaches the upgrade operation.
            if (model?.Component.Type != TypeEnum.MAJOR)
                return true; // not a major update, no upgrade needed

            this.asyncWorker.ReportProgressState(new RunningStateColor());
            // The text combines the component name, the installed version from the registry and
            // the target version taken from the package's upgrade content.
            this.asyncWorker.UpdateProgressText(string.Format(ResourceMap.UpgradeComponentOperation_GeneralProgress, name, version, model.Component.Content.Upgrade.GetVersion()));
            return this.upgradeComponentOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool RunAfterCommands()
        {
            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.FinishingOperation_GeneralProgress);
            // The finishing operation runs the After section's install entries and may launch the
            // product. It logs any error and rethrows it to this caller.
            return this.finishingOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool BackupFiles()
        {
            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.BackupFilesOperation_GeneralProgress);
            return this.backupFilesOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool RestoreBackupFiles()
        {
            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.RestoreBackupOperation_GeneralProgress);
            return this.restoreBackupOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool RestoreRestorableFiles()
        {
            // if here and RestorableFiles is empty, no need to restore files.
            // subsequent files in the same folder would be saved if not existing and left intact if existing
            if (this.GetInstallPackageModel() != null && !this.GetInstallPackageModel().Component.Before.RestorableFiles.Any(f => f != null))
                return true;

            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.RestorableFilesOperation_GeneralProgress);
            return this.restorableFilesOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool CopyFiles()
        {
            // This check mirrors CopyFilesOperation's own empty check, but it also skips the
            // running color and the progress text, and it never calls DoIt, whose finally block
            // would set the complete color.
            if (this.GetInstallPackageModel() != null && !this.GetInstallPackageModel().Component.Content.Copy.Any())
                return true; // do not execute if empty file content copy list

            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.CopyFilesOperation_GeneralProgress);
            return this.copyFilesOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        public virtual bool RemoveFiles()
        {
            // The same empty-list shortcut as CopyFiles, applied here to the removal list.
            if (this.GetInstallPackageModel() != null && !this.GetInstallPackageModel().Component.Content.Remove.Any())
                return true; // do not execute if empty file content removal list

            this.asyncWorker.ReportProgressState(new RunningStateColor());
            this.asyncWorker.UpdateProgressText(ResourceMap.RemoveFilesOperation_GeneralProgress);
            return this.removeFilesOperation.DoIt(this.asyncWorker, this.GetInstallPackageModel());
        }

        /// <summary>
        /// Runs two kinds of deletion. It first tries immediate deletes through the process engine,
        /// then schedules delayed command-line removal of the installer folder, the backup folder
        /// and, for most components, the backup folder's parent.
        /// </summary>
        public virtual void CleanUp()
        {
            GeneralFileLogger logger = new GeneralFileLogger(this.GetInstallPackageModel());
            // This is the parent of the backup folder, so a BackupLocation of "C:\Temp\Pkg\Backup"
            // gives "C:\Temp\Pkg". It stays null when no model is loaded, and DeleteFolder then
            // ignores it.
            var backUpLocation = GetInstallPackageModel() != null ? new DirectoryInfo(GetInstallPackageModel()?.Component.BackupLocation)?.Parent.FullName : null;

            // installer app folder
            string sourceLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            logger?.Info("Cleaning up...");
            this.asyncWorker.ReportProgressState(new RunningStateColor());

            // Do not allow user to cancel clean up
            this.asyncWorker.WorkerSupportsCancellation = false;
            // Cancellation support was turned off just before this, so CancelAsync cannot make a
            // new request from here on.
            this.asyncWorker.UpdateProgressText(ResourceMap.FileOperations_CleaningUp);

            // Starts a hidden cmd.exe that uses choice to wait five seconds with Y as the default
            // and then removes the folder tree quietly with rd /s /q. Process.Start does not wait
            // for it, so the removal happens after this method returns, and it can target the
            // running assembly's own folder. A null folder is skipped.
            void DeleteFolder(string folder)
            {
                if (folder == null)
                {
                    return;
                }
                else
                {
                    logger?.Info($"{folder} marked to be deleted");
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                    {
                        Arguments = $"/C choice /C Y /N /D Y /T 5 & rd /s /q \"{folder}\"",
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        FileName = "cmd.exe"
                    });
                }
            }

            // If the first delete throws, the backup delete is skipped. The exception is logged
            // and swallowed rather than rethrown, and the delayed removals in finally still run.
            try
            {
                // Deleting Files
                this.processFileEngine.Delete(sourceLocation, logger, this.asyncWorker);

                // delete backup directory
                this.processFileEngine.Delete(GetInstallPackageModel()?.Component.BackupLocation, logger, this.asyncWorker);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
            }
            finally
            {
                // keep iTM Proxy because it is used during uninstall
                if (GetInstallPackageModel()?.Component.Name != "iTM Proxy")
                {
                    // The backup's parent folder is kept for the one component whose name equals
                    // the hard-coded string. The two removals below are scheduled for every
                    // component.
                    DeleteFolder(backUpLocation);
                }
                // This is scheduled even after the immediate delete above, so it covers whatever
                // remains of the installer folder.
                DeleteFolder(sourceLocation);
                DeleteFolder(GetInstallPackageModel()?.Component.BackupLocation);
            }
        }
    }
}
