using System.Xml;
using System.Xml.Serialization;

namespace UBL20
{
    /// <summary>ext:UBLExtension; its ExtensionContent holds one element as it is (ds:Signature, sac:AdditionalInformation, ...).</summary>
    [XmlType(Namespace = Ns.Ext)]
    public class UBLExtensionType
    {
        [XmlElement(Namespace = Ns.Ext)] public XmlElement ExtensionContent { get; set; }
    }
}
