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
            var id = new CampoID("HEADER", "AÑO_EMISIÓN");

            string utf8 = ClassSerializer.Serialize(id, typeof(CampoID));
            Assert.Contains("<?xml version=\"1.0\" encoding=\"utf-8\"?>", utf8);
            Assert.True((CampoID)ClassSerializer.UnSerialize(utf8, typeof(CampoID)) == id);

            string latin1 = ClassSerializer.SerializeISO8859_1(id, typeof(CampoID));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>", latin1.ToLower());
            Assert.Contains("Nombre=\"AÑO_EMISIÓN\"", latin1);
            Assert.True((CampoID)ClassSerializer.UnSerialize(latin1, typeof(CampoID)) == id);
            Assert.Null(ClassSerializer.UnSerialize("  ", typeof(CampoID)));

            var doc = ClassSerializer.SerializeWithNameSpace(id, typeof(CampoID), "cts", Common.Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS);
            Assert.Equal(Common.Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS, doc.DocumentElement.GetAttribute("xmlns:cts"));
            Assert.Equal("HEADER", doc.DocumentElement.GetAttribute("Prefijo"));
        }

        [Fact]
        public void DataContractRoundTripAndDeepClone()
        {
            var mapeo = new Mapeo { OutField = new CampoID("HEADER", "CDP_TIPO") };
            mapeo.InFields.Add(new CampoID("CAB", "CAB001"));

            var back = mapeo.Serialize().Deserialize<Mapeo>();
            Assert.True(back.OutField == mapeo.OutField);
            Assert.True(back.InFields[0] == mapeo.InFields[0]);

            var clone = ObjectClone.Clone(mapeo);
            Assert.NotSame(mapeo.InFields[0], clone.InFields[0]);
            clone.InFields[0].Nombre = "CAB002";
            Assert.Equal("CAB001", mapeo.InFields[0].Nombre);
        }
    }
}
