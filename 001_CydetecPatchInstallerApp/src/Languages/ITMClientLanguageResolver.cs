/*
 * Reads a component's language from the config.ini in its user configuration directory and turns
 * the osgi.nl entry into a two-letter code. ITMClientUserConfigurationPathResolver supplies the
 * directory. It is built fresh on each call and shares this resolver's logger. Every failure,
 * including any exception, is logged and returns null instead of propagating.
 */
using System;
using System.IO;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.PathWildcardResolver;

namespace Cydetec.Patch.InstallerApp.Languages
{
    internal class ITMClientLanguageResolver : ILanguageResolver
    {
        private readonly LogBase logger;

        public ITMClientLanguageResolver(LogBase logBase)
        {
            this.logger = logBase;
        }

        public string GetLanguage(ComponentModel componentModel)
        {
            try
            {
                var userConfigurationDirPath = new ITMClientUserConfigurationPathResolver(logger).GetPath(componentModel);
                var filePath = Path.Combine(userConfigurationDirPath, "config.ini");
                if (!File.Exists(filePath))
                {
                    logger.Error($"ITMClient {filePath} file doesn't exists.");
                    return null;
                }

                // Lines are read in order and the first osgi.nl line decides the result, so later
                // lines are never reached, even when that first value is unknown.
                using (var fileStreamReader = new StreamReader(filePath))
                {
                    string line;
                    while ((line = fileStreamReader.ReadLine()) != null)
                    {
                        var lineParts = line.Split('=');
                        // A line must split into exactly two parts, so a line without '=' or with
                        // a second '=' is skipped.
                        if (lineParts.Length != 2)
                            continue;
                        if (lineParts[0].ToLower().Trim() != "osgi.nl")
                            continue;

                        // The value is matched by substring in the fixed order en, es, de, pt, ja,
                        // and the first hit wins; for example "pt_BR" lowers to "pt_br", misses
                        // en, es and de, and returns "pt".
                        var languageShort = lineParts[1].ToLower().Trim();
                        if (languageShort.Contains("en"))
                            return "en";
                        if (languageShort.Contains("es"))
                            return "es";
                        if (languageShort.Contains("de"))
                            return "de";
                        if (languageShort.Contains("pt"))
                            return "pt";
                        if (languageShort.Contains("ja"))
                            return "ja";
                        logger.Error($"Unknown language {languageShort} found in ITMClient {filePath} file.");
                        return null;
                    }

                    logger.Error($"Language information not found in ITMClient {filePath} file.");

                    return null;
                }
            }
            catch (Exception e)
            {
                logger.Error("Failed to get ITMClient language information : " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Key under which LanguageResolver registers this resolver; it must equal
        /// ComponentModel.InstallationName exactly.
        /// </summary>
        public string GetComponent()
        {
            return "iTMClient";
        }
    }
}
