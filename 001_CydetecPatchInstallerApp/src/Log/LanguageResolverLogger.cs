/*
 * Writes to languageResolving.log in the given folder, or in LogBase's default folder when the
 * location is null or blank.
 */
using System.IO;

namespace Cydetec.Patch.InstallerApp.Log
{
    public class LanguageResolverLogger : LogBase
    {
        public LanguageResolverLogger(string logLocation) : base(logLocation)
        {
        }

        public override string GetLogFolderPath()
        {
            return Path.Combine(base.GetLogFolderPath(), "languageResolving.log");
        }
    }
}
