/*
 * XML shape shared by a component's Before and After steps: installers to run, processes to kill,
 * files to restore and one launch entry. Install entries repeat directly under the step, while
 * KillProcesses and RestorableFiles are wrapper elements that hold Process and File items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Cydetec.Patch.InstallerApp.Model.Component.Before;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [System.Serializable]
    public sealed class BeforeAndAfterModel : BaseModel
    {
        [XmlElement("Install")]
        public List<Component.InstallModel> Install { get; set; } = new List<Component.InstallModel>();

        [XmlArray("KillProcesses")]
        [XmlArrayItem("Process")]
        public List<string> KillProcesses { get; set; } = new List<string>();

        [XmlArray("RestorableFiles")]
        [XmlArrayItem("File", typeof(RestorableFileModel))]
        public List<RestorableFileModel> RestorableFiles { get; set; } = new List<RestorableFileModel>();

        public LaunchModel Launch { get; set; } = new LaunchModel();
    }
}
