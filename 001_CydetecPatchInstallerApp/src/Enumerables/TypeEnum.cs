/*
 * Two-value enum with explicit values: MINOR is 0, MAJOR is 1.
 */
namespace Cydetec.Patch.InstallerApp.Enumerables
{
    public enum TypeEnum
    {
        MINOR       = 0,
        MAJOR       = 1,
    }
}
