/*
 * Builds UBL 2.0 invoices, a credit note and a retention, serializes them with UBLSerializer and
 * reads them back with ClassSerializer. The results go to CDPParser for register data, totals and
 * hash fields. Shared helpers assemble the two extensions: SUNAT additional totals under sac, then
 * the document header under cts. Other helpers build parties identified by account IDs and an IGV
 * tax total. The invoice test runs the parser on both the built and the read-back object, so both
 * must give the same results. The retention test checks that a cancel flag other than 0 or 1 is
 * refused.
 */
using System;
using System.Linq;
using System.Xml;
using Common;
using Common.Entities.UBL;
using Common.Support;
using FEPE.Core;
using UBL20;
using Xunit;

namespace Garreren.Tests
{
    public class Ubl20Tests
    {
        /// <summary>
        /// This fixed issue date reappears as 2024-01-02 in the XML and in the hash date.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 1, 2);

        /// <summary>
        /// Returns the sac extension first and the cts header second. The header's isCancel comes
        /// from the caller, and its PDFTemplate is A4 for every document here.
        /// </summary>
        static UBLExtensionType[] Extensions(string isCancel, params AdditionalMonetaryTotalType[] totals)
        {
            // With no totals passed, as for the retention, AdditionalMonetaryTotal is an empty
            // array.
            var info = new AdditionalInformationType1 { AdditionalMonetaryTotal = totals };
            var docInfo = new AdditionalDocumentInformation
            {
                Header = new AdditionalDocumentInformationHeader { isCancel = isCancel, PDFTemplate = "A4", IDRecept = "20987654321" }
            };
            // The order matters: the invoice test reads the header back from index 1.
            return new[]
            {
                new UBLExtensionType { ExtensionContent = ClassSerializer.SerializeWithNameSpace(info, typeof(AdditionalInformationType1), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS).DocumentElement },
                new UBLExtensionType { ExtensionContent = ClassSerializer.SerializeWithNameSpace(docInfo, typeof(AdditionalDocumentInformation), "cts", Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS).DocumentElement },
            };
        }

        /// <summary>
        /// The invoice and credit note tests expect TotalGravado to equal the amount of the total
        /// with ID 1001, which is 100.00 and 50.
        /// </summary>
        static AdditionalMonetaryTotalType Total(string id, decimal amount) =>
            new AdditionalMonetaryTotalType { ID = new IDType { Value = id }, PayableAmount = new PayableAmountType { Value = amount, currencyID = CurrencyCodeContentType.PEN } };

        /// <summary>
        /// In this layout the supplier is known by CustomerAssignedAccountID; the parser returns
        /// 20123456789 from it as RUCemisor and RUCEmisor.
        /// </summary>
        static SupplierPartyType Supplier() => new SupplierPartyType
        {
            CustomerAssignedAccountID = new CustomerAssignedAccountIDType { Value = "20123456789" },
            AdditionalAccountID = new[] { new AdditionalAccountIDType { Value = "6" } },
        };

        /// <summary>
        /// The account ID and its code feed RucReceptor, NumeroDocumentoReceptor and
        /// TipoDocumentoReceptor (20987654321 and 6). The legal entity name becomes
        /// RazonSocialReceptor.
        /// </summary>
        static CustomerPartyType Customer() => new CustomerPartyType
        {
            CustomerAssignedAccountID = new CustomerAssignedAccountIDType { Value = "20987654321" },
            AdditionalAccountID = new[] { new AdditionalAccountIDType { Value = "6" } },
            Party = new PartyType { PartyLegalEntity = new[] { new PartyLegalEntityType { RegistrationName = new RegistrationNameType { Value = "CLIENTE SAC" } } } },
        };

        /// <summary>
        /// The same amount goes on the total and on its single subtotal, so TotalIGV and
        /// TaxTotalIGV come out equal: 18.00 for the invoice.
        /// </summary>
        static TaxTotalType[] Igv(decimal amount) => new[]
        {
            new TaxTotalType
            {
                TaxAmount = new TaxAmountType { Value = amount, currencyID = CurrencyCodeContentType.PEN },
                TaxSubtotal = new[]
                {
                    new TaxSubtotalType
                    {
                        TaxAmount = new TaxAmountType { Value = amount, currencyID = CurrencyCodeContentType.PEN },
                        TaxCategory = new TaxCategoryType { TaxScheme = new TaxSchemeType { ID = new IDType { Value = "1000" }, Name = new NameType1 { Value = "IGV" }, TaxTypeCode = new TaxTypeCodeType { Value = "VAT" } } },
                    }
                },
            }
        };

