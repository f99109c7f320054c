/*
 * Exercises the map-editing model through three checks. Texto checks a sample file's lines against
 * its declared records, looking at record order, field counts per prefix and whether every record
 * is present. It also derives named fields for each record from those lines. Mapeos tracks which
 * input fields feed each output field, so renaming or removing an input keeps every mapping
 * consistent. The theory at the end loads each serialized map from the Data folder and validates
 * its record layout against a matching sample file.
 */
using System;
using System.IO;
using Common;
using Common.Entities.Mapeo;
using Common.Support;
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

        /// <summary>
        /// Every record is named after its own prefix and splits on "|". The third record uses the
        /// user-record prefix from Constantes. The sample lines are the only content the validation
        /// reads.
        /// </summary>
        static Texto SampleText(params string[] lines)
        {
            var texto = new Texto { FileContentsEjemplo = lines };
            foreach (var p in new[] { "CAB", "DET", Constantes.REGISTRO_USUARIO_PREFIJO })
                texto.Registros.Add(new Registro { Prefijo = p, Nombre = p, Separador = "|" });
            return texto;
        }

        [Fact]
        public void SampleFileIsCheckedAgainstTheRecords()
        {
            string errores;
            // Lines in record order, with the same field count for every DET line, pass and leave
            // errores as an empty string rather than null. No line here uses the user-record
            // prefix, so that record is not required for a pass.
            Assert.True(SampleText("CAB|F001|01", "DET|1|ITEM A", "DET|2|ITEM B").ValidarRegistros(out errores));
            Assert.Equal("", errores);

            // A DET line before the CAB line breaks the record order. Only the start of the
            // message is fixed, because the rest of the text varies.
            Assert.False(SampleText("DET|1|ITEM A", "CAB|F001|01").ValidarRegistros(out errores));
            Assert.StartsWith("Se ha detectado al menos un registro en el archivo ejemplo que no está en el mismo orden", errores);

            // The second DET line has two fields against the first one's three, so the check
            // fails. The message names the prefix in brackets and ends with CRLF.
            Assert.False(SampleText("CAB|F001|01", "DET|1|ITEM A", "DET|2").ValidarRegistros(out errores));
            Assert.Equal("Se ha encontrado al menos un registro con prefijo [DET] que no tiene tiene la misma cantidad de campos que otro de su mismo tipo\r\n", errores);

            // The DET record never occurs in the sample, so not all records are found and the
            // check fails.
            Assert.False(SampleText("CAB|F001|01").ValidarRegistros(out errores));
            Assert.Equal("No se han encontrado todos los registros consignados en el archivo indicado como ejemplo\r\n", errores);
        }

        [Fact]
        public void FieldsDerivedFromTheSampleAreNamedAndChecked()
        {
            var texto = SampleText("CAB|F001|01", "DET|1|ITEM A", "DET|2|ITEM B");
            // Fields are named as the prefix plus a three-digit position counted from 000. Each
            // field's Valor gathers that position's value from every line of its record, so DET002
            // holds both item names. GetCampo ignores case, as the lookup of "det002" shows, and
            // it returns null for a position beyond the last field.
            texto.LlenarCamposRegistros();
            Registro cab = texto.Registros[0], det = texto.Registros[1];

            Assert.Equal("CAB000,CAB001,CAB002", cab.CamposToString());
            Assert.Equal(new[] { "ITEM A", "ITEM B" }, det.GetCampo("det002").Valor);
            Assert.Null(det.GetCampo("DET003"));
            // Renaming to "cab002" reports true because it matches another field, CAB002, when
            // case is ignored. Renaming to the field's own current name reports false.
            Assert.True(cab.CheckNuevoNombre(cab.GetCampo("CAB001"), "cab002"));
            Assert.False(cab.CheckNuevoNombre(cab.GetCampo("CAB001"), "CAB001"));

            // A fixed-width record: TIPO covers positions 1 to 3 and RUC covers positions 4 to 14.
            var fijo = new Registro();
            fijo.Campos.Add(new Campo { Nombre = "TIPO", Desde = 1, Largo = 3 });
            fijo.Campos.Add(new Campo { Nombre = "RUC", Desde = 4, Largo = 11 });
            // The arguments are start, length and a field to leave out of the check. (3,2) covers
            // 3 to 4, which touches TIPO and RUC. (0,20) spans both fields. (15,5) starts just
            // after RUC ends at 14. (2,2) only meets TIPO, and TIPO is the field left out, so
            // nothing overlaps.
            Assert.True(fijo.CampoSolapado(3, 2, null));
            Assert.True(fijo.CampoSolapado(0, 20, null));
            Assert.False(fijo.CampoSolapado(15, 5, null));
            Assert.False(fijo.CampoSolapado(2, 2, fijo.Campos[0]));
        }

        [Fact]
        public void RenamingAndRemovingAFieldUpdatesTheMappingsThatUseIt()
        {
            // The second mapping spells its input in lower case, yet it is counted as a reference
            // to CAB.CAB001. This shows CampoID matching ignores case.
            var mapeos = new Mapeos { Map("HEADER.SERIE", "CAB.CAB001", "CAB.CAB002"), Map("HEADER.RUC", "cab.cab001") };

            // The outputs that use an input are joined with ", ", while the inputs of an output
            // are joined with " + ". An output with no mapping gives an empty string.
            Assert.Equal("HEADER.SERIE, HEADER.RUC", mapeos.GetReferencesOfInField(new CampoID("CAB.CAB001")));
            Assert.Equal("CAB.CAB001 + CAB.CAB002", mapeos.GetReferencesOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Equal("", mapeos.GetReferencesOfOutField(new CampoID("HEADER.TOTAL")));

            // The rename keeps the record part and replaces the field part in every mapping,
            // including the lower-case one. Once the old id is no longer referenced, renaming it
            // again returns false.
            Assert.True(mapeos.RenombrarCampo(new CampoID("CAB.CAB001"), "SERIE"));
            Assert.Equal("CAB.SERIE + CAB.CAB002", mapeos.GetReferencesOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Equal("HEADER.SERIE, HEADER.RUC", mapeos.GetReferencesOfInField(new CampoID("CAB.SERIE")));
            Assert.False(mapeos.RenombrarCampo(new CampoID("CAB.CAB001"), "X"));

            // The input is dropped from each mapping that uses it. A mapping left with no inputs
            // is removed from the collection, so asking for its inputs returns null rather than an
            // empty list.
            Assert.True(mapeos.RemoveFromInFields(new CampoID("CAB.SERIE")));
            Assert.Single(mapeos); // HEADER.RUC lost its only input
            Assert.Equal(new[] { new CampoID("CAB.CAB002") }, mapeos.GetInFieldsOfOutField(new CampoID("HEADER.SERIE")));
            Assert.Null(mapeos.GetInFieldsOfOutField(new CampoID("HEADER.RUC")));
        }

        /// <summary>
        /// Each shipped map is paired with a sample file. The two 20_21 maps reuse the samples of
        /// the plain maps.
        /// </summary>
        [Theory]
        [InlineData("Mapa_Factura_Boleta.xml", "factura.txt")]
        [InlineData("Mapa_Notas.xml", "nota_credito.txt")]
        [InlineData("Mapa_Retencion.xml", "retencion.txt")]
        [InlineData("Mapa_Percepcion.xml", "percepcion.txt")]
        [InlineData("Mapa_Factura_Boleta21.xml", "factura21.txt")]
        [InlineData("Mapa_Notas21.xml", "nota_credito21.txt")]
        [InlineData("Mapa_GuiaRemision21.xml", "guia_remision21.txt")]
        [InlineData("Mapa_Factura_Boleta20_21.xml", "factura.txt")]
        [InlineData("Mapa_Notas20_21.xml", "nota_credito.txt")]
        public void EachShippedMapPassesItsSample(string map, string sample)
        {
            // The test data sits next to the test assembly, under Data/Mapas and Data/Samples.
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), errores;
            // The map XML is deserialized into a Mapa, and only its parsed Texto layout is kept.
            // The sample lines then replace whatever sample the map carried, and the errors text
            // becomes the assertion message on failure.
            var texto = ((Mapa)ClassSerializer.UnSerialize(File.ReadAllText(Path.Combine(data, "Mapas", map)), typeof(Mapa))).ParsingData.Texto;
            texto.FileContentsEjemplo = File.ReadAllLines(Path.Combine(data, "Samples", sample));
            Assert.True(texto.ValidarRegistros(out errores), errores);
        }
    }
}
