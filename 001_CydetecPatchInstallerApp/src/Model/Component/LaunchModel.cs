/*
 * Holds the name and command of the launch entry in a Before or After step.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [Serializable]
    public sealed class LaunchModel : BaseModel
    {
        public string Name { get; set; }

        public string Command { get; set; }
    }
}
