/*
 * Resolves the iTMUpdaterProgramDataDirectory wildcard. It looks up the updater's install location
 * in the registry and reads the datadir entry from its properties file. Any failure is logged, and
 * a fixed folder under the common application data directory is returned instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.RegistryUtility;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class ITMUpdaterProgramDataPathResolver : IPathWildcardResolver
    {
        private RegistryUtil _registryUtil;

        const string ITMUpdaterConfigFileName = "iTMUpdater.properties";

        private readonly Regex regex;
        protected readonly LogBase logger;

        public ITMUpdaterProgramDataPathResolver(LogBase logger, RegistryUtil registryUtil)
        {
            _registryUtil = registryUtil;
            // Matches a whole line that starts with at most one whitespace character followed by
            // "datadir=". " datadir=D:\Data" matches; a line indented by two spaces does not.
            regex = new Regex(@"^\s?datadir=.*$");
            this.logger = logger;
        }

        private static string GetITMUpdaterDefaultProgramDataPath()
        {
            const string pritatroSolutions = "PritatroSolutions";
            const string updaterFolder = "iTMUpdater";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), pritatroSolutions, updaterFolder);
        }

        public string GetPath(ComponentModel componentModel)
        {
            try
            {
                // The install location is looked up in the registry by the name iTMUpdater, not
                // taken from componentModel. If that component is not registered,
                // GetInstallationInformation throws and the default is used.
                var configFile = File.ReadAllLines(Path.Combine(_registryUtil.GetInstallationInformation("iTMUpdater").InstallLocation, ITMUpdaterConfigFileName));
                var pathKey = configFile.FirstOrDefault(regex.IsMatch)?.Trim();

                if (pathKey == null)
                {
                    throw new InvalidDataException("No datadir found in iTMUpdater.properties file.");
                }

                // The matched line is trimmed and split on '=', e.g. "datadir=D:\Data" gives
                // "D:\Data".
                return pathKey.Split('=')[1];
            }
            catch (Exception ex)
            {
                logger.Error("Failed to extract program data path from iTMUpdater.properties file: " + ex.Message, nameof(GetPath));
            }

            var defaultAppDataPath = GetITMUpdaterDefaultProgramDataPath();
            logger.Info($"Using default program data path: {defaultAppDataPath}", nameof(GetPath));

            return defaultAppDataPath;
        }

        public string GetWildcard()
        {
            return "iTMUpdaterProgramDataDirectory";
        }
    }
}
