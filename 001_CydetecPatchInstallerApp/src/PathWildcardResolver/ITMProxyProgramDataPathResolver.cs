/*
 * Resolves the ITMProxyProgramDataDirectory wildcard from the ProgramDataPath appSettings entry in
 * the proxy's config file under the install location's bin folder. Any failure to load or read it
 * is logged, and a fixed folder under the common application data directory is returned instead.
 * The extraction method is protected so the user-configuration subclass can reuse it.
 */
using System;
using System.IO;
using System.Xml;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class ITMProxyProgramDataPathResolver : IPathWildcardResolver
    {
        protected readonly LogBase logger;
        private const string ITMProxyConfigFile = "iTMProxyModern.exe.config";
        /// <summary>
        /// Selects the add element whose key is ProgramDataPath; its value attribute holds the
        /// result.
        /// </summary>
        private const string ITMProxyProgramDataXPath = "/configuration/appSettings/add[@key='ProgramDataPath']";


        public ITMProxyProgramDataPathResolver(LogBase logger)
        {
            this.logger = logger;
        }

        public virtual string GetPath(ComponentModel componentModel)
        {
            try
            {
                return ExtractProgramDataPathFromConfigFile(componentModel.InstallationInformation.InstallLocation);
            }
            catch (Exception ex)
            {

                logger.Error("Failed to extract program data path from iTMProxy config file: " + ex.Message, nameof(GetPath));
            }

            var defaultAppDataPath = GetITMProxyDefaultProgramDataPath();
            logger.Info($"Using default program data path: {defaultAppDataPath}", nameof(GetPath));

            return defaultAppDataPath;
        }

        protected string ExtractProgramDataPathFromConfigFile(string iTMProxyInstallationPath)
        {
            var xmlDocument = new XmlDocument();
            // E.g. install location "C:\Proxy" loads "C:\Proxy\bin\iTMProxyModern.exe.config". A
            // missing or malformed file throws here, and GetPath handles it.
            xmlDocument.Load(Path.Combine(iTMProxyInstallationPath, "bin", ITMProxyConfigFile));

            var programDataPathNode = xmlDocument.SelectSingleNode(ITMProxyProgramDataXPath);
            // A matching element without a value attribute, and no matching element at all, both
            // throw InvalidDataException. A found value is returned as written, with no check that
            // the directory exists.
            if (programDataPathNode != null && programDataPathNode.Attributes != null)
            {
                XmlAttribute valueAttr = programDataPathNode.Attributes["value"];
                if (valueAttr != null)
                {
                    return valueAttr.Value;
                }
                else
                {
                    throw new InvalidDataException("ProgramDataPath value not found in iTMProxyModern.exe.config");
                }
            }

            throw new InvalidDataException($"Failed to obtain {ITMProxyProgramDataXPath} from {ITMProxyConfigFile}");
        }

        private string GetITMProxyDefaultProgramDataPath()
        {
            const string pritatroSolutions = "PritatroSolutions";
            const string proxyFolder = "iTMProxy";
            // Fallback used by GetPath: the proxy folder under the vendor folder in common
            // application data.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), pritatroSolutions, proxyFolder);
        }

        public virtual string GetWildcard()
        {
            return "ITMProxyProgramDataDirectory";
        }
    }
}
