using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using FEPE.Core;
using Garreren.FEPE.PreSC.Core;
using Xunit;

namespace Garreren.Tests
{
    // Flat ERP text -> signed UBL 2.0 through GeneratorCdp and the console program, with the library's maps,
    // SUNAT field schemes and samples (its Data folder, copied to the test output).
    public class FlatPipelineTests
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        static string Sample(string name) => File.ReadAllText(Path.Combine(Bin, "Data", "Samples", name));

        /// <summary>GeneratorCdp in an AppDomain whose config is the tests' App.config with the signed XML going to a
        /// fresh temp folder and the given appSettings ("key=value") changed; a failure comes back as "Type: message".</summary>
        sealed class Generator : IDisposable
        {
            public readonly string Output;
            readonly AppDomain domain;
            readonly Host host;

            public Generator(params string[] settings)
            {
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Output = Directory.CreateDirectory(Path.Combine(dir, "salida")).FullName;
                var config = new XmlDocument();
                config.Load(Path.Combine(Bin, "Garreren.Tests.dll.config"));
                foreach (var kv in new[] { "Directorio_XML_Salida=" + Output }.Concat(settings))
                    ((XmlElement)config.SelectSingleNode("//appSettings/add[@key='" + kv.Split('=')[0] + "']"))
                        .SetAttribute("value", kv.Substring(kv.IndexOf('=') + 1));
                config.Save(Path.Combine(dir, "app.config"));
                domain = AppDomain.CreateDomain(dir, null, new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = Path.Combine(dir, "app.config") });
                host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
            }

            public object Call(string method, string text) => host.Call(method, text);

            public void Dispose()
            {
                AppDomain.Unload(domain);
                Directory.Delete(Path.GetDirectoryName(Output), true);
            }
        }

        public sealed class Host : MarshalByRefObject
        {
            public object Call(string method, string text)
            {
                try { return typeof(GeneratorCdp).GetMethod(method, new[] { typeof(string) }).Invoke(new GeneratorCdp(), new object[] { text }); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
            }
        }

        [Theory]
        [InlineData("Invoice", "factura.txt", "20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|", "CLIENTE DEMO S.A.")]
        [InlineData("Note", "nota_credito.txt", "20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|", "ANULACION DE LA OPERACION")]
        [InlineData("Note", "nota_debito.txt", "20100000001|08|FD01|00000046|9.00|59.00|2024-05-12|6|20987654321|", "INTERESES POR MORA")]
        [InlineData("Retention", "retencion.txt", "20100000001|20|R001|00000001||970.00|2024-05-15|6|20987654321|", "PROVEEDOR DEMO S.A.")]
        [InlineData("Perception", "percepcion.txt", "20100000001|40|P001|00000001||1020.00|2024-05-15|6|20987654321|", "F001-00000088")]
        public void EachKindGivesDigestCodesImagesAndAVerifiedSignedFile(string kind, string sample, string fields, string fromInput)
        {
            using (var g = new Generator())
            {
                string text = Sample(sample);
                var digest = (string)g.Call("GetHashFor" + kind + "Cdp", text);
                var qr = (string)g.Call("GetStringQrCodeFor" + kind + "Cdp", text);
                var bar = (string)g.Call("GetStringBarCodeFor" + kind + "Cdp", text);
                var gif = (byte[])g.Call("GetImageBarCodeFor" + kind + "Cdp", text);
                var png = (byte[])g.Call("GetImageQrCodeFor" + kind + "Cdp", text);

                var f = fields.Split('|');
                var doc = new XmlDocument();
                doc.Load(Path.Combine(g.Output, string.Join("-", f[0], f[1], f[2], f[3]) + ".xml"));
                CDPProcessorCommon.VerifyXmlDSigC14Signature(doc, null);
                Assert.Equal(doc.GetElementsByTagName("DigestValue")[0].InnerText, digest);
                Assert.Equal(fields + digest + "|", qr);
                Assert.Equal(qr + doc.GetElementsByTagName("SignatureValue")[0].InnerText + "|", bar);
                Assert.Equal(f[2] + "-" + f[3], doc.DocumentElement.SelectSingleNode("*[local-name()='ID']").InnerText);
                Assert.Contains(">" + fromInput + "<", doc.OuterXml);
                Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
                Assert.Equal(qr, ImageAndScriptTests.ReadQr(png));
            }
        }
    }
}
