/*
 * Contract that derives a language string from a ComponentModel and returns a component string.
 */
using Cydetec.Patch.InstallerApp.Model.Component;

namespace Cydetec.Patch.InstallerApp.Languages
{
    public interface ILanguageResolver
    {
        string GetLanguage(ComponentModel componentModel);
        string GetComponent();
    }
}
