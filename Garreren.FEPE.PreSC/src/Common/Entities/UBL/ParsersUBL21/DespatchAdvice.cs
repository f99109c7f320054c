/*
 * Turns one mapped ERP file into a UBL 2.1 despatch advice object, filling it section by section
 * from the remission guide field schema loaded in the constructor. GetXMLSUNAT stores the file and
 * its mappings in inherited state, then GetXMLDespatchAdvice runs the section builders in a fixed
 * order. Each Create method filters the schema and the mappings for its own section into the
 * shared mapeosSeccion and camposSUNATSeccion fields, reads either one value per field or one
 * value per record, and writes them into nested UBL objects that it creates on first use. Field
 * read errors are appended to Errores and the field is skipped, while structural failures are
 * rethrown with the section code in the message. Later sections depend on earlier ones: the DAM,
 * DEA, DEB and TPV rule checks read the transfer reason and transport mode set before them, DEB
 * and TPV share a ShipmentStage array sized ahead of them, and FillCDP copies identifiers out of
 * the finished object into CDP.
 */
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Support;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Common.Entities.UBL.ParsersUBL21
{
    /// <summary>
    /// Builds a UBL 2.1 DespatchAdviceType section by section from mapped ERP data. Field errors
    /// are collected in Errores, and structural failures throw with the section code in the
    /// message.
    /// </summary>
    public class DespatchAdvice : CDPSUNAT
    {
        /// <summary>
        /// log4net hands back the same logger for the same name, so every class that asks for this
        /// namespace's logger shares this one; being static, it is created once per type and not
        /// once per build.
        /// </summary>
        private static readonly ILog Log =
          LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType.Namespace);

        /// <summary>
        /// Holds the UBL extensions of the document being built. It is allocated once in the
        /// constructor, cleared at the start of each build and copied into UBLExtensions with
        /// ToArray, so changes made to the list after that copy do not reach the returned object.
        /// </summary>
        private List<UBL21.UBLExtensionType> ublExtensionsList;

        #region Additional Information
        /// <summary>
        /// Collects the PDF template, printer, copy count and NOT records for the current build. It
        /// stays null until CAB or NOT has something to store, and a null here is what tells
        /// BuildAdditionalInformationSectionCABNOT to emit no extension at all.
        /// </summary>
        private AdditionalDocumentInformation additionalDocumentInformation;
        #endregion

        #region Codes
        /// <summary>
        /// These codes are matched as exact strings. TRANSPORTE_PUBLICO and TRANSPORTE_PRIVADO are
        /// compared with the transport mode of the first shipment stage in ValidateRulesSectionDEB,
        /// so a mapped value such as "1" or " 01" matches neither and makes no date mandatory.
        /// </summary>
        private const string TRANSPORTE_PUBLICO = "01";
        private const string TRANSPORTE_PRIVADO = "02";
        /// <summary>
        /// Compared with Shipment.HandlingCode, which DEA fills from MOTIVO_TRASLADO; the DAM, DEA
        /// and TPV rule checks all key off this one value.
        /// </summary>
        private const string MOTIVO_TRASLADO_IMPORTACION = "08";
        #endregion

        #region Constructor

        /// <summary>
        /// Loads the remission guide field schema from the database once per instance.
        /// </summary>
        public DespatchAdvice()
        {
            // The service is a local used only here; the schema it returns is kept in Campos and
            // reused by every later GetXMLSUNAT call on this instance.
            var svcCampoSUNAT = new SvcCampoSUNAT();
            Campos = svcCampoSUNAT.GetEsquema21(Constantes.ESQUEMAS.GUIA_DE_REMISION);
            // Created once and reused across builds; GetXMLDespatchAdvice clears it before each
            // document so extensions from an earlier file do not carry over.
            ublExtensionsList = new List<UBL21.UBLExtensionType>();
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Errores accumulate on the instance. Each call appends all of them to errores, including
        /// any left from earlier calls.
        /// </summary>
        public UBL21.DespatchAdviceType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
        {
            // FileData and Mapeos replace whatever an earlier call left on this instance and stay
            // set after the call returns. They are assigned before the build starts because the
            // section builders read the current file's mappings; a null Mapa makes the next line
            // throw before any section runs.
            FileData = fileData;
            Mapeos = fileData.Mapa.Mapeos;
            // If any section throws, the exception leaves this method here and errores receives
            // nothing from this call, even when Errores already holds field errors from sections
            // that ran before the failure.
            var despatchAdvice = GetXMLDespatchAdvice();
            errores.AddRange(Errores);
            // The document is returned even when field errors were recorded, so callers have to
            // inspect errores to decide whether it is usable.
            return despatchAdvice;
        }

        /// <summary>
        /// Runs the section builders in a fixed order on a fresh document. The order is
        /// load-bearing: DEA sets HandlingCode, which the DAM, DEA and TPV rule checks read;
        /// TotalRecordsSectionDEBTPV creates Shipment and allocates the ShipmentStage array that
        /// DEB and TPV index without checking; and FillCDP comes last because it reads values set
        /// by CAB and REM.
        /// </summary>
        private UBL21.DespatchAdviceType GetXMLDespatchAdvice()
        {
            // Every optional part of the result stays null unless some section writes a non-empty
            // value into it, so an unmapped section leaves no empty element behind.
            var despatchAdvice = new UBL21.DespatchAdviceType();
            // Both resets make each call independent of the previous file; without them, NOT
            // records or an extension from the last document would be emitted again in this one.
            additionalDocumentInformation = null;
            ublExtensionsList.Clear();
            // Cabecera Documento de Transporte (CAB)
            CreateSectionCAB(despatchAdvice);
            // Nota (NOT)
            CreateSectionNOT();
            // Must follow CAB and NOT, which alone fill additionalDocumentInformation. Its
            // extension is the only one added, so it becomes the first UBLExtension.
            BuildAdditionalInformationSectionCABNOT(despatchAdvice);
            // Lista de documentos asociativos relacionados a la guía (REF)
            CreateSectionREF(despatchAdvice);
            // Datos del remitente (REM)
            CreateSectionREM(despatchAdvice);
            // Datos del destinatario (DES)
            CreateSectionDES(despatchAdvice);
            // Datos del proveedor (PRO)
            CreateSectionPRO(despatchAdvice);
            // Datos envío DEA (DEA)
            CreateSectionDEA(despatchAdvice);
            // Motivo traslado importación (DAM)
            CreateSectionDAM(despatchAdvice);
            // Datos envio (DEB)
            TotalRecordsSectionDEBTPV(despatchAdvice);
            // Runs only after the line above has created Shipment and sized ShipmentStage;
            // CreateSectionDEB dereferences both directly, so moving it above that call would end
            // in a null reference.
            CreateSectionDEB(despatchAdvice);
            // Direccion de partida y Llegada al puerto (DDP)
            CreateSectionDDP(despatchAdvice);
            // Transporte Público/Pivado (TPV)
            CreateSectionTPV(despatchAdvice);
            // Bienes a Transportar (ITE)
            CreateSectionITE(despatchAdvice);

            // Reads ID and DespatchAdviceTypeCode, which CAB sets, and the sender's account ID,
            // which REM sets, so it has to run after both.
            FillCDP(despatchAdvice);

            return despatchAdvice;
        }

        /// <summary>
        /// Fills the header from fields read one value each: version, customization, numbering,
        /// issue date and time, type code, one note, and three print settings that go into
        /// additionalDocumentInformation rather than into the UBL object.
        /// </summary>
        private void CreateSectionCAB(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // FiltrarListas assigns the shared mapeosSeccion and camposSUNATSeccion fields
                // through out parameters. Every section overwrites them, so they only hold the
                // current section's data while that section's own method runs.
                FiltrarListas(Constantes.SECCIONES_SUNAT.HEADER.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                // Fields are handled in schema order; when two fields write the same property, the
                // later one wins.
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errorList = new CampoSUNATErrores();
                    // A fresh error list per field lets the method tell whether this particular
                    // field failed and skip only that one.
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);
                    // A field with read errors is left unset while the rest of the header is still
                    // built; its errors reach the caller through Errores and GetXMLSUNAT.
                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }
                    // An empty value leaves the property null instead of writing an empty element,
                    // and it is not an error here.
                    if (value.IsNullOrEmpty()) { continue; }

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    // Enum.Parse throws ArgumentException when the configured field name is not a
                    // CAMPOS_GUIA_REMISION member, which surfaces as "campo no encontrado".
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);

                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.VERSION_UBL:
                            // Value is copied as text; nothing here checks it against a known UBL
                            // version.
                            despatchAdvice.UBLVersionID = new UBL21.UBLVersionIDType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.VERSION_ESTRUCTURA_DOCUMENTO:
                            despatchAdvice.CustomizationID = new UBL21.CustomizationIDType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.NUMERACION:
                            // FillCDP later splits this value at its first '-' into series and
                            // number, so its shape matters beyond this element.
                            despatchAdvice.ID = new UBL21.IDType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.FECHA_EMISION:
                            // DateTime.Parse uses the current culture, so the accepted date format
                            // depends on the host.
                            despatchAdvice.IssueDate = new UBL21.IssueDateType { Value = DateTime.Parse(value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.HORA_EMISION:
                            // The time is stored as the raw mapped text; no parsing or format
                            // check happens here, unlike the issue date above.
                            despatchAdvice.IssueTime = new UBL21.IssueTimeType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CDP_TIPO:
                            // FillCDP copies this value into CDP.IdTipoComprobante; without it
                            // FillCDP returns early and sets nothing.
                            despatchAdvice.DespatchAdviceTypeCode = new UBL21.DespatchAdviceTypeCodeType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.OBSERVACIONES:
                            // Replaces the note array, so only a single observation is kept.
                            despatchAdvice.Note = new UBL21.NoteType[] { new UBL21.NoteType { Value = (value) } };
                            break;

                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PLANTILLA_PDF:
                            // The holder and its Header are created lazily by whichever of the
                            // three print fields comes first, and creating the holder is what
                            // makes BuildAdditionalInformationSectionCABNOT emit an extension.
                            if(additionalDocumentInformation == null) additionalDocumentInformation = new AdditionalDocumentInformation();
                            if(additionalDocumentInformation.Header == null ) additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();
                            
                            // The template code is stored as given; it does not touch the UBL
                            // object.
                            additionalDocumentInformation.Header.PDFTemplate = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_IMPRESORA:
                            if (additionalDocumentInformation == null) additionalDocumentInformation = new AdditionalDocumentInformation();
                            if (additionalDocumentInformation.Header == null) additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

                            // Shares the same Header as the template and the copy count, so the
                            // three print settings end up in one extension.
                            additionalDocumentInformation.Header.Printer = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CANTIDAD_COPIAS_PDF_IMPRIMIR:
                            if (additionalDocumentInformation == null) additionalDocumentInformation = new AdditionalDocumentInformation();
                            if (additionalDocumentInformation.Header == null) additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

                            // The copy count is stored as text, without conversion to a number.
                            additionalDocumentInformation.Header.Copies = value;
                            break;
                        // Schema fields that the header does not map are ignored without an error.
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Rethrowing keeps only the message text and drops the stack trace; the inner
                // exception is concatenated into the string.
                throw new ArgumentException("Error al crear sección CAB, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                // A FormatException from DateTime.Parse and any other failure that is not an
                // ArgumentException end up here. Subclasses such as ArgumentNullException and
                // ArgumentOutOfRangeException are caught by the branch above instead and so are
                // labelled as a missing field.
                throw new Exception("Error al crear sección CAB: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Reads the NOT section as repeated records, each an own code and its value, and stores
        /// them as additional properties inside additionalDocumentInformation; it writes nothing to
        /// the UBL object itself.
        /// </summary>
        private void CreateSectionNOT()
        {
            try
            {
                FiltrarListas(Constantes.SECCIONES_SUNAT.NOTAS.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                
                // registros is the section's record count; 0 skips the whole section and leaves
                // additionalDocumentInformation as CAB left it.
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (registros != 0)
                {
                    // Created here even when CAB set no print fields, so a single NOT record is
                    // enough to produce the extension.
                    if (additionalDocumentInformation == null) additionalDocumentInformation = new AdditionalDocumentInformation();
                    if (additionalDocumentInformation.Header == null) additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();

                    // Sized once to the record count: with 3 records the array has slots 0 to 2.
                    if (additionalDocumentInformation.Header.AdditionalProperty == null)
                        additionalDocumentInformation.Header.AdditionalProperty = new AdditionalDocumentInformationHeaderAdditionalProperty[registros];

                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        var errorList = new CampoSUNATErrores();
                        // Returns one value per record or fewer; the loop below handles both
                        // shapes.
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList);

                        // An empty list skips the field even if errorList holds errors, because
                        // this check comes first and those errors are never recorded.
                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }
                        // With registros 3 and values [A, B, C], slots 0, 1 and 2 receive A, B and
                        // C. With the single value [A], slot 0 receives A three times and slots 1
                        // and 2 get nothing from this field.
                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            // When a field has fewer values than there are records, every
                            // iteration writes slot 0, so that field's single value goes to the
                            // first record only.
                            if (valueList.Count < registros) count = 0;

                            // Slots are created on first write, so a slot that no field writes
                            // stays null in the array.
                            if (additionalDocumentInformation.Header.AdditionalProperty[count] == null)
                                additionalDocumentInformation.Header.AdditionalProperty[count] = new AdditionalDocumentInformationHeaderAdditionalProperty();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            // Enum.Parse runs once per record rather than once per field; an
                            // unknown field name therefore throws on the first record it reaches.
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PROPIO:
                                    // Unlike REF, DEB, TPV and ITE, this loop does not skip empty
                                    // values, so an empty string is stored as the ID or the value
                                    // of the property.
                                    additionalDocumentInformation.Header.AdditionalProperty[count].ID = valueList[count];
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.VALOR_CODIGO_PROPIO:
                                    additionalDocumentInformation.Header.AdditionalProperty[count].Value = valueList[count];
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Wrapped the same way as in CAB, with NOT as the section code in the message.
                throw new ArgumentException("Error al crear sección NOT, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección NOT: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Wraps the collected additionalDocumentInformation in one UBL extension, using the
        /// conversion helper for its ExtensionContent, and assigns the extension list to the
        /// document.
        /// </summary>
        private void BuildAdditionalInformationSectionCABNOT(UBL21.DespatchAdviceType despatchAdvice)
        {
            // Nothing was collected by CAB or NOT, so the document keeps UBLExtensions null.
            if (additionalDocumentInformation == null) return;
            // carga en la primera extension el additionalDocumentInformation (Información en campos adicionales en la guía)
            UBL21.UBLExtensionType ublExtension = new UBL21.UBLExtensionType
            {
                ExtensionContent = UBLCreateAdditionalInformationGarreren(additionalDocumentInformation)
            };
            // The list was cleared at the start of the build, so this extension always sits at
            // index 0.
            ublExtensionsList.Add(ublExtension);

            if (ublExtensionsList.Count > 0)
                despatchAdvice.UBLExtensions = ublExtensionsList.ToArray();
        }

        /// <summary>
        /// Builds one OrderReference per REF record from a document number, a type code and a type
        /// name.
        /// </summary>
        private void CreateSectionREF(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters the shared section lists for REF, replacing what NOT left in them.
                FiltrarListas(Constantes.SECCIONES_SUNAT.REFERENCIA.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (registros != 0)
                {
                    // The array is sized to the record count before any value is read; a record
                    // that gets no non-empty value stays a null slot.
                    despatchAdvice.OrderReference = new UBL21.OrderReferenceType[registros];

                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        var errorList = new CampoSUNATErrores();
                        // The REF values come back as a list, one entry per record when the field
                        // varies per record.
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList);

                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }

                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            if (valueList.Count < registros) count = 0;
                            // Empty values leave that record's property unset instead of writing
                            // an empty element.
                            if (valueList[count].IsNullOrEmpty()) continue;

                            // Fields of the same record merge into one OrderReference because it
                            // is created only if missing.
                            if(despatchAdvice.OrderReference[count] == null) despatchAdvice.OrderReference[count] = new UBL21.OrderReferenceType();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERACION:
                                    // With a single value and several records, only slot 0
                                    // receives the number, as described for NOT.
                                    despatchAdvice.OrderReference[count].ID = new UBL21.IDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.CODIGO_TIPO_DOCUMENTO:
                                    // CODIGO_TIPO_DOCUMENTO and TIPO_DOCUMENTO share one
                                    // OrderTypeCode, the first filling Value and the second its
                                    // name attribute; the null check lets them arrive in either
                                    // order without one erasing the other.
                                    if (despatchAdvice.OrderReference[count].OrderTypeCode == null)
                                        despatchAdvice.OrderReference[count].OrderTypeCode = new UBL21.OrderTypeCodeType();
                                    despatchAdvice.OrderReference[count].OrderTypeCode.Value = (valueList[count]);
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.TIPO_DOCUMENTO:
                                    if (despatchAdvice.OrderReference[count].OrderTypeCode == null)
                                        despatchAdvice.OrderReference[count].OrderTypeCode = new UBL21.OrderTypeCodeType();
                                    despatchAdvice.OrderReference[count].OrderTypeCode.name = (valueList[count]);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección REF, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección REF: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Builds AdditionalDocumentReference entries, each a document number with its type code,
        /// one per DAM record, after checking whether the transfer reason requires this section.
        /// </summary>
        private void CreateSectionDAM(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                FiltrarListas(Constantes.SECCIONES_SUNAT.MOTIVO_TRASLADO_IMPORTACION.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                // Called before the record check so that a section with zero records can still
                // fail when the reason is import.
                ValidateRulesSectionDAM(despatchAdvice, registros);

                if (registros != 0)
                {
                    // Sized to the record count; nothing earlier in the build sets
                    // AdditionalDocumentReference, so there is nothing to merge with.
                    despatchAdvice.AdditionalDocumentReference = new UBL21.DocumentReferenceType[registros];

                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        var errorList = new CampoSUNATErrores();
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList);

                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }
                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            // Same single-value rule as the other record sections: fewer values
                            // than records sends every write to slot 0.
                            if (valueList.Count < registros) count = 0;

                            // Created on first write, so a record that no field reaches stays
                            // null.
                            if (despatchAdvice.AdditionalDocumentReference[count] == null) despatchAdvice.AdditionalDocumentReference[count] = new UBL21.DocumentReferenceType();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            // There is no default branch; fields other than these two fall through
                            // without effect, as they do in other sections' defaults.
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_DOCUMENTO:
                                    // The document number becomes the reference ID.
                                    despatchAdvice.AdditionalDocumentReference[count].ID = new UBL21.IDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.CODIGO_TIPO_DOCUMENTO:
                                    // Replaced on each write, so the last value for this record
                                    // wins.
                                    despatchAdvice.AdditionalDocumentReference[count].DocumentTypeCode = new UBL21.DocumentTypeCodeType { Value = (valueList[count]) };
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección DAM, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección DAM: " + ex.Message + ", " + ex.InnerException);
            }
        }

        private void ValidateRulesSectionDAM(UBL21.DespatchAdviceType despatchAdvice, int totalRegistros)
        {
            // Shipment exists at this point only if DEA wrote a non-empty field, because DAM runs
            // before TotalRecordsSectionDEBTPV creates it; without DEA values this rule is not
            // checked.
            if (despatchAdvice.Shipment == null) return;

            // With reason "08", the DAM section must have at least one record. This throws instead
            // of adding to Errores, and the section's catch wraps it as "Error al crear sección
            // DAM".
            if (despatchAdvice.Shipment.HandlingCode != null && despatchAdvice.Shipment.HandlingCode.Value == MOTIVO_TRASLADO_IMPORTACION)
                if (totalRegistros == 0) throw new Exception("El segmento DAM es obligatorio cuando el motivo de traslado es importación");
        }

        /// <summary>
        /// Fills the sender (DespatchSupplierParty) from fields read one value each: account ID and
        /// its scheme, registered name, and a registration address with ubigeo, street line, zone,
        /// department, province, district and country.
        /// </summary>
        private void CreateSectionREM(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters the shared section lists for the sender's section.
                FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_REMITENTE.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errorList = new CampoSUNATErrores();
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);

                    // A field with read errors is skipped and recorded, and the rest of the sender
                    // is still built.
                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }

                    if (value.IsNullOrEmpty()) { continue; }
                    // The party is created only once some field has a non-empty value, so with no
                    // sender data DespatchSupplierParty stays null and FillCDP returns early.
                    if (despatchAdvice.DespatchSupplierParty == null) despatchAdvice.DespatchSupplierParty = new UBL21.SupplierPartyType();

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);

                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.NUMERO_IDENTIFICACION_REMITENTE:
                            // Number and type share one CustomerAssignedAccountID, the type going
                            // into schemeID; the null check keeps the other's value whichever of
                            // the two comes first.
                            if (despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID == null)
                                despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID.Value = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.TIPO_IDENTIFICACION_REMITENTE:
                            if (despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID == null)
                                despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID.schemeID = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.NOMBRE_REMITENTE:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationName = new UBL21.RegistrationNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_UBIGEO_DOMICILIO_FISCAL_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            // RegistrationAddress is likewise created once and shared by the
                            // ubigeo, street, zone, department, province, district and country
                            // fields.
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // The ubigeo is written with fixed schemeAgencyName and schemeName
                            // attributes; only Value comes from the data.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID =
                                new UBL21.IDType { Value = value, schemeAgencyName = "PE:INEI", schemeName = "Ubigeos" };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DIRECCION_REMITENTE:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Replaces AddressLine with a single line each time.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine =
                                new UBL21.AddressLineType[1];
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] =
                                new UBL21.AddressLineType { Line = new UBL21.LineType { Value = value } };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.URBANIZACION_ZONA_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // The zone or urbanization goes into CitySubdivisionName.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName =
                                new UBL21.CitySubdivisionNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DEPARTAMENTO_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // The department goes into CountrySubentity, the province into
                            // CityName and the district into District, as the following cases
                            // show.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity =
                                new UBL21.CountrySubentityType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.PROVINCIA_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CityName
                                = new UBL21.CityNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DISTRITO_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.District =
                                new UBL21.DistrictType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PAIS_EMISOR:
                            if (despatchAdvice.DespatchSupplierParty.Party == null) despatchAdvice.DespatchSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Country is replaced on each write and its code is set on the next
                            // statement.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country =
                                new UBL21.CountryType();
                            // The list attributes are fixed; only the country code itself comes
                            // from the mapped value.
                            despatchAdvice.DespatchSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country.IdentificationCode =
                                new UBL21.IdentificationCodeType
                                {
                                    Value = (value),
                                    listID = "ISO 3166-1",
                                    listAgencyName = "United Nations Economic Commission for Europe",
                                    listName = "Country"
                                };
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección REM, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección REM: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Fills the receiver (DeliveryCustomerParty) the same way REM fills the sender, plus an
        /// e-mail contact.
        /// </summary>
        private void CreateSectionDES(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters the shared section lists for the receiver's section.
                FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_DESTINATARIO.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errorList = new CampoSUNATErrores();
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);

                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }
                    if (value.IsNullOrEmpty()) { continue; }
                    // The receiver party is created on the first non-empty value and stays null
                    // when every field is empty.
                    if (despatchAdvice.DeliveryCustomerParty == null) despatchAdvice.DeliveryCustomerParty = new UBL21.CustomerPartyType();

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.NUMERO_IDENTIFICACION_DESTINATARIO:
                            // Number and type share one CustomerAssignedAccountID, as for the
                            // sender.
                            if (despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID == null)
                                despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID.Value = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.TIPO_IDENTIFICACION_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID == null)
                                despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.DeliveryCustomerParty.CustomerAssignedAccountID.schemeID = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.NOMBRE_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationName =
                                new UBL21.RegistrationNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CORREO_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            // Contact is replaced as a whole, so only the e-mail is kept on it.
                            despatchAdvice.DeliveryCustomerParty.Party.Contact =
                                new UBL21.ContactType { ElectronicMail = new UBL21.ElectronicMailType { Value = value } };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_UBIGEO_DOMICILIO_FISCAL_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Same fixed ubigeo scheme attributes as the sender's address.
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.ID =
                                new UBL21.IDType
                                {
                                    Value = value,
                                    schemeAgencyName = "PE:INEI",
                                    schemeName = "Ubigeos"
                                };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DIRECCION_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // A new one-element AddressLine array replaces the previous one, so
                            // only the last address value is kept.
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine
                                = new UBL21.AddressLineType[1];
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0]
                                = new UBL21.AddressLineType { Line = new UBL21.LineType { Value = value } };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.URBANIZACION_ZONA_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName =
                                new UBL21.CitySubdivisionNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DEPARTAMENTO_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity =
                                new UBL21.CountrySubentityType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.PROVINCIA_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.CityName
                                = new UBL21.CityNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DISTRITO_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.District =
                                new UBL21.DistrictType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PAIS_DESTINATARIO:
                            if (despatchAdvice.DeliveryCustomerParty.Party == null) despatchAdvice.DeliveryCustomerParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Country and its code are built in one initializer here, with the
                            // same fixed list attributes as REM.
                            despatchAdvice.DeliveryCustomerParty.Party.PartyLegalEntity[0].RegistrationAddress.Country =
                                new UBL21.CountryType
                                {
                                    IdentificationCode = new UBL21.IdentificationCodeType
                                    {
                                        Value = (value),
                                        listID = "ISO 3166-1",
                                        listAgencyName = "United Nations Economic Commission for Europe",
                                        listName = "Country"
                                    }
                                };
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección DES, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección DES: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Fills the seller (SellerSupplierParty) with the same shape as the receiver: account ID
        /// and scheme, name, e-mail and registration address.
        /// </summary>
        private void CreateSectionPRO(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_PROVEEDOR.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                // With no records the section is skipped, even though its fields are read as
                // single values.
                if (registros == 0) return;

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errorList = new CampoSUNATErrores();
                    // Each field is read as one value, so several PRO records in the mappings do
                    // not produce several sellers.
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);

                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }
                    if (value.IsNullOrEmpty()) { continue; }
                    // SellerSupplierParty is created on the first non-empty value; with no values
                    // it stays null even though registros was non-zero.
                    if (despatchAdvice.SellerSupplierParty == null) despatchAdvice.SellerSupplierParty = new UBL21.SupplierPartyType();

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.NUMERO_IDENTIFICACION_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID == null)
                                despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID.Value = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.TIPO_IDENTIFICACION_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID == null)
                                despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID = new UBL21.CustomerAssignedAccountIDType();
                            despatchAdvice.SellerSupplierParty.CustomerAssignedAccountID.schemeID = value;
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.NOMBRE_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationName =
                                new UBL21.RegistrationNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CORREO_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            // Contact is replaced as a whole and carries only the e-mail.
                            despatchAdvice.SellerSupplierParty.Party.Contact =
                                new UBL21.ContactType { ElectronicMail = new UBL21.ElectronicMailType { Value = value } };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_UBIGEO_DOMICILIO_FISCAL_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Same fixed ubigeo scheme attributes as the other party addresses.
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.ID =
                                new UBL21.IDType
                                {
                                    Value = value,
                                    schemeAgencyName = "PE:INEI",
                                    schemeName = "Ubigeos"
                                };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DIRECCION_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine =
                                new UBL21.AddressLineType[1];
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.AddressLine[0] =
                                new UBL21.AddressLineType { Line = new UBL21.LineType { Value = value } };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.URBANIZACION_ZONA_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CitySubdivisionName =
                                new UBL21.CitySubdivisionNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DEPARTAMENTO_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CountrySubentity =
                                new UBL21.CountrySubentityType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.PROVINCIA_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.CityName
                                = new UBL21.CityNameType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DISTRITO_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.District =
                                new UBL21.DistrictType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PAIS_PROVEEDOR:
                            if (despatchAdvice.SellerSupplierParty.Party == null) despatchAdvice.SellerSupplierParty.Party = new UBL21.PartyType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity = new UBL21.PartyLegalEntityType[1];
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0] = new UBL21.PartyLegalEntityType();
                            if (despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress == null)
                                despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress = new UBL21.AddressType();
                            // Built with the same fixed country list attributes as the other
                            // parties.
                            despatchAdvice.SellerSupplierParty.Party.PartyLegalEntity[0].RegistrationAddress.Country =
                                new UBL21.CountryType
                                {
                                    IdentificationCode = new UBL21.IdentificationCodeType
                                    {
                                        Value = (value),
                                        listID = "ISO 3166-1",
                                        listAgencyName = "United Nations Economic Commission for Europe",
                                        listName = "Country"
                                    }
                                };
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección PRO, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección PRO: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Reads the shipment header from fields read one value each: transfer reason and
        /// description, the split-consignment flag, gross weight with its unit, and the count of
        /// packages or pallets.
        /// </summary>
        private void CreateSectionDEA(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_ENVIO_DEA.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    // Runs before the value is read, so once the reason is import
                    // NUMERO_BULTOS_O_PALLETS is already flagged mandatory when GetValorCampoSUNAT
                    // processes it.
                    ValidateRulesSectionDEA(despatchAdvice, campoSUNAT);

                    var errorList = new CampoSUNATErrores();
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);

                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }
                    if (value.IsNullOrEmpty()) { continue; }
                    // Shipment is created lazily; if every DEA value is empty it stays null until
                    // TotalRecordsSectionDEBTPV creates it.
                    if (despatchAdvice.Shipment == null) despatchAdvice.Shipment = new UBL21.ShipmentType();

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.MOTIVO_TRASLADO:
                            // HandlingCode is read later by the DAM and TPV rules, and by
                            // ValidateRulesSectionDEA for the fields after this one.
                            despatchAdvice.Shipment.HandlingCode = new UBL21.HandlingCodeType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DESCRIPCION_MOTIVO_TRASLADO:
                            // The description is stored as given in Information.
                            despatchAdvice.Shipment.Information = new UBL21.InformationType { Value = value };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.TRANSBORDO_PROGRAMADO:
                            // bool.Parse accepts only "True" or "False" (case-insensitive) and
                            // throws on anything else.
                            despatchAdvice.Shipment.SplitConsignmentIndicator = new UBL21.SplitConsignmentIndicatorType { Value = bool.Parse(value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.PESO_BRUTO_TOTAL_GUIAS:
                            if (despatchAdvice.Shipment.GrossWeightMeasure == null)
                                despatchAdvice.Shipment.GrossWeightMeasure = new UBL21.GrossWeightMeasureType();
                            // Weight and unit share GrossWeightMeasure, so they can arrive in
                            // either order.
                            despatchAdvice.Shipment.GrossWeightMeasure.Value = value.ToDecimal();
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.UNIDAD_MEDIDA_PESO_BRUTO:
                            if (despatchAdvice.Shipment.GrossWeightMeasure == null)
                                despatchAdvice.Shipment.GrossWeightMeasure = new UBL21.GrossWeightMeasureType();
                            // Unlike the ITE unit, unitCodeSpecified is not set here.
                            despatchAdvice.Shipment.GrossWeightMeasure.unitCode = (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), value);
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.NUMERO_BULTOS_O_PALLETS:
                            // The count goes through ToDecimal like the weight.
                            despatchAdvice.Shipment.TotalTransportHandlingUnitQuantity = new UBL21.TotalTransportHandlingUnitQuantityType { Value = value.ToDecimal() };
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección DEA, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección DEA: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Only ever sets EsMandatorio to true; it never clears a flag set before.
        /// </summary>
        private void ValidateRulesSectionDEA(UBL21.DespatchAdviceType despatchAdvice, CampoSUNAT campoSUNAT)
        {
            if (despatchAdvice.Shipment == null) return;

            // Only an import transfer (reason "08") makes the package or pallet count mandatory.
            // Because this runs per field, it applies only if MOTIVO_TRASLADO was read before this
            // field.
            if (despatchAdvice.Shipment.HandlingCode != null && despatchAdvice.Shipment.HandlingCode.Value == MOTIVO_TRASLADO_IMPORTACION)
                if (campoSUNAT.Campo == Constantes.CAMPOS_GUIA_REMISION.NUMERO_BULTOS_O_PALLETS.ToString())
                    campoSUNAT.EsMandatorio = true;
        }

        /// <summary>
        /// Sizes ShipmentStage for both DEB and TPV before either runs. It also overwrites the
        /// shared section lists, which is why CreateSectionDEB filters them again.
        /// </summary>
        private void TotalRecordsSectionDEBTPV(UBL21.DespatchAdviceType despatchAdvice)
        {
            FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_ENVIO_DEB.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int registrosDEB = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            FiltrarListas(Constantes.SECCIONES_SUNAT.TRANSPORTE_PUBLICO_PRIVADO.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int registrosTPV = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // Creating Shipment here means DAM, DEB, DDP, TPV and the later rule checks always
            // find a Shipment, even when DEA set nothing.
            if (despatchAdvice.Shipment == null) despatchAdvice.Shipment = new UBL21.ShipmentType();
            // Sizes the stage array to the larger of the DEB and TPV record counts because both
            // sections write into the same ShipmentStage slots. With 2 DEB records and 3 TPV
            // records it holds 3. If both counts are 0 the array is empty, and any later index
            // into it throws.
            despatchAdvice.Shipment.ShipmentStage = registrosDEB > registrosTPV ? new UBL21.ShipmentStageType[registrosDEB] : new UBL21.ShipmentStageType[registrosTPV];
        }

        /// <summary>
        /// Fills the transport mode and transfer dates per DEB record into ShipmentStage, the slots
        /// it shares with TPV.
        /// </summary>
        private void CreateSectionDEB(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters because TotalRecordsSectionDEBTPV left the TPV lists in the shared
                // fields.
                FiltrarListas(Constantes.SECCIONES_SUNAT.DATOS_ENVIO_DEB.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (registros != 0)
                {
                    // Two or more records set indSOM, which is passed to GetValoresCampoSUNAT.
                    bool indSOM = registros >= 2;
                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        // Per-field check before reading the value, so a mandatory flag applies to
                        // the current field when it is read.
                        ValidateRulesSectionDEB(despatchAdvice, campoSUNAT);

                        var errorList = new CampoSUNATErrores();
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList, indSOM);

                        // Same order of checks as NOT: an empty value list skips the field before
                        // its errors are looked at.
                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }
                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            if (valueList.Count < registros) count = 0;
                            // Empty values are skipped, so the element at that index can stay null
                            // when no field fills it.
                            if (valueList[count].IsNullOrEmpty()) continue;

                            // The slot may already hold a stage from an earlier field; it is
                            // created only if missing, so fields of the same record merge into one
                            // stage.
                            if (despatchAdvice.Shipment.ShipmentStage[count] == null)
                                despatchAdvice.Shipment.ShipmentStage[count] = new UBL21.ShipmentStageType();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.MODALIDAD_TRASLADO:
                                    // The mode written for stage 0 is what ValidateRulesSectionDEB
                                    // reads for the fields after it.
                                    despatchAdvice.Shipment.ShipmentStage[count].TransportModeCode =
                                        new UBL21.TransportModeCodeType1 { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.FECHA_INICIO_TRASLADO:
                                    despatchAdvice.Shipment.ShipmentStage[count].TransitPeriod
                                        = new UBL21.PeriodType { StartDate = new UBL21.StartDateType { Value = valueList[count].SUNATDateToDateTime() } };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.FECHA_ENTREGA_BIENES_TRANSPORTISTA:
                                    // Writes the same TransitPeriod.StartDate as
                                    // FECHA_INICIO_TRASLADO, and replaces the whole PeriodType, so
                                    // whichever of the two fields comes later wins.
                                    despatchAdvice.Shipment.ShipmentStage[count].TransitPeriod
                                        = new UBL21.PeriodType { StartDate = new UBL21.StartDateType { Value = valueList[count].SUNATDateToDateTime() } };
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección DEB, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección DEB: " + ex.Message + ", " + ex.InnerException);
            }
        }

        private void ValidateRulesSectionDEB(UBL21.DespatchAdviceType despatchAdvice, CampoSUNAT campoSUNAT)
        {
            // Reads stage 0 only, so the transport mode of the first record decides the mandatory
            // field for every record. It throws when ShipmentStage is empty, which happens when
            // both DEB and TPV have no records, although DEB only calls this once it has at least
            // one.
            if (despatchAdvice.Shipment.ShipmentStage[0] == null) return;

            // The check runs per field before that field is read, so it sees a mode only if the
            // MODALIDAD_TRASLADO field comes earlier in camposSUNATSeccion. Public transport
            // ("01") requires the delivery-to-carrier date, and private transport ("02") requires
            // the transfer start date.
            if (despatchAdvice.Shipment.ShipmentStage[0].TransportModeCode != null
                && despatchAdvice.Shipment.ShipmentStage[0].TransportModeCode.Value == TRANSPORTE_PUBLICO
                && campoSUNAT.Campo == Constantes.CAMPOS_GUIA_REMISION.FECHA_ENTREGA_BIENES_TRANSPORTISTA.ToString())
                campoSUNAT.EsMandatorio = true;
            else if (despatchAdvice.Shipment.ShipmentStage[0].TransportModeCode != null
                && despatchAdvice.Shipment.ShipmentStage[0].TransportModeCode.Value == TRANSPORTE_PRIVADO
                && campoSUNAT.Campo == Constantes.CAMPOS_GUIA_REMISION.FECHA_INICIO_TRASLADO.ToString())
                campoSUNAT.EsMandatorio = true;
        }

        /// <summary>
        /// Fills the start and arrival addresses and the port code into Shipment from fields read
        /// one value each.
        /// </summary>
        private void CreateSectionDDP(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                FiltrarListas(Constantes.SECCIONES_SUNAT.DIRECCION_PARTIDA_LLEGADA_PUERTO.ToString(), out mapeosSeccion, out camposSUNATSeccion);

                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var errorList = new CampoSUNATErrores();
                    var value = GetValorCampoSUNAT(campoSUNAT, ref errorList);

                    if (errorList.Count > 0)
                    {
                        Errores.AddRange(errorList);
                        continue;
                    }
                    if (value.IsNullOrEmpty()) { continue; }

                    // Shipment already exists here because TotalRecordsSectionDEBTPV created it;
                    // this check only matters if that order changes.
                    if (despatchAdvice.Shipment == null) despatchAdvice.Shipment = new UBL21.ShipmentType();
                    // Shipment.ID is fixed to "1" once any DDP field has a value.
                    despatchAdvice.Shipment.ID = new UBL21.IDType { Value = "1" };

                    Constantes.CAMPOS_GUIA_REMISION campo;
                    campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                    switch (campo)
                    {
                        case Constantes.CAMPOS_GUIA_REMISION.UBIGEO_LLEGADA:
                            if (despatchAdvice.Shipment.Delivery == null)
                                despatchAdvice.Shipment.Delivery = new UBL21.DeliveryType();
                            if (despatchAdvice.Shipment.Delivery.DeliveryAddress == null)
                                despatchAdvice.Shipment.Delivery.DeliveryAddress = new UBL21.AddressType();
                            // Arrival and start ubigeos are stored as plain IDs, without the
                            // scheme attributes the party addresses get.
                            despatchAdvice.Shipment.Delivery.DeliveryAddress.ID = new UBL21.IDType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DIRECCION_LLEGADA:
                            if (despatchAdvice.Shipment.Delivery == null)
                                despatchAdvice.Shipment.Delivery = new UBL21.DeliveryType();
                            if (despatchAdvice.Shipment.Delivery.DeliveryAddress == null)
                                despatchAdvice.Shipment.Delivery.DeliveryAddress = new UBL21.AddressType();
                            // The address text goes into StreetName rather than into an
                            // AddressLine.
                            despatchAdvice.Shipment.Delivery.DeliveryAddress.StreetName = new UBL21.StreetNameType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.UBIGEO_PARTIDA:
                            if (despatchAdvice.Shipment.OriginAddress == null)
                                despatchAdvice.Shipment.OriginAddress = new UBL21.AddressType();
                            despatchAdvice.Shipment.OriginAddress.ID = new UBL21.IDType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.DIRECCION_PARTIDA:
                            if (despatchAdvice.Shipment.OriginAddress == null)
                                despatchAdvice.Shipment.OriginAddress = new UBL21.AddressType();
                            despatchAdvice.Shipment.OriginAddress.StreetName = new UBL21.StreetNameType { Value = (value) };
                            break;
                        case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PUERTO:
                            // The port location is replaced on each write, so a single field feeds
                            // it.
                            despatchAdvice.Shipment.FirstArrivalPortLocation =
                                new UBL21.LocationType1 { ID = new UBL21.IDType { Value = value } };
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección DDP, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                // This branch formats the inner exception with an " InnerException: " label,
                // unlike the ", " used by the other sections.
                throw new Exception("Error al crear sección DDP: " + ex.Message + " InnerException: " + ex.InnerException);
            }
        }

        /// <summary>
        /// Fills carrier, vehicle, driver, secondary vehicle and container data per TPV record;
        /// stage data lands in ShipmentStage next to DEB's, and secondary plates and containers go
        /// into TransportHandlingUnit.
        /// </summary>
        private void CreateSectionTPV(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters the shared section lists for TPV, replacing the DEB lists.
                FiltrarListas(Constantes.SECCIONES_SUNAT.TRANSPORTE_PUBLICO_PRIVADO.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (registros != 0)
                {
                    bool indSOM = registros >= 2;
                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        // Runs before each field is read so NUMERO_CONTENEDOR is flagged mandatory
                        // in time for the read.
                        ValidateRulesSectionTPV(despatchAdvice, campoSUNAT);

                        var errorList = new CampoSUNATErrores();
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList, indSOM);

                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }
                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            if (valueList.Count < registros) count = 0;
                            if (valueList[count].IsNullOrEmpty()) continue;

                            // Slot i holds both DEB record i and TPV record i, so the two
                            // sections' records pair up by position; with 2 DEB and 3 TPV records,
                            // stage 2 gets TPV data only.
                            if (despatchAdvice.Shipment.ShipmentStage[count] == null)
                                despatchAdvice.Shipment.ShipmentStage[count] = new UBL21.ShipmentStageType();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.IDENTIFICACION_TRANSPORTISTA:
                                    // CarrierParty and its PartyIdentification are one-element
                                    // arrays shared by the carrier ID and its document type, which
                                    // writes schemeID on the same IDType.
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty = new UBL21.PartyType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] = new UBL21.PartyType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification = new UBL21.PartyIdentificationType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0] = new UBL21.PartyIdentificationType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID = new UBL21.IDType();
                                    despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID.Value = (valueList[count]);
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.TIPO_DOCUMENTO_TRANSPORTISTA:
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty = new UBL21.PartyType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] = new UBL21.PartyType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification =
                                            new UBL21.PartyIdentificationType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0] =
                                            new UBL21.PartyIdentificationType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID = new UBL21.IDType();
                                    despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyIdentification[0].ID.schemeID = (valueList[count]);
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.NOMBRE_TRANSPORTISTA:
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty = new UBL21.PartyType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0] = new UBL21.PartyType();
                                    // Replaces PartyName on each write, so only the last value is
                                    // kept.
                                    despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyName = new UBL21.PartyNameType[1];
                                    despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyName[0] = new UBL21.PartyNameType();
                                    // The carrier name goes into the first PartyName of the same
                                    // carrier party that holds its identification.
                                    despatchAdvice.Shipment.ShipmentStage[count].CarrierParty[0].PartyName[0].Name =
                                        new UBL21.NameType1 { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_PLACA_VEHICULO_PRIVADO:
                                    // Replaces TransportMeans as a whole, dropping anything set on
                                    // it before.
                                    despatchAdvice.Shipment.ShipmentStage[count].TransportMeans = new UBL21.TransportMeansType();
                                    despatchAdvice.Shipment.ShipmentStage[count].TransportMeans.RoadTransport = new UBL21.RoadTransportType();
                                    despatchAdvice.Shipment.ShipmentStage[count].TransportMeans.RoadTransport.LicensePlateID =
                                        new UBL21.LicensePlateIDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.IDENTIFICACION_CONDUCTOR:
                                    // DriverPerson works the same way: the driver's number sets
                                    // ID.Value and the document type sets ID.schemeID on one
                                    // shared IDType.
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson = new UBL21.PersonType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0] = new UBL21.PersonType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID = new UBL21.IDType();
                                    despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID.Value = (valueList[count]);
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.TIPO_DOCUMENTO_CONDUCTOR:
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson = new UBL21.PersonType[1];
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0] == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0] = new UBL21.PersonType();
                                    if (despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID == null)
                                        despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID = new UBL21.IDType();
                                    despatchAdvice.Shipment.ShipmentStage[count].DriverPerson[0].ID.schemeID = (valueList[count]);
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_PLACA_VEHICULO_SECUNDARIOS:
                                    // Sized by the TPV record count. The first of the two fields
                                    // that need it allocates the array and the other reuses it.
                                    if (despatchAdvice.Shipment.TransportHandlingUnit == null) despatchAdvice.Shipment.TransportHandlingUnit = new UBL21.TransportHandlingUnitType[registros];
                                    if (despatchAdvice.Shipment.TransportHandlingUnit[count] == null) despatchAdvice.Shipment.TransportHandlingUnit[count] = new UBL21.TransportHandlingUnitType();
                                    // TransportEquipment is replaced as a one-element array, so
                                    // the secondary plate is the only equipment kept per unit.
                                    despatchAdvice.Shipment.TransportHandlingUnit[count].TransportEquipment = 
                                        new UBL21.TransportEquipmentType[1];
                                    despatchAdvice.Shipment.TransportHandlingUnit[count].TransportEquipment[0] = 
                                        new UBL21.TransportEquipmentType();
                                    despatchAdvice.Shipment.TransportHandlingUnit[count].TransportEquipment[0].ID =
                                        new UBL21.IDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_CONTENEDOR:
                                    if (despatchAdvice.Shipment.TransportHandlingUnit == null) despatchAdvice.Shipment.TransportHandlingUnit = new UBL21.TransportHandlingUnitType[registros];
                                    if (despatchAdvice.Shipment.TransportHandlingUnit[count] == null) despatchAdvice.Shipment.TransportHandlingUnit[count] = new UBL21.TransportHandlingUnitType();
                                    // The container number is the unit's own ID, separate from the
                                    // equipment ID that holds the secondary plate, so both can
                                    // coexist in the same unit.
                                    despatchAdvice.Shipment.TransportHandlingUnit[count].ID = new UBL21.IDType { Value = (valueList[count]) };
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección TPV, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección TPV: " + ex.Message + ", " + ex.InnerException);
            }
        }

        private void ValidateRulesSectionTPV(UBL21.DespatchAdviceType despatchAdvice, CampoSUNAT campoSUNAT)
        {
            // Shipment is never null here because TotalRecordsSectionDEBTPV created it before TPV
            // runs.
            if (despatchAdvice.Shipment == null) return;

            // With reason "08" the container number becomes mandatory. HandlingCode comes from
            // DEA, which runs before TPV.
            if (despatchAdvice.Shipment.HandlingCode != null && despatchAdvice.Shipment.HandlingCode.Value == MOTIVO_TRASLADO_IMPORTACION)
                if (campoSUNAT.Campo == Constantes.CAMPOS_GUIA_REMISION.NUMERO_CONTENEDOR.ToString())
                    campoSUNAT.EsMandatorio = true;
        }

        /// <summary>
        /// Builds one DespatchLine per goods record: line ID, order line reference, quantity with
        /// unit, description, seller code and product classification code.
        /// </summary>
        private void CreateSectionITE(UBL21.DespatchAdviceType despatchAdvice)
        {
            try
            {
                // Refilters the shared section lists for the goods section.
                FiltrarListas(Constantes.SECCIONES_SUNAT.BIENES_TRANSPORTAR.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int registros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                if (registros != 0)
                {
                    // Lines are indexed by record position, and a line that gets no value at all
                    // stays null in the array.
                    despatchAdvice.DespatchLine = new UBL21.DespatchLineType[registros];

                    foreach (var campoSUNAT in camposSUNATSeccion)
                    {
                        var errorList = new CampoSUNATErrores();
                        var valueList = GetValoresCampoSUNAT(registros, mapeosSeccion, campoSUNAT, ref errorList);

                        if (valueList.Count == 0) { continue; }
                        if (errorList.Count > 0)
                        {
                            Errores.AddRange(errorList);
                            continue;
                        }

                        for (int iReg = 0; iReg < registros; iReg++)
                        {
                            var count = iReg;
                            if (valueList.Count < registros) count = 0;
                            // Empty values leave the line's property unset, as in REF.
                            if (valueList[count].IsNullOrEmpty()) continue;

                            if (despatchAdvice.DespatchLine[count] == null) despatchAdvice.DespatchLine[count] = new UBL21.DespatchLineType();

                            Constantes.CAMPOS_GUIA_REMISION campo;
                            campo = (Constantes.CAMPOS_GUIA_REMISION)Enum.Parse(typeof(Constantes.CAMPOS_GUIA_REMISION), campoSUNAT.Campo);
                            switch (campo)
                            {
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_ORDEN_ITEM:
                                    // The item order number becomes the line ID.
                                    despatchAdvice.DespatchLine[count].ID = new UBL21.IDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.NUMERO_ORDEN_ITEM_LINEA:
                                    // OrderLineReference is replaced as a one-element array, so
                                    // only the last value is kept.
                                    despatchAdvice.DespatchLine[count].OrderLineReference =
                                        new UBL21.OrderLineReferenceType[1];
                                    despatchAdvice.DespatchLine[count].OrderLineReference[0] =
                                        new UBL21.OrderLineReferenceType();
                                    despatchAdvice.DespatchLine[count].OrderLineReference[0].LineID =
                                        new UBL21.LineIDType { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.CANTIDAD_ITEM:
                                    if (despatchAdvice.DespatchLine[count].DeliveredQuantity == null)
                                        despatchAdvice.DespatchLine[count].DeliveredQuantity = new UBL21.DeliveredQuantityType();
                                    // Quantity and unit share DeliveredQuantity, created by
                                    // whichever of the two arrives first.
                                    despatchAdvice.DespatchLine[count].DeliveredQuantity.Value = (valueList[count].ToDecimal());
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.UNIDAD_MEDIDA_ITEM:
                                    if (despatchAdvice.DespatchLine[count].DeliveredQuantity == null)
                                        despatchAdvice.DespatchLine[count].DeliveredQuantity = new UBL21.DeliveredQuantityType();
                                    // Enum.Parse throws ArgumentException for a unit code not in
                                    // UnitCodeContentType, and the catch reports it as "campo no
                                    // encontrado".
                                    despatchAdvice.DespatchLine[count].DeliveredQuantity.unitCode =
                                        (UBL21.UnitCodeContentType)Enum.Parse(typeof(UBL21.UnitCodeContentType), valueList[count]);
                                    // The flag is set together with the unit code, marking it as
                                    // present on the quantity.
                                    despatchAdvice.DespatchLine[count].DeliveredQuantity.unitCodeSpecified = true;
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.DESCRIPCION_DETALLADA_ITEM:
                                    if (despatchAdvice.DespatchLine[count].Item == null) despatchAdvice.DespatchLine[count].Item = new UBL21.ItemType();
                                    // Item is created by the first of description, seller code or
                                    // product code, and the others reuse it.
                                    despatchAdvice.DespatchLine[count].Item.Name = new UBL21.NameType1 { Value = (valueList[count]) };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.CODIGO_ITEM:
                                    if (despatchAdvice.DespatchLine[count].Item == null) despatchAdvice.DespatchLine[count].Item = new UBL21.ItemType();
                                    // The seller's code is stored as SellersItemIdentification.
                                    despatchAdvice.DespatchLine[count].Item.SellersItemIdentification =
                                        new UBL21.ItemIdentificationType { ID = new UBL21.IDType { Value = (valueList[count]) } };
                                    break;
                                case Constantes.CAMPOS_GUIA_REMISION.CODIGO_PRODUCTO_SUNAT:
                                    if (despatchAdvice.DespatchLine[count].Item == null) despatchAdvice.DespatchLine[count].Item = new UBL21.ItemType();
                                    // CommodityClassification is replaced as a one-element array
                                    // holding the product code.
                                    despatchAdvice.DespatchLine[count].Item.CommodityClassification =
                                        new UBL21.CommodityClassificationType[1];
                                    despatchAdvice.DespatchLine[count].Item.CommodityClassification[0] =
                                        new UBL21.CommodityClassificationType();
                                    despatchAdvice.DespatchLine[count].Item.CommodityClassification[0].ItemClassificationCode =
                                        new UBL21.ItemClassificationCodeType { Value = (valueList[count]) };
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error al crear sección ITE, campo no encontrado: " + ex.Message + ", " + ex.InnerException);
            }
            catch (Exception ex)
            {
                throw new Exception("Error al crear sección ITE: " + ex.Message + ", " + ex.InnerException);
            }
        }

        /// <summary>
        /// Copies the sender's account ID, the document type, and the series and number split from
        /// ID into the inherited CDP object.
        /// </summary>
        private void FillCDP(UBL21.DespatchAdviceType despatchAdvice)
        {
            // Stops without touching CDP when the sender's account ID, the type code or the
            // numbering is missing, so CDP keeps whatever it held before.
            if (despatchAdvice.DespatchSupplierParty?.CustomerAssignedAccountID == null
                || despatchAdvice.DespatchAdviceTypeCode == null
                || despatchAdvice.ID == null)
                return;

            // CDP is written field by field, so a throw in the Substring calls below leaves
            // RUCemisor and IdTipoComprobante already updated.
            CDP.RUCemisor = despatchAdvice.DespatchSupplierParty.CustomerAssignedAccountID.Value;
            // The type code is copied as given, with no check here.
            CDP.IdTipoComprobante = despatchAdvice.DespatchAdviceTypeCode.Value;
            // ID must hold a '-'; with none, IndexOf returns -1 and Substring(0, -1) throws. For
            // "T001-123", Serie is "T001" and Numero is "123".
            CDP.Serie = despatchAdvice.ID.Value.Substring(0, despatchAdvice.ID.Value.IndexOf('-'));
            // Takes everything after the first '-', so "T001-12-3" gives Numero "12-3".
            CDP.Numero = despatchAdvice.ID.Value.Substring(despatchAdvice.ID.Value.IndexOf('-') + 1);
        }

        #endregion
    }
}
