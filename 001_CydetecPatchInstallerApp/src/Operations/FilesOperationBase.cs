/*
 * Gives the file operations a common base. Subclasses supply DoIt, a logger and a source check.
 * The shared Copy and Delete helpers run guard checks on their arguments and then pass the work,
 * together with the logger and worker for progress, to a ProcessFileEngine that each operation
 * instance owns.
 */
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Log;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Represents a Operation over some installation.
    /// </summary>
    public abstract class FilesOperationBase : BaseObject, IFilesOperation
    {
        /// <summary>
        /// Created once per operation instance and used by both Copy and Delete. Subclasses can
        /// reach it directly because it is protected.
        /// </summary>
        protected ProcessFileEngine processFileEngine = new ProcessFileEngine();

        public abstract bool DoIt(AsyncWorker asyncWorker, Model.InstallPackageModel model);

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>LogBase.</returns>
        public abstract LogBase GetLogger(Model.InstallPackageModel model);

        public abstract bool ValidateSource(string source);

        /// <summary>
        /// The guards run before any file is touched, so a bad argument fails without the engine
        /// being called. CopyFilesOperation.DoIt calls this once per entry after ValidateSource has
        /// passed.
        /// </summary>
        protected virtual void Copy(string sourceFileName, string destFileName, LogBase logger, AsyncWorker asyncWorker)
        {
            // Validate
            Guard.ThrowIfNullOrEmpty(sourceFileName, nameof(sourceFileName));
            Guard.ThrowIfNullOrEmpty(destFileName, nameof(destFileName));
            Guard.ThrowIfNull(logger, nameof(logger));
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));

            this.processFileEngine.Copy(sourceFileName, destFileName, logger, asyncWorker);
        }

        /// <summary>
        /// This has the same guard-then-delegate pattern as Copy, with a single path.
        /// </summary>
        protected virtual void Delete(string fileName, LogBase logger, AsyncWorker asyncWorker)
        {
            // Validate
            Guard.ThrowIfNullOrEmpty(fileName, nameof(fileName));
            Guard.ThrowIfNull(logger, nameof(logger));
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));

            this.processFileEngine.Delete(fileName, logger, asyncWorker);
        }
    }
}
