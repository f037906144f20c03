using System;
using System.IO;
using Cydetec.Patch.InstallerApp.Operations;
using Cydetec.Patch.InstallerApp.RegistryUtility;
using Microsoft.Win32;

namespace CydetecPatchInstallerApp.Tests
{
    /// <summary>
    /// A package made by hand in a scratch folder: an install folder registered as an installed
    /// component, a package folder holding install.xml (made the current folder), log and backup
    /// folders, and payload files beside the installer, where copy sources are looked up.
    /// </summary>
    public sealed class Package : IDisposable
    {
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string payloadName = "payload-" + Guid.NewGuid().ToString("N");

        public Package(string name = "Demo App")
        {
            Name = name;
            Root = Path.Combine(Path.GetTempPath(), "patch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(InstallDirectory);
            Directory.CreateDirectory(PackageDirectory);
            Directory.CreateDirectory(PayloadDirectory);
            Environment.CurrentDirectory = PackageDirectory;
        }

        public string Name { get; }

        public string Root { get; }

        public string InstallDirectory => Path.Combine(Root, "app");

        public string PackageDirectory => Path.Combine(Root, "pkg");

        public string LogDirectory => Path.Combine(Root, "logs");

        public string BackupDirectory => Path.Combine(Root, "backup", "demo");

        public string PayloadDirectory => Path.Combine(Path.GetDirectoryName(typeof(HandleFileOperations).Assembly.Location), payloadName);

        /// <summary>
        /// The copy source of a payload file, as a package names it: relative to the installer.
        /// </summary>
        public string From(string file) => payloadName + "\\" + file;

        public string Install(string relativePath) => Path.Combine(InstallDirectory, relativePath);

        public static string UninstallKey(string name) =>
            (Environment.Is64BitOperatingSystem ? "Software\\Wow6432Node" : "Software") + "\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + name;

        /// <summary>
        /// Registers the component as its own Windows installer would.
        /// </summary>
        public static void Register(string name, string version, string installLocation)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey(name)))
            {
                key.SetValue("DisplayName", name);
                key.SetValue("DisplayVersion", version);
                key.SetValue("InstallLocation", installLocation);
                key.SetValue("UninstallString", "uninstall");
            }
        }

        public Package Registered(string version = "1.0.0")
        {
            Register(Name, version, InstallDirectory);
            return this;
        }

        public Package WithFile(string path, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return this;
        }

        public Package WithScript(string name, string body) => WithFile(Path.Combine(PackageDirectory, name), "#!/bin/sh\n" + body + "\n");

        /// <summary>
        /// Writes install.xml with the component's sections given as XML.
        /// </summary>
        public Package WithXml(string sections, string type = "MINOR", string logLocation = null)
        {
            return WithFile(Path.Combine(PackageDirectory, "install.xml"),
                $@"<InstallPackage>
  <ProductVersion>8.3.81</ProductVersion>
  <Components>
    <Component Name=""{Name}"" Type=""{type}"" InstallationName=""{Name}"">
      <LogLocation>{logLocation ?? LogDirectory}</LogLocation>
      <BackupLocation>{BackupDirectory}</BackupLocation>
      {sections}
    </Component>
  </Components>
</InstallPackage>");
        }

        /// <summary>
        /// The operations wired as UpdateMainWindow wires them.
        /// </summary>
        public static HandleFileOperations Handle(AsyncWorker asyncWorker)
        {
            return new HandleFileOperations(
                asyncWorker,
                new PackageXmlReader(),
                new InstallPrerequesitesOperation(),
                new FinishingOperation(),
                new BackupFilesOperation(),
                new RestoreBackupOperation(),
                new CopyFilesOperation(),
                new RemoveFilesOperation(),
                new UpgradeComponentOperation(),
                new RestorableFilesOperation(),
                new ProcessFileEngine(),
                new KillProcessOperation(),
                new RegistryUtil());
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey(Name), false);
            // rm, not Directory.Delete: under MONO_IOMAP the loggers' default folder, named
            // C:\Pritatro\iTMData\logs\ here, cannot be found again by its name.
            using (var remove = System.Diagnostics.Process.Start("rm", $"-rf \"{Root}\" \"{PayloadDirectory}\""))
            {
                remove.WaitForExit();
            }
        }
    }
}
