/*
 * Names one item to remove, read from the Name attribute; ToString returns that name unchanged.
 */
using System;
using System.Xml.Serialization;

namespace Cydetec.Patch.InstallerApp.Model.Component.Content.Remove
{
    [System.Serializable]
    public class RemoveModel : BaseModel
    {
        [XmlAttribute]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
