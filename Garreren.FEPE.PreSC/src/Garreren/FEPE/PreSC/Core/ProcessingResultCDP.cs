using System.Xml;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Core
{
    /// <summary>What the XML parsers of both generators fill while processing one document.</summary>
    public class ProcessingResultCDP
    {
        public CDP Cdp { get; set; }
        public CDPTotales CdpTotales { get; set; }
        public HashSUNAT Hash { get; set; }
        public XmlDocument XmlUnSigned { get; set; }
        public XmlElement XemSignature { get; set; }
        public string XmlSignedContent { get; set; } = string.Empty;
    }
}
