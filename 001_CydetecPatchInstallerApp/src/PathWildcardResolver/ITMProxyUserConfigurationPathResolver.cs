/*
 * Resolves the ITMProxyUserConfigurationDirectory wildcard to the "etc" folder under the program
 * data path read from the proxy config. On any failure it logs and uses "Bin\etc" under the
 * install location.
 */
using System;
using System.IO;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    class ITMProxyUserConfigurationPathResolver : ITMProxyProgramDataPathResolver
    {
        public ITMProxyUserConfigurationPathResolver(LogBase logBase)
            : base(logBase)
        { }

        public override string GetWildcard()
        {
            return "ITMProxyUserConfigurationDirectory";
        }

        public override string GetPath(ComponentModel iTMProxyComponent)
        {
            try
            {
                // E.g. ProgramDataPath "D:\ProxyData" gives "D:\ProxyData\etc".
                return Path.Combine(ExtractProgramDataPathFromConfigFile(iTMProxyComponent.InstallationInformation.InstallLocation), "etc");
            }
            catch (Exception ex)
            {
                logger.Error("Failed to extract configuration path from Eclipse ini file: " + ex.Message, nameof(GetPath));
            }

            // E.g. install location "C:\Proxy" gives "C:\Proxy\Bin\etc".
            var legacyPath = iTMProxyComponent.InstallationInformation.InstallLocation;
            legacyPath = Path.Combine(legacyPath, "Bin", "etc");

            logger.Info($"Using legacy 8.2 configuration path: {legacyPath}", nameof(GetPath));
            return legacyPath;
        }
    }
}
