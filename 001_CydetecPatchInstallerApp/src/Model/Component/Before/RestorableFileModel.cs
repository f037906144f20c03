/*
 * Binds the inner text of each File item under RestorableFiles to the File property.
 */
using System;
using System.Xml.Serialization;

namespace Cydetec.Patch.InstallerApp.Model.Component.Before
{
    [Serializable]
    public sealed class RestorableFileModel : BaseModel
    {
        [XmlText]
        public string File { get; set; }
    }
}
