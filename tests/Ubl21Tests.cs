/*
 * Builds UBL 2.1 documents (an invoice, a despatch advice and a credit note) and checks their
 * serialized form. Reading each one back and serializing again must give the same text, and the
 * results are then fed to CDPParser21. The helpers put the cts header first and add the sac totals
 * only when totals are given. They identify parties by PartyIdentification with a schemeID and
 * build PEN amounts through one generic method. Invoice() returns a new document on each call, so
 * each test starts from its own object.
 */
using System;
using System.Linq;
using Common;
using Common.Entities.UBL;
using Common.Support;
using FEPE.Core;
using UBL21;
using Xunit;

namespace Garreren.Tests
{
    public class Ubl21Tests
    {
        static readonly DateTime Day = new DateTime(2024, 1, 2);

        /// <summary>
        /// The cts header always comes first. The sac extension with the totals is appended only
        /// when at least one total is passed, so the despatch advice gets a single extension.
        /// </summary>
        static UBLExtensionType[] Extensions(params AdditionalMonetaryTotalType[] totals)
        {
            // Copies 2 becomes NumeroCopiasImpresion 2 in the parser test, and PDFTemplate A4 is
            // the expected template for the credit note, which has no Note.
            var docInfo = new AdditionalDocumentInformation { Header = new AdditionalDocumentInformationHeader { isCancel = "0", PDFTemplate = "A4", Copies = "2" } };
            var list = new[] { new UBLExtensionType { ExtensionContent = ClassSerializer.SerializeWithNameSpace(docInfo, typeof(AdditionalDocumentInformation), "cts", Constantes.UBL_NS_GARREREN_AGGREGATE_COMPONENTS).DocumentElement } };
            if (totals.Length == 0) return list;
            var info = new AdditionalInformationType1 { AdditionalMonetaryTotal = totals };
            return list.Concat(new[] { new UBLExtensionType { ExtensionContent = ClassSerializer.SerializeWithNameSpace(info, typeof(AdditionalInformationType1), "sac", Constantes.UBL_NS_SUNAT_AGGREGATE_COMPONENTS).DocumentElement } }).ToArray();
        }

        /// <summary>
        /// Works for any amount type with a parameterless constructor and fixes the currency to
        /// PEN.
        /// </summary>
        static T Pen<T>(decimal value) where T : AmountType, new() => new T { Value = value, currencyID = CurrencyCodeContentType.PEN };

        /// <summary>
        /// The identifier goes in PartyIdentification with schemeID 6 and the name in
        /// PartyLegalEntity; the hash reads TipoDocumentoReceptor 6 and NumeroDocumentoReceptor
        /// from the customer's party.
        /// </summary>
        static PartyType Party(string ruc, string name) => new PartyType
        {
            PartyIdentification = new[] { new PartyIdentificationType { ID = new IDType { Value = ruc, schemeID = "6" } } },
            PartyLegalEntity = new[] { new PartyLegalEntityType { RegistrationName = new RegistrationNameType { Value = name } } },
        };

        /// <summary>
        /// The taxable base goes on the subtotal only. With Igv(100.00m, 18.00m) the parser test
        /// expects TotalIGV 100.00, TaxTotalIGV 18.00 and a hash IGV of 18.00.
        /// </summary>
        static TaxTotalType[] Igv(decimal taxable, decimal amount) => new[]
        {
            new TaxTotalType
            {
                TaxAmount = Pen<TaxAmountType>(amount),
                TaxSubtotal = new[] { new TaxSubtotalType
                {
                    TaxableAmount = Pen<TaxableAmountType>(taxable), TaxAmount = Pen<TaxAmountType>(amount),
                    TaxCategory = new TaxCategoryType { TaxScheme = new TaxSchemeType { ID = new IDType { Value = "1000" }, Name = new NameType1 { Value = "IGV" }, TaxTypeCode = new TaxTypeCodeType { Value = "VAT" } } },
                } },
            }
        };

        /// <summary>
        /// Besides the declaration and root, this checks the default namespace for the given suffix
        /// and that the cts header is the first extension. The read-back object must then serialize
        /// to the same text before it is returned.
        /// </summary>
        static T RoundTrip<T>(T doc, string root, string ns)
        {
            var xml = UBLSerializer.Serialize(doc, typeof(T));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?><" + root + " ", xml);
            Assert.Contains("xmlns=\"urn:oasis:names:specification:ubl:schema:xsd:" + ns + "\"", xml);
            Assert.Contains("<ext:UBLExtensions><ext:UBLExtension><ext:ExtensionContent><cts:AdditionalDocumentInformation", xml);
            var back = (T)ClassSerializer.UnSerialize(xml, typeof(T));
            Assert.Equal(xml, UBLSerializer.Serialize(back, typeof(T)));
            return back;
        }

