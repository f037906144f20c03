/*
 * Registers the proxy's StartLanguage parsing under the "iTMUpdater" key; only GetComponent
 * changes, so results follow ITMProxyLanguageResolver.
 */
using Cydetec.Patch.InstallerApp.Log;

namespace Cydetec.Patch.InstallerApp.Languages
{
    internal class ITMUpdaterLanguageResolver : ITMProxyLanguageResolver
    {
        public ITMUpdaterLanguageResolver(LogBase logBase) : base(logBase)
        {
        }
    
        public override string GetComponent()
        {
            return "iTMUpdater";
        }
    }
}
