/*
 * Holds the title and body text of a component's final message.
 */
using System;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [Serializable]
    public sealed class FinalMessageModel : BaseModel
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
