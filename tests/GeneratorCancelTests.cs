/*
 * Checks GeneratorCancel for one RUC: AddCancel validates and collects entries, GetCancelObject
 * builds the request from them, GetXmlCancel turns that into XML text, and GenerateXml writes it
 * into an existing folder under a BAJAS name.
 */
using System;
using System.IO;
using Common;
using Garreren.FEPE.PreSC.Core;
using Garreren.FEPE.PreSC.Exceptions;
using Xunit;

namespace Garreren.Tests
{
    public class GeneratorCancelTests
    {
        [Fact]
        public void CancelRequestForTwoDocumentsIsWrittenAsBajasXml()
        {
            var gen = new GeneratorCancel("20123456789");
            gen.AddCancel(Constantes.CDP_TIPOS.FACTURA, "F001", "15", "Error en el RUC");
            gen.AddCancel(Constantes.CDP_TIPOS.NOTA_DE_CREDITO, "FC01", "3", "Anulada");

            // Both entries appear, with the type codes of an invoice (01) and a credit note (07).
            var xml = gen.GetXmlCancel(gen.GetCancelObject());
            Assert.Contains("ruc=\"20123456789\"", xml);
            Assert.Contains("tipo=\"01\"", xml);
            Assert.Contains("tipo=\"07\"", xml);
            Assert.Contains("serie=\"FC01\"", xml);
            Assert.Contains("Error en el RUC", xml);

            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                gen.GenerateXml(dir);
                var file = Assert.Single(Directory.GetFiles(dir));
                // File name is BAJAS_, the RUC, '_', a 36-character hyphenated GUID and .xml.
                Assert.Matches(@"^BAJAS_20123456789_[0-9a-f\-]{36}\.xml$", Path.GetFileName(file));
                Assert.Contains("Anulada", File.ReadAllText(file));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void InvalidCancelsAreRefusedAndNothingIsAdded()
        {
            var gen = new GeneratorCancel("20123456789");
            var t = Constantes.CDP_TIPOS.BOLETA;
            Assert.Equal("Debe adicionar un motivo para la baja",
                Assert.Throws<ValidationException>(() => gen.AddCancel(t, "B001", "1", "")).Message);
            Assert.Equal("Debe adicionar un valor para la serie",
                Assert.Throws<ValidationException>(() => gen.AddCancel(t, "", "1", "motivo")).Message);
            // Zero, negative, non-numeric and beyond-Int32 numbers are all refused with the same
            // message.
            foreach (var n in new[] { "0", "-3", "abc", "3000000000" })
                Assert.Equal("El número debe ser un entero positivo válido",
                    Assert.Throws<ValidationException>(() => gen.AddCancel(t, "B001", n, "motivo")).Message);

            // Every AddCancel above failed, so there are no entries and building the request
            // throws.
            Assert.Throws<Exception>(() => gen.GetCancelObject());
            gen.AddCancel(t, "B001", "1", "motivo");
            // Even with one valid entry, writing into a folder that was never created is refused.
            Assert.Throws<ValidationException>(() => gen.GenerateXml(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
        }
    }
}
