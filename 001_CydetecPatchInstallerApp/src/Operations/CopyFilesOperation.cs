/*
 * Copies each file or directory listed in the package's copy content into the installation
 * location. DoIt fetches the entries through GetFiles and resolves each one's source and
 * destination through the virtual GetSource and GetDestination. It checks for cancellation,
 * reports progress, validates the source and then hands the pair to the inherited Copy.
 * Cancellation passes through unchanged. Any other failure is shown on the worker, logged and
 * wrapped in CopyOperationException. In every case the worker is left in the complete state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Copy;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;

namespace Cydetec.Patch.InstallerApp.Operations
{
    public class CopyFilesOperation : FilesOperationBase, ICopyFilesOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            return new CopyFileLogger(model);
        }

        /// <summary>
        /// Returns a fresh list on each call. DoIt calls it once and indexes into it, and the
        /// default GetSource and GetDestination cast each entry back to CopyModel.
        /// </summary>
        public virtual List<BaseModel> GetFiles(InstallPackageModel model)
        {
            return model.Component.Content.Copy.Cast<BaseModel>().ToList();
        }

        /// <summary>
        /// A source is valid if it exists either as a file or as a directory, so directory entries
        /// also reach Copy.
        /// </summary>
        public override bool ValidateSource(string source)
        {
            return File.Exists(source) || Directory.Exists(source);
        }

        /// <summary>
        /// DoIt reaches this only after the loop has copied every entry without throwing.
        /// </summary>
        public virtual void ShowStatus(AsyncWorker asyncWorker, LogBase logger)
        {
            // Validate
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(logger, nameof(logger));

            asyncWorker.UpdateProgressText(ResourceMap.CopyFilesOperation_CompletedSuccessfully);
            asyncWorker.UpdateFileNameText(ResourceMap.FilesOperationBase_Wait);
            logger.Info("Files copied successfully.");
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            // Validate
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                var fileCopyModels = GetFiles(model);
                var installLocation = model.Component.InstallationInformation.InstallLocation;

                // An empty list returns true without reporting progress or calling ShowStatus,
                // although the finally block still sets the complete state color.
                if (!fileCopyModels.Any())
                {
                    return true;
                }

                // Cancellation is checked once before each entry, so an entry whose copy is
                // already under way is not interrupted from here.
                for (int i = 0; i < fileCopyModels.Count; i++)
                {
                    // Aborted?
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    var source = GetSource(fileCopyModels[i], model);
                    var destination = GetDestination(fileCopyModels[i], model);

                    // Updates progress
                    asyncWorker.ReportProgress(fileCopyModels.Count.GetPercentageOf(i + 1));
                    // Progress and the file name are shown before validation, so a missing source
                    // is already on screen when the exception below is raised.
                    asyncWorker.UpdateFileNameText(string.Format(ResourceMap.CopyFilesOperation_ProgressWithFileName, source));

                    if (!ValidateSource(source))
                    {
                        throw new FileNotFoundException("The source file was not found. => " + source);
                    }

                    // Copy file
                    Copy(source, destination, logger, asyncWorker);
                }

                ShowStatus(asyncWorker, logger);

                return true;
            }
            catch (FileOperationCanceledException)
            {
                // Rethrown as is, so a user cancel skips the error display and logging and is not
                // wrapped in CopyOperationException.
                throw;
            }
            catch (Exception ex)
            {
                // Catches a missing source, a failed cast to CopyModel and errors from Copy, and
                // shows the message before wrapping it.
                asyncWorker.UpdateProgressText(ResourceMap.CopyFilesOperation_Error);
                asyncWorker.UpdateFileNameText(ex.Message);
                logger.Error(ex.Message, ex);

                throw new CopyOperationException(ex.Message, ex);
            }
            finally
            {
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }

        public virtual string GetSource(BaseModel fileToCopy, InstallPackageModel model)
        {
            return ((CopyModel)fileToCopy).GetAbsolutePathFrom();
        }

        public virtual string GetDestination(BaseModel fileToCopy, InstallPackageModel model)
        {
            // This is plain string concatenation with no separator added, so InstallLocation
            // "C:\App\" plus To "bin\a.dll" gives "C:\App\bin\a.dll". Either part must supply the
            // backslash.
            return model.Component.InstallationInformation.InstallLocation + ((CopyModel)fileToCopy).To;
        }
    }
}
