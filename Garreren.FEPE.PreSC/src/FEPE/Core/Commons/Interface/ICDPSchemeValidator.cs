/*
 * Contract that checks an XML document against the schema for the given document type.
 */
using Common;
using System.Xml;
using System.Xml.Schema;

namespace FEPE.Core.Commons.Interface
{
    public interface ICDPSchemeValidator
    {
        void ValidateCdpSchema(XmlDocument xmlDocument, Constantes.XmlCdpType xmlCdpType);
    }
}
