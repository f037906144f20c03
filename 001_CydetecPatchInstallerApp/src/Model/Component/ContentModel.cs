/*
 * Groups a component's main content. Copy and Remove entries repeat directly under Content with no
 * wrapper, and Upgrade is a single child element. The lists start empty, so an absent section
 * leaves an empty list rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Cydetec.Patch.InstallerApp.Model.Component.Content;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Copy;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Remove;
using Cydetec.Patch.InstallerApp.Model.Component.Content.Upgrade;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [System.Serializable]
    public sealed class ContentModel : BaseModel
    {
        [XmlElement("Copy")]
        public List<CopyModel> Copy { get; set; } = new List<CopyModel>();

        [XmlElement("Remove")]
        public List<RemoveModel> Remove { get; set; } = new List<RemoveModel>();

        public UpgradeModel Upgrade { get; set; } = new Content.Upgrade.UpgradeModel();
    }
}
