/*
 * Writes to general.log in the package's resolved log location; with a null model or an empty
 * location it uses LogBase's default folder.
 */
using System.IO;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Log
{
    public class GeneralFileLogger : LogBase
    {
        public GeneralFileLogger(InstallPackageModel model) : base(model?.GetLogLocation())
        {
        }

        public override string GetLogFolderPath()
        {
            return Path.Combine(base.GetLogFolderPath(), "general.log");
        }
    }
}