        /// <summary>
        /// The allowance charge is self-consistent: factor 0.02 on the base 118.00 gives 2.36. The
        /// parser returns these three values as Factor, BaseImponible and PerVentaInterna.
        /// </summary>
        static InvoiceType Invoice() => new InvoiceType
        {
            UBLExtensions = Extensions(new AdditionalMonetaryTotalType { ID = new IDType { Value = "1001" }, PayableAmount = Pen<PayableAmountType>(100.00m) }),
            UBLVersionID = new UBLVersionIDType { Value = "2.1" },
            ID = new IDType { Value = "F001-123" },
            IssueDate = new IssueDateType { Value = Day },
            IssueTime = new IssueTimeType { Value = "10:20:30" },
            InvoiceTypeCode = new InvoiceTypeCodeType { Value = "01", listID = "0101" },
            Note = new[] { new NoteType { Value = "PXP-TICKET", languageLocaleID = "1000" } },
            Signature = new[] { new SignatureType1 { ID = new IDType { Value = "SignatureSP" }, DigitalSignatureAttachment = new AttachmentType { ExternalReference = new ExternalReferenceType { URI = new URIType { Value = "#SignatureSP" } } } } },
            AccountingSupplierParty = new SupplierPartyType { Party = Party("20123456789", "EMISOR SAC") },
            AccountingCustomerParty = new CustomerPartyType { Party = Party("20987654321", "CLIENTE SAC") },
            AllowanceCharge = new[] { new AllowanceChargeType { ChargeIndicator = new ChargeIndicatorType { Value = true }, AllowanceChargeReasonCode = new AllowanceChargeReasonCodeType1 { Value = "51" }, MultiplierFactorNumeric = new MultiplierFactorNumericType { Value = 0.02m }, Amount = Pen<AmountType1>(2.36m), BaseAmount = Pen<BaseAmountType>(118.00m) } },
            TaxTotal = Igv(100.00m, 18.00m),
            LegalMonetaryTotal = new MonetaryTotalType { PayableAmount = Pen<PayableAmountType>(118.00m) },
            InvoiceLine = new[] { new InvoiceLineType { ID = new IDType { Value = "1" }, InvoicedQuantity = new InvoicedQuantityType { Value = 2m, unitCode = (UnitCodeContentType)885, unitCodeSpecified = true }, LineExtensionAmount = Pen<LineExtensionAmountType>(100.00m) } },
        };

