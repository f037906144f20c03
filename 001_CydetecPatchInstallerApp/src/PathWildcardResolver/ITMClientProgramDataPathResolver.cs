/*
 * Resolves the ITMClientProgramDataDirectory wildcard for the client component. GetPath finds the
 * launcher ini file in the install location, takes the line after the one containing
 * "-configuration", and returns that path's parent directory. Any failure along the way is logged
 * and replaced by a fixed folder under the common application data directory. The extraction
 * method is protected so the user-configuration subclass can reuse it.
 */
using System;
using System.IO;
using System.Linq;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class ITMClientProgramDataPathResolver : IPathWildcardResolver
    {
        /// <summary>
        /// Protected so the subclass logs its own fallbacks through the same logger.
        /// </summary>
        protected readonly LogBase logger;

        public ITMClientProgramDataPathResolver(LogBase logBase)
        {
            logger = logBase;
        }

        public virtual string GetWildcard()
        {
            return "ITMClientProgramDataDirectory";
        }

        public virtual string GetPath(ComponentModel iTMClientComponent)
        {
            try
            {
                // A missing ini file, a missing option line or a bad path all throw and end up in
                // the fallback below.
                return ExtractConfigurationPathFromEclipseIniFile(iTMClientComponent.InstallationInformation.InstallLocation);
            }
            catch (Exception ex)
            {
                logger.Error("Failed to extract configuration path from Eclipse ini file: " + ex.Message, nameof(GetPath));
            }

            var defaultAppDataPath = GetITMClientDefaultProgramDataPath();
            logger.Info($"Using default program data path: {defaultAppDataPath}", nameof(GetPath));
            return defaultAppDataPath;
        }

        protected string ExtractConfigurationPathFromEclipseIniFile(string iTMClientInstallationPath)
        {
            var lines = File.ReadAllLines(ResolveEclipseIniFilePath(iTMClientInstallationPath)).ToList();

            // The flag is set when a line contains "-configuration", so the following line is
            // taken as the value. E.g. lines "-configuration" and "C:\Data\config" give
            // "C:\Data\config", whose parent "C:\Data" is returned.
            var configurationLineFlag = false;
            var programDataPath = string.Empty;

            foreach (string line in lines)
            {
                if (configurationLineFlag)
                {
                    programDataPath = line;
                    break;
                }

                configurationLineFlag = line.Contains("-configuration");
            }
            // If no line follows the option, the path stays empty and Directory.GetParent throws,
            // which GetPath catches.
            var path = Directory.GetParent(programDataPath);
            return path.FullName;
        }

        private string GetITMClientDefaultProgramDataPath()
        {
            const string pritatroSolutions = "PritatroSolutions";
            const string clientFolder = "iTMClient";

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), pritatroSolutions, clientFolder);
        }

        private string ResolveEclipseIniFilePath(string iTMClientInstallationPath)
        {
            // The executable found decides which ini file is read; iTMClient.exe is checked first,
            // so it wins when both exist.
            if (File.Exists(Path.Combine(iTMClientInstallationPath, "iTMClient.exe")))
            {
                return Path.Combine(iTMClientInstallationPath, "iTMClient.ini");
            }
            else if (File.Exists(Path.Combine(iTMClientInstallationPath, "eclipse.exe")))
            {
                return Path.Combine(iTMClientInstallationPath, "eclipse.ini");
            }
            // Thrown when neither executable exists, which sends GetPath to its default.
            throw new FileNotFoundException("Eclipse ini file not found.");
        }
    }
}
