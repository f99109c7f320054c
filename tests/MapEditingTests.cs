using Common.Entities.Mapeo;
using Xunit;

namespace Garreren.Tests
{
    public class MapEditingTests
    {
        static Mapeo Map(string outField, params string[] inFields)
        {
            var m = new Mapeo { OutField = new CampoID(outField) };
            foreach (var f in inFields) m.InFields.Add(new CampoID(f));
            return m;
        }

        [Fact]
        public void RenamingAndRemovingAFieldUpdatesTheMappingsThatUseIt()
        {
            var mapeos = new Mapeos { Map("HEADER.SERIE", "CAB.CAB001", "CAB.CAB002"), Map("HEADER.RUC", "cab.cab001") };

            Assert.Equal("HEADER.SERIE, HEADER.RUC", mapeos.GetReferencesOfInField(new CampoID("CAB.CAB001")));
            Assert.Equal("CAB.CAB001 + CAB.CAB002", mapeos.GetReferencesOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Equal("", mapeos.GetReferencesOfOutField(new CampoID("HEADER.TOTAL")));

            Assert.True(mapeos.RenombrarCampo(new CampoID("CAB.CAB001"), "SERIE"));
            Assert.Equal("CAB.SERIE + CAB.CAB002", mapeos.GetReferencesOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Equal("HEADER.SERIE, HEADER.RUC", mapeos.GetReferencesOfInField(new CampoID("CAB.SERIE")));
            Assert.False(mapeos.RenombrarCampo(new CampoID("CAB.CAB001"), "X"));

            Assert.True(mapeos.RemoveFromInFields(new CampoID("CAB.SERIE")));
            Assert.Single(mapeos); // HEADER.RUC lost its only input
            Assert.Equal(new[] { new CampoID("CAB.CAB002") }, mapeos.GetInFieldsOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Null(mapeos.GetInFieldsOfOutField(new CampoID("HEADER.RUC")));
        }
    }
}
