/*
 * Fills HTML print templates from Data/Plantillas with invoice values. A SQL Server collection
 * fixture backs a Unidades catalog table that turns unit codes into descriptions. For each replace
 * tag, the first test sets values either by tag name or through the tag's function over its
 * parameters, adds a catalog source for type D tags, sets the row count and replaces the values.
 * It then renders the final HTML and checks the formatting. The second test checks the fallback to
 * the default set for a RUC with no folder, a relative templates path, the detail-line counts of
 * compiled templates, and the exception for an unknown template.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Common.PDF;
using Common.Support;
using Xunit;
using Valores = System.Collections.Generic.List<string>;

namespace Garreren.Tests
{
    /// <summary>
    /// Classes in the "SqlServer" collection share one SqlServerStandIn instance and do not run in
    /// parallel. Taking it in the constructor makes the fixture exist before any test body runs.
    /// </summary>
    [Collection("SqlServer")]
    public class PrintTemplateTests
    {
        /// <summary>
        /// The template sets are kept under this folder, and a RUC with its own subfolder uses it.
        /// </summary>
        static readonly string Plantillas = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Plantillas");
        const string Ruc = "20100066603";

        public PrintTemplateTests(SqlServerStandIn sql) { }

        [Fact]
        public void InvoiceValuesFillTheTemplateSetOfTheRuc()
        {
            using (var q = new SQLQuery())
            {
                // NIU and KGM are mapped to the descriptions that replace them in the item rows.
                q.ExecuteNonQuery("CREATE TABLE Unidades (Codigo NVARCHAR(3), Descripcion NVARCHAR(30))");
                q.ExecuteNonQuery("INSERT INTO Unidades VALUES ('NIU', 'Unidad'), ('KGM', 'Kilogramo')");
            }
            // Header tags get one value each and ITEM_ tags get one value per row. RECEPTOR_NOMBRE
            // is empty, and the rendered client line shows the DNI.
            var valores = new System.Collections.Generic.Dictionary<string, Valores>
            {
                ["EMISOR_RAZON_SOCIAL"] = new Valores { "Comercial & Hijos S.A.C." }, ["EMISOR_RUC"] = new Valores { Ruc },
                ["FECHA_EMISION"] = new Valores { "2024-01-31" }, ["TOTAL"] = new Valores { "1234.5" },
                ["RECEPTOR_NOMBRE"] = new Valores { "" }, ["RECEPTOR_DNI"] = new Valores { "44556677" },
                ["ITEM_DESCRIPCION"] = new Valores { "Arroz", "Azucar" }, ["ITEM_CANTIDAD"] = new Valores { "2", "10" },
                ["ITEM_UNIDAD"] = new Valores { "NIU", "KGM" }, ["ITEM_PRECIO"] = new Valores { "3.5", "4" },
            };

            var ts = TemplateSet.CreateTemplateSet(Plantillas, Ruc, "01");
            // Hash and PDF417Path are set before replacement and appear as given in FOOTER, with
            // PDF417Path written as a base64 PNG data URI.
            ts.Hash = "q1w2e3=";
            ts.PDF417Path = "iVBORw0KGgo=";
            foreach (ReplaceTag campo in ts.GetCamposReemplazo())
            {
                // A tag with a function gets one value list per parameter, in parameter order. A
                // tag that is not in the dictionary makes the lookup throw.
                if (campo.Funcion != string.Empty)
                    campo.CargarValoresSegunFuncion(campo.Parametros.Select(p => valores[p]).ToList());
                else
                    campo.Valores = valores[campo.Nombre];
                // Type D tags read their text from "T:table|key|description", so NIU becomes
                // Unidad.
                if (campo.Tipo == "D")
                    campo.TablaCatalogo = "T:Unidades|Codigo|Descripcion";
                // The row count is set before replacement, so the ITEMS part gets one row per
                // value.
                ts.SetCantidadRenglones(campo);
                ts.ReplaceValues(campo);
            }
            string html = ts.FinalReplacement(ts.GetHTMLSnippet());

            Assert.Equal(4, ts.Partes.Count); // HTML, HEADER, ITEMS and the shared FOOTER; the RUC's HEADER hides the shared one
            // The logo is written as a file URL inside the RUC's own folder.
            Assert.Contains("<img border=\"0\" src=\"file:///" + Path.Combine(Plantillas, Ruc, "logo.png") + "\" />", html);
            Assert.Contains("<h2>Comercial &amp; Hijos S.A.C.</h2>", html);
            // The RUC is split 2-8-1, the date is written as dd/MM/yyyy, and the total gets a
            // thousands separator and two decimals: 1234.5 becomes 1,234.50.
            Assert.Contains("RUC 20-10006660-3 Fecha 31/01/2024 Total 1,234.50", html);
            Assert.Contains("Cliente 44556677", html);

            TemplatePart items = ts.GetPart(Constantes.SECCIONES_SUNAT.ITEMS);
            Assert.Equal(2, items.CantidadRenglones);
            // Prices are written with two decimals, so 3.5 becomes 3.50 and 4 becomes 4.00.
            Assert.Equal("<tr><td>Arroz</td><td>2</td><td>Unidad</td><td>3.50</td></tr>", items.Renglones[0].ToString().Trim());
            Assert.Equal("<tr><td>Azucar</td><td>10</td><td>Kilogramo</td><td>4.00</td></tr>", items.Renglones[1].ToString().Trim());
            Assert.Equal("<p>q1w2e3=</p><img src=\"data:image/png;base64,iVBORw0KGgo=\" />", ts.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER).Trim());

            // The P1 template of this RUC and type 01 has 10 detail lines, and its ITEM_UNIDAD tag
            // is of type D.
            CompiledTemplate ct = CompiledTemplate.GetCompiledTemplate(Plantillas, Ruc, "01", "P1");
            Assert.Equal(10, ct.LINEAS_DETALLES);
            Assert.Equal("D", ct.CamposAReemplazar.Single(c => c.Nombre == "ITEM_UNIDAD").Tipo);
        }

        [Fact]
        public void WithoutItsOwnFolderTheDefaultSetIsUsedAndAMissingTemplateIsReported()
        {
            // A RUC with no folder gets the default set. An unfilled tag stays as its
            // <!--##...##--> marker.
            var ts = TemplateSet.CreateTemplateSet(Plantillas, "20999999999", "1");
            Assert.StartsWith("<html><body>Default set", ts.GetHTMLSnippet());
            Assert.Equal("<div><h1><!--##HEADER.EMISOR_RAZON_SOCIAL##--></h1></div>", ts.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Trim());
            // A templates folder given relative to the working folder
            string relative = Uri.UnescapeDataString(new Uri(Environment.CurrentDirectory + "/").MakeRelativeUri(new Uri(Plantillas)).ToString());
            Assert.Equal(4, TemplateSet.CreateTemplateSet(relative, Ruc, "01").Partes.Count);
            Assert.StartsWith("<html><body>Default set", TemplateSet.CreateTemplateSet(relative, "20999999999", "1").GetHTMLSnippet());

            // An empty variant gives 20 detail lines, while the variant "P9" does not exist and
            // throws PdfTemplateNotFoundException.
            Assert.Equal(20, CompiledTemplate.GetCompiledTemplate(Plantillas, Ruc, "1", "").LINEAS_DETALLES);
            Assert.Throws<PdfTemplateNotFoundException>(() => CompiledTemplate.GetCompiledTemplate(Plantillas, Ruc, "1", "P9"));
        }
    }
}