        [Fact]
        public void InvoiceAndDespatchAdviceSerializeWithUbl21PrefixesAndReadBack()
        {
            // The invoice is serialized inside RoundTrip and once more from the object read back,
            // and the checks below run on that second text.
            var xml = UBLSerializer.Serialize(RoundTrip(Invoice(), "Invoice", "Invoice-2"), typeof(InvoiceType));
            // With a total given, the sac extension follows the cts header.
            Assert.Contains("<sac:AdditionalInformation xmlns:sac=", xml);
            // IssueTime keeps its string value, and listID and languageLocaleID are written as
            // attributes.
            Assert.Contains("<cbc:UBLVersionID>2.1</cbc:UBLVersionID><cbc:ID>F001-123</cbc:ID><cbc:IssueDate>2024-01-02</cbc:IssueDate><cbc:IssueTime>10:20:30</cbc:IssueTime><cbc:InvoiceTypeCode listID=\"0101\">01</cbc:InvoiceTypeCode><cbc:Note languageLocaleID=\"1000\">PXP-TICKET</cbc:Note>", xml);
            // The signature reference sits between the note and the supplier party, and its URI
            // points at #SignatureSP.
            Assert.Contains("<cac:Signature><cbc:ID>SignatureSP</cbc:ID><cac:DigitalSignatureAttachment><cac:ExternalReference><cbc:URI>#SignatureSP</cbc:URI></cac:ExternalReference></cac:DigitalSignatureAttachment></cac:Signature><cac:AccountingSupplierParty>", xml);
            // The boolean is written as true and the factor as 0.02.
            Assert.Contains("<cbc:ChargeIndicator>true</cbc:ChargeIndicator><cbc:AllowanceChargeReasonCode>51</cbc:AllowanceChargeReasonCode><cbc:MultiplierFactorNumeric>0.02</cbc:MultiplierFactorNumeric>", xml);
            Assert.Contains("<cac:LegalMonetaryTotal><cbc:PayableAmount currencyID=\"PEN\">118.00</cbc:PayableAmount></cac:LegalMonetaryTotal><cac:InvoiceLine><cbc:ID>1</cbc:ID><cbc:InvoicedQuantity unitCode=\"NIU\">2</cbc:InvoicedQuantity>", xml);

            // No totals are given, so only the cts header extension is written.
            var despatch = new DespatchAdviceType
            {
                UBLExtensions = Extensions(),
                UBLVersionID = new UBLVersionIDType { Value = "2.1" },
                ID = new IDType { Value = "T001-9" },
                IssueDate = new IssueDateType { Value = Day },
                DespatchAdviceTypeCode = new DespatchAdviceTypeCodeType { Value = "09" },
                DespatchSupplierParty = new SupplierPartyType { Party = Party("20123456789", "EMISOR SAC") },
                DeliveryCustomerParty = new CustomerPartyType { Party = Party("20987654321", "CLIENTE SAC") },
                Shipment = new ShipmentType
                {
                    ID = new IDType { Value = "1" },
                    HandlingCode = new HandlingCodeType { Value = "01" },
                    GrossWeightMeasure = new GrossWeightMeasureType { Value = 10.5m, unitCode = UnitCodeContentType.KGM },
                    ShipmentStage = new[] { new ShipmentStageType { TransportModeCode = new TransportModeCodeType1 { Value = "01" }, TransitPeriod = new PeriodType { StartDate = new StartDateType { Value = Day } } } },
                    Delivery = new DeliveryType { DeliveryAddress = new AddressType { ID = new IDType { Value = "150101" }, AddressLine = new[] { new AddressLineType { Line = new LineType { Value = "AV. LIMA 123" } } } } },
                    OriginAddress = new AddressType { ID = new IDType { Value = "150102" } },
                },
                DespatchLine = new[] { new DespatchLineType { ID = new IDType { Value = "1" }, DeliveredQuantity = new DeliveredQuantityType { Value = 3m, unitCode = UnitCodeContentType.NIU, unitCodeSpecified = true }, OrderLineReference = new[] { new OrderLineReferenceType { LineID = new LineIDType { Value = "1" } } }, Item = new ItemType { Description = new[] { new DescriptionType { Value = "CAJA" } } } } },
            };
            // RoundTrip returns the read-back despatch, which is serialized again below for the
            // content checks.
            var back = RoundTrip(despatch, "DespatchAdvice", "DespatchAdvice-2");
            xml = UBLSerializer.Serialize(back, typeof(DespatchAdviceType));
            Assert.Contains("<cbc:IssueDate>2024-01-02</cbc:IssueDate><cbc:DespatchAdviceTypeCode>09</cbc:DespatchAdviceTypeCode><cac:DespatchSupplierParty>", xml);
            // The weight keeps 10.5 with its KGM unit, and the transit start date uses the
            // yyyy-MM-dd form.
            Assert.Contains("<cac:Shipment><cbc:ID>1</cbc:ID><cbc:HandlingCode>01</cbc:HandlingCode><cbc:GrossWeightMeasure unitCode=\"KGM\">10.5</cbc:GrossWeightMeasure><cac:ShipmentStage><cbc:TransportModeCode>01</cbc:TransportModeCode><cac:TransitPeriod><cbc:StartDate>2024-01-02</cbc:StartDate>", xml);
            Assert.Contains("</cac:Delivery><cac:OriginAddress><cbc:ID>150102</cbc:ID></cac:OriginAddress></cac:Shipment><cac:DespatchLine><cbc:ID>1</cbc:ID><cbc:DeliveredQuantity unitCode=\"NIU\">3</cbc:DeliveredQuantity><cac:OrderLineReference><cbc:LineID>1</cbc:LineID></cac:OrderLineReference><cac:Item><cbc:Description>CAJA</cbc:Description></cac:Item></cac:DespatchLine>", xml);
            // The address line survives reading back as well as serialization.
            Assert.Equal("AV. LIMA 123", back.Shipment.Delivery.DeliveryAddress.AddressLine[0].Line.Value);
        }

