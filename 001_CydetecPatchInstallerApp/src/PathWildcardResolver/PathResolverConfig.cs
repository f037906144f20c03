/*
 * Holds the wildcard resolvers and logger that PathResolver uses. DefaultConfig builds a new
 * config on every get, with a logger placed in the entry assembly's directory and six resolvers
 * sharing that logger.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.RegistryUtility;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class PathResolverConfig
    {
        public List<IPathWildcardResolver> PathWildcardResolvers { get; set; }
        public LogBase Logger { get; set; }

        public static PathResolverConfig DefaultConfig
        {
            get
            {
                // The logger is created first because the resolvers take it in their constructors.
                // Without an entry assembly, a null directory is passed to it.
                var config = new PathResolverConfig()
                {
                    Logger = new PathResolverLogger(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location))
                };

                // Every wildcard name in this list is distinct, which PathResolver's dictionary
                // requires.
                config.PathWildcardResolvers = new List<IPathWildcardResolver>
                {
                    new ITMClientProgramDataPathResolver(config.Logger),
                    new ITMClientUserConfigurationPathResolver(config.Logger),
                    new InstallDirectoryPathResolver(),
                    new ITMProxyProgramDataPathResolver(config.Logger),
                    new ITMProxyUserConfigurationPathResolver(config.Logger),
                    new ITMUpdaterProgramDataPathResolver(config.Logger, new RegistryUtil())
                };

                return config;
            }
        }
    }
}
