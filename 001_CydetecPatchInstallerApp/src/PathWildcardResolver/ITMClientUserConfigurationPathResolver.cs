/*
 * Resolves the ITMClientUserConfigurationDirectory wildcard. It uses the "configuration" folder
 * under the directory the base class extracts from the ini file. On any failure it logs and uses
 * "configuration" directly under the install location.
 */
using System;
using System.IO;
using System.Linq;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    class ITMClientUserConfigurationPathResolver : ITMClientProgramDataPathResolver
    {
        public ITMClientUserConfigurationPathResolver(LogBase logBase)
            : base(logBase)
        { }

        public override string GetWildcard()
        {
            return "ITMClientUserConfigurationDirectory";
        }

        public override string GetPath(ComponentModel iTMClientComponent)
        {
            try
            {
                // E.g. ini value "C:\Data\config" gives parent "C:\Data" and result
                // "C:\Data\configuration".
                return Path.Combine(ExtractConfigurationPathFromEclipseIniFile(iTMClientComponent.InstallationInformation.InstallLocation), "configuration");
            }
            catch (Exception ex)
            {
                logger.Error("Failed to extract configuration path from Eclipse ini file: " + ex.Message, nameof(GetPath));
            }

            // E.g. install location "C:\Client" gives "C:\Client\configuration".
            var legacyPath = iTMClientComponent.InstallationInformation.InstallLocation;
            legacyPath = Path.Combine(legacyPath, "configuration");

            logger.Info($"Using legacy 8.2 configuration path: {legacyPath}", nameof(GetPath));
            return legacyPath;
        }
    }
}
