/*
 * Ends running processes whose command line contains any of the names in the KillProcesses list of
 * the component's Before section. DoIt collects the matches from ProcessRunCheck and removes
 * duplicate process ids. It then kills each match, checking for cancellation before every kill. A
 * cancellation is rethrown, while any other failure is logged and turns into a false result
 * instead of an exception.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Extensions;
using Cydetec.Patch.InstallerApp.Interface;
using Cydetec.Patch.InstallerApp.Languages;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.Model.Process;
using Cydetec.Patch.InstallerApp.Operations.EventHandlers.ProgressStates;

namespace Cydetec.Patch.InstallerApp.Operations
{
    public class KillProcessOperation : FilesOperationBase, IKillProcessOperation
    {
        public override LogBase GetLogger(InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            return new GeneralFileLogger(model);
        }

        public virtual BeforeAndAfterModel GetModel(InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            // The names to end are read from the Before part of the component.
            return model.Component.Before;
        }

        public override bool ValidateSource(string source)
        {
            return true;
        }

        public override bool DoIt(AsyncWorker asyncWorker, InstallPackageModel model)
        {
            Guard.ThrowIfNull<ArgumentNullException>(asyncWorker, nameof(asyncWorker));
            Guard.ThrowIfNull<ArgumentNullException>(model, nameof(model));

            var logger = GetLogger(model);

            try
            {
                var processes = GetModel(model).KillProcesses;

                // An empty list, or one holding only null names, succeeds without querying any
                // processes.
                if (!processes.Any(process => process != null))
                {
                    return true;
                }

                // Matching is a case-sensitive substring test on the command line, so a short name
                // can match unrelated processes. A process matching several names is ended once.
                var foundProcesses = processes.Where(process => process != null).SelectMany(process => ProcessRunCheck.GetProcesses()
                    .SelectMany(p => p.Properties.Where(property => property.CommandLine.Contains(process)).Select(property => new
                    {
                        PID = property.PID.Value,
                        p.Name,
                        Properties = p.Properties.ToList(),
                    }))).GroupBy(p => p.PID).Select(group => group.First()).ToList();

                // ProcessRunCheck.GetProcesses is called again for each name, so the process list
                // can differ between names if processes start or exit in between.
                for (int i = 0; i < foundProcesses.Count; i++)
                {
                    // Processes already ended before a cancellation stay ended; only the remaining
                    // ones are skipped.
                    if (asyncWorker.CancellationPending())
                    {
                        throw new FileOperationCanceledException(ResourceMap.FileOperationCanceled_OperationCanceledByUser);
                    }

                    var process = foundProcesses[i];

                    logger.Info($"Ending process {process.Name}...", nameof(DoIt));

                    // If the process has exited since it was listed, GetProcessById throws; the
                    // catch below then returns false and the rest of the list is not ended.
                    System.Diagnostics.Process.GetProcessById(process.PID).Kill();
                }

                return true;
            }
            catch (FileOperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex, nameof(DoIt));

                // Unlike a cancellation, errors do not propagate: the caller only receives false.
                return false;
            }
        }
    }
}
