using System;
using System.Linq;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Deletes every entry of the package's remove list from the install location, reporting
    /// progress per entry and wrapping any failure other than a user cancel in a
    /// RemoveOperationException.
    /// </summary>
    public class RemoveFilesOperation : FilesOperationBase, IRemoveFilesOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            return new RemoveFileLogger(model);
        }

        /// <summary>
        /// A missing entry is nothing to remove, so every entry passes; the file engine skips it.
        /// </summary>
        public override bool ValidateSource(string source)
        {
            return true;
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            // Validate
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                // Name carries its own leading separator, as Copy's To does; an entry without a
                // Name would name the install location itself, so it is skipped.
                var filesToRemove = model.Component.Content.Remove.Where(f => !string.IsNullOrEmpty(f?.Name)).ToList();
                var installLocation = model.Component.InstallationInformation.InstallLocation;

                for (int i = 0; i < filesToRemove.Count; i++)
                {
                    // Aborted?
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    var target = installLocation + filesToRemove[i].Name;

                    asyncWorker.ReportProgress(filesToRemove.Count.GetPercentageOf(i + 1));
                    asyncWorker.UpdateFileNameText(string.Format(ResourceMap.RemoveFilesOperation_ProgressWithFileName, target));

                    Delete(target, logger, asyncWorker);
                }

                asyncWorker.UpdateProgressText(ResourceMap.RemoveFilesOperation_CompletedSuccessfully);
                asyncWorker.UpdateFileNameText(ResourceMap.FilesOperationBase_Wait);
                logger.Info("Files removed successfully.");

                return true;
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                asyncWorker.UpdateProgressText(ResourceMap.RemoveFilesOperation_Error);
                asyncWorker.UpdateFileNameText(ex.Message);
                logger.Error(ex.Message, ex);

                throw new RemoveOperationException(ex.Message, ex);
            }
            finally
            {
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }
    }
}
