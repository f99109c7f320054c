/*
 * Exercises the generic serialization helpers on a small mapping key. ClassSerializer writes and
 * reads XML in UTF-8 and ISO-8859-1 and can return an XmlDocument under a chosen prefix.
 * UBLSerializer adds an empty signature container and a CDATA registration name to summary
 * documents. A data-contract round trip and ObjectClone are checked on a Mapeo holding nested
 * keys. Each test builds its own objects, so the tests share no state.
 */
using Common.Entities.Mapeo;
using Common.Support;
using Xunit;

namespace Garreren.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void ClassSerializerRoundTrips()
        {
            // The name carries Ñ and Ó, so each encoding below must keep non-ASCII characters
            // intact.
            var id = new CampoID("HEADER", "AÑO_EMISIÓN");

            string utf8 = ClassSerializer.Serialize(id, typeof(CampoID));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", utf8);
            // The check uses ==, so the test expects CampoID equality to hold between the original
            // and the object read back.
            Assert.True((CampoID)ClassSerializer.UnSerialize(utf8, typeof(CampoID)) == id);

            string latin1 = ClassSerializer.SerializeISO8859_1(id, typeof(CampoID));
            // The text is lowercased before the check, so the declaration may name the encoding in
            // either case.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>", latin1.ToLower());
            // The accented name must appear literally in the Latin-1 text, and Nombre is written
            // as an XML attribute.
            Assert.Contains("Nombre=\"AÑO_EMISIÓN\"", latin1);
            Assert.True((CampoID)ClassSerializer.UnSerialize(latin1, typeof(CampoID)) == id);
            // Whitespace-only input yields null instead of throwing.
            Assert.Null(ClassSerializer.UnSerialize("  ", typeof(CampoID)));

            var doc = ClassSerializer.SerializeWithNameSpace(id, typeof(CampoID), "cts", Common.Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS);
            // The returned document declares the requested prefix on its root, and the key's
            // Prefijo is written as a root attribute.
            Assert.Equal(Common.Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS, doc.DocumentElement.GetAttribute("xmlns:cts"));
            Assert.Equal("HEADER", doc.DocumentElement.GetAttribute("Prefijo"));
        }

        [Fact]
        public void SummarySerializationAddsTheSignatureBlockAndCdataName()
        {
            string voided = UBLSerializer.SerializeAddSignContainerSummary(new UBL20.VoidedDocumentsType(), typeof(UBL20.VoidedDocumentsType), "ÑANDÚ S.A.C.");
            // No line break separates the declaration from the root, and here the encoding name is
            // upper case.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><VoidedDocuments", voided);
            Assert.Contains("xmlns:sac=", voided);
            Assert.DoesNotContain("xmlns:cts=", voided);

            var doc = new UBL20.RetentionType
            {
                UBLVersionID = new UBL20.UBLVersionIDType { Value = "2.0" },
                AgentParty = new UBL20.PartyType { PartyLegalEntity = new[] { new UBL20.PartyLegalEntityType { RegistrationName = new UBL20.RegistrationNameType { Value = "ÑANDÚ S.A.C." } } } }
            };
            string xml = UBLSerializer.SerializeAddSignContainerSummary(doc, typeof(UBL20.RetentionType), "ÑANDÚ S.A.C.");
            // The container is placed before UBLVersionID even though the document was built
            // without any extensions.
            Assert.Contains("<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent></ext:ExtensionContent></ext:UBLExtension></ext:UBLExtensions><cbc:UBLVersionID>2.0</cbc:UBLVersionID>", xml);
            // The name is wrapped in CDATA and keeps its Ñ and Ú unescaped.
            Assert.Contains("<cbc:RegistrationName><![CDATA[ÑANDÚ S.A.C.]]></cbc:RegistrationName>", xml);
            // Only the text after the declaration is parsed, and LoadXml throws if that body is
            // not well-formed.
            new System.Xml.XmlDocument().LoadXml(xml.Substring(xml.IndexOf("?>") + 2));
        }

        [Fact]
        public void DataContractRoundTripAndDeepClone()
        {
            var mapeo = new Mapeo { OutField = new CampoID("HEADER", "CDP_TIPO") };
            // InFields is used without being assigned, so Mapeo starts it as an empty list.
            mapeo.InFields.Add(new CampoID("CAB", "CAB001"));

            var back = mapeo.Serialize().Deserialize<Mapeo>();
            Assert.True(back.OutField == mapeo.OutField);
            Assert.True(back.InFields[0] == mapeo.InFields[0]);

            var clone = ObjectClone.Clone(mapeo);
            // The clone is deep: the nested key is a new object, and renaming it leaves the
            // original's name untouched.
            Assert.NotSame(mapeo.InFields[0], clone.InFields[0]);
            clone.InFields[0].Nombre = "CAB002";
            Assert.Equal("CAB001", mapeo.InFields[0].Nombre);
        }
    }
}
