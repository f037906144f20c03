using System;
using System.Collections.Generic;
using System.Linq;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Copy;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Puts the component's restorable files back from the backup folder over what the copy step
    /// wrote, so the files the user keeps survive the patch.
    /// </summary>
    public class RestorableFilesOperation : CopyFilesOperation, IRestorableFilesOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            return new RestoreFileLogger(model);
        }

        public override List<BaseModel> GetFiles(InstallPackageModel model)
        {
            return model.Component.Before.RestorableFiles
                        .Where(f => f?.File != null)
                        .Select(f => new CopyModel
                        {
                            From = f.File,
                            To = f.File
                        }).Cast<BaseModel>()
                        .ToList();
        }

        /// <summary>
        /// A file the backup does not hold did not exist before the patch, so it passes and the
        /// file engine skips it.
        /// </summary>
        public override bool ValidateSource(string source)
        {
            return true;
        }

        /// <summary>
        /// Where BackupFilesOperation put the file: the backup folder, a backslash and its name.
        /// </summary>
        public override string GetSource(BaseModel fileToCopy, InstallPackageModel model)
        {
            return model.Component.BackupLocation + @"\" + ((CopyModel)fileToCopy).From;
        }

        public override void ShowStatus(AsyncWorker asyncWorker, LogBase logger)
        {
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(logger, nameof(logger));

            asyncWorker.UpdateProgressText(ResourceMap.RestorableFilesOperation_CompletedSuccessfully);
            logger.Info("Restorable files restored successfully.", nameof(ShowStatus));
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                return base.DoIt(asyncWorker, model);
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                asyncWorker.UpdateProgressText(ResourceMap.RestorableFilesOperation_Error);
                asyncWorker.UpdateFileNameText(ex.Message);
                logger.Error(ex.Message, ex, nameof(DoIt));
                throw new RestorableFilesOperationException(ex.Message, ex);
            }
        }
    }
}
