/*
 * Tests finding a RUC's signing certificate through the configuration singleton and loading it
 * with CertificateManager. One RUC reads a .pfx file with its password; another takes the
 * certificate by thumbprint from the personal store. Both must end at the same certificate, with
 * its private key. The store test imports the .pfx with certmgr and removes both the certificate
 * and its key container in a finally block. Further tests cover an unknown RUC, a missing file, a
 * wrong password, an unknown thumbprint, a configuration without the section, and the section
 * handler parsing entries directly.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Garreren.FEPE.PreSC.Configuration;
using Garreren.FEPE.PreSC.Core;
using Garreren.FEPE.PreSC.Exceptions;
using Xunit;

namespace Garreren.Tests
{
    // The signing certificate of a RUC, from the "Certificados" section of tests/App.config.
    public class CertificateTests
    {
        /// <summary>
        /// Both lookup modes must yield a certificate with this thumbprint, because the same .pfx
        /// backs both.
        /// </summary>
        const string Thumbprint = "379CA781C44B41BD5ABE69BA71E47C6514EB3BE9";

        [Fact]
        public void FileModeRucGivesTheCertificateFromItsPfx()
        {
            // In App.config, RUC 20100000001 is set to file mode.
            var config = ConfigurationManagerSglton.GetConfigurationManager().GetCertificateBySenderRuc("20100000001");
            Assert.True(config.IsCertificateFromFile);

            // The path-and-password overload is the file mode; the certificate must come with its
            // private key.
            var cert = CertificateManager.GetCertificateManager(config.CertificatePath, config.CertificatePwd).GetCertificate();
            Assert.Equal(Thumbprint, cert.Thumbprint);
            Assert.True(cert.HasPrivateKey);
        }

        [Fact]
        public void StoreModeRucGivesTheCertificateWithItsKeyFromThePersonalStore()
        {
            // The .pfx is copied beside the test binaries; the same file is used again in the
            // cleanup to match the store entry.
            var pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Certificados", "firma-prueba.pfx");
            // Mono's X509Store.Add keeps no private key; its certmgr tool imports the .pfx with the key.
            var certmgr = Process.Start(new ProcessStartInfo("certmgr", "-add -c -p prueba123 My \"" + pfx + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading the redirected output to its end before waiting keeps certmgr from blocking
            // on a full pipe.
            certmgr.StandardOutput.ReadToEnd();
            certmgr.WaitForExit();
            // The assertions sit inside try so the store and key cleanup runs even when one of
            // them fails.
            try
            {
                // In App.config, RUC 20100000002 is set to store mode, and its thumbprint is taken
                // from there.
                var config = ConfigurationManagerSglton.GetConfigurationManager().GetCertificateBySenderRuc("20100000002");
                Assert.False(config.IsCertificateFromFile);

                var cert = CertificateManager.GetCertificateManager(config.Thumbprint).GetCertificate();
                Assert.Equal(Thumbprint, cert.Thumbprint);
                Assert.True(cert.HasPrivateKey);
            }
            finally
            {
                // Removes the imported certificate from the current user's personal store, matched
                // by a certificate loaded from the same .pfx, so a later run starts without it.
                var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(new X509Certificate2(pfx, "prueba123"));
                store.Close();
                // Mono keeps the key apart, in a key container named by the certificate's hash
                // (the "Unique Hash" that certmgr -list shows).
                using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = "3FB01C908AE27EB5F3C332ABE19E0F6699806443C2B84682848374F629C45990" }))
                {
                    // With PersistKeyInCsp turned off, Clear deletes the key container instead of
                    // leaving it behind.
                    key.PersistKeyInCsp = false;
                    key.Clear();
                }
            }
        }

        [Fact]
        public void UnknownRucMissingFileWrongPasswordAndUnknownThumbprintFail()
        {
            // A RUC with no entry fails at lookup, and the message names the RUC.
            var e = Assert.Throws<CertificateException>(() => ConfigurationManagerSglton.GetConfigurationManager().GetCertificateBySenderRuc("20999999999"));
            Assert.Equal("No se encontró configurado un certificado para el RUC 20999999999", e.Message);

            // A random name in the temp folder, so the file surely does not exist.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pfx");
            e = Assert.Throws<CertificateException>(() => CertificateManager.GetCertificateManager(missing, "prueba123"));
            // For a missing file, the wrapper carries its inner exception's message unchanged.
            Assert.Equal(e.InnerException.Message, e.Message);

            // A wrong password surfaces as a CryptographicException wrapped in
            // CertificateException.
            e = Assert.Throws<CertificateException>(() => CertificateManager.GetCertificateManager("Data/Certificados/firma-prueba.pfx", "otra"));
            Assert.IsAssignableFrom<CryptographicException>(e.InnerException);

            // A thumbprint with no match in the store fails at construction, and the message
            // repeats the thumbprint that was asked for.
            e = Assert.Throws<CertificateException>(() => CertificateManager.GetCertificateManager("0000000000000000000000000000000000000000"));
            Assert.Contains("0000000000000000000000000000000000000000", e.Message);
        }

        [Fact]
        public void MissingSectionIsReportedOnLookup()
        {
            // The section is read once per process, so the lookup runs in an AppDomain with a config without it.
            var configFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            // A configuration file with no Certificados section at all.
            File.WriteAllText(configFile, "<configuration/>");
            // The new domain resolves assemblies from the same base directory but reads its own
            // configuration file, so its singleton loads the empty one.
            var domain = AppDomain.CreateDomain("sin-certificados", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                // The static callback runs inside the other domain and passes the message back
                // through domain data; if nothing is thrown there, GetData gives null and the
                // assertion fails.
                domain.DoCallBack(LookUpInThisDomain);
                Assert.Equal("No se encontró configurado ningún certificado", domain.GetData("error"));
            }
            finally
            {
                // Mono's AppDomain.Unload can crash the runtime while other tests run: the domain ends with the process.
                File.Delete(configFile);
            }
        }

        /// <summary>
        /// Runs inside the new domain and stores only a CertificateException's message, under the
        /// key "error".
        /// </summary>
        static void LookUpInThisDomain()
        {
            try { ConfigurationManagerSglton.GetConfigurationManager().GetCertificateBySenderRuc("20100000001"); }
            catch (CertificateException e) { AppDomain.CurrentDomain.SetData("error", e.Message); }
        }

        [Fact]
        public void SectionHandlerReadsTheModeAndRefusesAnEntryWithoutItsElements()
        {
            // The handler is fed an XmlNode directly, with null parent and context, bypassing the
            // configuration system.
            var doc = new XmlDocument();
            doc.LoadXml("<Certificados><Certificado><RUC>1</RUC><DesdeArchivo>si</DesdeArchivo><RutaArchivo>a.pfx</RutaArchivo><Clave>c</Clave></Certificado>"
                + "<Certificado><RUC>2</RUC><Huella>AB</Huella></Certificado></Certificados>");
            // The handler returns an object that must be cast to the Configuration type to read
            // its entries.
            var list = ((Garreren.FEPE.PreSC.Configuration.Configuration)new CertificateSectionHandler().Create(null, null, doc.DocumentElement)).GetCertificatesConfiguration();
            // DesdeArchivo "si" with RutaArchivo gives file mode; an entry with only Huella gives
            // store mode with that thumbprint.
            Assert.True(list[0].IsCertificateFromFile);
            Assert.Equal("a.pfx", list[0].CertificatePath);
            Assert.False(list[1].IsCertificateFromFile);
            Assert.Equal("AB", list[1].Thumbprint);

            // An entry with DesdeArchivo and Clave but no RutaArchivo is refused while the section
            // is read, not later at lookup.
            doc.LoadXml("<Certificados><Certificado><RUC>3</RUC><DesdeArchivo>SI</DesdeArchivo><Clave>c</Clave></Certificado></Certificados>");
            var e = Assert.Throws<ConfigurationException>(() => new CertificateSectionHandler().Create(null, null, doc.DocumentElement));
            Assert.StartsWith("Falta información en la configuración del certificado", e.Message);
        }
    }
}
