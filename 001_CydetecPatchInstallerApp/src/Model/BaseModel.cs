using System;

namespace Cydetec.Patch.InstallerApp.Model
{
    /// <summary>
    /// Base of the package model classes read from and written to install.xml.
    /// </summary>
    [Serializable]
    public abstract class BaseModel
    {
    }
}
