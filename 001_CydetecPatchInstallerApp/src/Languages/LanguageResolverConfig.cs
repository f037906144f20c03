/*
 * Builds the default set of three language resolvers, which share one logger that writes next to
 * the entry assembly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cydetec.Patch.InstallerApp.Log;

namespace Cydetec.Patch.InstallerApp.Languages
{
    public class LanguageResolverConfig
    {
        public List<ILanguageResolver> LanguageResolvers { get; set; }

        public LogBase Logger { get; set; }

        /// <summary>
        /// Each read builds a new config, logger and resolvers. If GetEntryAssembly returns null,
        /// the location is null, GetDirectoryName returns null, and LogBase falls back to its
        /// default folder.
        /// </summary>
        public static LanguageResolverConfig DefaultConfig
        {
            get
            {
                var defaultConfig = new LanguageResolverConfig()
                {
                    Logger = new LanguageResolverLogger(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location))
                };

                defaultConfig.LanguageResolvers = new List<ILanguageResolver>()
                {
                    new ITMClientLanguageResolver(defaultConfig.Logger),
                    new ITMProxyLanguageResolver(defaultConfig.Logger),
                    new ITMUpdaterLanguageResolver(defaultConfig.Logger),
                };
                return defaultConfig;
            }
        }
    }
}
