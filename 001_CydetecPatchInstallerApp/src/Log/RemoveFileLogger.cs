/*
 * Writes to deleteFiles.log in the package's resolved log location, or in LogBase's default folder
 * when the model is null or the location is empty.
 */
using System.IO;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Log
{
    public class RemoveFileLogger : LogBase
    {
        public RemoveFileLogger(InstallPackageModel model) : base(model?.GetLogLocation())
        {
        }

        public override string GetLogFolderPath()
        {
            return Path.Combine(base.GetLogFolderPath(), "deleteFiles.log");
        }
    }
}
