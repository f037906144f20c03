/*
 * Lists process names to check, plus one batch check. ProcessName elements repeat directly, and
 * ToString joins them, e.g. "a.exe, b.exe".
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cydetec.Patch.InstallerApp.Model.Component.ProcessRunCheck
{
    [System.Serializable]
    public sealed class ProcessRunCheckModel : BaseModel
    {
        [XmlElement("ProcessName")]
        public List<string> ProcessNames { get; set; } = new List<string>();

        public BatchModel Batch { get; set; } = new BatchModel();

        public override string ToString()
        {
            return string.Join(", ", ProcessNames);
        }
    }
}
