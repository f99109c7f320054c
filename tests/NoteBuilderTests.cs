/*
 * Runs a credit-note sample through the whole pipeline. It reads the ERP text, attaches the notes
 * map, runs the map's preprocessing script and then parses the file. It then builds the UBL
 * CreditNote from the parsed file and checks the single invoice reference taken from the sample.
 */
using System;
using System.IO;
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Garreren.FEPE.PreSC.Core;
using Xunit;
using static Common.Constantes;

namespace Garreren.Tests
{
    public class NoteBuilderTests
    {
        [Fact]
        public void CreditNoteRecordsTheInvoiceItRefersTo()
        {
            var errors = new CampoSUNATErrores();
            var erpFile = new ERPFile { File = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Samples", "nota_credito.txt")) };
            erpFile.Mapa = new MapManager().GetMap(ESQUEMAS.NOTAS);
            erpFile.AplicarPreprocessJS();
            Assert.True(erpFile.Parse(out errors));

            var note = new Common.Entities.UBL.CreditNote();
            note.GetXMLSUNAT(erpFile, ref errors);

            Assert.False(note.CDP.EsNotaBoleta);
            var reference = Assert.Single(note.CDP.DocumentosReferencia);
            // The number is cast to long so the tuple's element types match the literal 123L.
            Assert.Equal(("01", "F001", 123L), (reference.Type, reference.Serie, (long)reference.Number));
        }
    }
}
