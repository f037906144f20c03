/*
 * Runs the real UpdateMainWindow on its own STA thread and polls it with a WinForms timer until
 * the close button becomes visible. It then copies the title, progress text, button visibility and
 * ErrorCode into a Shown object and closes the window, which ends Application.Run and the thread.
 * The tests assert on that snapshot after Join.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Cydetec.Patch.InstallerApp;
using Cydetec.Patch.InstallerApp.Operations;
using Xunit;

namespace CydetecPatchInstallerApp.Tests
{
    /// <summary>
    /// The window itself, on a display (xvfb-run), with a MAJOR package that is already up to date:
    /// the upgrade file is a copy of the installer (file version 8.3.81.0), the installed version
    /// 9.0.0. Only that path ends without clean-up, which would delete the installer's folder.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Written on the window thread and read only after Join returns, so no locking is needed.
        /// </summary>
        private sealed class Shown
        {
            public string Title;
            public string Progress;
            public bool CloseVisible;
            public bool CancelVisible;
            public int ErrorCode;
        }

        private static Shown ShowWindow(Package package)
        {
            // The installer assembly itself becomes the upgrade file, so its file version is
            // compared with the installed 9.0.0.
            File.Copy(typeof(HandleFileOperations).Assembly.Location, Path.Combine(package.PackageDirectory, "upgrade.exe"));
            package.WithXml(@"<Content><Upgrade><File>upgrade.exe</File></Upgrade></Content>", type: "MAJOR");

            var shown = new Shown();
            var thread = new Thread(() =>
            {
                var window = new UpdateMainWindow();
                // A WinForms timer ticks on the window's own thread, so reading the controls in
                // its handler needs no Invoke.
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    // Find searches nested controls as well, and [0] throws if the control is
                    // absent.
                    var close = window.Controls.Find("BtnClose", true)[0];
                    // A hidden close button means the run is still going, so the test waits for
                    // the next tick.
                    if (!close.Visible)
                    {
                        return;
                    }

                    timer.Stop();
                    shown.Title = window.Text;
                    shown.Progress = window.Controls.Find("LblProgress", true)[0].Text;
                    shown.CloseVisible = close.Visible;
                    shown.CancelVisible = window.Controls.Find("BtnCancel", true)[0].Visible;
                    shown.ErrorCode = window.ErrorCode;
                    // Closing the window ends Application.Run, so the thread finishes and Join
                    // returns.
                    window.Close();
                };
                // Polling starts only once the window is shown, so its controls exist.
                window.Shown += (sender, e) => timer.Start();
                Application.Run(window);
            });
            // WinForms windows need a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // After 60 seconds Join returns false and the test fails instead of waiting forever.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)));
            return shown;
        }

        [Fact]
        public void TitleIsComponentNameAndProductVersion()
        {
            using (var package = new Package().Registered("9.0.0"))
            {
                var shown = ShowWindow(package);

                var elevated = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
                // The title gains " - [Elevated]" only when the test runs as administrator.
                Assert.Equal("Demo App 8.3.81" + (elevated ? " - [Elevated]" : string.Empty), shown.Title);
            }
        }

        [Fact]
        public void UpToDateMajorPackageChangesNothingAndLeavesOnlyClose()
        {
            using (var package = new Package().Registered("9.0.0"))
            {
                package.WithFile(package.Install("a.txt"), "installed");

                var shown = ShowWindow(package);

                // The shipped version is below the installed one, so the run stops with this
                // message and no error code.
                Assert.Equal("The system is already up to date.", shown.Progress);
                Assert.True(shown.CloseVisible);
                Assert.False(shown.CancelVisible);
                Assert.Equal(0, shown.ErrorCode);
                Assert.Equal("installed", File.ReadAllText(package.Install("a.txt")));
                // No backup folder is made, so nothing ran past the version check.
                Assert.False(Directory.Exists(package.BackupDirectory));
            }
        }
    }
}
