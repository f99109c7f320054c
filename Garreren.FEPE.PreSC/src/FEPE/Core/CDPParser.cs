/*
 * Maps deserialized UBL invoices, credit notes, debit notes, retention and perception vouchers
 * onto CDP records. It also maps their tax totals onto CDPTotales, and a CDP plus totals onto
 * HashSUNAT. Each of the five CDP builders copies header fields, splits the document ID at its
 * first hyphen into Serie and Numero, and calls ParserCDPExtensions to read printer, copies,
 * cancel flag and PDF template from the first AdditionalDocumentInformation extension. Invoices
 * and notes then let a note containing "PXP" replace the template. Retention and perception
 * instead validate the cancel flag and take the template from the extension again. Totals are read
 * from TaxTotal, then invoice allowance charges, then AdditionalMonetaryTotal entries, so later
 * sources overwrite fields set by earlier ones.
 */
using System;
namespace FEPE.Core
{
    using Common.Entities;
    using Common.Entities.UBL;
    using Common.Enumeradores;
    using Commons.Interface;
    using System.Linq;
    using System.Xml;
    using UBL20;
    using System.Globalization;
    using Common.Support;
    using Common;

    public class CDPParser : ICDPParser
    {
        /// <summary>
        /// Returns null for a null invoice. Otherwise it returns a filled CDP or throws the generic
        /// missing-information Exception, because the outer catch wraps everything raised inside
        /// the try, including the specific messages below.
        /// </summary>
        public CDP GetCDPToInvoice(InvoiceType invoice)
        {
            if (invoice != null)
            {
                string idCdp;
                try
                {
                    var cdp = new CDP();
                    // The type code is copied as the XML states it, while the note and voucher
                    // builders use fixed enum values.
                    cdp.IdTipoComprobante = invoice.InvoiceTypeCode.Value;
                    cdp.EsNotaBoleta = false;
                    // Both the supplier party and its CustomerAssignedAccountID must exist; the
                    // emitter message thrown here is replaced by the outer catch's generic one.
                    if (invoice.AccountingSupplierParty != null && invoice.AccountingSupplierParty.CustomerAssignedAccountID != null)
                        cdp.RUCemisor = invoice.AccountingSupplierParty.CustomerAssignedAccountID.Value;
                    else
                        throw new Exception("No se encontró información del RUC del emisor");

                    // A null customer party, Party or ID element, or an empty AdditionalAccountID
                    // or PartyLegalEntity array, fails inside this block. The ?? only covers a
                    // null Value, not a missing element.
                    try
                    {
                        cdp.NroDocReceptor = invoice.AccountingCustomerParty.CustomerAssignedAccountID.Value ?? string.Empty;
                        cdp.CodDocReceptor = invoice.AccountingCustomerParty.AdditionalAccountID[0].Value ?? string.Empty;
                        cdp.RazonSocialReceptor = invoice.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (System.Exception)
                    {
                        throw new Exception("No se encontró información correspondiente al receptor del documento");
                    }

                    cdp.FechaComprobante = invoice.IssueDate.Value;
                    idCdp = invoice.ID.Value;
                    // Serie is the text before the first hyphen and Numero the rest: "F001-123"
                    // gives "F001" and "123", and "F001-12-3" gives "F001" and "12-3". With no
                    // hyphen, IndexOf returns -1, Substring(0, -1) throws, and the outer catch
                    // reports missing information.
                    cdp.Serie = idCdp.Substring(0, idCdp.IndexOf('-'));
                    cdp.Numero = idCdp.Substring(idCdp.IndexOf('-') + 1);
                    cdp.Total = invoice.LegalMonetaryTotal.PayableAmount.Value;

                    // E-mail is optional; if any link in this chain is missing, EmailReceptor is
                    // left as the new CDP holds it.
                    if (invoice.AccountingCustomerParty != null && invoice.AccountingCustomerParty.Party != null && invoice.AccountingCustomerParty.Party.Contact != null && invoice.AccountingCustomerParty.Party.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = invoice.AccountingCustomerParty.Party.Contact.ElectronicMail.Value;
                    }

                    // Cleared before ParserCDPExtensions so the later Contains call never sees
                    // null. That call may then fill it from the extension's PDFTemplate.
                    cdp.CodPlantillaPDF = string.Empty;

                    // ParserCDPExtensions loops over UBLExtensions without a null check, so an
                    // invoice with no extensions array fails here and ends in the generic message.
                    ParserCDPExtensions(cdp, invoice.UBLExtensions);
                    // The first note whose text contains "PXP" replaces any template taken from
                    // the extension; with no such note the extension value stays.
                    if (invoice.Note != null && invoice.Note.Length > 0)
                    {
                        var notesToPrint = invoice.Note
                            .Where((note, index) => note.Value != null && note.Value.Contains("PXP"))
                            .ToArray();
                        if (notesToPrint.Length > 0)
                            cdp.CodPlantillaPDF = notesToPrint[0].Value;
                    }

                    // Removes every "PXP-" occurrence: a note "PXP-A4" leaves "A4", while "PXP2"
                    // passes the filter above but stays unchanged because it has no hyphen after
                    // the prefix.
                    if (cdp.CodPlantillaPDF.Contains("PXP-")) cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception("Falta información para el registro del comprobante");
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Se agrega retencion
        /// </summary>
        /// <param name="retention">Se pasa el XML mapeado</param>
        /// <returns>Se hace el mapeo de la clase retention a la clase CDP</returns>
        public CDP GetCdpToRetention(RetentionType retention)
        {
            // message stays null until a known check fails. The outer catch rethrows with it, so
            // any other failure (for example a missing IssueDate) ends up as an Exception with a
            // null message.
            string message = null;
            if (retention != null)
            {

                try
                {
                    var cdp = new CDP();
                    // The voucher's own type (20), not that of the documents it references.
                    cdp.IdTipoComprobante = ((int)Constantes.CDP_TIPOS.RETENCION).ToString("00");
                    cdp.EsNotaBoleta = false;
                    // Only a null PartyIdentification array gets the emitter message. A null
                    // AgentParty fails on this test, and an empty array fails on the next line,
                    // both while message is still null.
                    if (retention.AgentParty.PartyIdentification == null)
                    {
                        message = "No se encontro la información del RUC del emisor";
                        throw new Exception(message);
                    }
                    cdp.RUCemisor = retention.AgentParty.PartyIdentification[0].ID.Value;
                    // Receiver number and its document-type code both come from the first
                    // PartyIdentification: the ID text and its schemeID attribute.
                    try
                    {
                        cdp.NroDocReceptor = retention.ReceiverParty.PartyIdentification[0].ID.Value;
                        cdp.CodDocReceptor = retention.ReceiverParty.PartyIdentification[0].ID.schemeID;
                        cdp.RazonSocialReceptor = retention.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (System.Exception)
                    {
                        message = "No se encontró información correspondiente al receptor del documento";
                        throw new Exception(message);
                    }
                    cdp.FechaComprobante = retention.IssueDate.Value;
                    var idCdp = retention.ID.Value;
                    // Split at the first hyphen as in the invoice mapping; an ID without a hyphen
                    // throws before message is set.
                    cdp.Serie = idCdp.Substring(0, idCdp.IndexOf('-'));
                    cdp.Numero = idCdp.Substring(idCdp.IndexOf('-') + 1);
                    cdp.Total = retention.TotalInvoiceAmount.Value;
                    if (retention.ReceiverParty != null && retention.ReceiverParty.Contact != null && retention.ReceiverParty.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = retention.ReceiverParty.Contact.ElectronicMail.Value;
                    }
                    // Sets EsBaja to true only when the extension's isCancel is exactly "1", which
                    // the check below relies on.
                    ParserCDPExtensions(cdp, retention.UBLExtensions);

                    // Re-reads the same extension just for the raw isCancel text. It is null when
                    // there is no matching extension or Header, and empty when the Header has no
                    // isCancel. Both fail the "0"/"1" test, so every retention must carry the
                    // flag.
                    var isCancel = ParserCDPIsValidData(cdp, retention.UBLExtensions);
                    if (isCancel != "0" && isCancel != "1")
                    {
                        message = "Se está enviando un valor diferente a cero (0) o uno (1) en el campo en cual se indica que es reversión.";
                        throw new Exception(message);
                    }
                    // EsBaja is true only for "1", so this rejects a non-empty CancelReason sent
                    // together with isCancel "0".
                    if (!string.IsNullOrEmpty(cdp.MotivoBaja) && !cdp.EsBaja)
                    {
                        message = "Se está informando el motivo de la reversión pero hace falta indicar que el comprobante es una reversión.";
                        throw new Exception(message);
                    }
                    // Clears the template ParserCDPExtensions copied; ParserCDPTemplateRES274 then
                    // sets it again from the same extension. No "PXP" note override applies to
                    // this voucher.
                    cdp.CodPlantillaPDF = string.Empty;

                    ParserCDPTemplateRES274(cdp, retention.UBLExtensions);

                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception(message);
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Se agrega percepcion
        /// </summary>
        /// <param name="perception">Se pasa el XML mapeado</param>
        /// <returns>Se hace el mapeo de la clase perception a la clase CDP</returns>
        public CDP GetCdpToPerception(PerceptionType perception)
        {
            // Same steps and checks as GetCdpToRetention, with the perception type code and the
            // perception's own parties, ID and TotalInvoiceAmount.
            if (perception != null)
            {
                string message = null;
                try
                {
                    var cdp = new CDP();
                    cdp.IdTipoComprobante = ((int)Constantes.CDP_TIPOS.PERCEPCION).ToString("00");
                    cdp.EsNotaBoleta = false;
                    if (perception.AgentParty.PartyIdentification == null)
                    {
                        message = "No se encontro la información del RUC del emisor";
                        throw new Exception(message);
                    }
                    cdp.RUCemisor = perception.AgentParty.PartyIdentification[0].ID.Value;
                    try
                    {
                        cdp.NroDocReceptor = perception.ReceiverParty.PartyIdentification[0].ID.Value;
                        cdp.CodDocReceptor = perception.ReceiverParty.PartyIdentification[0].ID.schemeID;
                        cdp.RazonSocialReceptor = perception.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (System.Exception)
                    {
                        message = "No se encontró información correspondiente al receptor del documento";
                        throw new Exception(message);
                    }
                    cdp.FechaComprobante = perception.IssueDate.Value;
                    var idCdp = perception.ID.Value;
                    cdp.Serie = idCdp.Substring(0, idCdp.IndexOf('-'));
                    cdp.Numero = idCdp.Substring(idCdp.IndexOf('-') + 1);
                    cdp.Total = perception.TotalInvoiceAmount.Value;
                    if (perception.ReceiverParty != null && perception.ReceiverParty.Contact != null && perception.ReceiverParty.Contact.ElectronicMail != null)
                    {
                        cdp.EmailReceptor = perception.ReceiverParty.Contact.ElectronicMail.Value;
                    }
                    ParserCDPExtensions(cdp, perception.UBLExtensions);

                    var isCancel = ParserCDPIsValidData(cdp, perception.UBLExtensions);
                    if (isCancel != "0" && isCancel != "1")
                    {
                        message = "Se está enviando un valor diferente a cero (0) o uno (1) en el campo en cual se indica que es reversión.";
                        throw new Exception(message);
                    }
                    if (!string.IsNullOrEmpty(cdp.MotivoBaja) && !cdp.EsBaja)
                    {
                        message = "Se está informando el motivo de la reversión pero hace falta indicar que el comprobante es una reversión.";
                        throw new Exception(message);
                    }
                    cdp.CodPlantillaPDF = string.Empty;

                    ParserCDPTemplateRES274(cdp, perception.UBLExtensions);

                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception(message);
                }
            }
            else
                return null;
        }

        public CDP GetCDPToCreditNote(CreditNoteType creditNote)
        {
            // Null input returns null. Any failure inside the try, including the emitter and
            // receiver messages, is rethrown with the one generic message.
            if (creditNote != null)
            {
                try
                {
                    var cdp = new CDP();
                    // The fixed enum value is formatted with "00", so a value below ten gets a
                    // leading zero, as 7 would become "07".
                    cdp.IdTipoComprobante = ((int)Comprobantes.NotaCredito).ToString("00");
                    cdp.EsNotaBoleta = false;
                    if (creditNote.AccountingSupplierParty != null && creditNote.AccountingSupplierParty.CustomerAssignedAccountID != null)
                        cdp.RUCemisor = creditNote.AccountingSupplierParty.CustomerAssignedAccountID.Value;
                    else
                        throw new Exception("No se encontró información del RUC del emisor");

                    try
                    {
                        cdp.NroDocReceptor = creditNote.AccountingCustomerParty.CustomerAssignedAccountID.Value ?? string.Empty;
                        cdp.CodDocReceptor = creditNote.AccountingCustomerParty.AdditionalAccountID[0].Value ?? string.Empty;
                        cdp.RazonSocialReceptor = creditNote.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;
                    }
                    catch (System.Exception)
                    {
                        throw new Exception("No se encontró información correspondiente al receptor del documento");
                    }
                    cdp.FechaComprobante = creditNote.IssueDate.Value;
                    var idCdp = creditNote.ID.Value;
                    cdp.Numero = idCdp.Substring(idCdp.IndexOf('-') + 1);
                    cdp.Serie = idCdp.Substring(0, idCdp.IndexOf('-'));
                    cdp.Total = creditNote.LegalMonetaryTotal.PayableAmount.Value;
                    // Every reference with an InvoiceDocumentReference overwrites
                    // TipoDocReferencia, so after the loop it holds the last one's code, whatever
                    // its type. A non-numeric DocumentTypeCode makes int.Parse throw, which
                    // rejects the whole note.
                    if (creditNote.BillingReference != null && creditNote.BillingReference.Count() > 0)
                    {
                        foreach (var item in creditNote.BillingReference)
                        {
                            if (item.InvoiceDocumentReference != null)
                            {
                                cdp.TipoDocReferencia = item.InvoiceDocumentReference.DocumentTypeCode.Value;
                                int tipo = int.Parse(item.InvoiceDocumentReference.DocumentTypeCode.Value);
                                // Only Boleta or Factura references are added to the CDP.
                                // EsNotaBoleta ends up following the last such reference.
                                if (tipo == (int)Comprobantes.Boleta || tipo == (int)Comprobantes.Factura)
                                {
                                    if (tipo == (int)Comprobantes.Boleta)
                                        cdp.EsNotaBoleta = true;
                                    else
                                        cdp.EsNotaBoleta = false;
                                    // The referenced ID is split like the note's own:
                                    // "B001-00000077" gives serie "B001" and numcorr 77. A
                                    // non-numeric number leaves numcorr at 0 instead of failing,
                                    // but a missing hyphen still throws.
                                    var serie = item.InvoiceDocumentReference.ID.Value.Substring(0, item.InvoiceDocumentReference.ID.Value.IndexOf('-'));
                                    var numero = item.InvoiceDocumentReference.ID.Value.Substring(item.InvoiceDocumentReference.ID.Value.IndexOf('-') + 1);
                                    var numcorr = 0;
                                    int.TryParse(numero, out numcorr);
                                    cdp.AdicionarDocumentoReferencia(tipo, serie, numcorr);

                                }
                            }
                        }
                    }

                    cdp.CodPlantillaPDF = string.Empty;
                    // Runs after CodPlantillaPDF is cleared, so the extension's PDFTemplate, when
                    // present, is the starting template that a "PXP" note may replace.
                    ParserCDPExtensions(cdp, creditNote.UBLExtensions);

                    if (creditNote.Note != null && creditNote.Note.Length > 0)
                    {
                        var notesToPrint = creditNote.Note
                            .Where((note, index) => note.Value != null && note.Value.Contains("PXP"))
                            .ToArray();
                        if (notesToPrint.Length > 0) cdp.CodPlantillaPDF = notesToPrint[0].Value;
                    }

                    // If no extension template or note set CodPlantillaPDF, it is still empty here.
                    if (cdp.CodPlantillaPDF.Contains("PXP-")) cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception("Falta información para el registro del comprobante");
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Generamos el CDP de la nota de débito
        /// </summary>
        /// <param name="debitNote">Nota de débito a mapear</param>
        /// <returns>Nota de débito mapeada a CDP</returns>
        public CDP GetCDPToDebitNote(DebitNoteType debitNote)
        {
            // Unlike the invoice and credit-note builders, supplier and customer fields are read
            // here without specific checks. A missing element raises a NullReferenceException or
            // IndexOutOfRangeException that the outer catch wraps.
            if (debitNote != null)
            {
                string mensajeError = null;
                try
                {
                    var cdp = new CDP();
                    cdp.IdTipoComprobante = ((int)Comprobantes.NotaDebito).ToString("00");
                    cdp.EsNotaBoleta = false;
                    cdp.RUCemisor = debitNote.AccountingSupplierParty.CustomerAssignedAccountID.Value;
                    cdp.NroDocReceptor = debitNote.AccountingCustomerParty.CustomerAssignedAccountID.Value ?? string.Empty;
                    cdp.CodDocReceptor = debitNote.AccountingCustomerParty.AdditionalAccountID[0].Value ?? string.Empty;
                    cdp.RazonSocialReceptor = debitNote.AccountingCustomerParty.Party.PartyLegalEntity[0].RegistrationName.Value;
                    cdp.FechaComprobante = debitNote.IssueDate.Value;
                    var idCdp = debitNote.ID.Value;
                    cdp.Numero = idCdp.Substring(idCdp.IndexOf('-') + 1);
                    cdp.Serie = idCdp.Substring(0, idCdp.IndexOf('-'));
                    // The total comes from RequestedMonetaryTotal, where invoices and credit notes
                    // use LegalMonetaryTotal.
                    cdp.Total = debitNote.RequestedMonetaryTotal.PayableAmount.Value;
                    if (debitNote.BillingReference != null && debitNote.BillingReference.Count() > 0)
                    {
                        // Works like the credit-note loop: the last reference sets
                        // TipoDocReferencia, and only Boleta or Factura references are added and
                        // set EsNotaBoleta.
                        foreach (var item in debitNote.BillingReference)
                        {
                            if (item.InvoiceDocumentReference != null)
                            {
                                cdp.TipoDocReferencia = item.InvoiceDocumentReference.DocumentTypeCode.Value;
                                int tipoInvoice = int.Parse(item.InvoiceDocumentReference.DocumentTypeCode.Value);
                                if (tipoInvoice == (int)Comprobantes.Boleta || tipoInvoice == (int)Comprobantes.Factura)
                                {
                                    if (tipoInvoice == (int)Comprobantes.Boleta)
                                        cdp.EsNotaBoleta = true;
                                    else
                                        cdp.EsNotaBoleta = false;
                                    var serie = item.InvoiceDocumentReference.ID.Value.Substring(0, item.InvoiceDocumentReference.ID.Value.IndexOf('-'));
                                    var numero = item.InvoiceDocumentReference.ID.Value.Substring(item.InvoiceDocumentReference.ID.Value.IndexOf('-') + 1);
                                    var numcorr = 0;
                                    int.TryParse(numero, out numcorr);
                                    cdp.AdicionarDocumentoReferencia(tipoInvoice, serie, numcorr);
                                }
                            }
                        }
                    }

                    cdp.CodPlantillaPDF = string.Empty;
                    ParserCDPExtensions(cdp, debitNote.UBLExtensions);

                    // As for invoices, the first note containing "PXP" replaces the template taken
                    // from the extension.
                    if (debitNote.Note != null && debitNote.Note.Length > 0)
                    {
                        var notesToPrint = debitNote.Note
                            .Where((note, index) => note.Value != null && note.Value.Contains("PXP"))
                            .ToArray();
                        if (notesToPrint.Length > 0)
                            cdp.CodPlantillaPDF = notesToPrint[0].Value;
                    }

                    // CodPlantillaPDF starts empty and is set by ParserCDPExtensions or a note.
                    if (cdp.CodPlantillaPDF.Contains("PXP-")) cdp.CodPlantillaPDF = cdp.CodPlantillaPDF.Replace("PXP-", "");

                    return cdp;
                }
                catch (Exception)
                {
                    throw new Exception("Falta información para el registro del comprobante: "+mensajeError);
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Parsear la cabecera Extensions para la informacion adicional.
        /// </summary>
        /// <param name="cdp">Instancia a la clase CDP</param>
        /// <param name="UBLExtensions">Lista de Extensions</param>
        private void ParserCDPExtensions(CDP cdp, UBLExtensionType[] UBLExtensions)
        {
            // These three are reset so they are empty strings, not null, when no matching
            // extension or Header is found. In that case EsBaja, NumeroCopiasImpresion and
            // CodPlantillaPDF keep their earlier values.
            cdp.CodigoImpresora = string.Empty;
            cdp.RucReceptor = string.Empty;
            cdp.MotivoBaja = string.Empty;
            // Only the first extension whose content element has the AdditionalDocumentInformation
            // local name and an owner document is used. The break ends the loop after it even when
            // no Header comes back, and a null ExtensionContent throws.
            foreach (var item in UBLExtensions)
            {
                if (item.ExtensionContent.LocalName == Constantes.ADDITIONALDOCUMENTINFORMATION && item.ExtensionContent.OwnerDocument != null)
                {
                    var xmlContent = GetAdditionalDocumentInformationXmlContent(item.ExtensionContent);
                    var additionalDocumentInformation =
                        (AdditionalDocumentInformation)
                            ClassSerializer.UnSerialize(xmlContent, typeof(AdditionalDocumentInformation));

                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        cdp.CodigoImpresora = additionalDocumentInformation.Header.Printer ?? string.Empty;
                        // EsBaja is true only for the exact text "1"; "0", " 1", "true" or a
                        // missing value all give false.
                        cdp.EsBaja = additionalDocumentInformation.Header.isCancel != null ? additionalDocumentInformation.Header.isCancel.Equals("1") : false;
                        cdp.MotivoBaja = additionalDocumentInformation.Header.CancelReason ?? string.Empty;
                        // Copies default to 1. A missing or non-numeric value fails TryParse and
                        // leaves 0, and zero or negative counts are raised to 1, so "3" gives 3
                        // and "-2" gives 1.
                        var numeroCopias = 0;
                        int.TryParse(additionalDocumentInformation.Header.Copies, out numeroCopias);
                        if (numeroCopias <= 0) numeroCopias = 1;
                        cdp.NumeroCopiasImpresion = numeroCopias;
                        cdp.RucReceptor = additionalDocumentInformation.Header.IDRecept ?? string.Empty;
                        // Invoice and note callers may later replace this template with a "PXP"
                        // note.
                        cdp.CodPlantillaPDF = additionalDocumentInformation.Header.PDFTemplate ?? string.Empty;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Parsear la cabecera Extensions template res 274 para acceder alctemplate.
        /// </summary>
        /// <param name="cdp">Instancia a la clase CDP</param>
        /// <param name="UBLExtensions">Lista de Extensions</param>
        private void ParserCDPTemplateRES274(CDP cdp, UBLExtensionType[] UBLExtensions)
        {
            // Uses the same extension lookup as ParserCDPExtensions but touches only
            // CodPlantillaPDF. Without a matching extension or Header, the field keeps its current
            // value.
            foreach (var item in UBLExtensions)
            {
                if (item.ExtensionContent.LocalName == Constantes.ADDITIONALDOCUMENTINFORMATION && item.ExtensionContent.OwnerDocument != null)
                {
                    var xmlContent = GetAdditionalDocumentInformationXmlContent(item.ExtensionContent);
                    var additionalDocumentInformation =
                        (AdditionalDocumentInformation)
                            ClassSerializer.UnSerialize(xmlContent, typeof(AdditionalDocumentInformation));

                    if (additionalDocumentInformation != null && additionalDocumentInformation.Header != null)
                    {
                        cdp.CodPlantillaPDF = additionalDocumentInformation.Header.PDFTemplate ?? string.Empty;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Parsear la cabecera Extensions para revisar si viene baja ó que la baja no venga con datos.
        /// </summary>
        /// <param name="cdp">Instancia a la clase CDP</param>
        /// <param name="UBLExtensions">Lista de Extensions</param>
        private string ParserCDPIsValidData(CDP cdp, UBLExtensionType[] UBLExtensions)
        {
            // Returns the raw isCancel text of the first matching extension: null when there is no
            // match or no Header, and empty when the Header has no isCancel.
            string isCancel = null;
            foreach (var item in UBLExtensions)
            {
                if (item.ExtensionContent.LocalName == Constantes.ADDITIONALDOCUMENTINFORMATION && item.ExtensionContent.OwnerDocument != null)
                {
                    var xmlContent = GetAdditionalDocumentInformationXmlContent(item.ExtensionContent);
                    var additionalDocumentInformation =
                        (AdditionalDocumentInformation)
                            ClassSerializer.UnSerialize(xmlContent, typeof(AdditionalDocumentInformation));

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
        /// Obtiene la información de los tag Header de Additional Information Sin el root
        /// </summary>
        /// <param name="extensionContent">contenido de las extensions</param>
        /// <returns>contenido del xml</returns>
        private string GetAdditionalDocumentInformationXmlContent(XmlElement extensionContent)
        {
            // When the owner document has XML text, the whole owner document is returned rather
            // than just this element. The element's inner XML is wrapped in the header and footer
            // constants only when UtilsStrings.IsNullOrEmpty reports the owner's InnerXml empty,
            // or there is no owner document.
            if (extensionContent.OwnerDocument != null && UtilsStrings.IsNullOrEmpty(extensionContent.OwnerDocument.InnerXml) == false)
                return extensionContent.OwnerDocument.InnerXml;
            else
                return Constantes.TAG_HEADER_ADDITIONALDOCUMENTINFORMATION +
                extensionContent.InnerXml +
                Constantes.TAG_FOOTER_ADDITIONALDOCUMENTINFORMATION;
        }
        /// <summary>
        /// Parsear los totales de los comprobantes facturas y boletas
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public CDPTotales GetCDPTotalesToInvoice(InvoiceType invoice)
        {
            // Order matters: the extension's AdditionalMonetaryTotal values are applied last and
            // overwrite the TotalExp, TotalInafecto, TotalExonerado and TotalGratuitas taken from
            // TaxTotal. A null invoice throws here.
            var cdpTotales = new CDPTotales();
            ParserTaxTotalTypes(cdpTotales, invoice.TaxTotal);
            ParserAllowPaymentTypes(cdpTotales, invoice);
            ParserCdpTotalesFromExtensions(cdpTotales, invoice.UBLExtensions);
            return cdpTotales;
        }
        /// <summary>
        /// Walks the allowance charges in order, so when reason codes repeat, the last matching
        /// charge sets each perception amount. When AllowanceCharge is null nothing is set, not
        /// even the payment-term total.
        /// </summary>
        public void ParserAllowPaymentTypes(CDPTotales cdpTotales, InvoiceType invoice)
        {
            AllowanceChargeType[] allowancecharge = invoice.AllowanceCharge;
            if (allowancecharge != null)
            {

                foreach (var item in allowancecharge)
                {
                    // Each branch accepts either of two reason-code constants. A charge whose
                    // AllowanceChargeReasonCode element is null throws, while a null Value only
                    // skips the branches.
                    if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_VENTA_INTERNA || item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_VENTA_INTERNA21))
                    {
                        cdpTotales.PerVentaInterna = item.Amount.Value;
                    }
                    else if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_PERCEPCION_COMBUSTIBLE || item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_PERCEPCION_COMBUSTIBLE21))
                    {
                        cdpTotales.PerAdCombustible = item.Amount.Value;
                        cdpTotales.BaseImponible = item.BaseAmount.Value;
                    }
                    else if (item.AllowanceChargeReasonCode.Value != null && (item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_PERCEPCION_TASA_ESPECIAL || item.AllowanceChargeReasonCode.Value == Common.Constantes.IMPUESTO_PERCEPCION_TASA_ESPECIAL21))
                    {
                        cdpTotales.PerTasaEspecial = item.Amount.Value;
                    }
                    // Runs once per charge, but every pass gives the same result:
                    // TotalMontoTotalPer ends as the last payment term's Amount, or 0 when that
                    // term has none.
                    PaymentTermsType[] paymentTerms = invoice.PaymentTerms;
                    if (paymentTerms != null)
                    {
                        foreach (var itemPaymentTerm in paymentTerms)
                        {
                            cdpTotales.TotalMontoTotalPer = itemPaymentTerm.Amount != null ? itemPaymentTerm.Amount.Value : 0.0m;
                        }
                    }
                    // Every charge writes BaseImponible and Factor, so they end with the last
                    // charge's values, or 0 where that charge lacks them. This also replaces the
                    // BaseImponible set in the fuel branch.
                    cdpTotales.BaseImponible = item.BaseAmount != null ? item.BaseAmount.Value : 0.0m;
                    cdpTotales.Factor = item.MultiplierFactorNumeric != null ? item.MultiplierFactorNumeric.Value : 0.0m;
                }
            }
        }
        /// <summary>
        /// Parsear los totales de los comprobantes notas de crédito
        /// </summary>
        /// <param name="creditNote"></param>
        /// <returns></returns>
        public CDPTotales GetCDPTotalesToCreditNote(CreditNoteType creditNote)
        {
            // Credit notes take totals from TaxTotal and extensions only; allowance charges and
            // payment terms are not read.
            var cdpTotales = new CDPTotales();
            ParserTaxTotalTypes(cdpTotales, creditNote.TaxTotal);
            ParserCdpTotalesFromExtensions(cdpTotales, creditNote.UBLExtensions);
            return cdpTotales;
        }
        /// <summary>
        /// Parsear los totales de los comprobantes notas de débito
        /// </summary>
        /// <param name="debitNote">Nota de débito</param>
        /// <returns></returns>
        public CDPTotales GetCDPTotalesToDebitNote(DebitNoteType debitNote)
        {
            // Same two steps as for credit notes, using the debit note's TaxTotal and extensions.
            var cdpTotales = new CDPTotales();
            ParserTaxTotalTypes(cdpTotales, debitNote.TaxTotal);
            ParserCdpTotalesFromExtensions(cdpTotales, debitNote.UBLExtensions);
            return cdpTotales;
        }
        /// <summary>
        /// Parsear los taxtotals del comprabante.
        /// </summary>
        /// <param name="cdpTotales">Instancia a CDPTotales</param>
        /// <param name="taxTotal">Elementos de TaxTotalType</param>
        public void ParserTaxTotalTypes(CDPTotales cdpTotales, TaxTotalType[] taxTotal)
        {
            // A null taxTotal array throws. TaxTotal entries without a TaxSubtotal are skipped,
            // and for the rest only the first subtotal's TaxScheme decides the tax kind.
            foreach (var itemtaxtotal in taxTotal)
            {
                if (itemtaxtotal.TaxSubtotal != null)
                {
                    var taxsuptotal = itemtaxtotal.TaxSubtotal[0].TaxCategory.TaxScheme;

                    // ID, Name and TaxTypeCode must all have values, or the whole parse throws.
                    // Matching trims all three and upper-cases Name and TaxTypeCode, so spaces and
                    // letter case there do not matter, while ID must match exactly after trimming.
                    if (taxsuptotal.ID.Value != null && taxsuptotal.Name.Value != null &&
                        taxsuptotal.TaxTypeCode.Value != null)
                    {
                        if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTOS_SUNAT_ID_IGV &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_IGV &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            // For IGV the subtotal amount and the TaxTotal amount are kept in
                            // separate fields; ISC and other taxes keep only the TaxTotal amount.
                            cdpTotales.TotalIGV = itemtaxtotal.TaxSubtotal[0].TaxAmount.Value;
                            cdpTotales.TaxTotalIGV = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTOS_SUNAT_ID_ISC &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_ISC &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_ISC)
                        {
                            cdpTotales.TotalISC = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTOS_SUNAT_ID_OTH &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_OTH &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_OTH)
                        {
                            cdpTotales.TotalOtrosTributos = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTO_EXOUBL21 &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_EXO &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV)
                        {
                            cdpTotales.TotalExonerado = itemtaxtotal.TaxSubtotal[0].TaxAmount.Value;
                            cdpTotales.TaxTotalEXO = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTO_INAUBL21 &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_INA &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalInafecto = itemtaxtotal.TaxSubtotal[0].TaxAmount.Value;
                            cdpTotales.TaxTotalINA = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTO_EXPUBL21 &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_EXP &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalExp = itemtaxtotal.TaxSubtotal[0].TaxAmount.Value;
                            cdpTotales.TaxTotalEXP = itemtaxtotal.TaxAmount.Value;
                        }
                        else if (taxsuptotal.ID.Value.Trim() == Common.Constantes.IMPUESTO_GRATUBL21 &&
                            taxsuptotal.Name.Value.Trim().ToUpper() == Common.Constantes.IMPUESTOS_SUNAT_NAME_GRA &&
                            taxsuptotal.TaxTypeCode.Value.Trim().ToUpper() ==
                            Common.Constantes.IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE)
                        {
                            cdpTotales.TotalGratuitas = itemtaxtotal.TaxSubtotal[0].TaxAmount.Value;
                            cdpTotales.TaxTotalGRA = itemtaxtotal.TaxAmount.Value;
                        }
                        // Set for every TaxTotal with a complete scheme, matched or not, so the
                        // last such entry's currency wins.
                        cdpTotales.MonedaImpuesto = itemtaxtotal.TaxAmount.currencyID.ToString();
                    }
                    else
                    {
                        throw new Exception("Debe especificar la identificación, código y nombre del tipo de tributo en la sección TaxTotal/TaxSubtotal/TaxCategory/TaxScheme.");
                    }
                }

            }
        }
        /// <summary>
        /// Parsear la info adicional.
        /// </summary>
        /// <param name="cdpTotales"></param>
        /// <param name="UBLExtensions"></param>
        public void ParserCdpTotalesFromExtensions(CDPTotales cdpTotales, UBLExtensionType[] UBLExtensions)
        {
            // Uses the first extension whose content element has the AdditionalInformation local
            // name. Unlike the document-information lookup, no owner-document test is made here.
            foreach (var item in UBLExtensions)
            {
                if (item.ExtensionContent.LocalName == Constantes.ADDITIONALINFORMATION)
                {
                    var xmlContent = GetAdditionalInformationXmlContent(item.ExtensionContent);

                    var additionalInformation =
                        (UBL20.AdditionalInformationType1)
                            ClassSerializer.UnSerialize(xmlContent, typeof(UBL20.AdditionalInformationType1));
                    // A matching extension with no AdditionalMonetaryTotal is rejected. Having no
                    // such extension at all leaves the totals as earlier steps set them.
                    if (additionalInformation.AdditionalMonetaryTotal == null) throw new Exception("No se encuentra la información de los totales en el comprobante, se debe agregar al menos un elemento AdditionalMonetaryTotal en la sección AdditionalInformation.");
                    foreach (var itemLevel1 in additionalInformation.AdditionalMonetaryTotal)
                    {


                        // Entries without an ID are skipped and unknown IDs are ignored, and a
                        // repeated ID overwrites the earlier one. For example, ID "1001" with
                        // PayableAmount 100.00 sets TotalGravado to 100.00.
                        if (itemLevel1.ID != null && string.IsNullOrEmpty(itemLevel1.ID.Value) == false)
                        {
                            switch (itemLevel1.ID.Value)
                            {
                                case "1000":
                                    cdpTotales.TotalExp = itemLevel1.PayableAmount.Value;
                                    break;
                                case "1001":
                                    cdpTotales.TotalGravado = itemLevel1.PayableAmount.Value;
                                    break;
                                case "1002":
                                    cdpTotales.TotalInafecto = itemLevel1.PayableAmount.Value;
                                    break;
                                case "1003":
                                    cdpTotales.TotalExonerado = itemLevel1.PayableAmount.Value;
                                    break;
                                case "1004":
                                    cdpTotales.TotalGratuitas = itemLevel1.PayableAmount.Value;
                                    break;
                            }
                        }
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// Obtiene la información de los tag AdditionalInformation Sin el root
        /// </summary>
        /// <param name="extensionContent">contenido de las extensions</param>
        /// <returns>contenido del xml</returns>
        private string GetAdditionalInformationXmlContent(XmlElement extensionContent)
        {
            // Makes the same choice as GetAdditionalDocumentInformationXmlContent. Here a null
            // owner document does reach the wrapping branch, because the caller does not filter on
            // it.
            if (extensionContent.OwnerDocument != null && UtilsStrings.IsNullOrEmpty(extensionContent.OwnerDocument.InnerXml) == false)
                return extensionContent.OwnerDocument.InnerXml;
            else
                return Constantes.TAG_HEADER_ADDITIONALINFORMATION +
                extensionContent.InnerXml +
                Constantes.TAG_FOOTER_ADDITIONALINFORMATION;
        }
        /// <summary>
        /// Generamos los datos del hash
        /// </summary>
        /// <param name="cdp">Comprobante mapeado</param>
        /// <param name="cdpTotales">Totales</param>
        /// <returns>Hash</returns>
        public HashSUNAT GetHash(CDP cdp, CDPTotales cdpTotales)
        {
            // Copies identity fields from cdp and only TotalIGV from the totals, so both arguments
            // should describe the same document.
            var hashsunat = new HashSUNAT();
            hashsunat.RUCEmisor = cdp.RUCemisor;
            hashsunat.NumeroDocumentoReceptor = cdp.NroDocReceptor;
            hashsunat.TipoDocumentoReceptor = cdp.CodDocReceptor;
            hashsunat.FechaEmision = cdp.FechaComprobante.ToString(Constantes.DATE_YYYY_MM_DD);
            hashsunat.Numero_serie = cdp.Serie;
            hashsunat.Numero_correlativo = cdp.Numero.ToString();
            // "F02" with the en-US culture gives two decimals and a dot separator whatever the
            // server culture, so 1180.5 becomes "1180.50".
            hashsunat.Total = cdp.Total.ToString("F02", new CultureInfo("en-us"));
            hashsunat.IGV = cdpTotales.TotalIGV.ToString("F02", new CultureInfo("en-us"));
            hashsunat.TipoComprobante = cdp.IdTipoComprobante;
            return hashsunat;
        }
        /// <summary>
        /// Retorna serie y correlativos
        /// </summary>
        /// <param name="perception">Pasa perception</param>
        /// <returns>Retorna serie y correlativos</returns>
        public string ValidateIdCdpPerception(PerceptionType perception)
        {
            // Normalises the number part: "P001-45" and "P001-0045" both parse to 45, which is
            // passed with width 8 to UtilsStrings.Fill0, and its result follows the series and a
            // hyphen. A missing hyphen, or a number that is non-numeric or out of int range,
            // throws, since nothing here catches.
            string serie = null;

            var id = perception.ID.Value;
            serie = id.Substring(0, id.IndexOf('-'));
            int correlativo = Convert.ToInt32(id.Substring(id.IndexOf('-') + 1));

            return serie + "-" + UtilsStrings.Fill0(correlativo, 8);
        }
        /// <summary>
        /// Retorna serie y correlativos
        /// </summary>
        /// <param name="retention">Se hace el llamada a la parte del retention completo</param>
        /// <returns>Retorna serie y correlativos</returns>
        public string ValidateIdCdRetention(RetentionType retention)
        {
            // Applies the same normalisation as ValidateIdCdpPerception to the retention ID, with
            // the same exceptions for malformed IDs.
            string serie = null;

            var id = retention.ID.Value;
            serie = id.Substring(0, id.IndexOf('-'));
            int correlativo = Convert.ToInt32(id.Substring(id.IndexOf('-') + 1));

            return serie + "-" + UtilsStrings.Fill0(correlativo, 8);
        }
    }
}
