/*
 * Appends to copyFiles.log in the package's resolved log location; a null model or an empty
 * location uses LogBase's default folder.
 */
using System.IO;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Log
{
    public class CopyFileLogger : LogBase
    {
        public CopyFileLogger(InstallPackageModel model) : base(model?.GetLogLocation())
        {
        }

        public override string GetLogFolderPath()
        {
            return Path.Combine(base.GetLogFolderPath(), "copyFiles.log");
        }
    }
}
