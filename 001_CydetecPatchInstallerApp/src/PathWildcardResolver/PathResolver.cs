/*
 * Substitutes "{Name}" wildcards in a path with directories from the resolvers in the given
 * config, indexed by each resolver's wildcard name. Text in braces left after substitution is
 * logged as a warning, and the path is returned anyway.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Cydetec.Patch.InstallerApp.Log;
using Cydetec.Patch.InstallerApp.Model.Component;
using Cydetec.Patch.InstallerApp.RegistryUtility;

namespace Cydetec.Patch.InstallerApp.PathWildcardResolver
{
    public class PathResolver
    {
        private PathResolverConfig pathResolverConfig;
        private Dictionary<string, IPathWildcardResolver> wildcardsResolvers;
        private Regex wildcardRegex = new Regex("{.+}");

        public PathResolver(PathResolverConfig pathResolverConfig)
        {
            this.pathResolverConfig = pathResolverConfig;

            wildcardsResolvers = new Dictionary<string, IPathWildcardResolver>();
            // Dictionary.Add throws ArgumentException if two resolvers report the same wildcard
            // name.
            pathResolverConfig.PathWildcardResolvers.ForEach(resolver => wildcardsResolvers.Add(resolver.GetWildcard(), resolver));
        }

        public string ResolvePath(string path, ComponentModel componentModel)
        {
            foreach (IPathWildcardResolver pathWildcardResolver in wildcardsResolvers.Values)
            {
                // GetPath runs twice for each wildcard found, and a null or empty result leaves
                // the wildcard in place. E.g. "{InstallDirectory}\bin" with location "C:\App"
                // becomes "C:\App\bin".
                if (path.Contains("{" + pathWildcardResolver.GetWildcard() + "}") && !String.IsNullOrEmpty(pathWildcardResolver.GetPath(componentModel)))
                {
                    path = path.Replace("{" + pathWildcardResolver.GetWildcard() + "}", pathWildcardResolver.GetPath(componentModel));
                }
            }

            // "{.+}" matches any braces with content, so unknown or unresolved wildcards are only
            // warned about.
            if (wildcardRegex.IsMatch(path))
            {
                pathResolverConfig.Logger.Warn($"Path {path} contains unresolved wildcards.", nameof(ResolvePath));
            }

            return path;
        }
    }
}
