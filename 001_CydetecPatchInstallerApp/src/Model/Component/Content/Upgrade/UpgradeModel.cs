/*
 * Describes an upgrade executable and its arguments, and reads its file version from disk.
 */
using System.Diagnostics;
using System.IO;

namespace Cydetec.Patch.InstallerApp.Model.Component.Content.Upgrade
{
    [System.Serializable]
    public class UpgradeModel : BaseModel
    {
        public string File { get; set; }

        public string CommandArgs { get; set; }

        /// <summary>
        /// A missing file gives version 0.0; otherwise the FileVersion string is parsed, and new
        /// Version throws when that string is null or not in a version format.
        /// </summary>
        public System.Version GetVersion()
        {
            if (!System.IO.File.Exists(File))
            {
                return new System.Version();
            }

            return new System.Version(FileVersionInfo.GetVersionInfo(File).FileVersion);
        }

        public override string ToString()
        {
            return File + " " + CommandArgs;
        }
    }
}
