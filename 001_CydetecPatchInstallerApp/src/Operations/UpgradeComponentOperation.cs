using System;
using System.IO;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Runs the upgrade file of a MAJOR package and waits for it; only exit code 0 counts as
    /// success.
    /// </summary>
    public class UpgradeComponentOperation : FilesOperationBase, IUpgradeComponentOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            // The logger is built from the model, so a null model fails here rather than inside
            // the logger.
            Guard.ThrowIfNull(model, nameof(model));

            return new UpgradeComponentLogger(model);
        }

        /// <summary>
        /// The upgrade file must be there, as GetVersion reads it: relative to the current folder.
        /// </summary>
        public override bool ValidateSource(string source)
        {
            return File.Exists(source);
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                var upgrade = model.Component.Content.Upgrade;

                // This check comes before the upgrade program starts, so a cancel at this point
                // never launches it.
                if (asyncWorker.CancellationPending())
                {
                    throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                }

                if (!ValidateSource(upgrade.File))
                {
                    throw new InstallationFilesNotFoundException(string.Format(ResourceMap.UpdateMainWindow_RequiredFileNotFound, upgrade.File));
                }

                // start /wait blocks until the upgrade program exits, so the exit code is its own.
                var command = new PathResolver(PathResolverConfig.DefaultConfig)
                    .ResolvePath($"start /wait {upgrade.File} {upgrade.CommandArgs}", model.Component);

                logger.Info($"Running {upgrade.File} [{upgrade.CommandArgs}]...", nameof(DoIt));
                asyncWorker.UpdateFileNameText($"Running {upgrade.File}...");
                // The external program reports no progress of its own, so the bar is set to
                // halfway for the whole run.
                asyncWorker.ReportProgress(50);

                var exitCode = ProcessRunCheck.ExecuteBatch(command, logger);

                // The program has already run by now, but a cancel raised meanwhile still ends the
                // operation as canceled rather than as a success.
                if (asyncWorker.CancellationPending())
                {
                    throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                }

                // Only 0 is accepted; unlike the ReturnCode lists of Before.Install, there is no
                // list of other accepted codes here.
                if (exitCode != 0)
                {
                    logger.Info($"Operation ExitCode {exitCode}...", nameof(DoIt));
                    throw new UpgradeComponentOperationException($"{upgrade.File} was not completed successfully.");
                }

                return true;
            }
            catch (FileOperationCanceledException)
            {
                // A cancel bypasses the error log below.
                throw;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex, nameof(DoIt));

                // Other failures are logged and rethrown unchanged, not wrapped as they are in
                // RestoreBackupOperation.
                throw;
            }
            finally
            {
                // This runs on success, failure and cancel alike, so the final wait text and
                // complete state are always shown.
                asyncWorker.UpdateFileNameText(ResourceMap.FilesOperationBase_Wait);
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }
    }
}
