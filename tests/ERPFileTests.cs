/*
 * Builds a map in memory and parses flat text with it. The map has the records CAB, DET (items
 * nested under CAB) and the user record, which holds a constant field and a JavaScript-computed
 * field, plus mappings from SUNAT output fields to input fields. The test then queries values,
 * counts and summaries, and reads joined values through ERPFileExtract. Finally it checks
 * nested-record order and the error for a required record missing at the end of the file.
 */
using System.Linq;
using Common;
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Entities.Parser;
using Xunit;

namespace Garreren.Tests
{
    public class ERPFileTests
    {
        /// <summary>
        /// Field names are the prefix plus a three-digit index from 000, and the record prefix
        /// token takes index 000. So "CAB|F001|01" gives CAB001=F001 and CAB002=01. Every record is
        /// required, with up to 99 occurrences.
        /// </summary>
        static Registro Record(string prefijo, string padre, bool esItem, int campos)
        {
            var r = new Registro { Prefijo = prefijo, Nombre = prefijo, Separador = "|", PrefijoPadre = padre, EsItem = esItem, MinOccurs = 1, MaxOccurs = 99 };
            for (int i = 0; i < campos; i++) r.Campos.Add(new Campo { Prefijo = prefijo, Nombre = prefijo + i.ToString("000") });
            return r;
        }

        /// <summary>
        /// One SUNAT output field fed by one or more input fields, joined in the order given.
        /// </summary>
        static Mapeo Map(string outField, params string[] inFields)
        {
            var m = new Mapeo { OutField = new CampoID(outField) };
            foreach (var f in inFields) m.InFields.Add(new CampoID(f));
            return m;
        }

        [Fact]
        public void ParsedFileAnswersFieldCountAndSummaryQueries()
        {
            var usuario = Record(Constantes.REGISTRO_USUARIO_PREFIJO, "", false, 0);
            // GUION is a constant "-". SERIE_MIN's script gets CAB.CAB001 in place of '?':
            // 'F001'.toLowerCase() gives "f001", as asserted below.
            usuario.Campos.Add(new Campo("GUION", "-"));
            usuario.Campos.Add(new Campo { Nombre = "SERIE_MIN", Funcion = new EvalJSFunction { JS = "'?'.toLowerCase()" }, ModificaA = new CampoID("CAB.CAB001") });

            var texto = new Texto();
            texto.Registros.AddRange(new[] { Record("CAB", "", false, 3), Record("DET", "CAB", true, 3), usuario });
            var mapa = new Mapa
            {
                ParsingData = new Interfaz { Texto = texto },
                Mapeos = new Mapeos
                {
                    Map("HEADER.CDP_TIPO", "CAB.CAB002"), Map("HEADER.NUMERACION", "CAB.CAB001"),
                    Map("ITEMS.DESCRIPCION_DETALLADA_ITEM", "DET.DET001", Constantes.REGISTRO_USUARIO_PREFIJO + ".GUION", "DET.DET002"),
                    Map("HEADER.CODIGO_PLANTILLA_PDF", Constantes.REGISTRO_USUARIO_PREFIJO + ".SERIE_MIN"),
                    Map("ITEMS.CODIGO", "CAB.CAB001", "DET.DET001"),
                }
            };

            // The blank line between the DET records is skipped, so the item count is still 2.
            var erp = new ERPFile { Mapa = mapa, File = "CAB|F001|01\r\nDET|1|ITEM A\r\n\r\nDET|2|ITEM B\r\n" };
            CampoSUNATErrores errs;
            Assert.True(erp.Parse(out errs));
            Assert.Empty(errs);

            Assert.Equal("F001", erp.GetFieldValueFromERPFile("HEADER", "NUMERACION"));
            // An unmapped field gives an empty string, not null.
            Assert.Equal("", erp.GetFieldValueFromERPFile("HEADER", "NO_MAPEADO"));
            Assert.Equal("01", erp.GetCDPTipo());
            Assert.Equal(2, erp.GetCantidadRenglones());
            Assert.Equal(new[] { "CAB:1", "DET:2" }, erp.GetResumenRegistros().Select(s => s.Seccion + ":" + s.Ocurrencias));

            var extract = new ERPFileExtract { Registros = erp.Registros, Mapeos = mapa.Mapeos, CamposUsuario = erp.RegistroUsuario.Campos };
            // Each item joins DET001, GUION and DET002: 1, "-" and ITEM A give "1-ITEM A".
            Assert.Equal(new[] { "1-ITEM A", "2-ITEM B" }, extract.GetValuesOfSUNATField(Constantes.SECCIONES_SUNAT.ITEMS, "DESCRIPCION_DETALLADA_ITEM"));
            Assert.Equal(new[] { "f001" }, extract.GetValuesOfSUNATField("HEADER.CODIGO_PLANTILLA_PDF"));
            // An unknown section yields an empty list rather than an exception.
            Assert.Empty(extract.GetValuesOfSUNATField("NO_SECCION.CAMPO"));
            // One header value joins each item value.
            Assert.Equal(new[] { "F0011", "F0012" }, extract.GetValuesOfSUNATField(Constantes.SECCIONES_SUNAT.ITEMS, "CODIGO"));

            // A second top-level record parses; a required record missing after the last nested one is reported.
            texto.Registros.InsertRange(2, new[] { Record("SUB", "DET", false, 2), Record("TOT", "CAB", false, 2), Record("FIN", "", false, 2) });
            // SUB sits under DET, TOT under CAB, and FIN at the top level; all of them present
            // parse.
            Assert.True(new ERPFile { Mapa = mapa, File = "CAB|F001|01\r\nDET|1|A\r\nSUB|1\r\nTOT|1\r\nFIN|1\r\n" }.Parse(out errs));
            Assert.False(new ERPFile { Mapa = mapa, File = "CAB|F001|01\r\nDET|1|A\r\nSUB|1\r\n" }.Parse(out errs));
            // With TOT absent, the single error is reported at end of file, and its text ends with
            // CRLF.
            Assert.EndsWith("EOF - Registro TOT: Falta un registro obligatorio\r\n", Assert.Single(errs).ToString());
        }
    }
}
