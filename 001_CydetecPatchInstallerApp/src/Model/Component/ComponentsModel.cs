/*
 * Wraps one Components element holding a single Component child, which starts as an empty model.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [Serializable]
    public sealed class ComponentsModel : BaseModel
    {
        public ComponentModel Component { get; set; } = new ComponentModel();
    }
}
