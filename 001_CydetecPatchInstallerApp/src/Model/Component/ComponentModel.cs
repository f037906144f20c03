/*
 * Describes one component of an install package as read from XML. It carries identifying
 * attributes, log and backup locations, a process check, Before, Content and After steps, and a
 * final message. LanguageResolver uses InstallationName as its key for choosing a language
 * resolver.
 */
using System;
using System.Xml.Serialization;
using Cydetec.Patch.InstallerApp.Enumerables;
using Cydetec.Patch.InstallerApp.Model.Component.Content;
using Cydetec.Patch.InstallerApp.Model.Component.ProcessRunCheck;

namespace Cydetec.Patch.InstallerApp.Model.Component
{
    [System.Serializable]
    public sealed class ComponentModel : BaseModel
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public TypeEnum Type { get; set; }

        [XmlAttribute]
        public string InstallationName { get; set; }

        [XmlAttribute]
        public string PackageName { get; set; }

        /// <summary>
        /// Not read from XML; GetCurrentVersion dereferences it, so it must be set before that call
        /// or a NullReferenceException is thrown.
        /// </summary>
        [XmlIgnore]
        public RegistryInformation InstallationInformation { get; set; }

        public string LogLocation { get; set; }

        public string BackupLocation { get; set; }

        public Version GetCurrentVersion()
        {
            return InstallationInformation.AppVersion;
        }

        public ProcessRunCheckModel ProcessRunCheck { get; set; } = new ProcessRunCheckModel();

        public BeforeAndAfterModel Before { get; set; } = new BeforeAndAfterModel();

        public ContentModel Content { get; set; } = new ContentModel();

        public BeforeAndAfterModel After { get; set; } = new BeforeAndAfterModel();

        public FinalMessageModel FinalMessage { get; set; } = new FinalMessageModel();
    }
}
