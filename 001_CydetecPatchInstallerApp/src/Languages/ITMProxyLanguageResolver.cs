/*
 * Reads a component's language from the StartLanguage entry of config.xml in its user
 * configuration directory, parses it as an integer and maps the known constants to two-letter
 * codes. A missing file, an unparsable value, an unknown number or any exception logs an error and
 * returns null. A missing entry logs only a warning and also returns null. Subclasses reuse all of
 * this and change only GetComponent.
 */
using System;
using System.IO;
using System.Xml;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Languages
{
    internal class ITMProxyLanguageResolver : ILanguageResolver
    {
        private readonly LogBase logger;
        /// <summary>
        /// XPath to the config element named StartLanguage under iTMProxyConfig/IntConfig;
        /// SelectSingleNode gives the first match, or null when there is none.
        /// </summary>
        private const string ITMProxyLanguageSetting = "/iTMProxyConfig/IntConfig/config[@name='StartLanguage']";
        public const int LANG_ENGLISH = 9;
        public const int LANG_GERMAN = 7;
        public const int LANG_PORTUGUESE = 1046;
        public const int LANG_SPANISH = 10;
        public const int LANG_JAPANESE = 17;

        public ITMProxyLanguageResolver(LogBase logBase)
        {
            this.logger = logBase;
        }

        public string GetLanguage(ComponentModel componentModel)
        {
            try
            {
                var configLocation = new ITMProxyUserConfigurationPathResolver(logger).GetPath(componentModel);
                string path = Path.Combine(configLocation, "config.xml");
                if (!File.Exists(path))
                {
                    logger.Error($"ITMProxy {path} file doesn't exists.");
                    return null;
                }
                var xml = new XmlDocument();
                xml.Load(path);
                var node = xml.SelectSingleNode(ITMProxyLanguageSetting);
                if (node == null)
                {
                    logger.Warn($"ITMProxy {path} file doesn't contain StartLanguage value.");
                    return null;
                }

                int result;
                // InnerText must be an integer; int.TryParse accepts surrounding spaces, but text
                // such as "en" fails here.
                if (!int.TryParse(node.InnerText, out result))
                {
                    logger.Error($"Failed to parse StartLanguage {node.InnerText} value in ITMProxy {path} file.");
                    return null;
                }
                // Example: InnerText "1046" parses to 1046, equals LANG_PORTUGUESE and returns
                // "pt".
                switch (result)
                {
                    case LANG_ENGLISH:
                        return "en";
                    case LANG_GERMAN:
                        return "de";
                    case LANG_PORTUGUESE:
                        return "pt";
                    case LANG_SPANISH:
                        return "es";
                    case LANG_JAPANESE:
                        return "ja";
                    default:
                        logger.Error($"Unknown language {result} found in ITMProxy {path} file.");
                        return null;
                }
            }
            catch (Exception e)
            {
                logger.Error("Failed to get ITMProxy language information : " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Virtual so a subclass can register the same parsing under another component key.
        /// </summary>
        public virtual string GetComponent()
        {
            return "iTM Proxy";
        }
    }
}
