/*
 * Runs GeneratorCdp21 through the harness of FlatPipelineTests. A Generator is built from the
 * library's settings plus overrides, and Host21 calls generator methods by name with flat text or
 * with a builder of a typed document. The written XML is reloaded, its signature verified, and its
 * UBL version and mapped values checked. Typed 2.1 documents are built here with the Set and Guia
 * helpers imported from PlanoStandardTests. Tests cover each document kind, despatch advices,
 * typed documents, 2.0 retentions, debit-note references, optional and repeated records,
 * withholding records, refused types, and the 2.0 layout mapped into 2.1.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Common.Entities;
using FEPE.Core;
using Garreren.FEPE.PreSC.Core;
using Garreren.FEPE.PreSC.Entities.PlanoStandard;
using Xunit;
using D21 = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21;
using S21 = Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21;
using static Garreren.Tests.PlanoStandardTests;

namespace Garreren.Tests
{
    // Flat ERP text in the layout of the Documents21 documents (CAB|..., EMI|...) -> signed UBL 2.1 through
    // GeneratorCdp21, with the appSettings of the library's Data/GeneratorCdp21.config.
    public class FlatPipeline21Tests
    {
        /// <summary>
        /// The test binaries' folder, where Data/Samples, Data/Mapas and the config are copied.
        /// </summary>
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        static string Sample(string name) => File.ReadAllText(Path.Combine(Bin, "Data", "Samples", name));

        /// <summary>
        /// Each add element of the config becomes key=value, except Directorio_XML_Salida, so the
        /// file's output folder is not passed on. The extra settings follow those of the file.
        /// </summary>
        internal static FlatPipelineTests.Generator Generator21(params string[] settings) => new FlatPipelineTests.Generator(
            XDocument.Load(Path.Combine(Bin, "Data", "GeneratorCdp21.config")).Root.Elements("add")
                .Where(a => (string)a.Attribute("key") != "Directorio_XML_Salida")
                .Select(a => a.Attribute("key").Value + "=" + a.Attribute("value").Value).Concat(settings).ToArray());

        /// <summary>FlatPipelineTests.Host for GeneratorCdp21: arg is the flat text or a builder of the typed document.</summary>
        public sealed class Host21 : FlatPipelineTests.Host
        {
            /// <summary>
            /// The base host calls its methods on this generator.
            /// </summary>
            protected override object NewGenerator() => new GeneratorCdp21();
        }

        /// <summary>
        /// Fills the parts every typed document shares: header, emitter, receiver, legend and total
        /// tax, with 100.00 + 18.00 = 118.00. Type and issue date are set as typed values, not
        /// through Set's text.
        /// </summary>
        static T Document<T>(T d, FEPE_Document_Enums.Tipo_Documento tipo, string numero) where T : D21.FEPE_Document
        {
            d.CAB.TipoDocumento.Value = tipo;
            d.CAB.FechaEmision.Value = new DateTime(2024, 5, 20);
            Set(d.CAB, "SerieCorrelativo=" + numero, "TipoMoneda=PEN", "TotalValorVenta=100.00", "MontoTotalImpuestos=18.00",
                "ImporteTotalCargos=0.00", "ImporteTotalAPagar=118.00");
            d.AddEmisor(Set(new S21.EMI(), "RUCEmisor=20100000001", "RazonSocialEmisor=GARREREN DEMO S.A.C."));
            d.AddReceptor(Set(new S21.REC(), "IDReceptor=1", "RUCReceptor=20987654321", "TipoDocumentoReceptor=6", "NombreReceptor=CLIENTE DEMO S.A."));
            d.AddLeyenda(Set(new Leyenda(), "Codigo=1000", "Texto=CIENTO DIECIOCHO CON 00/100 SOLES"));
            d.AddImpuesto(Set(new S21.IMP(), "TotalVenta=100.00", "ImporteExplicito=18.00", "CatalogoSunat=1000", "NombreTributo=IGV", "CodigoTipoTributo=VAT"));
            return d;
        }

        /// <summary>
        /// One unit valued at 100.00, with a price of 118.00 that includes the 18.00 tax.
        /// </summary>
        static S21.ITE Item(S21.ITE ite) => Set(ite, "UnidadMedida=NIU", "CantidadUnidad=1", "ValorVenta=100.00", "DescripcionVenta=PRODUCTO DEMO",
            "ValorUnitario=100.00", "CodigoPrecio=01", "Precio=118.00");

        /// <summary>
        /// IGV of 18.00 on a base of 100.00, affectation code 10.
        /// </summary>
        static S21.IIM Igv() => Set(new S21.IIM(), "ImporteTotalTributo=18.00", "BaseImponible=100.00", "ImporteExplicitoTributar=18.00",
            "TipoAfectacionIGV=10", "CategoriaTributoSUNAT=1000", "NombreTributo=IGV");

        /// <summary>
        /// A factura F001-00000124 with 10.00 prepaid, a buyer, and one item carrying IGV, ISC and
        /// transport records (OTR, TTR, DTV), plus additional shipment data. The despatch-advice
        /// theory expects these values back, such as PrepaidAmount=10.00 and SizeTypeCode=T3S3.
        /// </summary>
        static D21.FEPE_Factura Factura()
        {
            var f = Document(new D21.FEPE_Factura(), FEPE_Document_Enums.Tipo_Documento.Factura_01, "F001-00000124");
            Set(f.CAB, "TotalAnticipos=10.00");
            f.AddAdquiriente(Set(new S21.OCA(), "NumeroDocumentoUsuario=44556677", "TipoDocumentoUsuario=1"));
            var item = new S21.ITE_Factura();
            Item(item.ITE);
            item.AddIIM(Igv());
            item.AddIIM(Set(new S21.IIM(), "ImporteTotalTributo=10.00", "BaseImponible=100.00", "ImporteExplicitoTributar=10.00",
                "PorcentajeAplicadoBaseImponible=10.00", "SistemaISC=01", "CategoriaTributoSUNAT=2000", "NombreTributo=ISC", "CodigoTipoTributo=EXC"));
            item.AddOTR(Set(new S21.OTR(), "CodigoUbigeoOrigen=150101", "DireccionOrigen=AV. LIMA 123", "CodigoUbigeoDestino=040101",
                "DireccionDestino=AV. EJERCITO 710", "DetalleViaje=CARGA GENERAL", "ValorReferencialServicio=300.00"));
            item.AddTTR(Set(new S21.TTR(), "PuntoOrigenViaje=150101", "PuntoDestinoViaje=040101", "DescripcionTramo=LIMA AREQUIPA", "IdentificadorTramo=1",
                "ValorPreliminarCargaEfectiva=150.00"));
            item.AddDTV(Set(new S21.DTV(), "ConfiguracionVehiculo=T3S3", "IDCargaUtil=01", "ValorCargaUtil=30.00"));
            f.AddItem(item);
            var ina = Set(new S21.INA(), "CodigoMotivo=01", "PesoBrutoTotal=25", "KGM=KGM", "ModalidadTransporte=01", "NumeroDocumentoTransportista=20111111111",
                "TipoDocumentoTransportista=6", "NombreTransportista=TRANSPORTES DEMO S.A.", "CodigoUbigeoLlegada=040101", "DireccionLlegada=AV. EJERCITO 710",
                "SerieNumeroReferencia=V001-00000010", "TipoCOmprobanteReferencia=31");
            // The start date is a typed value, so it is set directly, not through Set.
            ina.FechaInicioOEntrega.Value = new DateTime(2024, 5, 20);
            f.AddInformacionAdicional(ina);
            return f;
        }

        /// <summary>
        /// A credit note FC01-00000046 that references factura F001-00000124 with motive 01. Its
        /// item carries IGV and a bag tax of 0.50, which shows up as PerUnitAmount=0.50.
        /// </summary>
        static D21.FEPE_Nota Nota()
        {
            var n = Document(new D21.FEPE_Nota(), FEPE_Document_Enums.Tipo_Documento.Nota_Credito_07, "FC01-00000046");
            n.AddMotivo(Set(new S21.MOT(), "CodigoTipoNota=01", "Motivo=ANULACION DE LA OPERACION"));
            n.AddReferencia(Set(new S21.DOC(), "SerieDocumento=F001-00000124", "TipoDocumento=01"));
            var item = new S21.ITE_Nota();
            Item(item.ITE);
            item.AddIIM(Igv());
            item.AddBPI(Set(new S21.BPI(), "MontoTributoLinea=0.50", "CantidadBolsas=1", "CodigoUnidad=NIU", "MontoUnitario=0.50",
                "IdentificacionCategoria=7152", "NombreTributoi=ICBPER", "CodigoTipoAtributoi=OTH"));
            n.AddItem(item);
            return n;
        }

        // The guía of the flat-text tests, sent by the RUC that has the test certificate.
        static D21.FEPE_Guia_De_Remision Guia21()
        {
            // The sender's identity document becomes 20100000001, which matches the expected file
            // name 20100000001-09-T001-00000001.
            var guia = Guia(true);
            Set(guia.REM, "NumeroDocumentoIdentidad=20100000001");
            return guia;
        }

        /// <summary>
        /// Loads the output file by name, checks its signature with no key given, and checks that
        /// its UBLVersionID matches.
        /// </summary>
        static XmlDocument VerifiedFile(FlatPipelineTests.Generator g, string name, string version)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(g.Output, name + ".xml"));
            CDPProcessorCommon.VerifyXmlDSigC14Signature(doc, null);
            Assert.Equal(version, doc.DocumentElement.SelectSingleNode("*[local-name()='UBLVersionID']").InnerText);
            return doc;
        }

        /// <summary>
        /// The third value is the expected proof text,
        /// RUC|type|series|number|tax|total|date|receiver document type|receiver number|. Each
        /// mapped entry is "path=value", checked in the signed file.
        /// </summary>
        [Theory]
        [InlineData("Invoice", "factura21.txt", "20100000001|01|F001|00000123|18.00|118.00|2024-05-10|6|20987654321|",
            "TaxInclusiveAmount=118.00", "ChargeTotalAmount=0.00", "InvoiceTypeCode/@listID=1001", "OrderReference/ID=OC-0045", "isCancel=0",
            "TaxAuthorityResolutionNumber=034-005-0005315", "PDFTemplate=PL01", "Printer=IMP01", "Copies=2", "RegistrationAddress/District=LIMA",
            "RegistrationAddress/CitySubdivisionName=CERCADO", "AddressTypeCode=0001", "RegistrationAddress/ID=150122", "AddressLine/Line=AV. LARCO 345",
            "ElectronicMail=compras@cliente.pe", "DespatchDocumentReference/ID=T001-00000001", "AdditionalDocumentReference/DocumentDescription=CONTRATO",
            "PaymentTerms/PaymentMeansID=Cuota001", "AdditionalProperty/ID=FDPC", "StandardItemIdentification/ID/@schemeID=GTIN-13",
            "AdditionalItemProperty/NameCode=7000", "PayeeFinancialAccount/ID=00-000-123456", "PaymentTerms/PaymentMeansID=037")]
        [InlineData("Invoice", "boleta21.txt", "20100000001|03|B001|00000045|9.00|59.00|2024-05-11|1|12345678|",
            "AllowanceTotalAmount=5.00", "PayableRoundingAmount=0.00", "InvoiceTypeCode/@listID=0101", "PaymentTerms/ID=CONTADO",
            "AllowanceCharge/AllowanceChargeReasonCode=02", "AllowanceCharge/AllowanceChargeReason=DESCUENTO POR PROMOCION", "DiscountCharge/Percent=10.00",
            "PerUnitAmount=0.50", "DeliveryAddress/District=YANAHUARA")]
        [InlineData("Note", "nota_credito21.txt", "20100000001|07|FC01|00000045|9.00|59.00|2024-05-12|6|20987654321|",
            "TaxInclusiveAmount=59.00", "PDFTemplate=PL02", "OrderReference/ID=OC-0045", "AddressTypeCode=0001", "RegistrationAddress/ID=150122",
            "ElectronicMail=compras@cliente.pe", "DespatchDocumentReference/ID=T001-00000001", "AdditionalDocumentReference/DocumentDescription=CONTRATO",
            "StandardItemIdentification/ID/@schemeID=GTIN-13")]
        [InlineData("Note", "nota_debito21.txt", "20100000001|08|FD01|00000046|9.00|59.00|2024-05-12|6|20987654321|",
            "PaymentTerms/PaymentMeansID=Cuota001", "AdditionalItemProperty/Value=ABC-123", "PaymentMeans/ID=Detraccion", "PaymentTerms/PaymentPercent=4.00")]
        public void EachKindGivesDigestCodesImagesAndAVerifiedSignedFile(string kind, string sample, string fields, params string[] mapped)
        {
            using (var g = Generator21())
            {
                var host = g.Create<Host21>();
                string text = Sample(sample);
                // AssertProofs gets a delegate that calls any generator method by name on the
                // sample text.
                var doc = FlatPipelineTests.AssertProofs(method => host.Call(method, text), g.Output, kind, fields);
                Assert.Equal("2.1", doc.DocumentElement.SelectSingleNode("*[local-name()='UBLVersionID']").InnerText);
                FlatPipelineTests.AssertMapped(doc, mapped);
            }
        }

        /// <summary>
        /// The input is either a sample file name ending in .txt or the name of a builder: Factura,
        /// Nota, or anything else for Guia21. The file is RUC-type-series-number.
        /// </summary>
        [Theory]
        [InlineData("GetHashForDespatchAdviceCdp", "guia_remision21.txt", "20100000001-09-T001-00000001", "2.1",
            "PDFTemplate=PL03", "Printer=IMP02", "Copies=1", "OrderReference/OrderTypeCode/@name=FACTURA", "AdditionalDocumentReference/ID=118-2024-10-000123",
            "District=LIMA", "ElectronicMail=compras@cliente.pe", "SellerSupplierParty/CustomerAssignedAccountID=20555555551", "SplitConsignmentIndicator=false",
            "TotalTransportHandlingUnitQuantity=3", "TransitPeriod/StartDate=2024-05-16", "FirstArrivalPortLocation/ID=CLL", "TransportEquipment/ID=DEF456",
            "TransportHandlingUnit/ID=MSCU1234567", "ItemClassificationCode=10191509")]
        [InlineData("GetHashForDespatchAdviceCdp", "Guia", "20100000001-09-T001-00000001", "2.1")]
        [InlineData("GetHashForInvoiceCdp", "Factura", "20100000001-01-F001-00000124", "2.1",
            "PrepaidAmount=10.00", "BuyerCustomerParty/Party/PartyIdentification/ID=44556677", "TierRange=01", "Despatch/Instructions=CARGA GENERAL",
            "DeliveryTerms/Amount=300.00", "Consignment/CarrierServiceInstructions=LIMA AREQUIPA", "SizeTypeCode=T3S3",
            "CarrierParty/PartyLegalEntity/RegistrationName=TRANSPORTES DEMO S.A.", "AdditionalDocumentReference/ID=V001-00000010")]
        [InlineData("GetHashForNoteCdp", "Nota", "20100000001-07-FC01-00000046", "2.1", "PerUnitAmount=0.50")]
        // Retentions stay UBL 2.0, with the 2.0 map and scheme.
        [InlineData("GetHashForRetentionCdp", "retencion.txt", "20100000001-20-R001-00000001", "2.0")]
        public void TheDespatchAdviceTypedDocumentsAndRetentionsGiveTheDigestOfAVerifiedFile(string method, string input, string file, string version,
            params string[] mapped)
        {
            using (var g = Generator21())
            {
                var host = g.Create<Host21>();
                // A builder goes in as a Func<object>, so the host gets the typed document rather
                // than text.
                var digest = (string)host.Call(method, input.EndsWith(".txt") ? Sample(input)
                    : input == "Factura" ? (Func<object>)Factura : input == "Nota" ? (Func<object>)Nota : Guia21);
                var doc = VerifiedFile(g, file, version);
                // The digest returned must be the first ds:DigestValue written into the signed
                // file.
                Assert.Equal(doc.GetElementsByTagName("ds:DigestValue")[0].InnerText, digest);
                FlatPipelineTests.AssertMapped(doc, mapped);
                // A retention also yields QR text that starts with its own fields.
                if (method == "GetHashForRetentionCdp")
                    Assert.StartsWith("20100000001|20|R001|00000001|", (string)host.Call("GetStringQrCodeForRetentionCdp", Sample(input)));
            }
        }

        [Fact]
        public void OnlyAPenaltyDebitNoteGoesWithoutTheReferenceToTheInvoice()
        {
            using (var g = Generator21())
            {
                var host = g.Create<Host21>();
                // Motive 01 keeps one BillingReference to the invoice; motive 03 keeps none.
                foreach (var (code, references) in new[] { ("01", 1), ("03", 0) })
                {
                    host.Call("GetHashForNoteCdp", Sample("nota_debito21.txt").Replace("MOT|01|", "MOT|" + code + "|"));
                    Assert.Equal(references, VerifiedFile(g, "20100000001-08-FD01-00000046", "2.1").GetElementsByTagName("cac:BillingReference").Count);
                }
            }
        }

        [Fact]
        public void OptionalFieldsAndRepeatedTransportRecordsMayBeLeftOutOrAdded()
        {
            // Each variant is made by Replace on the sample text; a pattern that no longer matches
            // leaves the sample unchanged, without any error.
            string f = Sample("factura21.txt"), dtv = "DTV|T3S3|01|30.00|02|25.00|300.00|150.00|false";
            // The vehicles on the second item (two of them, one leg without its value), the first without transport data;
            // an arrival address and a leg without ubigeo, a second transport record, another participant's name only.
            foreach (var (text, mapped) in new[] {
                (f.Replace("ITE|1|", "ITE|1|NIU|1|50.00|PRODUCTO DEMO|50.00|P001||||01|59.00\nIIM|9.00|50.00|9.00|18.00|10||1000|IGV|VAT\nITE|2|")
                    .Replace("OTR|150101|AV. LIMA 123|040101|AV. EJERCITO 710|CARGA GENERAL|01|300.00|02|150.00|03|30.00||\n", "")
                    .Replace("|1|150.00|PEN", "|1||PEN").Replace(dtv, dtv + "\n" + dtv.Replace("T3S3", "C2")), "TransportEquipment/SizeTypeCode=C2"),
                (f.Replace("BGR|040101|", "BGR||").Replace("TTR|150101|", "TTR||").Replace("compras@cliente.pe|||", "compras@cliente.pe|||JUAN PEREZ")
                    .Replace("|03|30.00||", "|03|30.00||\nOTR|150101|AV. LIMA 123|040101|AV. EJERCITO 710|CARGA GENERAL|01|300.00|02|150.00|03|30.00|20111111111|6"),
                    "DeliveryAddress/CitySubdivisionName=URB. SAN LAZARO"),
                // The subcontracting indicator with the recipient, and the recipient's name alone.
                (f.Replace("AV. LIMA 123|||||V001", "AV. LIMA 123|true|44556677|1|JUAN PEREZ|V001"),
                    "DeliveryParty/MarkAttentionIndicator=true;DeliveryParty/PartyIdentification/ID=44556677;DeliveryParty//RegistrationName=JUAN PEREZ"),
                (f.Replace("AV. LIMA 123|||||V001", "AV. LIMA 123||||JUAN PEREZ|V001"), "DeliveryParty//RegistrationName=JUAN PEREZ") })
                using (var g = Generator21())
                {
                    // A fresh generator for each variant, disposed at the end of that pass.
                    g.Create<Host21>().Call("GetHashForInvoiceCdp", text);
                    // A variant's expectations are joined with ';' and split here.
                    FlatPipelineTests.AssertMapped(VerifiedFile(g, "20100000001-01-F001-00000123", "2.1"), mapped.Split(';'));
                }
        }

        [Fact]
        public void EachWithholdingAndPaymentRecordKeepsItsOwnValues()
        {
            // A map that takes two withholding records, and the currency of the payment records from the header.
            string map = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // A copy of the invoice map in the temp folder that allows two DTR records and takes
            // the payment currency from CAB.TIPO_MONEDA.
            File.WriteAllText(map, File.ReadAllText(Path.Combine(Bin, "Data", "Mapas", "Mapa_Factura_Boleta21.xml"))
                .Replace("Prefijo=\"DTR\" Nombre=\"Detraccion\" Separador=\"|\" MinOccurs=\"0\" MaxOccurs=\"1\"", "Prefijo=\"DTR\" Nombre=\"Detraccion\" Separador=\"|\" MinOccurs=\"0\" MaxOccurs=\"2\"")
                .Replace("<CampoID Prefijo=\"FDP\" Nombre=\"MONEDA\" />", "<CampoID Prefijo=\"CAB\" Nombre=\"TIPO_MONEDA\" />"));
            try
            {
                // The override points Mapa_Factura at the temp copy, after the config's own
                // settings.
                using (var g = Generator21("Mapa_Factura=" + map))
                {
                    var host = g.Create<Host21>();
                    const string dtr = "DTR|037|00-000-123456|4.72|4.00|Detraccion|001";
                    // A second DTR with another account and an amount of 2.00; each record must
                    // keep its own values.
                    host.Call("GetHashForInvoiceCdp", Sample("factura21.txt").Replace(dtr, dtr + "\nDTR|037|00-000-654321|2.00|4.00|Detraccion|001"));
                    var doc = VerifiedFile(g, "20100000001-01-F001-00000123", "2.1");
                    FlatPipelineTests.AssertMapped(doc, new[] { "PayeeFinancialAccount/ID=00-000-123456", "PayeeFinancialAccount/ID=00-000-654321", "PaymentTerms/Amount=2.00" });
                    // All four payment terms carry PEN from the header.
                    Assert.Equal(new[] { "PEN", "PEN", "PEN", "PEN" }, doc.GetElementsByTagName("cac:PaymentTerms").Cast<XmlElement>().Select(t => t["cbc:Amount"].GetAttribute("currencyID")));

                    // A withholding record without its service code adds no payment term.
                    foreach (var (method, sample, file) in new[] { ("GetHashForInvoiceCdp", "factura21.txt", "20100000001-01-F001-00000123"),
                        ("GetHashForNoteCdp", "nota_debito21.txt", "20100000001-08-FD01-00000046") })
                    {
                        // With the service code blanked, no PaymentPercent is written, but one
                        // PayeeFinancialAccount still is, for both invoices and debit notes.
                        host.Call(method, Sample(sample).Replace("DTR|037|", "DTR||"));
                        doc = VerifiedFile(g, file, "2.1");
                        Assert.Equal((0, 1), (doc.GetElementsByTagName("cbc:PaymentPercent").Count, doc.GetElementsByTagName("cac:PayeeFinancialAccount").Count));
                    }
                }
            }
            finally
            {
                // Deletes the temp map even if the generator fails.
                File.Delete(map);
            }
        }

        [Fact]
        public void RefusesATypeOfAnotherKindAndGeneratorCdpRefusesADespatchAdvice()
        {
            using (var g = Generator21())
            {
                var host = g.Create<Host21>();
                // The messages are compared whole, including the type name in front and the CRLF
                // inside.
                Assert.Equal("ValidationException: Tipo de comprobante recibido inválido para Factura/Boleta\r\n"
                    + "Los tipos de comprobantes válidos para esta carpeta son: FACTURA='01' o BOLETA='03'",
                    Assert.Throws<Exception>(() => host.Call("GetHashForInvoiceCdp", Sample("nota_credito21.txt"))).Message);
                Assert.Equal("ValidationException: Tipo de comprobante recibido inválido para Comprobante de Guías de Remisión\r\n"
                    + "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE GUIA_DE_REMISION='09'",
                    Assert.Throws<Exception>(() => host.Call("GetHashForDespatchAdviceCdp", Sample("guia_remision21.txt").Replace("|09|", "|01|"))).Message);
                // g.Call goes to GeneratorCdp, not through Host21, and that generator refuses
                // despatch advices.
                Assert.Equal("NotImplementedException: Solo se puede procesar el documento de guías de remisión con la versión UBL 2.1",
                    Assert.Throws<Exception>(() => g.Call("GetHashForDespatchAdviceCdp", Sample("guia_remision21.txt"))).Message);
                // None of the three refused calls leaves a file in the output folder.
                Assert.Empty(Directory.GetFiles(g.Output));
            }
        }

        [Fact]
        public void Ubl20TypedInvoiceGoesThroughTheMapOfItsLayout()
        {
            // The settings of GeneratorCdp21.config for invoices and notes, with the maps and schemes that read the 2.0 layout into
            // the UBL 2.1 fields; UBL 2.1 wants each item tax's taxable amount.
            static object Factura20()
            {
                // Each item's first tax gets BaseImponible=100.00; the collections count from 1.
                var f = PlanoStandardTests.Factura();
                Set(f.UNB2, "DireccionReceptor=AV. AREQUIPA 456");
                for (int i = 1; i <= f.Items.Count; i++) Set(f.Items.GetElement(i).Impuestos.GetElement(1), "BaseImponible=100.00");
                return f;
            }
            // The Generator is built directly, with only these four overrides, so the map and
            // scheme file names resolve the way the harness resolves them.
            using (var g = new FlatPipelineTests.Generator("Mapa_Factura=Mapa_Factura_Boleta20_21.xml", "Esquema_Factura=Esquema_Factura_Boleta20_21.xml",
                "Mapa_Notas=Mapa_Notas20_21.xml", "Esquema_Notas=Esquema_Notas20_21.xml"))
            {
                var host = g.Create<Host21>();
                var digest = host.Call("GetHashForInvoiceCdp", (Func<object>)Factura20);
                var doc = VerifiedFile(g, "20100000001-01-F001-00000123", "2.1");
                Assert.Equal(doc.GetElementsByTagName("ds:DigestValue")[0].InnerText, digest);
                // The receiver name comes from the 2.0 document.
                Assert.Equal("CLIENTE SA", doc.SelectSingleNode("//*[local-name()='AccountingCustomerParty']//*[local-name()='RegistrationName']").InnerText);
                // Both items of the 2.0 factura become invoice lines.
                Assert.Equal(2, doc.GetElementsByTagName("cac:InvoiceLine").Count);
                FlatPipelineTests.AssertMapped(doc, new[] { "AccountingCustomerParty/Party/PartyLegalEntity/RegistrationAddress/AddressLine/Line=AV. AREQUIPA 456" });
                // The 2.0 debit-note builder goes through the notes map into a 2.1 file.
                host.Call("GetHashForNoteCdp", (Func<object>)PlanoStandardTests.Nota);
                FlatPipelineTests.AssertMapped(VerifiedFile(g, "20100000001-08-FD01-00000007", "2.1"), new[] { "StandardItemIdentification/ID/@schemeID=GTIN-13" });
            }
        }
    }
}
