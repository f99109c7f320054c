/*
 * Builds a UBL20.RetentionType from one parsed ERP file and checks its input. GetXMLSUNAT is the
 * entry point. It stores the file data, has GetXMLRetention fill the header, UBL extensions,
 * issuer, supplier, retention totals and related-document entries, then lists the sections to
 * check for each related document and hands that list to the base validation. The section fill
 * methods share the mapeosSeccion and camposSUNATSeccion fields, which each one reloads through
 * FiltrarListas before reading them. They also write into the shared Hash and CDP objects as they
 * go. Per-field lookup errors are gathered into Errores instead of stopping the build, while
 * exceptions are rethrown wrapped with a section name.
 */
namespace Common.Entities.UBL
{
    using Common.Entities.Esquema;
    using Common.Entities.Parser;
    using Common.Support;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;


    /// <summary>
    /// Members such as Campos, FileData, Mapeos, Errores, Hash, CDP, FiltrarListas and
    /// GetValorCampoSUNAT are not declared in this class, so they come from CDPSUNAT. Fill methods
    /// called later in a build can overwrite values that earlier methods stored in Hash and CDP.
    /// </summary>
    public class Retention : CDPSUNAT
    {
        /// <summary>
        /// Instance-level buffer for the extensions built by FillMainXmlNodesEnc and
        /// FillMainXmlNodesAddtionalInformation. Within one build those two calls add entries in
        /// that order, so before GetXMLRetention copies the list into the document, entry 0 is the
        /// RES274 extension and entry 1 is the additional-information one.
        /// </summary>
        private List<UBL20.UBLExtensionType> ublExtensionsList = new List<UBL20.UBLExtensionType>();

        /// <summary>
        /// These four entries are the starting content. GetXMLSUNAT replaces them with exactly one
        /// slot per section.
        /// </summary>
        private string[] seccionesaValidarRetenc = new string[]
        {
            Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO.ToString(),
            Constantes.SECCIONES_SUNAT.PAGO.ToString(),
            Constantes.SECCIONES_SUNAT.RETENCION.ToString(),
            Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString(),
        };

        /// <summary>
        /// Loads the SUNAT field schema for the retention receipt kind once per instance. The Fill
        /// methods later narrow this schema to one section at a time through FiltrarListas.
        /// </summary>
        public Retention()
        {
            SvcCampoSUNAT campoSUNATService = new SvcCampoSUNAT();
            this.Campos = campoSUNATService.GetEsquema(Constantes.ESQUEMAS.COMPROBANTE_RETENCION);          
        }
        /// <summary>
        /// Returns the filled document and appends every validation and field error to the caller's
        /// errores list through the ref parameter. The caller's list is only added to, never
        /// cleared, so errors from earlier documents stay in it.
        /// </summary>
        public UBL20.RetentionType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // FileData and Mapeos must be set before GetXMLRetention runs, because
            // FillMainXmlNodesComprobanteRelacionado reads FileData.Registros directly and the
            // section fill methods read the mappings.
            this.FileData = fileData;
            this.Mapeos = fileData.Mapa.Mapeos;

            List<string> secciones = new List<string>();
            // The related-document array is final at this point, so the loop below walks the
            // entries actually built from the file's CRE subrecords.
            UBL20.RetentionType retention = this.GetXMLRetention();
            // Each related document adds three sections, plus TIPO_CAMBIO when it has an exchange
            // rate. For example, two related documents where only the second has an exchange rate
            // give 3 + 4 = 7 entries. With no CRE subrecords the list stays empty.
            foreach (var items in retention.SUNATRetentionDocumentReference)
            {
                secciones.Add(Constantes.SECCIONES_SUNAT.COMPROBANTE_RELACIONADO.ToString());
                secciones.Add(Constantes.SECCIONES_SUNAT.PAGO.ToString());
                secciones.Add(Constantes.SECCIONES_SUNAT.RETENCION.ToString());
                // SUNATRetentionInformation is always created for each entry by
                // FillMainXmlNodesComprobanteRelacionado. ExchangeRate is only created there when
                // a TCA subrecord with a non-empty lineaERP exists, so a null here means no
                // exchange-rate data and no TIPO_CAMBIO check.
                var cambioBase = items.SUNATRetentionInformation.ExchangeRate;
                if (cambioBase != null)
                {
                    secciones.Add(Constantes.SECCIONES_SUNAT.TIPO_CAMBIO.ToString());
                }
            }

            // The array starts empty and grows by one before each section is written at the
            // current position. With 4 sections, positions 0 to 3 are written and the length
            // ends at 4.
            int posicion = 0;
            seccionesaValidarRetenc = new string[0];
            foreach (string seccion in secciones)
            {
                Array.Resize(ref seccionesaValidarRetenc, seccionesaValidarRetenc.Length + 1);
                seccionesaValidarRetenc[posicion] = seccion;
                posicion++;
            }

            // The base validation receives the rebuilt list, with repeats, one group per related
            // document, rather than the four-entry starting content of the field.
            ValidarDatosDeEntradaPorComprobante(seccionesaValidarRetenc);
            // Errores holds the errors from the section fill methods and from the validation just
            // run, and all of them are passed on to the caller.
            errores.AddRange(this.Errores);

            return retention;
        }

