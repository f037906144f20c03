/*
 * Backs up a component's files by overriding CopyFilesOperation's logger, file list, status, run
 * and path members. Each entry's path under the install location is paired with the same path
 * under the backup location. DoIt wraps the inherited run: it turns failures into backup-specific
 * exceptions and always ends by reporting the complete progress state.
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
    public class BackupFilesOperation : CopyFilesOperation, IBackupFilesOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            return new BackupFileLogger(model);
        }

        public override List<BaseModel> GetFiles(InstallPackageModel model)
        {
            // When the component declares no copy entries, every top-level file and directory in
            // the install location is backed up. Each becomes an entry with a leading backslash,
            // e.g. "C:\App\a.dll" gives From and To "\a.dll".
            if (!model.Component.Content.Copy.Any())
            {
                return Directory.GetFileSystemEntries(model.Component.InstallationInformation.InstallLocation, "*", SearchOption.TopDirectoryOnly)
                                .Select(file =>
                                            new CopyModel
                                            {
                                                From = "\\" + Path.GetFileName(file),
                                                To = "\\" + Path.GetFileName(file)
                                            }).Cast<BaseModel>()
                                .ToList();
            }

            // Otherwise the declared copy entries are joined with the Before restorable files,
            // each mapped to an entry whose From and To are both the file path. Entries with a
            // null From are dropped; duplicates are kept.
            var files = model.Component.Content.Copy.Concat(model.Component.Before.RestorableFiles.Select((x) => new CopyModel()
            {
                From = x.File,
                To = x.File
            })).Where(f => f.From != null);

            return files.Cast<BaseModel>()
                        .ToList();
        }

        public override void ShowStatus(AsyncWorker asyncWorker, LogBase logger)
        {
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull<ArgumentNullException>(logger, nameof(logger));

            asyncWorker.UpdateProgressText(ResourceMap.BackupFilesOperation_CompletedSuccessfully);
            logger.Info("Backup completed successfully.", nameof(ShowStatus));
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                return base.DoIt(asyncWorker, model);
            }
            catch (FileOperationCanceledException ex)
            {
                // Cancellation is caught before the general handler, so it is rethrown as the
                // backup cancel type and not shown or logged as an error.
                throw new BackupOperationCanceledException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Any other failure is shown in the dialog text, logged and rethrown wrapped in
                // BackupOperationException.
                asyncWorker.UpdateProgressText(ResourceMap.BackupFilesOperation_Error);
                asyncWorker.UpdateFileNameText(ex.Message);
                logger.Error(ex.Message, ex, nameof(DoIt));
                throw new BackupOperationException(ex.Message, ex);
            }
            finally
            {
                // Runs on success, cancel and failure alike, so the bar is set to the complete
                // state in every case.
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }

        public override string GetSource(BaseModel fileToCopy, InstallPackageModel model)
        {
            // Joined by plain concatenation, so To must begin with a separator, as the entries
            // built in GetFiles do: "C:\App" + "\a.dll" gives "C:\App\a.dll".
            return model.Component.InstallationInformation.InstallLocation + ((CopyModel)fileToCopy).To;
        }

        public override string GetDestination(BaseModel fileToCopy, InstallPackageModel model)
        {

            // Both source and destination use To, so the backup mirrors each entry's layout under
            // the install location.
            return model.GetOrCreateBackupLocation() + @"\" + ((CopyModel)fileToCopy).To;
        }
    }
}