        /// <summary>
        /// Serializes, checks that the root named by the caller follows the declaration directly,
        /// and returns the object read back from that XML.
        /// </summary>
        static T RoundTrip<T>(T doc, string root)
        {
            var xml = UBLSerializer.Serialize(doc, typeof(T));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><" + root + " ", xml);
            return (T)ClassSerializer.UnSerialize(xml, typeof(T));
        }

        [Fact]
        public void InvoiceSerializesWithPrefixesAndSignContainerAndReadsBackIntoCdpTotalsAndHash()
        {
            var invoice = new InvoiceType
            {
                UBLExtensions = Extensions("0", Total("1001", 100.00m)),
                UBLVersionID = new UBLVersionIDType { Value = "2.0" },
                ID = new IDType { Value = "F001-123" },
                IssueDate = new IssueDateType { Value = Day },
                InvoiceTypeCode = new InvoiceTypeCodeType { Value = "01" },
                Note = new[] { new NoteType { Value = "PXP-TICKET" } },
                DocumentCurrencyCode = new DocumentCurrencyCodeType { Value = "PEN" },
                AccountingSupplierParty = Supplier(),
                AccountingCustomerParty = Customer(),
                TaxTotal = Igv(18.00m),
                LegalMonetaryTotal = new MonetaryTotalType { PayableAmount = new PayableAmountType { Value = 118.00m, currencyID = CurrencyCodeContentType.PEN } },
                InvoiceLine = new[] { new InvoiceLineType { ID = new IDType { Value = "1" }, InvoicedQuantity = new InvoicedQuantityType { Value = 2m, unitCode = UnitCodeContentType.NIU, unitCodeSpecified = true } } },
            };

            var xml = UBLSerializer.Serialize(invoice, typeof(InvoiceType));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><Invoice ", xml);
            Assert.Contains("xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:Invoice-2\"", xml);
            // The extensions come first, and the sac element declares its own namespace inside the
            // content.
            Assert.Contains("<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent><sac:AdditionalInformation xmlns:sac=", xml);
            Assert.Contains("<cts:Header><cts:isCancel>0</cts:isCancel>", xml);
            // Dates are written as yyyy-MM-dd, with no time part.
            Assert.Contains("<cbc:UBLVersionID>2.0</cbc:UBLVersionID><cbc:ID>F001-123</cbc:ID><cbc:IssueDate>2024-01-02</cbc:IssueDate><cbc:InvoiceTypeCode>01</cbc:InvoiceTypeCode>", xml);
            Assert.Contains("<cac:TaxTotal><cbc:TaxAmount currencyID=\"PEN\">18.00</cbc:TaxAmount>", xml);
            Assert.Contains("<cbc:InvoicedQuantity unitCode=\"NIU\">2</cbc:InvoicedQuantity>", xml);
            Assert.True(xml.IndexOf("<cac:AccountingSupplierParty>") < xml.IndexOf("<cac:TaxTotal>") && xml.IndexOf("<cac:LegalMonetaryTotal>") < xml.IndexOf("<cac:InvoiceLine>"));

            var signable = UBLSerializer.SerializeAddSignContainer(invoice, typeof(InvoiceType));
            // SerializeAddSignContainer adds a third, empty extension after the two existing ones.
            Assert.Contains("</ext:UBLExtension><ext:UBLExtension><ext:ExtensionContent></ext:ExtensionContent></ext:UBLExtension></ext:UBLExtensions>", signable);

            var back = (InvoiceType)ClassSerializer.UnSerialize(xml, typeof(InvoiceType));
            // Reserializing the read-back object must reproduce the XML character for character.
            Assert.Equal(xml, UBLSerializer.Serialize(back, typeof(InvoiceType)));
            Assert.Equal(2, back.UBLExtensions.Length);
            Assert.Equal("AdditionalDocumentInformation", back.UBLExtensions[1].ExtensionContent.LocalName);
            Assert.Equal(CurrencyCodeContentType.PEN, back.LegalMonetaryTotal.PayableAmount.currencyID);
            // The decimal keeps its two-digit scale through the round trip: 118.00, not 118.
            Assert.Equal("118.00", back.LegalMonetaryTotal.PayableAmount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(Day, back.IssueDate.Value);

            var parser = new CDPParser();
            // The built invoice and the read-back invoice must give the same parser results.
            foreach (var doc in new[] { invoice, back })
            {
                var cdp = parser.GetCDPToInvoice(doc);
                // F001-123 splits at the hyphen into Serie F001 and Numero 123, and Total is the
                // payable 118.00. With the Note PXP-TICKET, the expected CodPlantillaPDF is TICKET
                // rather than the header's A4.
                Assert.Equal(("20123456789", "F001", "123", 118.00m, "20987654321", "TICKET", "CLIENTE SAC"), (cdp.RUCemisor, cdp.Serie, cdp.Numero, cdp.Total, cdp.RucReceptor, cdp.CodPlantillaPDF, cdp.RazonSocialReceptor));
                var totals = parser.GetCDPTotalesToInvoice(doc);
                Assert.Equal((18.00m, 18.00m, 100.00m, "PEN"), (totals.TotalIGV, totals.TaxTotalIGV, totals.TotalGravado, totals.MonedaImpuesto));
                var hash = parser.GetHash(cdp, totals);
                // Amounts appear with two decimals and the date as yyyy-MM-dd. The trailing empty
                // element only adds a final separator to the joined text.
                Assert.Equal("20123456789|01|F001|123|18.00|118.00|2024-01-02|6|20987654321|", string.Join("|", hash.RUCEmisor, hash.TipoComprobante, hash.Numero_serie, hash.Numero_correlativo, hash.IGV, hash.Total, hash.FechaEmision, hash.TipoDocumentoReceptor, hash.NumeroDocumentoReceptor, ""));
            }
        }

        [Fact]
        public void SignatureAlreadyInTheInputSurvivesTheRoundTrip()
        {
            // The input already carries a signature element inside an extension, under its own ds
            // prefix.
            const string input = "<Invoice xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:Invoice-2\" xmlns:ext=\"urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2\" xmlns:cbc=\"urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2\">"
                + "<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent><ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\" Id=\"S\"><ds:SignatureValue>abc</ds:SignatureValue></ds:Signature></ext:ExtensionContent></ext:UBLExtension></ext:UBLExtensions>"
                + "<cbc:ID>F001-1</cbc:ID></Invoice>";
            var invoice = (InvoiceType)ClassSerializer.UnSerialize(input, typeof(InvoiceType));
            var doc = new XmlDocument();
            doc.LoadXml(UBLSerializer.Serialize(invoice, typeof(InvoiceType)));
            // After the round trip exactly one element matches the signature tag, and its text is
            // unchanged.
            Assert.Equal("abc", doc.GetElementsByTagName(Constantes.TAG_SIGNATURE).Cast<XmlElement>().Single().InnerText);
        }

        [Fact]
        public void CreditNoteReadsBackIntoCdpWithItsBoletaReference()
        {
            // The note sets no type code and no Note, and its payable amount is in USD while its
            // tax total stays in PEN.
            var note = RoundTrip(new CreditNoteType
            {
                UBLExtensions = Extensions("0", Total("1001", 50m)),
                ID = new IDType { Value = "BC01-7" },
                IssueDate = new IssueDateType { Value = Day },
                DiscrepancyResponse = new[] { new ResponseType { ReferenceID = new ReferenceIDType { Value = "B001-45" }, ResponseCode = new ResponseCodeType { Value = "01" } } },
                BillingReference = new[] { new BillingReferenceType { InvoiceDocumentReference = new DocumentReferenceType { ID = new IDType { Value = "B001-45" }, DocumentTypeCode = new DocumentTypeCodeType { Value = "03" } } } },
                AccountingSupplierParty = Supplier(),
                AccountingCustomerParty = Customer(),
                TaxTotal = Igv(9.00m),
                LegalMonetaryTotal = new MonetaryTotalType { PayableAmount = new PayableAmountType { Value = 59.00m, currencyID = CurrencyCodeContentType.USD } },
            }, "CreditNote");

            Assert.Equal("01", note.DiscrepancyResponse[0].ResponseCode.Value);
            Assert.Equal(CurrencyCodeContentType.USD, note.LegalMonetaryTotal.PayableAmount.currencyID);
            var parser = new CDPParser();
            var cdp = parser.GetCDPToCreditNote(note);
            // 07 is expected as IdTipoComprobante even though the note sets no type code. BC01-7
            // splits into BC01 and 7, and the template is the header's A4.
            Assert.Equal(("07", "20123456789", "BC01", "7", 59.00m, true, "A4"), (cdp.IdTipoComprobante, cdp.RUCemisor, cdp.Serie, cdp.Numero, cdp.Total, cdp.EsNotaBoleta, cdp.CodPlantillaPDF));
            Assert.Equal("03", cdp.TipoDocReferencia);
            var totals = parser.GetCDPTotalesToCreditNote(note);
            // TotalIGV is the 9.00 tax amount, and TotalGravado is the 50 of the 1001 total.
            Assert.Equal((9.00m, 50m), (totals.TotalIGV, totals.TotalGravado));
            var hash = parser.GetHash(cdp, totals);
            Assert.Equal(("07", "BC01", "7", "9.00", "59.00", "2024-01-02"), (hash.TipoComprobante, hash.Numero_serie, hash.Numero_correlativo, hash.IGV, hash.Total, hash.FechaEmision));
        }

        [Fact]
        public void RetentionReadsBackIntoCdpAndNeedsTheCancelFlag()
        {
            // A local factory lets both cancel flags be tried on an otherwise identical retention.
            RetentionType Retention(string isCancel) => new RetentionType
            {
                UBLExtensions = Extensions(isCancel),
                UBLVersionID = new UBLVersionIDType { Value = "2.0" },
                ID = new IDType { Value = "R001-45" },
                IssueDate = new IssueDateType { Value = Day },
                AgentParty = new PartyType { PartyIdentification = new[] { new PartyIdentificationType { ID = new IDType { Value = "20123456789", schemeID = "6" } } } },
                ReceiverParty = new PartyType
                {
                    PartyIdentification = new[] { new PartyIdentificationType { ID = new IDType { Value = "20987654321", schemeID = "6" } } },
                    PartyLegalEntity = new[] { new PartyLegalEntityType { RegistrationName = new RegistrationNameType { Value = "PROVEEDOR SAC" } } },
                },
                SUNATRetentionSystemCode = new IDType { Value = "01" },
                SUNATRetentionPercent = new PercentType { Value = 3.00m },
                TotalInvoiceAmount = new TotalInvoiceAmountType { Value = 30.00m, currencyID = CurrencyCodeContentType.PEN },
                SUNATTotalPaid = new AmountType1 { Value = 970.00m, currencyID = CurrencyCodeContentType.PEN },
                SUNATRetentionDocumentReference = new[] { new SUNATRetentionDocumentReferenceType { ID = new IDType { Value = "F001-9", schemeID = "01" }, IssueDate = new IssueDateType { Value = Day } } },
            };

            var xml = UBLSerializer.Serialize(Retention("1"), typeof(RetentionType));
            Assert.Contains("xmlns=\"urn:sunat:names:specification:ubl:peru:schema:xsd:Retention-1\"", xml);
            // The sac and cbc elements interleave in the order shown, and amounts keep two
            // decimals and their currency attribute.
            Assert.Contains("<sac:SUNATRetentionPercent>3.00</sac:SUNATRetentionPercent><cbc:TotalInvoiceAmount currencyID=\"PEN\">30.00</cbc:TotalInvoiceAmount><sac:SUNATTotalPaid currencyID=\"PEN\">970.00</sac:SUNATTotalPaid><sac:SUNATRetentionDocumentReference><cbc:ID schemeID=\"01\">F001-9</cbc:ID>", xml);
            var retention = (RetentionType)ClassSerializer.UnSerialize(xml, typeof(RetentionType));

            var parser = new CDPParser();
            var cdp = parser.GetCdpToRetention(retention);
            // Total is TotalInvoiceAmount 30.00, not the 970.00 paid, and with isCancel 1 the
            // expected EsBaja is true.
            Assert.Equal(("20", "20123456789", "R001", "45", 30.00m, "20987654321", "PROVEEDOR SAC", true, "A4"), (cdp.IdTipoComprobante, cdp.RUCemisor, cdp.Serie, cdp.Numero, cdp.Total, cdp.NroDocReceptor, cdp.RazonSocialReceptor, cdp.EsBaja, cdp.CodPlantillaPDF));
            // The number is left-padded to eight digits, so 45 becomes 00000045.
            Assert.Equal("R001-00000045", parser.ValidateIdCdRetention(retention));
            var hash = parser.GetHash(cdp, new Common.Entities.CDPTotales());
            // With empty totals the hash IGV reads 0.00.
            Assert.Equal(("20123456789", "R001", "45", "30.00", "0.00", "6"), (hash.RUCEmisor, hash.Numero_serie, hash.Numero_correlativo, hash.Total, hash.IGV, hash.TipoDocumentoReceptor));

            // A flag of 2 survives serialization and reading back, but makes the parser throw.
            var ex = Assert.Throws<Exception>(() => parser.GetCdpToRetention(RoundTrip(Retention("2"), "Retention")));
            Assert.StartsWith("Se está enviando un valor diferente a cero (0) o uno (1)", ex.Message);
        }
    }
}