        /// <summary>
        /// Builds the whole document in a fixed order. Party identification slots exist before the
        /// issuer and supplier fill methods write to index 0. The two header extensions are
        /// gathered before UBLExtensions is copied from the list. The related-document array is
        /// replaced at the end by the entries built from the file.
        /// </summary>
        private UBL20.RetentionType GetXMLRetention()
        {
            UBL20.RetentionType retention = new UBL20.RetentionType();
            retention.AgentParty = new UBL20.PartyType();
            retention.ReceiverParty = new UBL20.PartyType();
            // One-element identification arrays let the issuer and supplier fill methods assign
            // PartyIdentification[0].ID without checking for null.
            retention.AgentParty.PartyIdentification = new UBL20.PartyIdentificationType[1];
            retention.ReceiverParty.PartyIdentification = new UBL20.PartyIdentificationType[1];
            retention.AgentParty.PartyIdentification[0] = new UBL20.PartyIdentificationType();
            retention.ReceiverParty.PartyIdentification[0] = new UBL20.PartyIdentificationType();
            retention.AgentParty.PartyIdentification[0].ID = new UBL20.IDType();
            retention.ReceiverParty.PartyIdentification[0].ID = new UBL20.IDType();
            // Placeholder entry. It is overwritten when SUNATRetentionDocumentReference is
            // reassigned from listCRE further down.
            retention.SUNATRetentionDocumentReference = new UBL20.SUNATRetentionDocumentReferenceType[1];
            retention.SUNATRetentionDocumentReference[0] = new UBL20.SUNATRetentionDocumentReferenceType();

            // These two calls only append to ublExtensionsList. They must run before the list is
            // copied into retention.UBLExtensions on the next lines.
            this.FillMainXmlNodesEnc(retention, Constantes.SECCIONES_SUNAT.HEADER);    
            this.FillMainXmlNodesAddtionalInformation(retention, Constantes.SECCIONES_SUNAT.HEADER);
            // ToArray takes a snapshot. Extensions added to ublExtensionsList after this line
            // would not appear in the document.
            retention.UBLExtensions = ublExtensionsList.ToArray();
            // Header fields (ID, issue date and time, UBL and customization versions) also set
            // Hash.Numero_serie, Hash.Numero_correlativo and CDP.Serie/Numero.
            this.FillMainXmlNodesComunes(retention, Constantes.SECCIONES_SUNAT.HEADER);
            this.FillMainXmlNodesInformacionEmisor(retention, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);
            this.FillMainXmlNodesInformacionProveedor(retention, Constantes.SECCIONES_SUNAT.INFORMACION_PROVEEDOR);
            this.FillMainXmlNodesRetencionComprobante(retention, Constantes.SECCIONES_SUNAT.RETENCION_COMPROBANTE);

            List<UBL20.AdditionalPropertyType> additionalPropertyList = new List<UBL20.AdditionalPropertyType>();
          
            // A separate information object is built for the extension that carries the notes. The
            // explicit base call uses CDPSUNAT's overload for AdditionalDocumentInformation, not
            // the AdditionalInformationType1 overload declared in this class.
            var additionalDocumentInformation = new AdditionalDocumentInformation();
            base.FillAddInfoForGarrerenUblExtension(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            this.FillNotesForGarrerenUblExtension(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.NOTA_ADICIONAL);
            UBL20.UBLExtensionType extension = new UBL20.UBLExtensionType();
            // The notes section is added to the same information object before it is turned into
            // extension content, so both header data and notes end up in one extension.
            extension.ExtensionContent = this.UBLCreateAdditionalInformationGarreren(additionalDocumentInformation);

            List<UBL20.SUNATRetentionDocumentReferenceType> listCRE = new List<UBL20.SUNATRetentionDocumentReferenceType>();

            // This writes over slot 0 of the array copied earlier, which held the
            // FillMainXmlNodesEnc extension. The document therefore ends with this notes extension
            // first and the additional-information extension second.
            retention.UBLExtensions[0] = extension;

            // This reads FileData.Registros[0], so a file with no records makes this call throw,
            // and the exception comes back wrapped.
            listCRE.AddRange(this.FillMainXmlNodesComprobanteRelacionado(retention));

            // The final array has one entry per CRE subrecord and can be empty. GetXMLSUNAT relies
            // on this array when it builds the list of sections to validate.
            retention.SUNATRetentionDocumentReference = listCRE.ToArray();

            // The signature needs the issuer ID and registration name. PartyLegalEntity is only
            // created when the issuer NOMBRE field is non-empty; without it the name stays empty.
            retention.Signature = GetSignature(retention.AgentParty.PartyIdentification[0].ID.Value, retention.AgentParty.PartyLegalEntity == null ? null : retention.AgentParty.PartyLegalEntity[0].RegistrationName.Value);

            return retention;
        }

        /// <summary>
        /// Fills one TCA (exchange rate) field into the related document. The caller must already
        /// have created SUNATRetentionInformation.ExchangeRate, because every case writes into it.
        /// Field names that match no case are ignored.
        /// </summary>
        private void FillRenglonNodesTipoCambio(string campoSUNAT, string valor, UBL20.SUNATRetentionDocumentReferenceType cre)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "CODIGO_MONEDA":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // The source currency is copied as given from the file value.
                            cre.SUNATRetentionInformation.ExchangeRate.SourceCurrencyCode = new UBL20.SourceCurrencyCodeType();
                            cre.SUNATRetentionInformation.ExchangeRate.SourceCurrencyCode.Value = valor;
                        }
                        break;
                    case "CODIGO_MONEDA_OBJETIVO":    //2.8.3
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cre.SUNATRetentionInformation.ExchangeRate.TargetCurrencyCode = new UBL20.TargetCurrencyCodeType();
                            // The target currency is written as the fixed text PEN whenever the
                            // field has any value. The value itself is only used as a presence
                            // flag.
                            cre.SUNATRetentionInformation.ExchangeRate.TargetCurrencyCode.Value = "PEN";
                        }
                        break;
                    case "VALOR_CAMBIO":    //2.8.4
                        if (!valor.Equals(String.Empty))
                        {
                            cre.SUNATRetentionInformation.ExchangeRate.CalculationRate = new UBL20.CalculationRateType();
                            // ToDecimal is a string extension. A value it cannot parse throws and
                            // gets wrapped by the catch below.
                            cre.SUNATRetentionInformation.ExchangeRate.CalculationRate.Value = valor.ToDecimal();
                        }
                        break;
                    case "FECHA_CAMBIO":    //2.8.5
                        if (!valor.Equals(String.Empty))
                        {
                            cre.SUNATRetentionInformation.ExchangeRate.Date = new UBL20.DateType();
                            // Convert.ToDateTime parses with the current culture, so the accepted
                            // date layout depends on the culture of the running process.
                            cre.SUNATRetentionInformation.ExchangeRate.Date.Value = Convert.ToDateTime(valor);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The inner exception is folded into the message text through its ToString,
                // including its stack trace. It is not attached as InnerException.
                throw new Exception("Error en la asignacion en la seccion TIPO DE CAMBIO: " + ex);
            }
        }

        /// <summary>
        /// Fills one DRE (retention data) field. SUNATRetentionAmount, SUNATRetentionDate and
        /// SUNATNetTotalPaid must already exist, and FillMainXmlNodesComprobanteRelacionado creates
        /// them before walking the subrecords.
        /// </summary>
        private void FillRenglonNodesDatosRetencion(string campoSUNAT, string valor, UBL20.SUNATRetentionDocumentReferenceType cre)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "IMPORTE_RETENIDO":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // The retained amount and its currency arrive as separate fields, so
                            // their order within the subrecord does not matter. Each one writes
                            // only its own property.
                            cre.SUNATRetentionInformation.SUNATRetentionAmount.Value = valor.ToDecimal();
                        }
                        break;
                    case "CODIGO_MONEDA":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // As with the other fixed-currency fields, any non-empty value sets
                            // PEN, whatever code the file holds.
                            cre.SUNATRetentionInformation.SUNATRetentionAmount.currencyID = UBL20.CurrencyCodeContentType.PEN;
                        }
                        break;
                    case "FECHA_RETENCION":
                        if (!valor.Equals(String.Empty))
                        {
                            cre.SUNATRetentionInformation.SUNATRetentionDate.Value = Convert.ToDateTime(valor);
                        }
                        break;
                    case "IMPORTE_TOTAL":
                        if (!valor.IsNullOrEmpty())
                        {
                            // Hash.Total is written with two decimals and a period separator. For
                            // example, a parsed value of 1234.5 becomes "1234.50". Hash and CDP
                            // are shared across related documents, so when several DRE subrecords
                            // carry IMPORTE_TOTAL, the last one processed wins.
                            this.Hash.Total = valor.ToDecimal().ToString("F02", new CultureInfo("en-us"));
                            // The chained assignment stores the parsed amount in the net-total
                            // node and in CDP.Total in one statement.
                            this.CDP.Total = cre.SUNATRetentionInformation.SUNATNetTotalPaid.Value = valor.ToDecimal();
                            cre.SUNATRetentionInformation.SUNATNetTotalPaid.Value = valor.ToDecimal();
                        }
                        break;
                    case "CODIGO_MONEDA_TOTAL":
                        if (!valor.IsNullOrEmpty())
                        {
                            cre.SUNATRetentionInformation.SUNATNetTotalPaid.currencyID = UBL20.CurrencyCodeContentType.PEN;
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS RETENCION: " + ex);
            }
        }

        /// <summary>
        /// Fills one PAG (payment) field. Payment and its ID, PaidAmount and PaidDate must already
        /// be created, which FillMainXmlNodesComprobanteRelacionado does before the subrecord loop.
        /// </summary>
        private void FillRenglonNodesPago(string campoSUNAT, string valor, UBL20.SUNATRetentionDocumentReferenceType cre)
        {
            try
            {
                switch (campoSUNAT)
                {
                    case "FECHA_PAGO":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // The date is parsed with the current culture, as in the other date
                            // fields.
                            cre.Payment.PaidDate.Value = Convert.ToDateTime(valor);
                        }
                        break;
                    case "NUMERO_PAGO":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            cre.Payment.ID.Value = valor;
                        }
                        break;

                    case "IMPORTE_PAGO":
                        if (!valor.Equals(String.Empty))
                        {
                            cre.Payment.PaidAmount.Value = valor.ToDecimal();
                        }
                        break;
                    case "CODIGO_MONEDA":
                        if (!string.IsNullOrEmpty(valor))
                        {
                            // Enum.Parse here is case-sensitive and needs the text to match a
                            // CurrencyCodeContentType member name exactly. Any other text throws
                            // ArgumentException, which is wrapped as a payment-section error.
                            cre.Payment.PaidAmount.currencyID = (UBL20.CurrencyCodeContentType)Enum.Parse(typeof(UBL20.CurrencyCodeContentType), valor);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion DATOS DEL PAGO: " + ex);
            }
        }

        /// <summary>
        /// Turns each CRE subrecord of the first file record into one related-document entry. The
        /// subrecord's own fields set the ID, date and invoice total. Its PAG, DRE and TCA child
        /// subrecords fill payment, retention data and exchange rate. Child subrecords with any
        /// other prefix are ignored.
        /// </summary>
        private IEnumerable<UBL20.SUNATRetentionDocumentReferenceType> FillMainXmlNodesComprobanteRelacionado(UBL20.RetentionType retention)
        {
            try
            {
                List<UBL20.SUNATRetentionDocumentReferenceType> listCre = new List<UBL20.SUNATRetentionDocumentReferenceType>();

                // Only Registros[0] is read, so CRE subrecords under any later record are not
                // turned into related documents.
                var recordCRE = this.FileData.Registros[0].Subregistros
                    .Where(h => h.Esquema.Prefijo == "CRE");

                // Each CRE subrecord yields exactly one entry, in file order. Entries are never
                // merged, even when two subrecords hold the same document number.
                foreach (var items in recordCRE)
                {
                    UBL20.SUNATRetentionDocumentReferenceType cre = new UBL20.SUNATRetentionDocumentReferenceType();
                    cre.ID = new UBL20.IDType();
                    cre.IssueDate = new UBL20.IssueDateType();
                    // These three nodes must exist before FillRenglonCRE runs, because it writes
                    // straight into their Value, schemeID and currencyID.
                    cre.TotalInvoiceAmount = new UBL20.TotalInvoiceAmountType();

                    // FillRenglonCRE also sets CDP.IdTipoComprobante, so with several related
                    // documents the shared CDP keeps the type of the last one that has
                    // TIPO_DOCUMENTO.
                    foreach (var items2 in items.Campos)
                    {
                        this.FillRenglonCRE(items2.CampoID.Nombre, items2.Valor, cre);
                    }

                    // Payment and retention nodes are created for every entry, even without PAG or
                    // DRE children. An entry with no children therefore still has empty payment
                    // and retention nodes.
                    cre.Payment = new UBL20.PaymentType();
                    cre.Payment.ID = new UBL20.IDType();
                    cre.Payment.PaidAmount = new UBL20.PaidAmountType();
                    cre.Payment.PaidDate = new UBL20.PaidDateType();

                    cre.SUNATRetentionInformation = new UBL20.SUNATRetentionInformationType();
                    cre.SUNATRetentionInformation.SUNATRetentionAmount = new UBL20.AmountType1();
                    cre.SUNATRetentionInformation.SUNATRetentionDate = new UBL20.SUNATRetentionDateType();
                    cre.SUNATRetentionInformation.SUNATNetTotalPaid = new UBL20.AmountType1();
                    // Several children with the same prefix all write into the same cre, so a
                    // later PAG or DRE subrecord overwrites fields an earlier one set.
                    foreach (var items2 in items.Subregistros)
                    {
                        foreach (var items3 in items2.Campos)
                        {
                            if (items2.Esquema.Prefijo.Equals("PAG"))
                            {
                                this.FillRenglonNodesPago(items3.CampoID.Nombre, items3.Valor, cre);
                            }

                            else if (items2.Esquema.Prefijo.Equals("DRE"))
                            {
                                this.FillRenglonNodesDatosRetencion(items3.CampoID.Nombre, items3.Valor, cre);
                            }
                            else if (items2.Esquema.Prefijo.Equals("TCA"))
                            {

                                // A TCA subrecord with an empty lineaERP is skipped entirely.
                                // ExchangeRate then stays null, and GetXMLSUNAT leaves TIPO_CAMBIO
                                // out of the sections to validate for this entry.
                                if (!string.IsNullOrEmpty(items2.lineaERP))
                                { 
                                    // ExchangeRate is created lazily, on the first field of the
                                    // first non-empty TCA subrecord. Later TCA fields reuse it.
                                    if (cre.SUNATRetentionInformation.ExchangeRate == null) cre.SUNATRetentionInformation.ExchangeRate = new UBL20.ExchangeRateType();
                                    this.FillRenglonNodesTipoCambio(items3.CampoID.Nombre, items3.Valor, cre);
                                }
                            }
                       }
                    }

                    // Entries are added only after all their children are processed, so an
                    // exception thrown partway drops the whole list rather than returning part of
                    // it.
                    listCre.Add(cre);
                }

                return listCre;
            }
            catch (Exception ex)
            {
                // This wraps errors from all the row fill methods again, so a payment error
                // reaches the caller as a related-document error that contains the payment
                // message.
                throw new Exception("Error en la asignacion de items de comprobante relacionado : " + ex);
            }
        }

        /// <summary>
        /// Maps one CRE field onto the related-document entry. It has no catch of its own, so
        /// exceptions travel up to FillMainXmlNodesComprobanteRelacionado and are wrapped there.
        /// Empty values leave the node as created.
        /// </summary>
        internal void FillRenglonCRE(string campoSUNAT, string valor, UBL20.SUNATRetentionDocumentReferenceType cre)
        {
            switch (campoSUNAT)
            {
                case "TIPO_DOCUMENTO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // The document type is stored both as the ID's schemeID and in the shared
                        // CDP object.
                        this.CDP.IdTipoComprobante = valor;
                        cre.ID.schemeID = valor;
                    }
                    break;
                case "NUMERO_DOCUMENTO":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        cre.ID.Value = valor;
                    }
                    break;
                case "FECHA_EMISION":
                    if (!valor.Equals(String.Empty))
                    {
                        cre.IssueDate.Value = Convert.ToDateTime(valor);
                    }
                    break;
                case "IMPORTE_TOTAL":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        cre.TotalInvoiceAmount.Value = valor.ToDecimal();
                    }
                    break;
                case "CODIGO_MONEDA":
                    if (!string.IsNullOrEmpty(valor))
                    {
                        // The currency text must match an enum member name exactly, as in the
                        // payment section. Otherwise Enum.Parse throws.
                        cre.TotalInvoiceAmount.currencyID = (UBL20.CurrencyCodeContentType)Enum.Parse(typeof(UBL20.CurrencyCodeContentType), valor);
                    }
                    break;
            }
       }

        /// <summary>
        /// Fills the document-level retention fields. Before the loop, SUNATTotalPaid and
        /// TotalInvoiceAmount are always created, so those nodes exist even when their fields are
        /// empty or missing.
        /// </summary>
        private void FillMainXmlNodesRetencionComprobante(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            // Obtener service
            this.FiltrarListas(section.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

            // The two nodes are created before the loop because the amount and currency cases
            // write into them in whatever order the section's fields arrive.
            retention.SUNATTotalPaid = new UBL20.AmountType1();
            retention.TotalInvoiceAmount = new UBL20.TotalInvoiceAmountType();
            // hacer el recorrido          

            foreach (var cs in this.camposSUNATSeccion)
            {
                try
                {
                    // A fresh error list for each field keeps one field's lookup errors from being
                    // counted against the next.
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    string valor = GetValorCampoSUNAT(cs, ref error);

                    // A field whose value lookup reports errors is skipped after its errors are
                    // kept. The loop goes on, so one bad field does not stop the others.
                    if (error.Count != 0)
                    {
                        this.Errores.AddRange(error);
                        continue;
                    }
                    switch (cs.Campo)
                    {
                        case "REGIMEN_RETENCION":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                retention.SUNATRetentionSystemCode = new UBL20.IDType();
                                retention.SUNATRetentionSystemCode.Value = valor;
                            }
                            break;
                        case "TASA_RETENCION":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                retention.SUNATRetentionPercent = new UBL20.PercentType();
                                retention.SUNATRetentionPercent.Value = valor.ToDecimal();
                            }
                            break;
                        // The total retained amount is stored in the document's TotalInvoiceAmount
                        // node, and its currency comes from MONEDA_IMPORTE.
                        case "IMPORTE_TOTAL_RETENIDO":
                            if (!valor.Equals(String.Empty))
                            {
                                retention.TotalInvoiceAmount.Value = valor.ToDecimal();
                            }
                            break;
                        case "MONEDA_IMPORTE":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.TotalInvoiceAmount.currencyID = UBL20.CurrencyCodeContentType.PEN;
                            }
                            break;
                        case "IMPORTE_TOTAL_PAGADO":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.SUNATTotalPaid.Value = valor.ToDecimal();
                            }
                            break;
                        case "MONEDA_IMPORTE_PAGADO":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.SUNATTotalPaid.currencyID = UBL20.CurrencyCodeContentType.PEN;
                            }
                            break;
                        case "OBSERVACIONES":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.Note = new UBL20.NoteType();
                                retention.Note.Value = valor;
                            }
                            break;
                        // The rounding node is created only for a non-empty value. The currency
                        // case below depends on this.
                        case "MONTO_REDONDEO_IMPORTE_TOTAL":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.PayableRoundingAmount = new UBL20.PayableRoundingAmountType
                                {
                                    Value = valor.ToDecimal()
                                };
                            }
                            break;
                        // The rounding currency is set only if the rounding amount was already
                        // processed. So it takes effect only when MONTO_REDONDEO_IMPORTE_TOTAL
                        // comes before this field in the section's field order.
                        case "TIPO_MONEDA_MONTO_REDONDEO":       //2.1.4
                            if (retention.PayableRoundingAmount != null)
                            {
                                retention.PayableRoundingAmount.currencyID = UBL20.CurrencyCodeContentType.PEN;
                            }
                            break;
                        default: break;
                    }
                }
                catch (Exception ex)
                {
                    // The catch is inside the loop, but it rethrows, so the first exception ends
                    // the whole section and any remaining fields are not filled.
                    throw new Exception("Error en la asignacion en la seccion RETENCION COMPROBANTE: " + ex);
                }
            }
        }

        /// <summary>
        /// Fills the receiver party from the supplier section. Identification values are also
        /// copied into Hash and CDP, and address fields share one PostalAddress node that is
        /// created on first use.
        /// </summary>
        private void FillMainXmlNodesInformacionProveedor(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            // Obtener service
            this.FiltrarListas(section.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

            // hacer el recorrido        
            foreach (CampoSUNAT cs in this.camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    string valor = GetValorCampoSUNAT(cs, ref error);

                    if (error.Count != 0)
                    {
                        Errores.AddRange(error);
                        continue;
                    }

                    switch (cs.Campo)
                    {
                        // This is assigned without an emptiness check, so an empty value still
                        // clears the stored receiver number in Hash and CDP.
                        case "DOCUMENTO_IDENTIFICACION":
                            this.Hash.NumeroDocumentoReceptor = valor;
                            this.CDP.NroDocReceptor = valor;
                            retention.ReceiverParty.PartyIdentification[0].ID.Value = valor;
                            break;
                        // The file's identification type goes to Hash and CDP, while the XML
                        // schemeID is always written as "6".
                        case "TIPO_IDENTIFICACION":
                            this.Hash.TipoDocumentoReceptor = valor;
                            this.CDP.CodDocReceptor = valor;
                            retention.ReceiverParty.PartyIdentification[0].ID.schemeID = "6";
                            break;

                        case "NOMBRE":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.ReceiverParty.PartyLegalEntity = new UBL20.PartyLegalEntityType[1];
                                retention.ReceiverParty.PartyLegalEntity[0] = new UBL20.PartyLegalEntityType();
                                retention.ReceiverParty.PartyLegalEntity[0].RegistrationName = new UBL20.RegistrationNameType();
                                retention.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value = valor;
                            }
                            break;
                        case "NOMBRE_COMERCIAL":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.ReceiverParty.PartyName = new UBL20.PartyNameType[1];
                                retention.ReceiverParty.PartyName[0] = new UBL20.PartyNameType();
                                retention.ReceiverParty.PartyName[0].Name = new UBL20.NameType1();
                                retention.ReceiverParty.PartyName[0].Name.Value = valor;
                            }
                            break;
                        // Each address case creates PostalAddress only if it is still null, so the
                        // fields fill one shared address in any order. Empty values create
                        // nothing.
                        case "CODIGO_UBICACION":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.ID = new UBL20.IDType();
                                retention.ReceiverParty.PostalAddress.ID.Value = valor;
                            }
                            break;
                        case "DIRECCION":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.StreetName = new UBL20.StreetNameType();
                                retention.ReceiverParty.PostalAddress.StreetName.Value = valor;
                            }
                            break;
                        case "URBANIZACION":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.CitySubdivisionName = new UBL20.CitySubdivisionNameType();
                                retention.ReceiverParty.PostalAddress.CitySubdivisionName.Value = valor;
                            }
                            break;
                        case "PROVINCIA":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.CityName = new UBL20.CityNameType();
                                retention.ReceiverParty.PostalAddress.CityName.Value = valor;
                            }
                            break;
                        case "DEPARTAMENTO":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.CountrySubentity = new UBL20.CountrySubentityType()
                                {
                                    Value = valor
                                };
                            }
                            break;
                        case "DISTRITO":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.District = new UBL20.DistrictType()
                                {
                                    Value = valor
                                };
                            }
                            break;
                        // CODIGO_POSTAL is written into Country.IdentificationCode, not into a
                        // postal-code node.
                        case "CODIGO_POSTAL":
                            if (!valor.IsNullOrEmpty())
                            {
                                if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new UBL20.AddressType();
                                retention.ReceiverParty.PostalAddress.Country = new UBL20.CountryType();
                                retention.ReceiverParty.PostalAddress.Country.IdentificationCode = new UBL20.IdentificationCodeType();
                                retention.ReceiverParty.PostalAddress.Country.IdentificationCode.Value = valor;
                            }
                            break;
                        case "CORREO_ELECTRONICO":
                            if (!valor.IsNullOrEmpty())
                            {
                                retention.ReceiverParty.Contact = new UBL20.ContactType();
                                retention.ReceiverParty.Contact.ElectronicMail = new UBL20.ElectronicMailType();
                                retention.ReceiverParty.Contact.ElectronicMail.Value = valor;
                            }
                            break;
                        default: break;
                    }
                }
                catch (Exception ex)
                {
                    // The section label in this message is INFORMACION DEL CLIENTE, even though
                    // this method fills the supplier section.
                    throw new Exception("Error en la asignacion en la seccion INFORMACION DEL CLIENTE: " + ex);
                }
            }
        }

        /// <summary>
        /// Fills the agent party from the issuer section. It only handles fields flagged
        /// esNodoEmisor, and the RUC is copied into Hash and CDP, where the signature and other
        /// code read it.
        /// </summary>
        private void FillMainXmlNodesInformacionEmisor(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            // Obtener service
            this.FiltrarListas(section.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

            foreach (CampoSUNAT cs in this.camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    string valor = GetValorCampoSUNAT(cs, ref error);

                    if (error.Count != 0)
                    {
                        Errores.AddRange(error);
                        continue;
                    }
                    // The error check above runs for every field in the section, so lookup errors
                    // from fields without esNodoEmisor are still recorded even though their values
                    // are never used.
                    if (cs.esNodoEmisor)
                    {
                        switch (cs.Campo)
                        {
                            // The RUC is stored without an emptiness check. GetXMLRetention later
                            // passes this ID value to GetSignature.
                            case "DOCUMENTO_IDENTIFICACION":
                                this.Hash.RUCEmisor = valor;
                                this.CDP.RUCemisor = valor;
                                retention.AgentParty.PartyIdentification[0].ID.Value = valor;
                                break;
                            case "TIPO_IDENTIFICACION":
                                // Whatever the file's identification type, schemeID is always
                                // written as "6".
                                retention.AgentParty.PartyIdentification[0].ID.schemeID = "6";
                                break;

                            // Only a non-empty name creates PartyLegalEntity, whose name GetSignature
                            // uses.
                            case "NOMBRE":
                                if (!valor.IsNullOrEmpty())
                                {
                                    retention.AgentParty.PartyLegalEntity = new UBL20.PartyLegalEntityType[1];
                                    retention.AgentParty.PartyLegalEntity[0] = new UBL20.PartyLegalEntityType();
                                    retention.AgentParty.PartyLegalEntity[0].RegistrationName = new UBL20.RegistrationNameType();
                                    retention.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valor;
                                }
                                break;
                            case "NOMBRE_COMERCIAL":
                                if (!valor.IsNullOrEmpty())
                                {
                                    retention.AgentParty.PartyName = new UBL20.PartyNameType[1];
                                    retention.AgentParty.PartyName[0] = new UBL20.PartyNameType();
                                    retention.AgentParty.PartyName[0].Name = new UBL20.NameType1();
                                    retention.AgentParty.PartyName[0].Name.Value = valor;
                                }
                                break;
                            case "CODIGO_UBICACION":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.ID = new UBL20.IDType();
                                    retention.AgentParty.PostalAddress.ID.Value = valor;
                                }
                                break;
                            case "DIRECCION":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.StreetName = new UBL20.StreetNameType();
                                    retention.AgentParty.PostalAddress.StreetName.Value = valor;
                                }
                                break;
                            case "URBANIZACION":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.CitySubdivisionName = new UBL20.CitySubdivisionNameType();
                                    retention.AgentParty.PostalAddress.CitySubdivisionName.Value = valor;
                                }
                                break;
                            case "PROVINCIA":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.CityName = new UBL20.CityNameType();
                                    retention.AgentParty.PostalAddress.CityName.Value = valor;
                                }
                                break;
                            case "DEPARTAMENTO":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.CountrySubentity = new UBL20.CountrySubentityType();
                                    retention.AgentParty.PostalAddress.CountrySubentity.Value = valor;
                                }
                                break;
                            case "DISTRITO":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.District = new UBL20.DistrictType();
                                    retention.AgentParty.PostalAddress.District.Value = valor;
                                }
                                break;
                            case "CODIGO_POSTAL":
                                if (!valor.IsNullOrEmpty())
                                {
                                    if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new UBL20.AddressType();
                                    retention.AgentParty.PostalAddress.Country = new UBL20.CountryType();
                                    retention.AgentParty.PostalAddress.Country.IdentificationCode = new UBL20.IdentificationCodeType();
                                    retention.AgentParty.PostalAddress.Country.IdentificationCode.Value = valor;
                                }
                                break;
                            default: break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error en la asignacion en la seccion INFORMACION DEL EMISOR: " + ex);
                }

            }
        }
        /// <summary>
        /// Fills the header nodes and splits the document number into series and sequence for Hash
        /// and CDP. Unlike the other sections, its catch rethrows the exception without adding a
        /// section label.
        /// </summary>
        private void FillMainXmlNodesComunes(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            // Obtener service
            this.FiltrarListas(section.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

            // hacer el recorrido        
            foreach (CampoSUNAT cs in this.camposSUNATSeccion)
            {
                try
                {
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    string valor = GetValorCampoSUNAT(cs, ref error);

                    if (error.Count != 0)
                    {
                        Errores.AddRange(error);
                        continue;
                    }

                    switch (cs.Campo)
                    {
                        case "NUMERO_DOCUMENTO":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                // The number is split at its first hyphen. For example,
                                // "R001-00000123" gives series "R001" and sequence "00000123".
                                // With no hyphen, IndexOf returns -1 and Substring(0, -1) throws
                                // ArgumentOutOfRangeException, which ends the section.
                                this.Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
                                this.Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
                                this.CDP.Serie = Hash.Numero_serie;
                                this.CDP.Numero = Hash.Numero_correlativo;
                                retention.ID = new UBL20.IDType();
                                retention.ID.Value = valor;
                            }
                            break;
                        // Hash keeps the date exactly as written in the file, while the XML gets
                        // the value parsed with the current culture.
                        case "FECHA_EMISION":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                Hash.FechaEmision = valor;
                                retention.IssueDate = new UBL20.IssueDateType();
                                retention.IssueDate.Value = Convert.ToDateTime(valor);
                            }
                            break;

                        case "VERSION_UBL":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                retention.UBLVersionID = new UBL20.UBLVersionIDType();
                                retention.UBLVersionID.Value = valor;
                            }
                            break;

                        case "VERSION_ESTRUCTURA_DOCUMENTO":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                retention.CustomizationID = new UBL20.CustomizationIDType();
                                retention.CustomizationID.Value = valor;
                            }
                            break;
                        // The time is kept as text in both Hash and the XML node, with no parsing
                        // or format check.
                        case "HORA_EMISION":
                            if (!string.IsNullOrEmpty(valor))
                            {
                                this.Hash.HoraEmision = valor;
                                retention.IssueTime = new UBL20.IssueTimeType()
                                {
                                    Value = valor
                                };
                            }
                            break;
                        default: break;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Builds the RES274 extension from header data and appends it to ublExtensionsList. It has
        /// to run before GetXMLRetention copies that list into the document.
        /// </summary>
        private void FillMainXmlNodesEnc(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            var additionalDocumentInformation = new AdditionalDocumentInformation();
            this.FillAddInfoForGarrerenUblExtensionRES274(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
            UBL20.UBLExtensionType extension = new UBL20.UBLExtensionType();
            extension.ExtensionContent = this.UBLCreateAdditionalInformationGarreren(additionalDocumentInformation);
            // This is appended first, so it lands in slot 0, which GetXMLRetention later
            // overwrites with the notes extension.
            ublExtensionsList.Add(extension);
        }
        /// <summary>
        /// Builds the additional-information extension through this class's
        /// AdditionalInformationType1 overload of FillAddInfoForGarrerenUblExtension and appends it
        /// second, after the RES274 extension.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformation(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
        {
            UBL20.AdditionalInformationType1 additionalDocumentInformation = new UBL20.AdditionalInformationType1();
            this.FillAddInfoForGarrerenUblExtension(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);

            UBL20.UBLExtensionType extension = new UBL20.UBLExtensionType();
            extension.ExtensionContent = this.UBLCreateAdditionalInformation(additionalDocumentInformation);
            ublExtensionsList.Add(extension);
        }

        /// <summary>
        /// Adds one extension per record of the given section. Each one holds a single note
        /// property for that record position.
        /// </summary>
        private void FillMainXmlNodesAddtionalInformationNot(UBL20.RetentionType perception, Constantes.SECCIONES_SUNAT section)
        {
            UBL20.AdditionalInformationType1 additionalDocumentInformation = new UBL20.AdditionalInformationType1();
            this.FiltrarListas(section.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

            int cantRegistros = this.GetCantidadRegistros(this.mapeosSeccion, this.camposSUNATSeccion);

            // cantRegistros comes from the section just loaded by FiltrarListas.
            // FillAddInfoForGarrerenUblExtensionNOTA reads the same camposSUNATSeccion and
            // mapeosSeccion, so the two calls must stay in this order.
            for (int pos = 0; pos < cantRegistros; pos++)
            {
                this.FillAddInfoForGarrerenUblExtensionNOTA(additionalDocumentInformation, section, cantRegistros, pos);

                UBL20.UBLExtensionType extension = new UBL20.UBLExtensionType();
                int tamAddInfor = additionalDocumentInformation.AdditionalProperty.Length;
                extension.ExtensionContent = this.UBLCreateAdditionalInformation(additionalDocumentInformation);
                ublExtensionsList.Add(extension);
                // UBLExtensions is reassigned on every pass, so after the loop it holds every
                // extension appended so far, including any added before this method ran.
                perception.UBLExtensions = this.ublExtensionsList.ToArray();
            }
        }

        /// <summary>
        /// Fills one note property for record position pos from the already-loaded section fields.
        /// It does not call FiltrarListas, so the caller must load the section first.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtensionNOTA(UBL20.AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion, int cantRegistros, int pos)
        {
            try
            {
                // A new one-element property array on each call means the property holds only the
                // values for this pos.
                additionalDocumentInformation.AdditionalProperty = new UBL20.AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new UBL20.AdditionalPropertyType();

                foreach (var cs in this.camposSUNATSeccion)
                {
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    List<string> listaValores = this.GetValoresCampoSUNAT(cantRegistros, this.mapeosSeccion, cs, ref error);

                    // A field with no values is skipped before its errors are looked at, so errors
                    // reported for such a field are not added to Errores.
                    if (listaValores.Count == 0)
                    {
                        continue;
                    }

                    if (error.Count != 0)
                    {
                        Errores.AddRange(error);
                    }

                    else
                    {
                        for (int i = 0; i < cantRegistros; i++)
                        {
                            // The value list must hold at least pos + 1 entries. The value is
                            // picked by pos, not by the loop counter.
                            string valor = listaValores[pos];

                            switch (cs.Campo)
                            {
                                case "CODIGO_NOTA":
                                case "CODIGO_NOTA_ADICIONAL":
                                    additionalDocumentInformation.AdditionalProperty[0].ID = new UBL20.IDType();
                                    additionalDocumentInformation.AdditionalProperty[0].ID.Value = valor;
                                    break;

                                case "VALOR_NOTA_ADICIONAL":
                                case "IMPORTE_TOTAL_LETRAS":
                                    additionalDocumentInformation.AdditionalProperty[0].Value = new UBL20.ValueType();
                                    additionalDocumentInformation.AdditionalProperty[0].Value.Value = valor;
                                    break;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new Exception("Error en la asignacion en la seccion UBL-Extension  PERCEPCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS,VALOR_NOTA_ADICIONAL): " + ex);
            }
        }

        /// <summary>
        /// Fills a single additional property with CODIGO_NOTA as its ID and IMPORTE_TOTAL_LETRAS
        /// as its value, using the section given. It loads the section itself through
        /// FiltrarListas, so it replaces any section data loaded before the call.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtension(UBL20.AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                // This overwrites the shared mapeosSeccion and camposSUNATSeccion fields, so any
                // caller that loaded another section must reload it afterwards.
                this.FiltrarListas(seccion.ToString(), out this.mapeosSeccion, out this.camposSUNATSeccion);

                // The record count tells the loop below how many values to expect for each field.
                int cantRegistros = this.GetCantidadRegistros(this.mapeosSeccion, this.camposSUNATSeccion);

                additionalDocumentInformation.AdditionalProperty = new UBL20.AdditionalPropertyType[1];
                additionalDocumentInformation.AdditionalProperty[0] = new UBL20.AdditionalPropertyType();

                foreach (var cs in this.camposSUNATSeccion)
                {
                    CampoSUNATErrores error = new CampoSUNATErrores();
                    List<string> listaValores = this.GetValoresCampoSUNAT(cantRegistros, this.mapeosSeccion, cs, ref error);

                    // As in the NOTA variant, a field with no values is skipped before its error
                    // list is checked.
                    if (listaValores.Count == 0)
                    {
                        continue;
                    }

                    if (error.Count != 0)
                    {
                        Errores.AddRange(error);
                    }

                    else
                    {
                        for (int i = 0; i < cantRegistros; i++)
                        {
                            // When a field has fewer values than records, index 0 is used on every
                            // pass. For example, with 3 records and 1 value every pass reads value
                            // 0, and with 3 values the passes read 0, 1 and 2. Only one property
                            // exists, so it ends holding the value read on the last pass.
                            string valor = listaValores[listaValores.Count < cantRegistros ? 0 : i];

                            switch (cs.Campo)
                            {
                                case "CODIGO_NOTA":
                                    additionalDocumentInformation.AdditionalProperty[0].ID = new UBL20.IDType();
                                    additionalDocumentInformation.AdditionalProperty[0].ID.Value = valor;
                                    break;

                                case "IMPORTE_TOTAL_LETRAS":
                                    additionalDocumentInformation.AdditionalProperty[0].Value = new UBL20.ValueType();
                                    additionalDocumentInformation.AdditionalProperty[0].Value.Value = valor;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The wrapped message names the retention UBL extension and the two field names
                // this method handles.
                throw new Exception("Error en la asignacion en la seccion UBL-Extension RETENCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS): " + ex);
            }
        }
    }
}
