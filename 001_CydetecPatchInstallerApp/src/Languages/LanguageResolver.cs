/*
 * Sends each language lookup to the resolver whose GetComponent value equals the component's
 * InstallationName.
 */
using System.Collections.Generic;
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.Languages
{
    public class LanguageResolver
    {
        private LanguageResolverConfig langResolverConfig;

        private Dictionary<string, ILanguageResolver> langResolvers;

        public LanguageResolver(LanguageResolverConfig langResolverConfig)
        {
            this.langResolverConfig = langResolverConfig;
            langResolvers = new Dictionary<string, ILanguageResolver>();
            // Dictionary.Add throws ArgumentException when two resolvers report the same key, so
            // the constructor fails on duplicates.
            this.langResolverConfig.LanguageResolvers.ForEach(resolver => langResolvers.Add(resolver.GetComponent(), resolver));
        }

        public string ResolveLanguage(ComponentModel componentModel)
        {
            var installationName = componentModel.InstallationName;
            if (installationName == null)
            {
                return null;
            }
            // The lookup is exact and case-sensitive; a null or unregistered name returns null and
            // nothing is logged.
            if (langResolvers.TryGetValue(installationName, out ILanguageResolver resolver))
            {
                return resolver.GetLanguage(componentModel);
            }
            return null;
        }
    }
}
