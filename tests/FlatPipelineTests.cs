/*
 * Runs flat ERP text through the generator end to end and checks what comes back against the
 * signed XML file the run wrote. Each Generator copies the test config with changed appSettings
 * into its own temp folder and builds an AppDomain bound to that copy, so GeneratorCdp reads those
 * settings. Calls cross into that domain through Host by method name. AssertProofs and
 * AssertMapped then read the output folder. Other tests compare refusal texts for bad input or
 * missing configuration, and start the console program under mono as a separate process in a
 * copied folder. Disposing a Generator deletes its folder, so every file check has to happen
 * inside its using block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Security.Cryptography.Xml;
using FEPE.Core;
using Garreren.FEPE.PreSC.Core;
using Xunit;

namespace Garreren.Tests
{
    // Flat ERP text -> signed UBL 2.0 through GeneratorCdp and the console program, with the library's maps,
    // SUNAT field schemes and samples (its Data folder, copied to the test output).
    public class FlatPipelineTests
    {
        /// <summary>
        /// Test output folder; the samples, the configs, the exe and its DLLs are all resolved
        /// against it.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        static string Sample(string name) => File.ReadAllText(Path.Combine(Bin, "Data", "Samples", name));

        /// <summary>GeneratorCdp in an AppDomain whose config is the tests' App.config with the signed XML going to a
        /// fresh temp folder and the given appSettings ("key=value") changed; a failure comes back as "Type: message".</summary>
        internal sealed class Generator : IDisposable
        {
            public readonly string Output;
            readonly AppDomain domain;
            readonly Host host;

            public Generator(params string[] settings)
            {
                // One unique folder holds both app.config and salida, so generators never share
                // output and Dispose can remove both by deleting Output's parent.
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Output = Directory.CreateDirectory(Path.Combine(dir, "salida")).FullName;
                var config = new XmlDocument();
                config.Load(Path.Combine(Bin, "Garreren.Tests.dll.config"));
                // The output folder is set first and the caller's settings after it, so a caller's
                // own Directorio_XML_Salida would win. The key is the text before the first '='
                // and the value is everything after it, e.g. "Ruta_Salida_Plano=/tmp/x" gives key
                // Ruta_Salida_Plano and value /tmp/x. The key must already exist in App.config;
                // otherwise the cast yields null and SetAttribute throws.
                foreach (var kv in new[] { "Directorio_XML_Salida=" + Output }.Concat(settings))
                    ((XmlElement)config.SelectSingleNode("//appSettings/add[@key='" + kv.Split('=')[0] + "']"))
                        .SetAttribute("value", kv.Substring(kv.IndexOf('=') + 1));
                config.Save(Path.Combine(dir, "app.config"));
                // ApplicationBase stays Bin so the domain loads the same assemblies, while
                // ConfigurationFile points at the edited copy; the folder path doubles as the
                // domain's name.
                domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = Path.Combine(dir, "app.config") });
                // Host derives from MarshalByRefObject, so this is a proxy and every Call runs
                // inside the new domain.
                host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
            }

            public object Call(string method, object arg) => host.Call(method, arg);

            /// <summary>Another host of the test assembly in the same domain.</summary>
            public T Create<T>() => (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);

            public void Dispose()
            {
                // No AppDomain.Unload: under Mono it can crash the runtime while other tests run; the domain ends with the process.
                Directory.Delete(Path.GetDirectoryName(Output), true);
            }
        }

        public class Host : MarshalByRefObject
        {
            /// <summary>
            /// Overridable, so a Host subclass made through Create can run Call against another
            /// generator object.
            /// </summary>
            protected virtual object NewGenerator() => new GeneratorCdp();

            /// <summary>arg: the flat text, or a builder of the typed document (run in this domain).</summary>
            public object Call(string method, object arg)
            {
                // The delegate is invoked on this side, so the typed document is built inside the
                // generator's domain and its runtime type picks the overload.
                if (arg is Func<object> build) arg = build();
                // A new generator for every call, so nothing carries over between calls.
                var generator = NewGenerator();
                // The overload is matched on the exact runtime type of arg: string for flat text,
                // or the built document's type. Reflection wraps failures in
                // TargetInvocationException; rethrowing as a plain Exception with "Type: message"
                // gives the tests text they can compare.
                try { return generator.GetType().GetMethod(method, new[] { arg.GetType() }).Invoke(generator, new object[] { arg }); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            }
        }

        /// <summary>The digest, barcode and QR texts and both images of one document through call(method); the signed
        /// file (named after the fields RUC, type, series and number) verifies as written and holds them. Returns that file.</summary>
        internal static XmlDocument AssertProofs(Func<string, object> call, string output, string kind, string fields)
        {
            // Each call goes through a fresh generator, so these five results come from separate
            // runs on the same input.
            var digest = (string)call("GetHashFor" + kind + "Cdp");
            var qr = (string)call("GetStringQrCodeFor" + kind + "Cdp");
            var bar = (string)call("GetStringBarCodeFor" + kind + "Cdp");
            var gif = (byte[])call("GetImageBarCodeFor" + kind + "Cdp");
            var png = (byte[])call("GetImageQrCodeFor" + kind + "Cdp");

            // fields is the expected QR prefix, RUC|type|series|number|tax|total|date|id type|id|;
            // the file name joins the first four with '-', e.g. 20100000001-01-F001-00000123.xml.
            var f = fields.Split('|');
            // Whitespace must be kept so the canonical form, and with it the digest and signature,
            // match the bytes as written.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(Path.Combine(output, string.Join("-", f[0], f[1], f[2], f[3]) + ".xml"));
            CDPProcessorCommon.VerifyXmlDSigC14Signature(doc, null);
            var signed = new SignedXml(doc);
            // CheckSignature with no argument takes the key from the certificate in the
            // signature's KeyInfo.
            signed.LoadXml((XmlElement)doc.GetElementsByTagName("ds:Signature")[0]);
            Assert.True(signed.CheckSignature(), "the file as written verifies with the certificate in its KeyInfo");
            Assert.Equal(doc.GetElementsByTagName("ds:DigestValue")[0].InnerText, digest);
            // The QR text is the fields followed by the digest and '|'.
            Assert.Equal(fields + digest + "|", qr);
            // The barcode text extends the QR text with the signature value and a closing '|'.
            Assert.Equal(qr + doc.GetElementsByTagName("ds:SignatureValue")[0].InnerText + "|", bar);
            // The document ID is series-number, e.g. F001-00000123.
            Assert.Equal(f[2] + "-" + f[3], doc.DocumentElement.SelectSingleNode("*[local-name()='ID']").InnerText);
            // A GIF file starts with the ASCII bytes "GIF8".
            Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
            Assert.Equal(qr, ImageAndScriptTests.ReadQr(png));
            return doc;
        }

        /// <summary>Each "Element[/Child...][/@attribute]=value" (names without prefix, "//" for any depth) is in the signed document.</summary>
        internal static void AssertMapped(XmlDocument doc, IEnumerable<string> mapped)
        {
            foreach (var m in mapped)
            {
                // The last '=' splits path from value, so a value cannot itself contain '='.
                int i = m.LastIndexOf('=');
                string path = string.Concat(m.Substring(0, i).Split('/').Select(s => s == "" || s[0] == '@' ? "/" + s : "/*[local-name()='" + s + "']"));
                Assert.True(doc.SelectSingleNode("/" + path + "[.='" + m.Substring(i + 1) + "']") != null, m);
            }
        }

        // The sample's fields that the map hands on, in the form of AssertMapped, separated by ';'.
        const string NoteFields = "OrderReference/ID=OC-2024-0458;Header/AdditionalInformation=VENDEDOR 07;Header/TotalTaxes=9.00;"
            + "Header/GeneralTotalDiscounts=0.00;AdditionalMonetaryTotal/ID=2005;TaxInclusiveAmount=59.00;ChargeTotalAmount=0.00;"
            + "DocumentReference/ID=CT-0042;DocumentReference/IssueDate=2024-01-15;StandardItemIdentification/ID=7751234567890;"
            + "StandardItemIdentification/ID/@schemeID=GTIN-13";

        /// <summary>
        /// fields is the expected QR prefix (retentions and perceptions have no tax, hence "||").
        /// fromInput is sample text expected as the whole text of some element. handedOn holds
        /// AssertMapped checks. without is text removed from the sample before the run.
        /// </summary>
        [Theory]
        [InlineData("Invoice", "factura.txt", "20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|", "CLIENTE DEMO S.A.",
            "PhysicalLocation/Description=AV. AREQUIPA 456;AccountingCustomerParty//ID=150101;AccountingCustomerParty//CitySubdivisionName=SANTA BEATRIZ;"
            + "AccountingCustomerParty//CityName=LIMA;AccountingCustomerParty//CountrySubentity=LIMA;AccountingCustomerParty//District=LIMA;"
            + "AccountingCustomerParty//IdentificationCode=PE;OrderReference/ID=OC-2024-0458;PaymentTerms/ID=CREDITO 30 DIAS;"
            + "PaymentMeans/PaymentDueDate=2024-06-09;SUNATTransaction/ID=01;DeliveryTerms/ID=EXW;AddressTypeCode=0000;"
            + "Header/AdditionalInformation=VENDEDOR 07;Header/TotalTaxes=18.00;Header/GeneralTotalDiscounts=0.00;Header/DueDate=2024-06-09;"
            + "AdditionalMonetaryTotal/ID=2005;AdditionalMonetaryTotal/ID=3001;TaxInclusiveAmount=118.00;ChargeTotalAmount=0.00;PrepaidAmount=0.00;"
            + "AdditionalItemIdentification/ID=ABC-123;DocumentReference/ID=CT-0042;DocumentReference/IssueDate=2024-01-15;"
            + "StandardItemIdentification/ID=7751234567890;StandardItemIdentification/ID/@schemeID=GTIN-13")]
        [InlineData("Note", "nota_credito.txt", "20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|", "ANULACION DE LA OPERACION",
            NoteFields + ";PrepaidAmount=0.00")]
        [InlineData("Note", "nota_debito.txt", "20100000001|08|FD01|00000046|9.00|59.00|2024-05-12|6|20987654321|", "INTERESES POR MORA", NoteFields)]
        [InlineData("Retention", "retencion.txt", "20100000001|20|R001|00000001||970.00|2024-05-15|6|20987654321|", "PROVEEDOR DEMO S.A.")]
        [InlineData("Perception", "percepcion.txt", "20100000001|40|P001|00000001||1020.00|2024-05-15|6|20987654321|", "F001-00000088")]
        // Without the issuer's optional legal name
        [InlineData("Retention", "retencion.txt", "20100000001|20|R001|00000001||970.00|2024-05-15|6|20987654321|", "PROVEEDOR DEMO S.A.",
            "Signature/SignatoryParty/PartyIdentification/ID=20100000001", "GARREREN DEMO S.A.C.")]
        [InlineData("Perception", "percepcion.txt", "20100000001|40|P001|00000001||1020.00|2024-05-15|6|20987654321|", "F001-00000088",
            "Signature/SignatoryParty/PartyIdentification/ID=20100000001", "GARREREN DEMO S.A.C.")]
        public void EachKindGivesDigestCodesImagesAndAVerifiedSignedFile(string kind, string sample, string fields, string fromInput, string handedOn = "", string without = null)
        {
            using (var g = new Generator())
            {
                // Removing the legal name everywhere leaves the issuer known only by RUC, which
                // the extra rows expect as the signatory's ID.
                string text = without == null ? Sample(sample) : Sample(sample).Replace(without, "");
                var doc = AssertProofs(method => g.Call(method, text), g.Output, kind, fields);
                // The angle brackets require the value to be an element's entire text, not part of
                // it.
                Assert.Contains(">" + fromInput + "<", doc.OuterXml);
                // Empty entries are dropped, so the default "" adds no checks.
                AssertMapped(doc, handedOn.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
        [Fact]
        public void TypedDocumentsGoThroughTheMapsAndLeaveTheirPlainCopy()
        {
            // Made apart from the Generator's folder, so the finally block deletes it separately.
            string plain = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                // Ruta_Salida_Plano names the folder where the plain copy of a typed document
                // goes.
                using (var g = new Generator("Ruta_Salida_Plano=" + plain))
                    foreach (var (kind, tipo, build, fields) in new (string, string, Func<object>, string)[] {
                        ("Invoice", "Factura", PlanoStandardTests.Factura, "20100000001|01|F001|00000123|36.00|236.00|"),
                        ("Note", "Nota", PlanoStandardTests.Nota, "20100000001|08|FD01|00000007|1.80|11.80|"),
                        ("Retention", "Retencion", PlanoStandardTests.Retention, "20100000001|20|R001|00000001||970.00|"),
                        ("Perception", "Percepcion", PlanoStandardTests.Perception, "20100000001|40|P001|00000001||1020.00|") })
                    {
                        // Built here as well, to get the flat text this typed document stands for.
                        string text = ((Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Document)build()).GetText();
                        // The string overload and the typed overload, with the Func invoked inside
                        // the domain, must give the same digest.
                        Assert.Equal(g.Call("GetHashFor" + kind + "Cdp", text), g.Call("GetHashFor" + kind + "Cdp", build));
                        // Only a prefix is compared, since the expected fields stop at the total.
                        Assert.StartsWith(fields, (string)g.Call("GetStringQrCodeFor" + kind + "Cdp", text));
                        // Single requires exactly one Tipo_*.txt file for this kind, equal to the
                        // text GetText produced.
                        Assert.Equal(text, File.ReadAllText(Directory.GetFiles(plain, tipo + "_*.txt").Single()));
                    }
            }
            finally
            {
                Directory.Delete(plain, true);
            }
        }

        /// <summary>
        /// Assert.Throws needs the exact type Exception, which is what Host.Call rethrows; the
        /// message is "Type: message".
        /// </summary>
        static string Refusal(Generator g, string method, string text) =>
            Assert.Throws<Exception>(() => g.Call(method, text)).Message;

        [Fact]
        public void RefusesAForeignTypeRecordsOutOfOrderAndASenderWithoutCertificate()
        {
            string factura = Sample("factura.txt");
            using (var g = new Generator())
            {
                // Changes the invoice sample's type code from 01 to 20.
                Assert.Equal("ValidationException: Tipo de comprobante recibido inválido para Factura/Boleta\r\n"
                    + "Los tipos de comprobantes válidos para esta carpeta son: FACTURA='01' o BOLETA='03'",
                    Refusal(g, "GetHashForInvoiceCdp", factura.Replace("+1.0++01+", "+1.0++20+")));
                Assert.StartsWith("ValidationException: Tipo de comprobante recibido inválido para Comprobante de Retención",
                    Refusal(g, "GetHashForRetentionCdp", Sample("retencion.txt").Replace("ENC,20,", "ENC,01,")));
                // Moving the IMP record to the end puts it after the ITE records; the sample must
                // contain this exact line, ending in \n, or Replace changes nothing.
                string imp = "IMP,1000,IGV,VAT,18.00\n";
                string order = Refusal(g, "GetHashForInvoiceCdp", factura.Replace(imp, "") + imp);
                Assert.StartsWith("ValidationException: El archivo de entrada tiene errores: Error en la estructura del archivo", order);
                Assert.Contains("Línea #7 - Registro IMP: Registro fuera de orden. No puede ir detrás de registro ITE", order);
                // Replacing the RUC everywhere gives a sender for which no certificate is
                // configured.
                Assert.Equal("CertificateException: No se encontró configurado un certificado para el RUC 20999999999",
                    Refusal(g, "GetHashForInvoiceCdp", factura.Replace("20100000001", "20999999999")));
                // Every input was refused, and none of them wrote a signed file.
                Assert.Empty(Directory.GetFiles(g.Output));
            }
        }

        /// <summary>
        /// Each key is pointed at a fresh GUID that names nothing, and {0} in the expected message
        /// is that GUID; the double space is matched as given.
        /// </summary>
        [Theory]
        [InlineData("Directorio_Mapas", "No se encontró la ruta para  llave configurada ({0}) ")]
        [InlineData("Mapa_Factura", "No se encontró el archivo en la ruta configurada (Data/Mapas/{0}) ")]
        [InlineData("Directorio_Esquemas", "No se encontró la ruta para  llave configurada ({0}) ")]
        [InlineData("Esquema_Factura", "No se encontró el archivo en la ruta configurada (Data/Esquemas_SUNAT/{0}) ")]
        public void RefusesAMissingMapOrSchemeFolderOrFile(string key, string message)
        {
            string missing = Guid.NewGuid().ToString();
            using (var g = new Generator(key + "=" + missing))
                Assert.Equal("ConfigurationErrorsException: " + string.Format(message, missing),
                    Refusal(g, "GetHashForInvoiceCdp", Sample("factura.txt")));
        }
        /// <summary>Runs Garreren_dll.exe under mono from a copy (exe and DLLs) in dir whose config is the program's own
        /// with the data folders, the certificate and the output folder given as absolute paths.</summary>
        static string RunConsole(string dir, params string[] args)
        {
            // The copy is made once per folder; later runs in the same folder reuse it.
            if (!File.Exists(Path.Combine(dir, "Garreren_dll.exe")))
            {
                foreach (var file in Directory.GetFiles(Bin, "*.dll").Concat(new[] { Path.Combine(Bin, "Garreren_dll.exe") }))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                // Relative data paths become absolute ones under Bin/Data, and the output goes to
                // dir/salida, where the tests then look.
                File.WriteAllText(Path.Combine(dir, "Garreren_dll.exe.config"), File.ReadAllText(Path.Combine(Bin, "Garreren_dll.exe.config"))
                    .Replace("Garreren.FEPE.PreSC/Data/", Path.Combine(Bin, "Data") + "/").Replace("tests/Data/", Path.Combine(Bin, "Data") + "/")
                    .Replace("Garreren_dll/Salida", Path.Combine(dir, "salida")));
            }
            // Arguments are joined with spaces and passed without quoting.
            var psi = new ProcessStartInfo("mono", "Garreren_dll.exe " + string.Join(" ", args))
            { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (var p = Process.Start(psi))
            {
                // The input stays open, as a calling program may leave it: the program must not wait on it.
                var output = p.StandardOutput.ReadToEndAsync();
                // After 60 seconds the process is killed and the test fails.
                bool exited = p.WaitForExit(60000);
                if (!exited) p.Kill();
                Assert.True(exited, "the program waits on its input");
                return output.Result;
            }
        }

        [Fact]
        public void ConsolePrintsTheQrTextOfAFileOrBase64AndRefusesAnEmptyFile()
        {
            // Creates dir/salida in one step; Parent gives dir itself.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "salida")).Parent.FullName;
            try
            {
                string factura = Path.Combine(Bin, "Data", "Samples", "factura.txt");
                string reply = RunConsole(dir, "-t", "invoice", "-f", factura);
                var doc = new XmlDocument();
                doc.Load(Path.Combine(dir, "salida", "20100000001-01-F001-00000123.xml"));
                // The reply is one JSON line whose data is the QR text: the fields, the written
                // file's digest and '|'.
                Assert.Equal("{\"Code\":\"200\",\"data\":\"20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|"
                    + doc.GetElementsByTagName("ds:DigestValue")[0].InnerText + "|\"}\n", reply);
                // -c takes the same content as UTF-8 Base64 and must give the same reply.
                Assert.Equal(reply, RunConsole(dir, "-t", "invoice", "-c", Convert.ToBase64String(Encoding.UTF8.GetBytes(File.ReadAllText(factura)))));

                Assert.StartsWith("{\"Code\":\"200\",\"data\":\"20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|",
                    RunConsole(dir, "-t", "note", "-f", Path.Combine(Bin, "Data", "Samples", "nota_credito.txt")));
                Assert.True(File.Exists(Path.Combine(dir, "salida", "20100000001-07-FC01-00000045.xml")));

                File.WriteAllText(Path.Combine(dir, "vacio.txt"), "");
                // A relative path, resolved against the working directory dir.
                Assert.Equal("{\"Code\":\"400\",\"data\":\"El archivo de entrada esta vacio\"}\n", RunConsole(dir, "-t", "invoice", "-f", "vacio.txt"));
                // A record with a field too many: the multi-line message stays one JSON string.
                File.WriteAllText(Path.Combine(dir, "campos.txt"), File.ReadAllText(factura).Replace("IMP,1000,IGV,VAT,18.00", "IMP,1000,IGV,VAT,18.00,1"));
                reply = RunConsole(dir, "-t", "invoice", "-f", "campos.txt");
                // The CRLF inside the message appears as escaped \r\n within the JSON string.
                Assert.StartsWith("{\"Code\":\"400\",\"data\":\"El archivo de entrada tiene errores: Error en la estructura del archivo\\r\\n", reply);
                Assert.EndsWith("\"}\n", reply);
                // Only one non-empty line, so no raw line break escaped into the output.
                Assert.Single(reply.Split('\n'), l => l != "");
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
        [Fact]
        public void TheEmbeddedUblSchemeIsTheShippedInvoiceScheme()
        {
            var shipped = new SchemeManager().GetScheme(Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
            // The two schemes are compared in order as "item=Valor" strings.
            Assert.Equal(shipped.Select(c => c + "=" + c.Valor), Common.ResourcesBroker.UBLXML().Select(c => c + "=" + c.Valor));
            Assert.Contains(shipped, c => c.ToString() == "INFORMACION_EMISOR.EMISOR_RUC");
        }
    }
}
