/*
 * Parsed details of one process, with internal setters so only this assembly fills them. Strings
 * default to empty. CreationDate defaults to DateTime.MinValue, while ExecutablePath, PID and
 * WindowsVersion stay null until they are set.
 */
using System;
using System.IO;

namespace Cydetec.Patch.InstallerApp.Model.Process
{
    public sealed class ProcessPropertyInformation
    {
        public DateTime CreationDate { get; internal set; }

        public string CommandLine { get; internal set; } = string.Empty;

        public FileInfo ExecutablePath { get; internal set; }

        public string Name { get; internal set; } = string.Empty;

        public string RelativePath { get; internal set; } = string.Empty;

        public string Server { get; internal set; } = string.Empty;

        public string Caption { get; internal set; } = string.Empty;

        public string Description { get; internal set; } = string.Empty;

        public string OSName { get; internal set; } = string.Empty;

        public int? PID { get; internal set; }

        public Version WindowsVersion { get; internal set; }
    }
}
