/*
 * Turns deserialized UBL 2.1 invoices, credit notes and debit notes, and UBL 2.0 retentions and
 * perceptions, into a CDP record (issuer, receiver, date, series, number, total and print options)
 * and a CDPTotales record of tax and monetary totals. Each GetCDP method first fills the identity
 * fields from the document. It then reads the first AdditionalDocumentInformation extension
 * through ParserCDPExtensions, and for UBL 2.1 types it lets a note containing "PXP" replace the
 * PDF template code found there. The GetCDPTotales methods classify TaxTotal subtotals first and
 * then let the AdditionalInformation extension overwrite matching totals, so the call order
 * decides which value survives. GetHash combines a CDP and a CDPTotales built here into a
 * HashSUNAT, and the class keeps no state between calls.
 */
using Common.Entities;
using Common.Entities.UBL;
using Common.Enumeradores;
using Common.Support;
using FEPE.Core.Commons.Interface;
using System;
using System.Linq;
using System.Xml;
using UBL20;
using UBL21;

using Constantes = Common.Constantes;

namespace FEPE.Core
{
    /// <summary>
    /// Holds no fields, so nothing carries over from one call to the next and every result depends
    /// only on the arguments passed in.
    /// </summary>
    public class CDPParser21 : ICDPParser21
    {
        /// <summary>
        /// Returns null for a null invoice. Inside the outer try, every exception is replaced by
        /// one generic "Falta información" exception with no inner exception, including the two
        /// specific messages thrown below, so callers see only that message for any missing
        /// element.
        /// </summary>
        public Common.Entities.CDP GetCDPToInvoice(UBL21.InvoiceType invoice)
        {
            if (invoice != null)
            {
                try
                {
                    Common.Entities.CDP cdp = new Common.Entities.CDP();
                    // The type code comes from the invoice itself. The note methods use a fixed
                    // Comprobantes value, and retentions and perceptions use a fixed CDP_TIPOS
                    // value.
                    cdp.IdTipoComprobante = invoice.InvoiceTypeCode.Value;
                    cdp.EsNotaBoleta = false;

                    // Only the first PartyIdentification is used. A missing supplier party or an
                    // empty identification list raises the issuer message, which the outer catch
                    // then turns into the generic one.
                    if (invoice.AccountingSupplierParty != null && invoice.AccountingSupplierParty.Party.PartyIdentification != null && invoice.AccountingSupplierParty.Party.PartyIdentification.Count() > 0)
                    {
                        cdp.RUCemisor = invoice.AccountingSupplierParty.Party.PartyIdentification[0].ID.Value;
                    }
                    else
                    {
                        throw new Exception("No se encontró información del RUC del emisor");
                    }

                    // Any null link or missing first element in the customer chain is reported as
                    // a receiver error. A null identification value or scheme becomes an empty
                    // string, but a null registration name is stored as null.
                    try
                    {
                        cdp.NroDocReceptor = invoice.AccountingCustomerParty.Party.PartyIdentification[0].ID.Value ?? string.Empty;
                        cdp.CodDocReceptor = invoice.AccountingCustomerParty.Party.PartyIdentification[0].ID.schemeID ?? string.Empty;

                        cdp.RazonSocialReceptor = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (Exception)
                    {
                        throw new Exception("No se encontró información correspondiente al receptor del documento");
                    }

                    cdp.FechaComprobante = invoice.IssueDate.Value;
                    // Series and number are split at the first hyphen: "F001-123" gives Serie
                    // "F001" and Numero "123", and "F001-12-3" gives "F001" and "12-3". An ID
                    // without a hyphen makes IndexOf return -1, so Substring(0, -1) throws and the
                    // generic message results.
                    string Id = invoice.ID.Value;
                    cdp.Serie = Id.Substring(0, Id.IndexOf('-'));
                    cdp.Numero = Id.Substring(Id.IndexOf('-') + 1);
                    // The total is the PayableAmount of LegalMonetaryTotal, so that element must
                    // be present or the generic message is thrown.
                    cdp.Total = invoice.LegalMonetaryTotal.PayableAmount.Value;

                    // The e-mail is optional. When any link in this chain is missing,
                    // EmailReceptor keeps whatever value a new CDP holds.
                    if (invoice.AccountingCustomerParty != null && invoice.AccountingCustomerParty.Party != null && invoice.AccountingCustomerParty.Party.Contact != null && invoice.AccountingCustomerParty.Party.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = invoice.AccountingCustomerParty.Party.Contact.ElectronicMail.Value;
                    }

                    // Starting from an empty string keeps CodPlantillaPDF non-null for the
                    // Contains check below. ParserCDPExtensions only overwrites it with a non-null
                    // value, and a matching note is non-null by the filter.
                    cdp.CodPlantillaPDF = string.Empty;

                    // Reads printer, cancel flag, reason, copies, receiver RUC and template from
                    // the first AdditionalDocumentInformation extension. A null UBLExtensions
                    // array makes its foreach throw, which ends in the generic message.
                    ParserCDPExtensions(cdp, invoice.UBLExtensions);

                    if (invoice.Note != null && invoice.Note.Length > 0)
                    {
                        // The first note whose text contains "PXP" anywhere overrides the template
                        // taken from the extension. Later matching notes are ignored.
                        var notes = invoice.Note.Where((note, index) => note.Value != null && note.Value.Contains("PXP")).ToArray();
                        if (notes.Length > 0)
                            cdp.CodPlantillaPDF = notes[0].Value;
                    }
                    // Replace removes every "PXP-" in the text, not only a leading one. Example:
                    // notes "Gracias" and "PXP-A4" give "PXP-A4" and then "A4". A note "PXP01" has
                    // no hyphen and is kept as "PXP01".
                    if (cdp.CodPlantillaPDF.Contains("PXP-"))
                        cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception ex)
                {
                    throw new Exception("Falta información para el registro del comprobante");
                }
            }
            // A null invoice yields null rather than an exception, so callers must test the
            // result.
            return null;
        }

        /// <summary>
        /// Builds the record from a UBL 2.0 retention. The document type is the retention's own
        /// (20), not that of the documents it references.
        /// </summary>
        public Common.Entities.CDP GetCdpToRetention(UBL20.RetentionType retention)
        {
            // error carries the message for the outer catch, which rethrows with it. A failure
            // that happens before error is set, such as a null AgentParty or an ID with no hyphen,
            // is rethrown with a null message, so the exception shows the framework's default
            // text.
            string error = null;
            if (retention != null)
            {
                try
                {
                    Common.Entities.CDP cdp = new Common.Entities.CDP();
                    // ToString("00") pads the enum's numeric value to two digits, so a value of 7
                    // would become "07".
                    cdp.IdTipoComprobante = ((int)Constantes.CDP_TIPOS.RETENCION).ToString("00");
                    cdp.EsNotaBoleta = false;

                    // Only a null identification array is caught here. An empty array fails at the
                    // indexer below while error is still null.
                    if (retention.AgentParty.PartyIdentification == null)
                    {
                        error = "No se encontro la información del RUC del emisor";
                        throw new Exception(error);
                    }

                    cdp.RUCemisor = retention.AgentParty.PartyIdentification[0].ID.Value;

                    try
                    {
                        // Unlike the UBL 2.1 methods, there is no empty-string fallback here, so a
                        // null number or scheme is stored as null.
                        cdp.NroDocReceptor = retention.ReceiverParty.PartyIdentification[0].ID.Value;
                        cdp.CodDocReceptor = retention.ReceiverParty.PartyIdentification[0].ID.schemeID;
                        cdp.RazonSocialReceptor = retention.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (Exception)
                    {
                        error = "No se encontró información correspondiente al receptor del documento";
                        throw new Exception(error);
                    }

                    cdp.FechaComprobante = retention.IssueDate.Value;
                    string Id = retention.ID.Value;
                    cdp.Serie = Id.Substring(0, Id.IndexOf('-'));
                    cdp.Numero = Id.Substring(Id.IndexOf('-') + 1);
                    // For retentions the total is TotalInvoiceAmount.
                    cdp.Total = retention.TotalInvoiceAmount.Value;

                    if (retention.ReceiverParty != null && retention.ReceiverParty.Contact != null && retention.ReceiverParty.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = retention.ReceiverParty.Contact.ElectronicMail.Value;
                    }

                    // Must run before the two checks below, because it sets EsBaja and MotivoBaja
                    // from the extension.
                    ParserCDPExtensions(cdp, retention.UBLExtensions);

                    // The raw isCancel text is null when there is no AdditionalDocumentInformation
                    // extension or header, and empty when the header has no isCancel. Both fail
                    // this test, so a retention must carry the extension with isCancel exactly "0"
                    // or "1". Values such as " 1" or "true" are rejected.
                    string cancel = ParserCDPIsValidData(cdp, retention.UBLExtensions);
                    if (cancel != "0" && cancel != "1")
                    {
                        error = "Se está enviando un valor diferente a cero (0) o uno (1) en el campo en cual se indica que es reversión.";
                        throw new Exception(error);
                    }
                    // EsBaja is true only for isCancel "1", so a non-empty CancelReason together
                    // with isCancel "0" is rejected.
                    if (!string.IsNullOrEmpty(cdp.MotivoBaja) && !cdp.EsBaja)
                    {
                        error = "Se está informando el motivo de la reversión pero hace falta indicar que el comprobante es una reversión.";
                        throw new Exception(error);
                    }
                    // The template set by ParserCDPExtensions is cleared here and read again by
                    // ParserCDPTemplateRES274 from the same first extension. The final value is
                    // that extension's PDFTemplate, or empty without it. Retentions get no note
                    // lookup and no "PXP-" removal.
                    cdp.CodPlantillaPDF = string.Empty;

                    ParserCDPTemplateRES274(cdp, retention.UBLExtensions);
                    return cdp;
                }
                catch (Exception)
                {
                    // The message set at the point of failure is kept, but the original exception
                    // is not attached.
                    throw new Exception(error);
                }
            }
            return null;
        }
        /// <summary>
        /// Follows the same steps as GetCdpToRetention, using the PERCEPCION type code and the
        /// perception's own agent, receiver and TotalInvoiceAmount. The
        /// AdditionalDocumentInformation extension with isCancel "0" or "1" is required here too.
        /// </summary>
        public Common.Entities.CDP GetCdpToPerception(UBL20.PerceptionType perception)
        {
            if (perception != null)
            {
                string error = null;
                try
                {
                    Common.Entities.CDP cdp = new Common.Entities.CDP();
                    cdp.IdTipoComprobante = ((int)Constantes.CDP_TIPOS.PERCEPCION).ToString("00");
                    cdp.EsNotaBoleta = false;

                    // As for retentions, only a null array is checked. An empty one fails at the
                    // indexer and is rethrown with a null message.
                    if (perception.AgentParty.PartyIdentification == null)
                    {
                        error = "No se encontro la información del RUC del emisor";
                        throw new Exception(error);
                    }

                    cdp.RUCemisor = perception.AgentParty.PartyIdentification[0].ID.Value;

                    try
                    {
                        cdp.NroDocReceptor = perception.ReceiverParty.PartyIdentification[0].ID.Value;
                        cdp.CodDocReceptor = perception.ReceiverParty.PartyIdentification[0].ID.schemeID;

                        cdp.RazonSocialReceptor = perception.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (Exception)
                    {
                        error = "No se encontró información correspondiente al receptor del documento";
                        throw new Exception(error);
                    }

                    cdp.FechaComprobante = perception.IssueDate.Value;
                    string Id = perception.ID.Value;
                    cdp.Serie = Id.Substring(0, Id.IndexOf('-'));
                    cdp.Numero = Id.Substring(Id.IndexOf('-') + 1);
                    cdp.Total = perception.TotalInvoiceAmount.Value;

                    if (perception.ReceiverParty != null && perception.ReceiverParty.Contact != null && perception.ReceiverParty.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = perception.ReceiverParty.Contact.ElectronicMail.Value;
                    }

                    ParserCDPExtensions(cdp, perception.UBLExtensions);

                    // A null or empty isCancel is rejected here as well, so a perception without
                    // the extension never returns a record.
                    string cancel = ParserCDPIsValidData(cdp, perception.UBLExtensions);
                    if (cancel != "0" && cancel != "1")
                    {
                        error = "Se está enviando un valor diferente a cero (0) o uno (1) en el campo en cual se indica que es reversión.";
                        throw new Exception(error);
                    }
                    if (!string.IsNullOrEmpty(cdp.MotivoBaja) && !cdp.EsBaja)
                    {
                        error = "Se está informando el motivo de la reversión pero hace falta indicar que el comprobante es una reversión.";
                        throw new Exception(error);
                    }
                    cdp.CodPlantillaPDF = string.Empty;

                    ParserCDPTemplateRES274(cdp, perception.UBLExtensions);
                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception(error);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null credit note. Every exception inside is replaced by the generic
        /// "Falta información" message.
        /// </summary>
        public Common.Entities.CDP GetCDPToCreditNote(UBL21.CreditNoteType creditNote)
        {
            if (creditNote != null)
            {
                try
                {
                    Common.Entities.CDP cdp = new Common.Entities.CDP();
                    // The type is fixed to NotaCredito, and the document's own type code is not
                    // read.
                    cdp.IdTipoComprobante = ((int)Comprobantes.NotaCredito).ToString("00");
                    cdp.EsNotaBoleta = false;

                    // AccountingSupplierParty, Party and the identification array are not
                    // null-checked. If any of them is missing, an exception is thrown before the
                    // issuer message and ends in the generic one. The first identification must
                    // also have an ID element.
                    if (creditNote.AccountingSupplierParty.Party.PartyIdentification.Count() > 0
                        && creditNote.AccountingSupplierParty.Party.PartyIdentification[0].ID != null)
                    {
                        cdp.RUCemisor = creditNote.AccountingSupplierParty.Party.PartyIdentification[0].ID.Value;
                    }
                    else
                    {
                        throw new Exception("No se encontró información del RUC del emisor");
                    }

                    try
                    {
                        // The ?? chain reads BuyerCustomerParty only when the accounting
                        // customer's value is null, so a missing buyer party matters only in that
                        // case. When both are null the result is an empty string. The registration
                        // name has no fallback.
                        cdp.NroDocReceptor = creditNote.AccountingCustomerParty.Party.PartyIdentification[0].ID.Value ?? creditNote.BuyerCustomerParty.Party.PartyIdentification[0].ID.Value ?? string.Empty;
                        cdp.CodDocReceptor = creditNote.AccountingCustomerParty.Party.PartyIdentification[0].ID.schemeID ?? creditNote.BuyerCustomerParty.Party.PartyIdentification[0].ID.schemeID ?? string.Empty;

                        cdp.RazonSocialReceptor = creditNote.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (Exception)
                    {
                        throw new Exception("No se encontró información correspondiente al receptor del documento");
                    }

                    cdp.FechaComprobante = creditNote.IssueDate.Value;
                    string Id = creditNote.ID.Value;
                    // Uses the same first-hyphen split as invoices. Numero is taken first, but a
                    // missing hyphen still fails at Serie.
                    cdp.Numero = Id.Substring(Id.IndexOf('-') + 1);
                    cdp.Serie = Id.Substring(0, Id.IndexOf('-'));
                    cdp.Total = creditNote.LegalMonetaryTotal.PayableAmount.Value;

                    // Every reference with an InvoiceDocumentReference overwrites
                    // TipoDocReferencia, so after the loop it holds the last reference's code even
                    // when that code is neither factura nor boleta. A non-numeric DocumentTypeCode
                    // makes int.Parse throw, which ends in the generic message.
                    if (creditNote.BillingReference != null && creditNote.BillingReference.Count() > 0)
                    {
                        foreach (var billingReference in creditNote.BillingReference)
                        {
                            if (billingReference.InvoiceDocumentReference != null)
                            {
                                cdp.TipoDocReferencia = billingReference.InvoiceDocumentReference.DocumentTypeCode.Value;
                                int intTipoDocReferencia = int.Parse(billingReference.InvoiceDocumentReference.DocumentTypeCode.Value);
                                // Only factura and boleta references are recorded, and
                                // EsNotaBoleta follows the last of them. For example, a boleta
                                // followed by a factura leaves it false.
                                if ((intTipoDocReferencia == (int)Comprobantes.Factura) || (intTipoDocReferencia == (int)Comprobantes.Boleta))
                                {
                                    cdp.EsNotaBoleta = intTipoDocReferencia == (int)Comprobantes.Boleta;
                                    // The referenced ID is split at its first hyphen, like the
                                    // note's own ID: "B001-00000045" gives series "B001" and
                                    // number 45. A number part that is not an integer leaves
                                    // iNroDocRel at 0, and the reference is still added with 0.
                                    string strSerieDocRef = billingReference.InvoiceDocumentReference.ID.Value.Substring(0, billingReference.InvoiceDocumentReference.ID.Value.IndexOf('-'));
                                    string strNumDocRef = billingReference.InvoiceDocumentReference.ID.Value.Substring(billingReference.InvoiceDocumentReference.ID.Value.IndexOf('-') + 1);
                                    int iNroDocRel = 0;
                                    int.TryParse(strNumDocRef, out iNroDocRel);
                                    cdp.AdicionarDocumentoReferencia(intTipoDocReferencia, strSerieDocRef, iNroDocRel);
                                }
                            }
                        }
                    }

                    // The template is set in this order: empty here, then the extension's
                    // PDFTemplate, then the first note containing "PXP".
                    cdp.CodPlantillaPDF = string.Empty;
                    ParserCDPExtensions(cdp, creditNote.UBLExtensions);

                    if (creditNote.Note != null && creditNote.Note.Length > 0)
                    {
                        var notes = creditNote.Note.Where((note, index) => note.Value != null && note.Value.Contains("PXP")).ToArray();
                        if (notes.Length > 0)
                            cdp.CodPlantillaPDF = notes[0].Value;
                    }

                    // The "PXP-" prefix is removed as for invoices. The template starts empty, as
                    // for invoices, when neither ParserCDPExtensions nor a note sets it.
                    if (cdp.CodPlantillaPDF.Contains("PXP-"))
                        cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception ex)
                {
                    throw new Exception("Falta información para el registro del comprobante");
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null debit note. Any exception inside becomes one generic "Falta
        /// información" exception.
        /// </summary>
        public Common.Entities.CDP GetCDPToDebitNote(UBL21.DebitNoteType debitNote)
        {
            if (debitNote != null)
            {
                string strDatoCDP = null;
                try
                {
                    Common.Entities.CDP cdp = new Common.Entities.CDP();
                    // The type is fixed to NotaDebito, just as credit notes use NotaCredito.
                    cdp.IdTipoComprobante = ((int)Comprobantes.NotaDebito).ToString("00");
                    cdp.EsNotaBoleta = false;

                    // Issuer and receiver have no separate checks here. A missing party, an empty
                    // identification list or a missing legal entity goes straight to the generic
                    // message. A null receiver number or scheme becomes an empty string.
                    cdp.RUCemisor = debitNote.AccountingSupplierParty.Party.PartyIdentification[0].ID.Value;
                    cdp.NroDocReceptor = debitNote.AccountingCustomerParty.Party.PartyIdentification[0].ID.Value ?? string.Empty;
                    cdp.CodDocReceptor = debitNote.AccountingCustomerParty.Party.PartyIdentification[0].ID.schemeID ?? string.Empty;
                    cdp.RazonSocialReceptor = debitNote.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;

                    cdp.FechaComprobante = debitNote.IssueDate.Value;
                    string Id = debitNote.ID.Value;
                    cdp.Numero = Id.Substring(Id.IndexOf('-') + 1);
                    cdp.Serie = Id.Substring(0, Id.IndexOf('-'));
                    // The debit note total comes from RequestedMonetaryTotal, not from
                    // LegalMonetaryTotal as for invoices and credit notes.
                    cdp.Total = debitNote.RequestedMonetaryTotal.PayableAmount.Value;

                    // Handles references as credit notes do: the last reference sets
                    // TipoDocReferencia, only factura and boleta references are added, and
                    // EsNotaBoleta follows the last of those.
                    if (debitNote.BillingReference != null && debitNote.BillingReference.Count() > 0)
                    {
                        foreach (var billingReference in debitNote.BillingReference)
                        {
                            if (billingReference.InvoiceDocumentReference != null)
                            {
                                cdp.TipoDocReferencia = billingReference.InvoiceDocumentReference.DocumentTypeCode.Value;
                                int intTipoDocReferencia = int.Parse(billingReference.InvoiceDocumentReference.DocumentTypeCode.Value);
                                if ((intTipoDocReferencia == (int)Comprobantes.Factura) || (intTipoDocReferencia == (int)Comprobantes.Boleta))
                                {
                                    cdp.EsNotaBoleta = intTipoDocReferencia == (int)Comprobantes.Boleta;
                                    string strSerieDocRef = billingReference.InvoiceDocumentReference.ID.Value.Substring(0, billingReference.InvoiceDocumentReference.ID.Value.IndexOf('-'));
                                    string strNumDocRef = billingReference.InvoiceDocumentReference.ID.Value.Substring(billingReference.InvoiceDocumentReference.ID.Value.IndexOf('-') + 1);
                                    int iNroDocRel = 0;
                                    int.TryParse(strNumDocRef, out iNroDocRel);
                                    cdp.AdicionarDocumentoReferencia(intTipoDocReferencia, strSerieDocRef, iNroDocRel);
                                }
                            }
                        }
                    }

                    // Follows the same template order as credit notes: empty, then the extension,
                    // then the first "PXP" note, and finally "PXP-" is removed.
                    cdp.CodPlantillaPDF = string.Empty;
                    ParserCDPExtensions(cdp, debitNote.UBLExtensions);

                    if (debitNote.Note != null && debitNote.Note.Length > 0)
                    {
                        var notes = debitNote.Note.Where((note, index) => note.Value != null && note.Value.Contains("PXP")).ToArray();
                        if (notes.Length > 0)
                            cdp.CodPlantillaPDF = notes[0].Value;
                    }

                    if (cdp.CodPlantillaPDF.Contains("PXP-"))
                        cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception ex)
                {
                    throw new Exception("Falta información para el registro del comprobante: " + strDatoCDP);
                }
            }
            return null;
        }

        /// <summary>
        /// The three string fields are reset first, so a document without the extension gets empty
        /// strings rather than null. In that case EsBaja, NumeroCopiasImpresion and CodPlantillaPDF
        /// keep their current values.
        /// </summary>
        private void ParserCDPExtensions(CDP cdp, UBL21.UBLExtensionType[] UBLExtensions)
        {
            cdp.CodigoImpresora = string.Empty;
            cdp.RucReceptor = string.Empty;
            cdp.MotivoBaja = string.Empty;

            foreach (UBL21.UBLExtensionType ext in UBLExtensions)
            {
                // Only the first extension whose content element is named
                // AdditionalDocumentInformation is read. The break below stops the loop even when
                // that extension's header is missing. An extension with a null ExtensionContent
                // throws here.
                if (ext.ExtensionContent.LocalName == "AdditionalDocumentInformation" && ext.ExtensionContent.OwnerDocument != null)
                {
                    string cdpExtension = GetAdditionalDocumentInformationXmlContent(ext.ExtensionContent);
                    AdditionalDocumentInformation additionalDocumentInformation = (AdditionalDocumentInformation)ClassSerializer.UnSerialize(cdpExtension, typeof(AdditionalDocumentInformation));
                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        cdp.CodigoImpresora = additionalDocumentInformation.Header.Printer ?? string.Empty;
                        // EsBaja is true only for the exact text "1". Null, "0", "true" or " 1"
                        // all give false.
                        cdp.EsBaja = additionalDocumentInformation.Header.isCancel != null ? additionalDocumentInformation.Header.isCancel.Equals("1") : false;
                        cdp.MotivoBaja = additionalDocumentInformation.Header.CancelReason ?? string.Empty;
                        int iCopias = 0;
                        // Copies that are unreadable or below 1 fall back to one: "3" gives 3,
                        // while "0", "-2", "abc" or a missing value give 1.
                        int.TryParse(additionalDocumentInformation.Header.Copies, out iCopias);
                        if (iCopias <= 0)
                            iCopias = 1;
                        cdp.NumeroCopiasImpresion = iCopias;
                        cdp.RucReceptor = additionalDocumentInformation.Header.IDRecept ?? string.Empty;
                        cdp.CodPlantillaPDF = additionalDocumentInformation.Header.PDFTemplate ?? string.Empty;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Same logic as the UBL 2.1 overload, but for UBL 2.0 extension arrays. Both overloads
        /// must stay in step so that retentions and perceptions read the header the same way as the
        /// other documents.
        /// </summary>
        private void ParserCDPExtensions(CDP cdp, UBL20.UBLExtensionType[] UBLExtensions)
        {
            cdp.CodigoImpresora = string.Empty;
            cdp.RucReceptor = string.Empty;
            cdp.MotivoBaja = string.Empty;

            foreach (UBL20.UBLExtensionType ext in UBLExtensions)
            {
                if (ext.ExtensionContent.LocalName == "AdditionalDocumentInformation" && ext.ExtensionContent.OwnerDocument != null)
                {
                    string cdpExtension = GetAdditionalDocumentInformationXmlContent(ext.ExtensionContent);
                    AdditionalDocumentInformation additionalDocumentInformation = (AdditionalDocumentInformation)ClassSerializer.UnSerialize(cdpExtension, typeof(AdditionalDocumentInformation));
                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        cdp.CodigoImpresora = additionalDocumentInformation.Header.Printer ?? string.Empty;
                        cdp.EsBaja = additionalDocumentInformation.Header.isCancel != null ? additionalDocumentInformation.Header.isCancel.Equals("1") : false;
                        cdp.MotivoBaja = additionalDocumentInformation.Header.CancelReason ?? string.Empty;
                        int iCopias = 0;
                        int.TryParse(additionalDocumentInformation.Header.Copies, out iCopias);
                        if (iCopias <= 0)
                            iCopias = 1;
                        cdp.NumeroCopiasImpresion = iCopias;
                        cdp.RucReceptor = additionalDocumentInformation.Header.IDRecept ?? string.Empty;
                        cdp.CodPlantillaPDF = additionalDocumentInformation.Header.PDFTemplate ?? string.Empty;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Re-reads only PDFTemplate from the first AdditionalDocumentInformation extension.
        /// Without that extension, CodPlantillaPDF keeps its current value, which the retention and
        /// perception methods have just set to empty.
        /// </summary>
        private void ParserCDPTemplateRES274(CDP cdp, UBL20.UBLExtensionType[] UBLExtensions)
        {
            foreach (UBL20.UBLExtensionType ext in UBLExtensions)
            {
                if (ext.ExtensionContent.LocalName == "AdditionalDocumentInformation" && ext.ExtensionContent.OwnerDocument != null)
                {
                    string cdpExtension = GetAdditionalDocumentInformationXmlContent(ext.ExtensionContent);
                    AdditionalDocumentInformation additionalDocumentInformation = (AdditionalDocumentInformation)ClassSerializer.UnSerialize(cdpExtension, typeof(AdditionalDocumentInformation));
                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        cdp.CodPlantillaPDF = additionalDocumentInformation.Header.PDFTemplate ?? string.Empty;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the raw isCancel text of the first AdditionalDocumentInformation extension. It
        /// returns null when there is no such extension or no header, and an empty string when the
        /// header has no isCancel.
        /// </summary>
        private string ParserCDPIsValidData(CDP cdp, UBL20.UBLExtensionType[] UBLExtensions)
        {
            string isCancel = null;
            foreach (UBL20.UBLExtensionType ext in UBLExtensions)
            {
                if (ext.ExtensionContent.LocalName == "AdditionalDocumentInformation" && ext.ExtensionContent.OwnerDocument != null)
                {
                    string cdpExtension = GetAdditionalDocumentInformationXmlContent(ext.ExtensionContent);
                    AdditionalDocumentInformation additionalDocumentInformation = (AdditionalDocumentInformation)ClassSerializer.UnSerialize(cdpExtension, typeof(AdditionalDocumentInformation));
                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        isCancel = additionalDocumentInformation.Header.isCancel ?? string.Empty;
                    }
                    break;
                }
            }
            return isCancel;
        }

        /// <summary>
        /// Returns the owner document's whole InnerXml unless UtilsStrings.IsNullOrEmpty reports it
        /// empty. Only then is the element's inner XML wrapped between the header and footer
        /// constants before deserialization.
        /// </summary>
        private string GetAdditionalDocumentInformationXmlContent(XmlElement extensionContent)
        {
            if (extensionContent.OwnerDocument != null && !UtilsStrings.IsNullOrEmpty(extensionContent.OwnerDocument.InnerXml))
                return extensionContent.OwnerDocument.InnerXml;

            return string.Format("{0}{1}{2}", Constantes.TAG_HEADER_ADDITIONALDOCUMENTINFORMATION, extensionContent.InnerXml, Constantes.TAG_FOOTER_ADDITIONALDOCUMENTINFORMATION);
        }

        /// <summary>
        /// The call order sets precedence: tax subtotals first, then allowance and charge data,
        /// then the AdditionalInformation extension. The extension overwrites TotalExp,
        /// TotalInafecto, TotalExonerado and TotalGratuitas when it carries IDs 1000, 1002, 1003 or
        /// 1004. A null TaxTotal or UBLExtensions array throws, because nothing here catches.
        /// </summary>
        public Common.Entities.CDPTotales GetCDPTotalesToInvoice(UBL21.InvoiceType invoice)
        {
            Common.Entities.CDPTotales cdpTotales = new Common.Entities.CDPTotales();

            ParserTaxTotalTypes(cdpTotales, invoice.TaxTotal);
            ParserAllowPaymentTypes(cdpTotales, invoice);

            ParserCdpTotalesFromExtensions(cdpTotales, invoice.UBLExtensions);

            return cdpTotales;
        }

        /// <summary>
        /// Same as for invoices but without the allowance and charge step, so PerVentaInterna,
        /// PerAdCombustible, PerTasaEspecial, BaseImponible, Factor and TotalMontoTotalPer stay at
        /// their defaults.
        /// </summary>
        public Common.Entities.CDPTotales GetCDPTotalesToCreditNote(UBL21.CreditNoteType creditNote)
        {
            Common.Entities.CDPTotales cdpTotales = new Common.Entities.CDPTotales();

            ParserTaxTotalTypes(cdpTotales, creditNote.TaxTotal);
            ParserCdpTotalesFromExtensions(cdpTotales, creditNote.UBLExtensions);

            return cdpTotales;
        }

        /// <summary>
        /// Takes the same steps as the credit note totals.
        /// </summary>
        public Common.Entities.CDPTotales GetCDPTotalesToDebitNote(UBL21.DebitNoteType debitNote)
        {
            Common.Entities.CDPTotales cdpTotales = new Common.Entities.CDPTotales();

            ParserTaxTotalTypes(cdpTotales, debitNote.TaxTotal);
            ParserCdpTotalesFromExtensions(cdpTotales, debitNote.UBLExtensions);

            return cdpTotales;
        }

        /// <summary>
        /// Each allowance or charge must have an AllowanceChargeReasonCode element, because its
        /// Value is read without a null test on the element. Each of the three reason codes is
        /// matched against a pair of constants, so either code of a pair is accepted.
        /// </summary>
        public void ParserAllowPaymentTypes(Common.Entities.CDPTotales cdpTotales, UBL21.InvoiceType invoice)
        {
            UBL21.AllowanceChargeType[] allowPayment = invoice.AllowanceCharge;
            if (allowPayment != null)
            {
                foreach (UBL21.AllowanceChargeType item in allowPayment)
                {
                    if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_VENTA_INTERNA || item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_VENTA_INTERNA21))
                    {
                        cdpTotales.PerVentaInterna = item.Amount.Value;
                    }
                    else if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_PERCEPCION_COMBUSTIBLE || item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_PERCEPCION_COMBUSTIBLE21))
                    {
                        // For this reason code, BaseAmount is read directly and so must be
                        // present. The assignment at the end of the loop sets BaseImponible again
                        // from the same item.
                        cdpTotales.PerAdCombustible = item.Amount.Value;
                        cdpTotales.BaseImponible = item.BaseAmount.Value;
                    }
                    else if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_PERCEPCION_TASA_ESPECIAL || item.AllowanceChargeReasonCode.Value == Constantes.IMPUESTO_PERCEPCION_TASA_ESPECIAL21))
                    {
                        cdpTotales.PerTasaEspecial = item.Amount.Value;
                    }

                    // The payment terms loop runs once per allowance or charge and leaves
                    // TotalMontoTotalPer at the last term's amount, or 0 when that term has no
                    // Amount. With no payment terms, the field is not set.
                    UBL21.PaymentTermsType[] payment = invoice.PaymentTerms;
                    if (payment != null)
                    {
                        foreach (var items in payment)
                        {
                            cdpTotales.TotalMontoTotalPer = items.Amount != null ? items.Amount.Value : 0;
                        }
                    }
                    // BaseImponible and Factor are overwritten on every pass, so after the loop
                    // they hold the last allowance or charge's values, whatever its reason code. A
                    // missing element gives 0.
                    cdpTotales.BaseImponible = item.BaseAmount != null ? item.BaseAmount.Value : 0;
                    cdpTotales.Factor = item.MultiplierFactorNumeric != null ? item.MultiplierFactorNumeric.Value : 0;
                }
            }
        }

        /// <summary>
        /// Classifies subtotals in the same way as ParserTaxTotalTypes, except that the currency
        /// always comes from the TaxTotal's TaxAmount, which must therefore be present.
        /// </summary>
        public void ParserTaxTotalTypesSummary(Common.Entities.CDPTotales cdpTotales, UBL21.TaxTotalType[] taxTotal)
        {
            foreach (var itemTotalTax in taxTotal)
            {
                foreach (var taxSubtotal in itemTotalTax.TaxSubtotal)
                {
                    if (taxSubtotal.TaxCategory.TaxScheme.ID.Value != null && taxSubtotal.TaxCategory.TaxScheme.Name.Value != null && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value != null)
                    {
                        // 10.IGV
                        if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_IGV
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_IGV
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            cdpTotales.TotalIGV = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalIGV = taxSubtotal.TaxAmount.Value;
                        }
                        // 50.ISC
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_ISC
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_ISC
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_ISC)
                        {
                            cdpTotales.TotalISC = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                        }
                        // 9999.OTROS TRIBUTOS
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_OTH
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_OTH
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_OTH)
                        {
                            cdpTotales.TotalOtrosTributos = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                        }
                        // 9998.INAFECTO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.INAUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_INA
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalInafecto = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalINA = taxSubtotal.TaxAmount.Value;
                        }
                        // 9997.EXONERADO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.EXOUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_EXO
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            cdpTotales.TotalExonerado = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalEXO = taxSubtotal.TaxAmount.Value;
                        }
                        // 9996.GRATUITO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.GRATUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_GRA
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalGratuitas = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalGRA = taxSubtotal.TaxAmount.Value;
                        }
                        // 9995.EXP
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.EXPUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_EXP
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalExp = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalEXP = taxSubtotal.TaxAmount.Value;
                        }
                        // Runs for every subtotal that has the three scheme values, matched or
                        // not, so the currency ends up as that of the last TaxTotal processed.
                        cdpTotales.MonedaImpuesto = itemTotalTax.TaxAmount.currencyID.ToString();
                    }
                    else
                    {
                        throw new Exception(@"Debe especificar la identificación, código y nombre del tipo de tributo en la sección TaxTotal/TaxSubtotal/TaxCategory/TaxScheme.");
                    }
                }
            }
        }

        /// <summary>
        /// Every TaxSubtotal must name its scheme ID, Name and TaxTypeCode, or the error below is
        /// thrown. The ID is trimmed and compared exactly, while Name and TaxTypeCode are trimmed
        /// and upper-cased first. Values are assigned, not summed: IGV subtotals with taxable 100
        /// and tax 18, then 50 and 9, leave TotalIGV 50 and TaxTotalIGV 9.
        /// </summary>
        public void ParserTaxTotalTypes(Common.Entities.CDPTotales cdpTotales, UBL21.TaxTotalType[] taxTotal)
        {
            foreach (var itemTotalTax in taxTotal)
            {
                foreach (var taxSubtotal in itemTotalTax.TaxSubtotal)
                {
                    if (taxSubtotal.TaxCategory.TaxScheme.ID.Value != null && taxSubtotal.TaxCategory.TaxScheme.Name.Value != null && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value != null)
                    {
                        // 10.IGV
                        if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_IGV
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_IGV
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            // TotalIGV receives the taxable base and TaxTotalIGV the tax itself.
                            // GetHash reports TaxTotalIGV, and a null TaxAmount throws here.
                            cdpTotales.TotalIGV = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalIGV = taxSubtotal.TaxAmount.Value;
                        }
                        // 50.ISC
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_ISC
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_ISC
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_ISC)
                        {
                            // For ISC and other taxes only the taxable base is kept, and their tax
                            // amounts are not recorded.
                            cdpTotales.TotalISC = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                        }
                        // 9999.OTROS TRIBUTOS
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.IMPUESTOS_SUNAT_ID_OTH
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_OTH
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_OTH)
                        {
                            cdpTotales.TotalOtrosTributos = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                        }
                        // 9998.INAFECTO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.INAUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_INA
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            // Inafecto, gratuito and export subtotals must carry the
                            // TAX_TYPE_CODE_FRE type code, while exonerado is matched with the IGV
                            // type code.
                            cdpTotales.TotalInafecto = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalINA = taxSubtotal.TaxAmount.Value;
                        }
                        // 9997.EXONERADO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.EXOUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_EXO
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            cdpTotales.TotalExonerado = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalEXO = taxSubtotal.TaxAmount.Value;
                        }
                        // 9996.GRATUITO
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.GRATUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_GRA
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalGratuitas = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalGRA = taxSubtotal.TaxAmount.Value;
                        }
                        // 9995.EXP
                        else if (taxSubtotal.TaxCategory.TaxScheme.ID.Value.Trim() == Constantes.EXPUBL20
                            && taxSubtotal.TaxCategory.TaxScheme.Name.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_NAME_EXP
                            && taxSubtotal.TaxCategory.TaxScheme.TaxTypeCode.Value.Trim().ToUpper() == Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalExp = taxSubtotal.TaxableAmount == null ? 0 : taxSubtotal.TaxableAmount.Value;
                            cdpTotales.TaxTotalEXP = taxSubtotal.TaxAmount.Value;
                        }
                        // Runs for every subtotal that has the three scheme values, matched or
                        // not, so the currency ends up as that of the last one processed. It comes
                        // from the TaxTotal's TaxAmount when present, and otherwise from the
                        // subtotal's own TaxAmount.
                        if (itemTotalTax.TaxAmount != null)
                            cdpTotales.MonedaImpuesto = itemTotalTax.TaxAmount.currencyID.ToString();
                        else
                            cdpTotales.MonedaImpuesto = taxSubtotal.TaxAmount.currencyID.ToString();
                    }
                    else
                    {
                        throw new Exception(@"Debe especificar la identificación, código y nombre del tipo de tributo en la sección TaxTotal/TaxSubtotal/TaxCategory/TaxScheme.");
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the first extension whose content is named AdditionalInformation, and
        /// requires it to hold at least one AdditionalMonetaryTotal. Without such an extension, the
        /// totals from the tax subtotals stay unchanged.
        /// </summary>
        public void ParserCdpTotalesFromExtensions(Common.Entities.CDPTotales cdpTotales, UBL21.UBLExtensionType[] UBLExtensions)
        {
            foreach (UBL21.UBLExtensionType ext in UBLExtensions)
            {
                if (ext.ExtensionContent.LocalName == "AdditionalInformation")
                {
                    string additionalInfo = GetAdditionalInformationXmlContent(ext.ExtensionContent);
                    UBL21.AdditionalInformationType1 additionalInformation = (UBL21.AdditionalInformationType1)ClassSerializer.UnSerialize(additionalInfo, typeof(UBL21.AdditionalInformationType1));
                    if (additionalInformation.AdditionalMonetaryTotal == null)
                        throw new Exception("No se encuentra la información de los totales en el comprobante, se debe agregar al menos un elemento AdditionalMonetaryTotal en la sección AdditionalInformation.");
                    foreach (UBL21.AdditionalMonetaryTotalType item in additionalInformation.AdditionalMonetaryTotal)
                    {
                        // Entries with a missing or empty ID, or an ID other than 1000 to 1004,
                        // are skipped, and TotalGravado is set only here. Example: an entry with
                        // ID "1001" and PayableAmount 100.00 sets TotalGravado to 100.00, and a
                        // later entry with the same ID overwrites it.
                        if (item.ID != null && !String.IsNullOrEmpty(item.ID.Value))
                        {
                            switch (item.ID.Value)
                            {
                                case "1000":
                                    cdpTotales.TotalExp = item.PayableAmount.Value;
                                    break;
                                case "1001":
                                    cdpTotales.TotalGravado = item.PayableAmount.Value;
                                    break;
                                case "1002":
                                    cdpTotales.TotalInafecto = item.PayableAmount.Value;
                                    break;
                                case "1003":
                                    cdpTotales.TotalExonerado = item.PayableAmount.Value;
                                    break;
                                case "1004":
                                    cdpTotales.TotalGratuitas = item.PayableAmount.Value;
                                    break;
                            }
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same fallback as GetAdditionalDocumentInformationXmlContent, but wraps with the
        /// AdditionalInformation header and footer constants.
        /// </summary>
        private string GetAdditionalInformationXmlContent(System.Xml.XmlElement extensionContent)
        {
            if (extensionContent.OwnerDocument != null && !UtilsStrings.IsNullOrEmpty(extensionContent.OwnerDocument.InnerXml))
                return extensionContent.OwnerDocument.InnerXml;

            return string.Format("{0}{1}{2}", Constantes.TAG_HEADER_ADDITIONALINFORMATION, extensionContent.InnerXml, Constantes.TAG_FOOTER_ADDITIONALINFORMATION);
        }

        /// <summary>
        /// Copies identity fields from the CDP and the IGV tax amount from the totals, so it needs
        /// the results of a GetCDP call and its matching GetCDPTotales call. There is no null
        /// check, so a null argument throws.
        /// </summary>
        public HashSUNAT GetHash(CDP cdp, CDPTotales cdpTotales )
        {
            HashSUNAT hashSUNAT = new HashSUNAT();
            hashSUNAT.RUCEmisor = cdp.RUCemisor;
            hashSUNAT.NumeroDocumentoReceptor = cdp.NroDocReceptor;
            hashSUNAT.TipoDocumentoReceptor = cdp.CodDocReceptor;
            hashSUNAT.FechaEmision = cdp.FechaComprobante.ToString(Constantes.DATE_YYYY_MM_DD);
            hashSUNAT.Numero_serie = cdp.Serie;
            hashSUNAT.Numero_correlativo = cdp.Numero.ToString();
            // Amounts use "F02" under the en-US culture, which gives two decimals with a dot and
            // no grouping whatever the server culture. For example, 1180.5 becomes "1180.50" and
            // 18 becomes "18.00".
            hashSUNAT.Total = cdp.Total.ToString("F02", new System.Globalization.CultureInfo("en-us"));
            hashSUNAT.IGV = cdpTotales.TaxTotalIGV.ToString("F02", new System.Globalization.CultureInfo("en-us"));
            hashSUNAT.TipoComprobante = cdp.IdTipoComprobante;
            return hashSUNAT;
        }

        /// <summary>
        /// Rebuilds the perception ID as the series, a hyphen and the number formatted by
        /// UtilsStrings.Fill0 with width 8. Convert.ToInt32 drops leading zeros and accepts
        /// surrounding spaces, so "P001-000045" and "P001-45" both yield 45 before formatting. A
        /// missing hyphen or a non-integer number part throws, and nothing here catches it.
        /// </summary>
        public string ValidateIdCdpPerception(UBL20.PerceptionType perception)
        {
            string tipoSerieID = null;
            string Id = perception.ID.Value;
            tipoSerieID = Id.Substring(0, Id.IndexOf('-'));
            int iSerieIdn = System.Convert.ToInt32(Id.Substring(Id.IndexOf('-') + 1));
            return tipoSerieID + "-" + UtilsStrings.Fill0(iSerieIdn, 8);
        }

        /// <summary>
        /// Applies the same rebuilding to retention IDs, with the same exceptions for a missing
        /// hyphen or a non-integer number part.
        /// </summary>
        public string ValidateIdCdRetention(UBL20.RetentionType retention)
        {
            string tipoSerieID = null;
            string Id = retention.ID.Value;
            tipoSerieID = Id.Substring(0, Id.IndexOf('-'));
            int iSerieIdn = System.Convert.ToInt32(Id.Substring(Id.IndexOf('-') + 1));
            return tipoSerieID + "-" + UtilsStrings.Fill0(iSerieIdn, 8);
        }
    }
}
