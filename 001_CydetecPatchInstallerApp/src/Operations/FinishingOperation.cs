using System;
using System.Linq;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Operations
{
    /// <summary>
    /// Defines an concrete operation for operations that need to be executed during finishing phase.
    /// </summary>
    public sealed class FinishingOperation : InstallPrerequesitesOperation, IFinishingOperation
    {
        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>LogBase.</returns>
        /// <exception cref="System.ArgumentNullException">model</exception>
        public override LogBase GetLogger(InstallPackageModel model)
        {
            // Validate
            Guard.ThrowIfNull(model, nameof(model));
            return new FinishingOperationLogger(model);
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>BeforeAndAfterModel.</returns>
        /// <exception cref="System.ArgumentNullException">model</exception>
        public override BeforeAndAfterModel GetModel(InstallPackageModel model)
        {
            // Validate
            Guard.ThrowIfNull(model, nameof(model));
            return model.Component.After;
        }

        /// <summary>
        /// Runs the After commands through the base class first, then each install entry, then
        /// optionally launches the product; every error is logged and rethrown unchanged.
        /// </summary>
        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            // Validate
            Guard.ThrowIfNull(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull(model, nameof(model));
            var logger = GetLogger(model);

            // Gets Components to install
            try
            {
                // Run MSI(s) and/or bat(s)
                base.DoIt(asyncWorker, model);

                // Launch Application...
                var installLocation = model.Component.InstallationInformation.InstallLocation;
                var filesToInstall = GetModel(model).Install.Where(f => f.File != null).ToList();

                for (int i = 0; i < filesToInstall.Count; i++)
                {
                    // Aborted?
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    var currentInstall = filesToInstall[i];
                    // The percentage counts only the entries with a file, e.g. entry i = 0 of 4
                    // gives (1 / 4) * 100 = 25.
                    int pctdone = (int)((float)(i + 1) / filesToInstall.Count * 100);

                    // start /wait keeps the batch call blocked until the started program exits, so
                    // its exit code can be checked.
                    var execFile = $"start /wait {currentInstall.File} {currentInstall.CommandArgs}";
                    
                    // when the component contains a attribute file with service owner
                    // the component file may only be sc.exe (service control)
                    // thus we can safely remove the "start /wait " part of the command
                    // otherwise the cmd window will stay active after the component is installed
                    if (currentInstall.File.StartsWith("sc.exe"))
                    {
                        execFile = $"{currentInstall.File} {currentInstall.CommandArgs}";
                    }

                    logger.Info($"Running {currentInstall.File}...");
                    asyncWorker.UpdateFileNameText($"Running {currentInstall.File}...");
                    // A single entry shows 50 instead of 100, so the bar does not look finished
                    // while that entry is still running.
                    asyncWorker.ReportProgress(filesToInstall.Count == 1 ? 50 : pctdone);

                    // Placeholders in the command are resolved against the component before it
                    // runs.
                    PathResolver pathResolver = new PathResolver(PathResolverConfig.DefaultConfig);
                    execFile = pathResolver.ResolvePath(execFile, model.Component);

                    int exitCode = ProcessRunCheck.ExecuteBatch(execFile, logger);

                    // if still pending cancellation in worker and exit code is 0, user attempted cancel but app was already installed
                    if (exitCode == 0 && asyncWorker.CancellationPending())
                    {
                        asyncWorker.UpdateProgressText(string.Format(ResourceMap.ExecuteBatch_PendingCancellingButInstalled, currentInstall.File));
                        throw new FileOperationCanceledException(string.Format(ResourceMap.ExecuteBatch_PendingCancellingButInstalled, currentInstall.File));
                    } // if worker cancellation pending, user pressed cancel
                    else if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    // exitcode 0 or expected according to configuration of batch already handled
                    if (exitCode != 0 && !currentInstall.IsExpected(exitCode))
                    {
                        logger.Info($"Operation ExitCode {exitCode}...");
                        throw new Exception($"{currentInstall.File} was not completed successfully.");
                    }

                        
                }
                // Launch product?
                if (GetModel(model).Launch?.Name != null)
                {
                    asyncWorker.UpdateFileNameText(string.Format(ResourceMap.FinishingOperation_Launching, GetModel(model).Launch.Name));
                    string launchItem = GetModel(model).Launch.Command;
                    string launchItemDir = null;
                    PathResolver pathResolver = new PathResolver(PathResolverConfig.DefaultConfig);
                    launchItem = pathResolver.ResolvePath(launchItem, model.Component);
                    // The working directory is set only when the raw command contains
                    // {InstallDirectory}; otherwise it stays null.
                    if (GetModel(model).Launch.Command.Contains("{InstallDirectory}"))
                        launchItemDir = installLocation;
                    // The launch result is not checked, so a product that fails to start does not
                    // fail the finishing step.
                    ProcessRunCheck.ExecuteBatch(launchItem, logger, launchItemDir, false);
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                // Runs on every exit path, so the wait text and the complete colour are always
                // shown at the end.
                asyncWorker.UpdateFileNameText(ResourceMap.FilesOperationBase_Wait);
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }
    }
}
