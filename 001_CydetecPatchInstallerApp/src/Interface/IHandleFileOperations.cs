/*
 * Contract that reads package XML into a model and exposes install phases as separate calls:
 * process checks and kills, command runs, backup, copy, restore, removal and cleanup.
 */
using Cydetec.Patch.InstallerApp.Model;


namespace Cydetec.Patch.InstallerApp.Interface
{
    public interface IHandleFileOperations
    {
        void ReadXml();
        InstallPackageModel GetInstallPackageModel();
        void CancelAsync();
        void CheckRunningProcess();
        bool KillProcesses();
        bool RunBeforeCommands();
        bool RunUpgradeCommands();
        bool RunAfterCommands();
        bool BackupFiles();
        bool CopyFiles();
        bool RestoreBackupFiles();
        bool RestoreRestorableFiles();
        bool RemoveFiles();
        void CleanUp();
    }
}
