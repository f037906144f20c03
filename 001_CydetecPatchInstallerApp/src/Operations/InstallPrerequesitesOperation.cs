/*
 * Runs, in order, each prerequisite installer from the component's Before section that names a
 * file. For each one it builds a shell command, resolves path wildcards in it against the
 * component, and executes it as a batch. DoIt drives the loop, reporting progress and the current
 * file to the AsyncWorker and checking for cancellation before and after each run. An exit code
 * other than zero fails the step unless the entry accepts it as expected. Every failure except
 * cancellation is logged before being rethrown.
 */
using System;
using System.IO;
using System.Linq;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.Model.Process;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Operations
{
    public class InstallPrerequesitesOperation : FilesOperationBase, IInstallPreRequesitesOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            return new PreRequesiteLogger(model);
        }

        public virtual BeforeAndAfterModel GetModel(InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            // Prerequisites are read from the Before part of the component; a subclass can
            // override GetModel to point the operation at another section.
            return model.Component.Before;
        }

        public override bool ValidateSource(string source)
        {
            // Every source is accepted; this operation checks no source path.
            return true;
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            // The logger is created before the try block so the catch block can use it.
            var logger = GetLogger(model);

            try
            {
                // Entries without a file are dropped here, so they neither run nor count toward
                // the progress percentage.
                var installers = GetModel(model).Install.Where(f => f.File != null).ToList();

                if (installers.Count == 0)
                {
                    // Nothing to run counts as success, and the finally block still resets the
                    // file name text and reports the complete state.
                    return true;
                }

                for (int i = 0; i < installers.Count; i++)
                {
                    // Cancellation is checked before each installer starts, so a request made
                    // during a run takes effect only after that run ends.
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    var install = installers[i];
                    // Progress after finishing entry i, as a percent of the entries with a file: with
                    // 4 installers, the second reports (2 / 4) * 100 = 50.
                    var numberOfProgress = (int)((i + 1.0f) / installers.Count * 100);

                    // start /wait has the shell wait for the started program to exit before the
                    // command completes.
                    var command = $"start /wait {install.File} {install.CommandArgs}";

                    // Without start, it handles the process better
                    if (install.File.StartsWith("sc.exe"))
                    {
                        command = $"{install.File} {install.CommandArgs}";
                    }

                    logger.Info($"Running {install.File} [{install.CommandArgs}]...", nameof(DoIt));

                    asyncWorker.UpdateFileNameText($"Running {install.File}...");

                    // if there is only one file to install, changes the progressBar
                    asyncWorker.ReportProgress(installers.Count == 1 ? 50 : numberOfProgress, null);

                    var pathWildCardResolver = new PathResolver(PathResolverConfig.DefaultConfig);
                    // The resolver receives the whole command line, so the arguments pass through
                    // it as well as the file path.
                    command = pathWildCardResolver.ResolvePath(command, model.Component);

                    var exitCode = ProcessRunCheck.ExecuteBatch(command, logger, null, true);

                    // Since the process has already been executed. Management is not cancellable at this point.
                    if (exitCode == 0 && asyncWorker.CancellationPending())
                    {
                        asyncWorker.UpdateProgressText(string.Format(ResourceMap.ExecuteBatch_PendingCancellingButInstalled, install.File));

                        throw new FileOperationCanceledException(
                            string.Format(ResourceMap.ExecuteBatch_PendingCancellingButInstalled, install.File));
                    }

                    // A failed run with a pending cancellation ends as a cancellation rather than
                    // as an installer failure.
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    // Zero always passes, and any other code passes only if the entry's IsExpected
                    // accepts it.
                    if (exitCode != 0 && !install.IsExpected(exitCode))
                    {
                        logger.Info($"Operation ExitCode {exitCode}...", nameof(DoIt));
                        throw new Exception($"{install.File} was not completed successfully.");
                    }
                }

                return true;
            }
            catch (FileOperationCanceledException)
            {
                // A cancellation is passed on without being logged as an error.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures, including a rejected exit code, are logged and then rethrown
                // unchanged.
                logger.Error(ex.Message, ex, nameof(DoIt));

                throw;
            }
            finally
            {
                // This runs on every exit path: success, early return, cancellation and failure.
                asyncWorker.UpdateFileNameText(ResourceMap.FilesOperationBase_Wait);
                asyncWorker.ReportProgressState(new CompleteStateColor());
            }
        }
    }
}
