/*
 * Copies and deletes files and directory trees for install operations. Progress and log messages
 * go to a logger and an AsyncWorker, and a FileOperationCanceledException is thrown when
 * cancellation is requested. Copy is the entry point for copying: it counts the entries and resets
 * the counter, then hands off to CopyAll, which recurses through directories and reports
 * sub-progress from those two fields. Every copied file is checked by comparing the MD5 hashes of
 * source and destination, and a mismatch throws. Delete removes a file or a whole directory tree
 * and throws only if the path still exists afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;

namespace Cydetec.Patch.InstallerApp.Operations
{
    public class ProcessFileEngine : BaseObject, IProcessFileEngine
    {
        /// <summary>
        /// Total entry count for the current Copy, set once per Copy call and used as the
        /// denominator of sub-progress.
        /// </summary>
        private int numberOfFiles;

        /// <summary>
        /// Files copied so far in the current Copy; with numberOfFiles, it means one instance
        /// tracks the progress of only one copy at a time.
        /// </summary>
        private int counter;

        public virtual void Copy(string sourceFileName, string destFileName, LogBase logger, AsyncWorker asyncWorker)
        {
            Guard.ThrowIfNullOrEmpty<ArgumentException>(sourceFileName, nameof(sourceFileName));
            Guard.ThrowIfNullOrEmpty<ArgumentException>(destFileName, nameof(destFileName));
            Guard.ThrowIfNull<ArgumentNullException>(logger, nameof(logger));
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));

            if (!File.Exists(sourceFileName) &&
                !Directory.Exists(sourceFileName))
            {
                // A missing source is skipped silently, with nothing logged.
                return;
            }

            counter = 0;

            // For a directory, every entry at any depth is counted, subdirectories included; a
            // single file counts as 1.
            numberOfFiles = IsDirectory(new FileInfo(sourceFileName)) ?
                Directory.GetFileSystemEntries(sourceFileName, "*.*", SearchOption.AllDirectories).Count() :
                1;

            CopyAll(sourceFileName, destFileName, logger, asyncWorker);
        }

        public virtual void Delete(string fileName, LogBase logger, AsyncWorker asyncWorker)
        {
            Guard.ThrowIfNullOrEmpty<ArgumentException>(fileName, nameof(fileName));
            Guard.ThrowIfNull<ArgumentNullException>(logger, nameof(logger));
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));

            if (!File.Exists(fileName) &&
                !Directory.Exists(fileName))
            {
                // A path that is already gone is treated as deleted.
                return;
            }

            // Cancellation is checked once, before removal starts; a recursive delete already
            // under way is not interrupted.
            if (asyncWorker.CancellationPending())
            {
                throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
            }

            if (IsDirectory(new FileInfo(fileName)))
            {
                logger.Info("Removing directory " + fileName, nameof(Delete));

                // Errors are logged here, not thrown; the existence check that follows decides
                // whether the delete failed.
                try
                {
                    Directory.Delete(fileName, true);
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to remove directory " + fileName + " : " + ex.Message, nameof(Delete));
                }

                if (Directory.Exists(fileName))
                {
                    logger.Error("The directory " + fileName + " was not removed", nameof(Delete));

                    throw new Exception(string.Format(ResourceMap.FileUtil_FileNotRemovedError, fileName));
                }
            }
            else
            {
                logger.Info("Removing file " + fileName, nameof(Delete));

                try
                {
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    logger.Error("Failed to remove file " + fileName + " : " + ex.Message, nameof(Delete));
                }

                if (File.Exists(fileName))
                {
                    logger.Error("The file " + fileName + " was not removed", nameof(Delete));

                    throw new Exception(string.Format(ResourceMap.FileUtil_FileNotRemovedError, fileName));
                }
            }
        }

        public virtual void CopyAll(string source, string destination, LogBase logger, AsyncWorker asyncWorker)
        {
            Guard.ThrowIfNullOrEmpty<ArgumentException>(source, nameof(source));
            Guard.ThrowIfNullOrEmpty<ArgumentException>(destination, nameof(destination));
            Guard.ThrowIfNull<ArgumentNullException>(logger, nameof(logger));
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));

            // When CopyAll is called directly rather than through Copy, numberOfFiles and counter
            // keep whatever the last Copy left in them.
            if (IsDirectory(new FileInfo(source)))
            {
                if (asyncWorker.CancellationPending())
                {
                    throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                }

                // Creating the destination first means an empty source directory still yields an
                // empty destination directory.
                Directory.CreateDirectory(destination);

                var dir = new DirectoryInfo(source);

                // Files at this level are copied before recursing into subdirectories; a
                // cancellation partway through leaves the files already copied in place.
                foreach (var file in dir.GetFiles())
                {
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    logger.Info("Copying file " + file.FullName + " to " + destination, nameof(CopyAll));

                    // Passing true overwrites an existing destination file.
                    file.CopyTo(destination + "\\" + file.Name, true);

                    // Both hashes are formatted the same way, so a plain string comparison detects
                    // any difference in content.
                    if (!GetFileHash(file.FullName).Equals(GetFileHash(destination + "\\" + file.Name)))
                    {
                        logger.Error("The file " + file.FullName + " has a different hash than " + destination, nameof(CopyAll));
                        throw new Exception(string.Format(ResourceMap.FileUtil_FileNotCopiedError, file.FullName));
                    }

                    // The prefix increment runs before the call, so the first file reports 1 of
                    // numberOfFiles.
                    asyncWorker.ReportSubProgress(numberOfFiles.GetPercentageOf(++counter), file.FullName);
                }

                foreach (var dirInfo in dir.GetDirectories())
                {
                    CopyAll(dirInfo.FullName, destination + "\\" + dirInfo.Name, logger, asyncWorker);
                }
            }
            else
            {
                logger.Info("Copying file " + source + " to " + destination, nameof(CopyAll));

                // In single-file mode destination is the full target file path, so only its parent
                // directory is created, and this branch reports no sub-progress.
                if (!Directory.Exists(Path.GetDirectoryName(destination)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                }

                var file = new FileInfo(source);

                file.CopyTo(destination, true);

                if (!GetFileHash(file.FullName).Equals(GetFileHash(destination)))
                {
                    logger.Error("The file " + file.FullName + " has a different hash than " + destination, nameof(CopyAll));
                    throw new Exception(string.Format(ResourceMap.FileUtil_FileNotCopiedError, file.FullName));
                }
            }
        }

        private bool IsDirectory(FileInfo file)
        {
            // FileInfo also reads the attributes of a directory path, so this test works for both
            // kinds of existing path.
            return file.Attributes.HasFlag(FileAttributes.Directory);
        }

        private string GetFileHash(string fileName)
        {
            using (var fs = File.OpenRead(fileName))
            {
                using (var md5 = MD5.Create())
                {
                    byte[] hashValue = md5.ComputeHash(fs);

                    // Produces lowercase hex pairs separated by dashes; for example, bytes 0x0A
                    // and 0xFF become "0a-ff".
                    return BitConverter.ToString(hashValue).ToLowerInvariant();
                }
            }
        }
    }
}