        [Fact]
        public void CdpParser21ReadsRegisterDataTotalsAndHashOfInvoiceAndCreditNote()
        {
            var parser = new CDPParser21();
            var invoice = RoundTrip(Invoice(), "Invoice", "Invoice-2");
            // F001-123 splits into Serie F001 and Numero 123, and CodPlantillaPDF is TICKET from
            // the Note PXP-TICKET.
            var cdp = parser.GetCDPToInvoice(invoice);
            Assert.Equal(("01", "20123456789", "F001", "123", 118.00m, "CLIENTE SAC", "TICKET", 2), (cdp.IdTipoComprobante, cdp.RUCemisor, cdp.Serie, cdp.Numero, cdp.Total, cdp.RazonSocialReceptor, cdp.CodPlantillaPDF, cdp.NumeroCopiasImpresion));
            var totals = parser.GetCDPTotalesToInvoice(invoice);
            Assert.Equal((100.00m, 18.00m, 100.00m, "PEN", 2.36m, 118.00m, 0.02m), (totals.TotalIGV, totals.TaxTotalIGV, totals.TotalGravado, totals.MonedaImpuesto, totals.PerVentaInterna, totals.BaseImponible, totals.Factor));
            var hash = parser.GetHash(cdp, totals);
            // Unlike the UBL 2.0 test, the nine fields are joined with no trailing separator.
            Assert.Equal("20123456789|01|F001|123|18.00|118.00|2024-01-02|6|20987654321", string.Join("|", hash.RUCEmisor, hash.TipoComprobante, hash.Numero_serie, hash.Numero_correlativo, hash.IGV, hash.Total, hash.FechaEmision, hash.TipoDocumentoReceptor, hash.NumeroDocumentoReceptor));

            // The credit note references F001-123 with document type 01 and carries the 1001 total
            // of 50.00.
            var creditNote = RoundTrip(new CreditNoteType
            {
                UBLExtensions = Extensions(new AdditionalMonetaryTotalType { ID = new IDType { Value = "1001" }, PayableAmount = Pen<PayableAmountType>(50.00m) }),
                UBLVersionID = new UBLVersionIDType { Value = "2.1" },
                ID = new IDType { Value = "FC01-7" },
                IssueDate = new IssueDateType { Value = Day },
                DiscrepancyResponse = new[] { new ResponseType { ReferenceID = new ReferenceIDType { Value = "F001-123" }, ResponseCode = new ResponseCodeType { Value = "01" } } },
                BillingReference = new[] { new BillingReferenceType { InvoiceDocumentReference = new DocumentReferenceType { ID = new IDType { Value = "F001-123" }, DocumentTypeCode = new DocumentTypeCodeType { Value = "01" } } } },
                AccountingSupplierParty = new SupplierPartyType { Party = Party("20123456789", "EMISOR SAC") },
                AccountingCustomerParty = new CustomerPartyType { Party = Party("20987654321", "CLIENTE SAC") },
                TaxTotal = Igv(50.00m, 9.00m),
                LegalMonetaryTotal = new MonetaryTotalType { PayableAmount = Pen<PayableAmountType>(59.00m) },
                CreditNoteLine = new[] { new CreditNoteLineType { ID = new IDType { Value = "1" }, CreditedQuantity = new CreditedQuantityType { Value = 1m, unitCode = UnitCodeContentType.NIU, unitCodeSpecified = true } } },
            }, "CreditNote", "CreditNote-2");
            cdp = parser.GetCDPToCreditNote(creditNote);
            // 07 is expected as the type even though the note sets none. TipoDocReferencia is the
            // referenced 01, and the template is the header's A4.
            Assert.Equal(("07", "FC01", "7", 59.00m, "01", "A4"), (cdp.IdTipoComprobante, cdp.Serie, cdp.Numero, cdp.Total, cdp.TipoDocReferencia, cdp.CodPlantillaPDF));
            // The reference F001-123 becomes Serie F001 and the long 123, while its 01 type comes
            // back as Type 1.
            Assert.Equal(("1", "F001", 123L), (cdp.DocumentosReferencia[0].Type, cdp.DocumentosReferencia[0].Serie, cdp.DocumentosReferencia[0].Number));
            totals = parser.GetCDPTotalesToCreditNote(creditNote);
            hash = parser.GetHash(cdp, totals);
            // The receptor number is the customer's identifier, and TotalGravado is the 50.00 of
            // the 1001 total.
            Assert.Equal(("07", "9.00", "59.00", "2024-01-02", "20987654321", 50.00m), (hash.TipoComprobante, hash.IGV, hash.Total, hash.FechaEmision, hash.NumeroDocumentoReceptor, totals.TotalGravado));
        }
    }
}
