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

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// The reverse of BackupFilesOperation: copies what the backup folder holds back into the
    /// install location, through the same copy machinery.
    /// </summary>
    public class RestoreBackupOperation : CopyFilesOperation, IRestoreBackupOperation
    {
        /// <summary>
        /// A new RestoreFileLogger is built on every call, so DoIt creates its own before anything
        /// can fail.
        /// </summary>
        public override LogBase GetLogger(InstallPackageModel model)
        {
            return new RestoreFileLogger(model);
        }

        /// <summary>
        /// Every top-level entry of the backup folder, under its own name, so only what was
        /// backed up comes back; no backup folder gives an empty list.
        /// </summary>
        public override List<BaseModel> GetFiles(InstallPackageModel model)
        {
            var backupLocation = model.Component.BackupLocation;
            if (!Directory.Exists(backupLocation))
            {
                return new List<BaseModel>();
            }

            // Folders come back as single entries next to files; From and To keep only the bare
            // name, so each entry lands under the same name in the install location.
            return Directory.GetFileSystemEntries(backupLocation, "*", SearchOption.TopDirectoryOnly)
                            .Select(file =>
                                        new CopyModel
                                        {
                                            From = "\\" + Path.GetFileName(file),
                                            To = "\\" + Path.GetFileName(file)
                                        }).Cast<BaseModel>()
                            .ToList();
        }

        public override string GetSource(BaseModel fileToCopy, InstallPackageModel model)
        {
            // From always starts with "\", so no separator is added here: "C:\bak" + "\a.txt"
            // gives "C:\bak\a.txt". A BackupLocation ending in "\" would produce a double
            // separator.
            return model.Component.BackupLocation + ((CopyModel)fileToCopy).From;
        }

        public override void ShowStatus(AsyncWorker asyncWorker, LogBase logger)
        {
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(logger, nameof(logger));

            asyncWorker.UpdateProgressText(ResourceMap.RestoreBackupOperation_CompletedSuccessfully);
            logger.Info("Backup restored successfully.", nameof(ShowStatus));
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
                // Every other failure shows its message to the user, is logged, and is then
                // wrapped in RestoreOperationException.
                asyncWorker.UpdateProgressText(ResourceMap.RestoreBackupOperation_Error);
                asyncWorker.UpdateFileNameText(ex.Message);
                logger.Error(ex.Message, ex, nameof(DoIt));
                throw new RestoreOperationException(ex.Message, ex);
            }
        }
    }
}
