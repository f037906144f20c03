/*
 * Writes to majorUpgrade.log in the package's resolved log location, or in LogBase's default
 * folder when that location is null or blank.
 */
using System.IO;
using Cydetec.Patch.InstallerApp.Model;

namespace Cydetec.Patch.InstallerApp.Log
{
    public sealed class UpgradeComponentLogger : LogBase
    {
        public UpgradeComponentLogger(InstallPackageModel model) : base(model?.GetLogLocation())
        {
        }

        public override string GetLogFolderPath()
        {
            return Path.Combine(base.GetLogFolderPath(), "majorUpgrade.log");
        }
    }
}
