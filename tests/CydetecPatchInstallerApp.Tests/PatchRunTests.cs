/*
 * Tests that drive the patch steps of HandleFileOperations against a scratch package from Package:
 * each test writes install files, payload files, scripts and the package XML, calls ReadXml, then
 * runs one or more steps and checks the install folder, the backup folder and the log files. The
 * steps share the state loaded by ReadXml, and the tests change that model in place between calls.
 * The assembly attribute makes xUnit run the tests one at a time. This matters because the process
 * tests start real sleep processes, and the process check matches any running process by name.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Cydetec.Patch.InstallerApp.Exceptions;
using Cydetec.Patch.InstallerApp.Operations;
using Microsoft.CSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CydetecPatchInstallerApp.Tests
{
    public class PatchRunTests
    {
        /// <summary>
        /// The steps in the order UpdateMainWindow runs them, clean-up left out: it deletes the
        /// installer's own folder.
        /// </summary>
        private static void RunPatch(HandleFileOperations handle)
        {
            // The kill-and-check pair runs once before the before commands and again after them,
            // so a matching process that is running once those commands finish is also ended or
            // reported.
            handle.KillProcesses();
            handle.CheckRunningProcess();
            handle.RunBeforeCommands();
            handle.KillProcesses();
            handle.CheckRunningProcess();
            // The backup is taken before any upgrade, remove or copy changes the install folder,
            // so RestoreBackupFiles in a rollback brings back the pre-patch contents.
            handle.BackupFiles();
            handle.KillProcesses();
            handle.RunUpgradeCommands();
            handle.RemoveFiles();
            handle.CopyFiles();
            // This comes after CopyFiles, so a file that is both copied and restorable ends with
            // its earlier contents, as the settings.ini check in the first test shows.
            handle.RestoreRestorableFiles();
            handle.RunAfterCommands();
        }

        /// <summary>
        /// The rollback UpdateMainWindow runs after a failed or cancelled remove or copy.
        /// </summary>
        private static void RollBack(AsyncWorker asyncWorker, HandleFileOperations handle)
        {
            // Cancellation is switched off before the restores. The cancel tests leave their
            // progress handlers attached and call CancelAsync from them, so the restores run with
            // the worker no longer accepting a cancel.
            asyncWorker.WorkerSupportsCancellation = false;
            handle.RestoreRestorableFiles();
            // The backup restore runs last, so the backed-up copies are what stay in the install
            // folder. In CancelDuringCopyIsRolledBack this turns a.txt from new-a back to old-a.
            handle.RestoreBackupFiles();
        }

        /// <summary>
        /// Builds a package in which both a.txt and b.txt are installed with old contents and
        /// shipped with new ones. A failure between the two copies therefore leaves one file
        /// changed and one untouched. Callers dispose the result with using.
        /// </summary>
        private static Package TwoFilePackage()
        {
            var package = new Package().Registered();
            return package.WithFile(package.Install("a.txt"), "old-a")
                          .WithFile(package.Install("b.txt"), "old-b")
                          .WithFile(Path.Combine(package.PayloadDirectory, "a.txt"), "new-a")
                          .WithFile(Path.Combine(package.PayloadDirectory, "b.txt"), "new-b")
                          .WithXml($@"<Content><Copy From=""{package.From("a.txt")}"" To=""\a.txt"" /><Copy From=""{package.From("b.txt")}"" To=""\b.txt"" /></Content>");
        }

        [Fact]
        public void PatchRunCopiesRemovesAndKeepsRestorableFiles()
        {
            // One full run in the same order as the window uses. It covers a before script, a
            // copy, a remove, a restorable file and an after script.
            using (var package = new Package().Registered())
            {
                package.WithFile(package.Install("a.txt"), "old-a")
                       .WithFile(package.Install("old.txt"), "obsolete")
                       .WithFile(package.Install("config/settings.ini"), "user")
                       .WithFile(Path.Combine(package.PayloadDirectory, "a.txt"), "new-a")
                       .WithFile(Path.Combine(package.PayloadDirectory, "settings.ini"), "shipped")
                       .WithScript("before.sh", "echo before > ../before.txt")
                       .WithScript("after.sh", "echo after >> ../after.txt")
                       .WithXml($@"<Before><Install><File>before.sh</File></Install><RestorableFiles><File>\config\settings.ini</File></RestorableFiles></Before>
<Content><Copy From=""{package.From("a.txt")}"" To=""\a.txt"" /><Copy From=""{package.From("settings.ini")}"" To=""\config\settings.ini"" /><Remove Name=""\old.txt"" /></Content>
<After><Install><File>after.sh</File></Install></After>");
                var handle = Package.Handle(new AsyncWorker());

                handle.ReadXml();
                RunPatch(handle);

                // a.txt is copied over, old.txt is removed, and config/settings.ini is both copied
                // and listed as restorable.
                Assert.Equal("new-a", File.ReadAllText(package.Install("a.txt")));
                Assert.False(File.Exists(package.Install("old.txt")));
                // The payload ships "shipped" for settings.ini, but RestoreRestorableFiles runs
                // after CopyFiles, so the user's "user" survives.
                Assert.Equal("user", File.ReadAllText(package.Install("config/settings.ini")));
                // The scripts write ../before.txt and ../after.txt, and these are expected in
                // package.Root, so the scripts run from a folder one level below Root.
                Assert.True(File.Exists(Path.Combine(package.Root, "before.txt")));
                Assert.True(File.Exists(Path.Combine(package.Root, "after.txt")));
                // The backup is taken before the copy, so it holds the installed old-a rather than
                // the shipped new-a.
                Assert.Equal("old-a", File.ReadAllText(Path.Combine(package.BackupDirectory, "a.txt")));
            }
        }

        [Fact]
        public void MajorPackageRunsItsUpgradeProgram()
        {
            using (var package = new Package().Registered())
            {
                // A .NET program with a file version above the installed 1.0.0; it marks the folder it is given.
                var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(package.PackageDirectory, "upgrade.exe") },
                    @"[assembly: System.Reflection.AssemblyFileVersion(""2.0.0.0"")]
class Upgrade { static void Main(string[] args) { System.IO.File.WriteAllText(System.IO.Path.Combine(args[0], ""upgraded.txt""), ""2.0.0.0""); } }");
                // Compilation must succeed; otherwise the upgrade step would fail for an unrelated
                // reason.
                Assert.False(compiled.Errors.HasErrors);
                package.WithXml(@"<Content><Upgrade><File>upgrade.exe</File><CommandArgs>{InstallDirectory}</CommandArgs></Upgrade></Content>", type: "MAJOR");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();

                // Only the upgrade step runs here, and it returns true once the program has run.
                Assert.True(handle.RunUpgradeCommands());

                Assert.Equal("2.0.0.0", File.ReadAllText(package.Install("upgraded.txt")));
            }
        }

        [Fact]
        public void CancelDuringCopyIsRolledBack()
        {
            using (var package = TwoFilePackage())
            {
                var asyncWorker = new AsyncWorker();
                var handle = Package.Handle(asyncWorker);
                handle.ReadXml();
                // The backup is taken first so that the rollback after the cancel has originals to
                // restore.
                handle.BackupFiles();
                // The first file is copied before the cancel is seen at the second.
                asyncWorker.ReportProgressEventHandler += (sender, e, percentage, state) => handle.CancelAsync();

                // The cancel surfaces as FileOperationCanceledException. The copy already made is
                // not undone by CopyFiles itself.
                Assert.Throws<FileOperationCanceledException>(() => handle.CopyFiles());
                Assert.Equal("new-a", File.ReadAllText(package.Install("a.txt")));
                Assert.Equal("old-b", File.ReadAllText(package.Install("b.txt")));

                // Only the rollback brings a.txt back to old-a; b.txt was never overwritten.
                RollBack(asyncWorker, handle);
                Assert.Equal("old-a", File.ReadAllText(package.Install("a.txt")));
                Assert.Equal("old-b", File.ReadAllText(package.Install("b.txt")));
            }
        }

        [Fact]
        public void CancelDuringRemoveIsRolledBack()
        {
            using (var package = new Package().Registered())
            {
                // With no copy list the backup holds the whole install folder.
                package.WithFile(package.Install("a.txt"), "a")
                       .WithFile(package.Install("b.txt"), "b")
                       .WithXml(@"<Content><Remove Name=""\a.txt"" /><Remove Name=""\b.txt"" /></Content>");
                var asyncWorker = new AsyncWorker();
                var handle = Package.Handle(asyncWorker);
                handle.ReadXml();
                handle.BackupFiles();
                // The file engine checks for a cancel before each delete, so cancel at the second.
                asyncWorker.ReportProgressEventHandler += (sender, e, percentage, state) =>
                {
                    // Only the event carrying 100 triggers the cancel. The assertions below expect
                    // the first delete to be done and the second one stopped.
                    if (percentage == 100)
                    {
                        handle.CancelAsync();
                    }
                };

                // A cancelled remove throws the same FileOperationCanceledException as a cancelled
                // copy and leaves a.txt deleted.
                Assert.Throws<FileOperationCanceledException>(() => handle.RemoveFiles());
                Assert.False(File.Exists(package.Install("a.txt")));
                Assert.True(File.Exists(package.Install("b.txt")));

                // a.txt comes back from the backup of the whole install folder.
                RollBack(asyncWorker, handle);
                Assert.Equal("a", File.ReadAllText(package.Install("a.txt")));
                Assert.Equal("b", File.ReadAllText(package.Install("b.txt")));
            }
        }

        [Fact]
        public void MissingCopySourceFailsTheCopyAndIsRolledBack()
        {
            using (var package = TwoFilePackage())
            {
                // With b.txt missing from the payload, the second copy fails after a.txt has
                // already been overwritten.
                File.Delete(Path.Combine(package.PayloadDirectory, "b.txt"));
                var asyncWorker = new AsyncWorker();
                var handle = Package.Handle(asyncWorker);
                handle.ReadXml();
                handle.BackupFiles();

                // The copy step wraps the file error in CopyOperationException, with the
                // FileNotFoundException as its inner exception.
                var error = Assert.Throws<CopyOperationException>(() => handle.CopyFiles());
                Assert.IsType<FileNotFoundException>(error.InnerException);
                Assert.Equal("new-a", File.ReadAllText(package.Install("a.txt")));

                // The same rollback as for a cancel puts old-a back.
                RollBack(asyncWorker, handle);
                Assert.Equal("old-a", File.ReadAllText(package.Install("a.txt")));
            }
        }

        [Fact]
        public void CommandsAcceptOnlyExpectedExitCodes()
        {
            using (var package = new Package().Registered())
            {
                package.WithScript("exit3.sh", "exit 3")
                       .WithXml(@"<Before><Install><File>exit3.sh</File><ReturnCode>0|3</ReturnCode></Install></Before>
<After><Install><File>exit3.sh</File><ReturnCode>0</ReturnCode></Install></After>
<Content><Upgrade><File>exit3.sh</File></Upgrade></Content>");
                var asyncWorker = new AsyncWorker();
                var handle = Package.Handle(asyncWorker);
                handle.ReadXml();

                Assert.True(handle.RunBeforeCommands());
                // Assert.Throws needs the exact type, so a failing after command throws a plain
                // Exception, not a subclass.
                Assert.Throws<Exception>(() => handle.RunAfterCommands());
                // Without a ReturnCode, exit code 3 is not accepted by the upgrade operation.
                Assert.Throws<UpgradeComponentOperationException>(() => new UpgradeComponentOperation().DoIt(asyncWorker, handle.GetInstallPackageModel()));

                // The model returned by GetInstallPackageModel is the one DoIt reads, so changing
                // it here changes the next run.
                handle.GetInstallPackageModel().Component.Content.Upgrade.File = "missing.exe";
                var missing = Assert.ThrowsAny<Exception>(() => new UpgradeComponentOperation().DoIt(asyncWorker, handle.GetInstallPackageModel()));
                // ThrowsAny also accepts subclasses, so the exact type is checked by its name.
                Assert.Equal("InstallationFilesNotFoundException", missing.GetType().Name);
            }
        }

        [Fact]
        public void InstallEntriesWithoutAFileAreSkipped()
        {
            using (var package = new Package().Registered())
            {
                package.WithScript("before.sh", "echo before > ../before.txt")
                       .WithScript("after.sh", "echo after > ../after.txt")
                       .WithXml(@"<Before><Install><CommandArgs>none</CommandArgs></Install><Install><File>before.sh</File></Install></Before>
<After><Install><CommandArgs>none</CommandArgs></Install><Install><File>after.sh</File></Install></After>");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();

                // An Install entry with no File is passed over instead of failing, and the next
                // entry still runs.
                Assert.True(handle.RunBeforeCommands());
                Assert.True(handle.RunAfterCommands());

                Assert.True(File.Exists(Path.Combine(package.Root, "before.txt")));
                Assert.True(File.Exists(Path.Combine(package.Root, "after.txt")));
            }
        }

        [Fact]
        public void WildcardsInCommandsAreResolved()
        {
            using (var package = new Package().Registered())
            {
                package.WithScript("before.sh", "echo -n \"$1\" > ../argument.txt")
                       .WithXml(@"<Before><Install><File>before.sh</File><CommandArgs>{InstallDirectory}</CommandArgs></Install></Before>");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();

                handle.RunBeforeCommands();

                // {InstallDirectory} in CommandArgs reaches the script as the install folder's
                // path.
                Assert.Equal(package.InstallDirectory, File.ReadAllText(Path.Combine(package.Root, "argument.txt")));
            }
        }

        [Fact]
        public void EachStepLogsToItsOwnFileInTheResolvedLogFolder()
        {
            using (var package = TwoFilePackage())
            {
                package.WithScript("before.sh", "true")
                       .WithXml($@"<Before><Install><File>before.sh</File></Install></Before>
<Content><Copy From=""{package.From("a.txt")}"" To=""\a.txt"" /><Remove Name=""\b.txt"" /></Content>", logLocation: @"{InstallDirectory}\logs");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();

                handle.RunBeforeCommands();
                handle.BackupFiles();
                // The remove runs before the copy, the same order as in RunPatch.
                handle.RemoveFiles();
                handle.CopyFiles();

                var logs = package.Install("logs");
                // The log folder is resolved under the install folder. Each step writes to its own
                // file there, with the before commands going to preRequesite.log.
                Assert.Contains("before.sh", File.ReadAllText(Path.Combine(logs, "preRequesite.log")));
                Assert.Contains("a.txt", File.ReadAllText(Path.Combine(logs, "backupFiles.log")));
                Assert.Contains("b.txt", File.ReadAllText(Path.Combine(logs, "deleteFiles.log")));
                Assert.Contains("Files copied successfully.", File.ReadAllText(Path.Combine(logs, "copyFiles.log")));
            }
        }

        [Fact]
        public void KillProcessesEndsMatchingProcesses()
        {
            using (var package = new Package().Registered())
            using (var sleeper = Process.Start(new ProcessStartInfo("sleep", "301.25") { UseShellExecute = false }))
            using (var second = Process.Start(new ProcessStartInfo("sleep", "301.25") { UseShellExecute = false }))
            using (var later = Process.Start(new ProcessStartInfo("sleep", "301.5") { UseShellExecute = false }))
            {
                // Both of the first two names match both 301.25 sleepers, and each is ended once.
                package.WithXml(@"<Before><KillProcesses><Process>sleep 301.25</Process><Process>301.25</Process><Process>sleep 301.5</Process></KillProcesses></Before>");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();

                Assert.True(handle.KillProcesses());

                // Each sleeper would run about five minutes on its own, so exiting within ten
                // seconds shows it was killed.
                Assert.True(sleeper.WaitForExit(10000));
                Assert.True(second.WaitForExit(10000));
                Assert.True(later.WaitForExit(10000));
            }
        }

        [Fact]
        public void RunningProcessOrFailingDependencyCheckIsReported()
        {
            using (var package = new Package().Registered())
            using (var sleeper = Process.Start(new ProcessStartInfo("sleep", "302") { UseShellExecute = false }))
            {
                package.WithScript("check.sh", "exit 1")
                       .WithXml(@"<ProcessRunCheck><ProcessName>no-such-process</ProcessName></ProcessRunCheck>");
                var handle = Package.Handle(new AsyncWorker());
                handle.ReadXml();
                var component = handle.GetInstallPackageModel().Component;
                var logger = new Cydetec.Patch.InstallerApp.Log.GeneralFileLogger(handle.GetInstallPackageModel());

                // A name that matches no running process gives null.
                Assert.Null(ProcessRunCheck.GetRunningProcess(component, logger));

                component.ProcessRunCheck.ProcessNames.Add("SLEEP");
                // The sleep started above is found though the name is given in capitals, so the
                // name match ignores case.
                Assert.Equal("SLEEP", ProcessRunCheck.GetRunningProcess(component, logger));

                component.ProcessRunCheck.ProcessNames.Clear();
                // With no names left, the batch file is run instead. It exits 1, which is not
                // accepted by default, so its file name is returned.
                component.ProcessRunCheck.Batch.File = "check.sh";
                Assert.Equal("check.sh", ProcessRunCheck.GetRunningProcess(component, logger));
                // Once 1 is the expected return code, the same exit counts as passing and nothing
                // is reported.
                component.ProcessRunCheck.Batch.ReturnCode = 1;
                Assert.Null(ProcessRunCheck.GetRunningProcess(component, logger));

                // Disposing a Process does not end it, so the sleeper is killed here.
                sleeper.Kill();
            }
        }
    }
}
