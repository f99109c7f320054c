/*
 * Turns an invoice, note, retention, perception or despatch-advice document into a signed UBL XML
 * file, and returns either its hash data, the text for a PDF417 or QR code, or the image of that
 * code. A document arrives either as flat ERP text or as an XmlDocument. Flat text goes through
 * ProcessFlat, which parses it with a map chosen by the scheme and builds the UBL object. XML goes
 * through ProcessXml, which reads the root element to pick one of the type parsers. Both paths
 * sign through GenerateSigning, add the signature as a UBL extension, serialize the signed XML
 * with SaveXmlSigned, and copy the signature's digest and signature values into the returned
 * HashSUNAT.
 */
using Common;
using Common.Support;
using FEPE.Core;
using System;
using System.Xml;
using Common.Entities.Parser;
using Garreren.FEPE.TemplateEngine.PDF417Lib;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Drawing;
using Garreren.FEPE.PreSC.Configuration;
using Gma.QrCodeNet.Encoding;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Common.Entities;
using Common.Entities.Esquema;
using UBL20;
using UBL21;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Exception = System.Exception;
using Garreren.FEPE.PreSC.Exceptions;
using Garreren.FEPE.PreSC.Interface;
using Common.Entities.UBL;
using static Common.Constantes;

namespace Garreren.FEPE.PreSC.Core
{
    /// <summary>
    /// Implements IGeneratorCdp. The only state is the ConfigurationManager property, which
    /// GenerateSigning overwrites with the singleton on every call before it looks up a
    /// certificate.
    /// </summary>
    public class GeneratorCdp21: IGeneratorCdp
    {
        #region [ Properties ]

        /// <summary>
        /// Gestor principal - maneja la configuración del web.config
        /// </summary>
        public ConfigurationManagerSglton ConfigurationManager { get; set; }

        #endregion

        #region [ Hash SUNAT ]

        /// <summary>
        /// Flat-text overload for the Documents21 invoice entity. It keeps a copy of the text with
        /// SavePlainBackup and then hashes that same text through the string overload, so both the
        /// backup and the hash come from a single GetText call.
        /// </summary>
        public string GetHashForInvoiceCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21.FEPE_Factura invoice)
        {
            string plain = invoice.GetText();
            SavePlainBackup(plain, "Factura");
            return GetHashForInvoiceCdp(plain);
        }

        public string GetHashForNoteCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21.FEPE_Nota note)
        {
            string plain = note.GetText();
            SavePlainBackup(plain, "Nota");
            return GetHashForNoteCdp(plain);

        }

        /// <summary>
        /// Same flow as the Documents21 overloads above, for the entities in the Documents
        /// namespace. Only the parameter type differs; the text still goes through the
        /// FACTURA_BOLETA or NOTAS scheme.
        /// </summary>
        public string GetHashForInvoiceCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Factura invoice)
        {
            string plain = invoice.GetText();
            SavePlainBackup(plain, "Factura");
            return GetHashForInvoiceCdp(plain);
        }

        public string GetHashForNoteCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Nota note)
        {
            string plain = note.GetText();
            SavePlainBackup(plain, "Nota");
            return GetHashForNoteCdp(plain);

        }

        /// <summary>
        /// The retention and perception entities exist only in the Documents namespace. They are
        /// backed up with the labels "Retencion" and "Percepcion" and hashed under their own
        /// schemes.
        /// </summary>
        public string GetHashForRetentionCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Retention retention)
        {
            string plain = retention.GetText();
            SavePlainBackup(plain, "Retencion");
            return GetHashForRetentionCdp(plain);
        }

        public string GetHashForPerceptionCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Perception perception)
        {
            string plain = perception.GetText();
            SavePlainBackup(plain, "Percepcion");
            return GetHashForPerceptionCdp(plain);

        }

        /// <summary>
        /// The despatch advice has only this entity overload and the string overload below; no
        /// XmlDocument overload exists for it, so it is always built from flat text.
        /// </summary>
        public string GetHashForDespatchAdviceCdp(Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21.FEPE_Guia_De_Remision despatchAdvice)
        {
            string plain = despatchAdvice.GetText();
            SavePlainBackup(plain, "Guia_De_Remision");
            return GetHashForDespatchAdviceCdp(plain);
        }
        /// <summary>
        /// Writes the flat text to disk only when the app setting Ruta_Salida_Plano exists and
        /// names an existing directory; otherwise it does nothing. The empty catch swallows every
        /// I/O error, so a failed backup never stops the hash that follows.
        /// </summary>
        private void SavePlainBackup(string content, string tipo)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["Ruta_Salida_Plano"] != null)
            {
                //Metodo para graban el plano resultante del ERP870 en txt
                try
                {
                    string RutaSalidaPlano = System.Configuration.ConfigurationManager.AppSettings["Ruta_Salida_Plano"] ?? "";
                    if (Directory.Exists(RutaSalidaPlano))
                    {
                        // The label comes first and a new GUID second, for example
                        // "Nota_<guid>.txt", so repeated calls with the same label never overwrite
                        // each other.
                        RutaSalidaPlano = Path.Combine(RutaSalidaPlano, string.Format("{1}_{0}.txt",
                            Guid.NewGuid(),
                            tipo));

                        // The text is written as UTF-8 bytes, whatever encoding the signed XML
                        // later declares.
                        byte[] bytesPlano = System.Text.Encoding.UTF8.GetBytes(content);
                        File.WriteAllBytes(RutaSalidaPlano, bytesPlano);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Each string overload only picks the ESQUEMAS value. The scheme chooses the parsing map
        /// in ProcessFlat and, through ValidateCdpType, which document type codes the text may
        /// declare.
        /// </summary>
        public string GetHashForInvoiceCdp(string content)
        {
            return GetHashForCdp(content, ESQUEMAS.FACTURA_BOLETA);
        }

        public string GetHashForNoteCdp(string content)
        {
            return GetHashForCdp(content, ESQUEMAS.NOTAS);
        }

        public string GetHashForRetentionCdp(string content)
        {
            return GetHashForCdp(content, ESQUEMAS.COMPROBANTE_RETENCION);
        }
        
        public string GetHashForPerceptionCdp(string content)
        {
            return GetHashForCdp(content, ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        public string GetHashForDespatchAdviceCdp(string content)
        {
            return GetHashForCdp(content, ESQUEMAS.GUIA_DE_REMISION);
        }

        /// <summary>
        /// Returns just the DigestValue of the HashSUNAT that ProcessFlat builds. ProcessFlat has
        /// by then replaced that value with the digest read from the new signature and saved the
        /// signed XML as a side effect.
        /// </summary>
        private string GetHashForCdp(string content, ESQUEMAS schemeType)
        {
            var generated = this.ProcessFlat(content, schemeType);
            return generated.DigestValue;
        }

        /// <summary>
        /// The four XmlDocument overloads all reduce to the same call. The parser is chosen from
        /// the document's root element, not from the method name, so a credit note passed to
        /// GetHashForInvoiceCdp is still processed as a credit note.
        /// </summary>
        public string GetHashForInvoiceCdp(XmlDocument xmlDocument)
        {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForNoteCdp(XmlDocument xmlDocument)
        {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForRetentionCdp(XmlDocument xmlDocument)
        {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForPerceptionCdp(XmlDocument xmlDocument)
        {
            return GetHashForCdp(xmlDocument);
        }
        /// <summary>
        /// ProcessXml validates, signs and saves the document, and then sets Hash.DigestValue from
        /// the signature, so the value returned here is the signed one and not the one computed by
        /// the parser.
        /// </summary>
        private string GetHashForCdp(XmlDocument xmlDocument)
        {
            var processResult = ProcessXml(xmlDocument);
            return processResult.Hash.DigestValue;
        }

        /// <summary>
        /// Handles Factura and Boleta XML, both UBL 2.1 InvoiceType. It validates against the
        /// schema, deserializes, extracts the CDP and its totals, signs the document and
        /// reserializes it. ProcessXml later replaces the hash fields with values taken from the
        /// signature.
        /// </summary>
        private ProcessingResultCDP InvoiceParser(XmlDocument xmlDocument)
        {
            UBL21.InvoiceType _uBLCdpType = null;
            CDPSchemeValidator cdpSchemeValidator = new CDPSchemeValidator();
            CDPParser21 cdpParser = new CDPParser21();
            ProcessingResultCDP processingResult;
            // Schema validation runs before deserialization. A failure in either step is rethrown
            // as a ValidationException carrying only the inner message.
            try
            {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Constantes.XmlCdpType.Invoice);
                _uBLCdpType = (UBL21.InvoiceType)ClassSerializer.UnSerialize(xmlDocument.InnerXml,
                    typeof(UBL21.InvoiceType));
            }
            catch (Exception ex)
            {
                throw new ValidationException("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }

            // The hash object is built here from the parsed CDP and totals. Its DigestValue and
            // SignatureValue are overwritten in ProcessXml once the signature exists.
            processingResult = new ProcessingResultCDP();
            processingResult.Cdp = cdpParser.GetCDPToInvoice(_uBLCdpType);
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToInvoice(_uBLCdpType);
            processingResult.Hash = cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            // The invoice is serialized again with a signature container added, and that document
            // is the one that gets signed, not the XmlDocument the caller passed in.
            processingResult.XmlUnSigned.LoadXml(UBLSerializer.SerializeAddSignContainer(_uBLCdpType,
                typeof(UBL21.InvoiceType)));
            
            // When the parser returns no CDP, the document is neither checked nor signed, and
            // XmlSignedContent keeps whatever value ProcessingResultCDP starts with.
            if (processingResult.Cdp != null)
            {
                //validamos si viene la firma en el docuemnto
                var hasSignatures = CdpHasSignature(processingResult.XmlUnSigned);
                // Any element named Constantes.TAG_SIGNATURE in the reserialized document rejects
                // the input, so a document that already carries a signature is never signed a
                // second time.
                if (hasSignatures)
                {
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var ruc = processingResult.Cdp.RUCemisor;
                // GenerateSigning appends the signature extension to this list. The list has to be
                // written back to UBLExtensions before Serialize runs, or the signed XML would be
                // saved without its signature.
                var extensiones = _uBLCdpType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(ruc, extensiones, processingResult.XmlUnSigned);
                _uBLCdpType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = UBLSerializer.Serialize(_uBLCdpType,
                    typeof(UBL21.InvoiceType));
            }

            return processingResult;
        }

        /// <summary>
        /// Same sequence as InvoiceParser for UBL 2.1 credit notes. A schema or deserialization
        /// failure here is rethrown as a plain Exception, while the signature check still raises
        /// ValidationException.
        /// </summary>
        private ProcessingResultCDP CreditNoteParser(XmlDocument xmlDocument)
        {
            UBL21.CreditNoteType _uBLCdpType = null;
            CDPSchemeValidator cdpSchemeValidator = new CDPSchemeValidator();
            CDPParser21 cdpParser = new CDPParser21();
            ProcessingResultCDP processingResult;
            try
            {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Constantes.XmlCdpType.CreditNote);
                _uBLCdpType = (UBL21.CreditNoteType)ClassSerializer.UnSerialize(xmlDocument.InnerXml,
                    typeof(UBL21.CreditNoteType));
            }
            catch (Exception ex)
            {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }

            processingResult = new ProcessingResultCDP();
            processingResult.Cdp = cdpParser.GetCDPToCreditNote(_uBLCdpType);
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToCreditNote(_uBLCdpType);
            processingResult.Hash = cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(UBLSerializer.SerializeAddSignContainer(_uBLCdpType,
                typeof(UBL21.CreditNoteType)));
            if (processingResult.Cdp != null)
            {
                //validamos si viene la firma en el docuemnto
                var hasSignatures = CdpHasSignature(processingResult.XmlUnSigned);
                if (hasSignatures)
                {
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var ruc = processingResult.Cdp.RUCemisor;
                var extensiones = _uBLCdpType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(ruc, extensiones, processingResult.XmlUnSigned);
                _uBLCdpType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = UBLSerializer.Serialize(_uBLCdpType,
                    typeof(UBL21.CreditNoteType));
            }

            return processingResult;
        }

        /// <summary>
        /// Same sequence as CreditNoteParser for UBL 2.1 debit notes, using the debit-note
        /// extraction methods of CDPParser21.
        /// </summary>
        private ProcessingResultCDP DebitNoteParser(XmlDocument xmlDocument)
        {
            UBL21.DebitNoteType _uBLCdpType = null;
            CDPSchemeValidator cdpSchemeValidator = new CDPSchemeValidator();
            CDPParser21 cdpParser = new CDPParser21();
            ProcessingResultCDP processingResult;
            try
            {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Constantes.XmlCdpType.DebitNote);
                _uBLCdpType = (UBL21.DebitNoteType)ClassSerializer.UnSerialize(xmlDocument.InnerXml,
                    typeof(UBL21.DebitNoteType));
            }
            catch (Exception ex)
            {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }

            processingResult = new ProcessingResultCDP();
            processingResult.Cdp = cdpParser.GetCDPToDebitNote(_uBLCdpType);
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToDebitNote(_uBLCdpType);
            processingResult.Hash = cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(UBLSerializer.SerializeAddSignContainer(_uBLCdpType,
                typeof(UBL21.DebitNoteType)));
            if (processingResult.Cdp != null)
            {
                //validamos si viene la firma en el docuemnto
                var hasSignatures = CdpHasSignature(processingResult.XmlUnSigned);
                if (hasSignatures)
                {
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var ruc = processingResult.Cdp.RUCemisor;
                var extensiones = _uBLCdpType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(ruc, extensiones, processingResult.XmlUnSigned);
                _uBLCdpType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = UBLSerializer.Serialize(_uBLCdpType,
                    typeof(UBL21.DebitNoteType));
            }

            return processingResult;
        }

        /// <summary>
        /// Retention XML is read as UBL 2.0 RetentionType and handled by CDPParser instead of
        /// CDPParser21. Its extensions are UBL 2.0 types, so the UBL20 overload of GenerateSigning
        /// is the one that runs.
        /// </summary>
        private ProcessingResultCDP CREParser(XmlDocument xmlDocument)
        {
            UBL20.RetentionType _uBLCdpType = null;
            CDPSchemeValidator cdpSchemeValidator = new CDPSchemeValidator();
            CDPParser _cdpParser = new CDPParser();
            ProcessingResultCDP processingResult;
            try
            {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Constantes.XmlCdpType.Retention);
                _uBLCdpType = (UBL20.RetentionType)ClassSerializer.UnSerialize(xmlDocument.InnerXml,
                    typeof(UBL20.RetentionType));
            }
            catch (Exception ex)
            {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }

            processingResult = new ProcessingResultCDP();
            processingResult.Cdp = _cdpParser.GetCdpToRetention(_uBLCdpType);
            // No totals are taken from the retention itself; GetHash gets a new CDPTotales whose
            // only explicitly set field is TotalIGV, set to zero.
            CDPTotales totales = new CDPTotales();
            totales.TotalIGV = 0;
            processingResult.CdpTotales = totales;
            processingResult.Hash = _cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(UBLSerializer.SerializeAddSignContainer(_uBLCdpType, typeof(UBL20.RetentionType)));
            if (processingResult.Cdp != null)
            {
                //validamos si viene la firma en el docuemnto
                var hasSignatures = CdpHasSignature(processingResult.XmlUnSigned);
                if (hasSignatures)
                {
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var ruc = processingResult.Cdp.RUCemisor;
                var extensiones = _uBLCdpType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(ruc, extensiones, processingResult.XmlUnSigned);
                _uBLCdpType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = UBLSerializer.Serialize(_uBLCdpType, typeof(UBL20.RetentionType));
            }
            return processingResult;
        }

        /// <summary>
        /// Perception XML is read as UBL 2.0 and its totals carry an IGV of zero.
        /// </summary>
        private ProcessingResultCDP CPEParser(XmlDocument xmlDocument)
        {
            // Mirrors CREParser step for step with PerceptionType and GetCdpToPerception,
            // including the signature check and the reserialization with the added extension.
            UBL20.PerceptionType _uBLCdpType = null;
            CDPSchemeValidator cdpSchemeValidator = new CDPSchemeValidator();
            CDPParser _cdpParser = new CDPParser();
            ProcessingResultCDP processingResult;
            try
            {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Constantes.XmlCdpType.Perception);
                _uBLCdpType = (UBL20.PerceptionType)ClassSerializer.UnSerialize(xmlDocument.InnerXml,
                    typeof(UBL20.PerceptionType));
            }
            catch (Exception ex)
            {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }

            processingResult = new ProcessingResultCDP();
            processingResult.Cdp = _cdpParser.GetCdpToPerception(_uBLCdpType);
            CDPTotales totales = new CDPTotales();
            totales.TotalIGV = 0;
            processingResult.CdpTotales = totales;
            processingResult.Hash = _cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(UBLSerializer.SerializeAddSignContainer(_uBLCdpType, typeof(UBL20.PerceptionType)));
            if (processingResult.Cdp != null)
            {
                //validamos si viene la firma en el docuemnto
                var hasSignatures = CdpHasSignature(processingResult.XmlUnSigned);
                if (hasSignatures)
                {
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var ruc = processingResult.Cdp.RUCemisor;
                var extensiones = _uBLCdpType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(ruc, extensiones, processingResult.XmlUnSigned);
                _uBLCdpType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = UBLSerializer.Serialize(_uBLCdpType, typeof(UBL20.PerceptionType));
            }
            return processingResult;
        }

        #endregion

        #region [ Barcode ]

        /// <summary>
        /// Each string-content overload runs the full ProcessFlat pipeline again, so every call
        /// re-parses, re-signs and re-saves the signed XML before it formats the barcode or QR
        /// text.
        /// </summary>
        public string GetStringBarCodeForInvoiceCdp(string content)
        {
            return GetStringBarCodeForCdp(content, ESQUEMAS.FACTURA_BOLETA);
        }

        public string GetStringQrCodeForInvoiceCdp(string content)
        {
            return GetStringQrCodeForCdp(content, ESQUEMAS.FACTURA_BOLETA);
        }

        public string GetStringBarCodeForNoteCdp(string content)
        {
            return GetStringBarCodeForCdp(content, ESQUEMAS.NOTAS);
        }

        public string GetStringQrCodeForNoteCdp(string content)
        {
            return GetStringQrCodeForCdp(content, ESQUEMAS.NOTAS);
        }

        public string GetStringBarCodeForRetentionCdp(string content)
        {
            return GetStringBarCodeForCdp(content, ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public string GetStringQrCodeForRetentionCdp(string content)
        {
            return GetStringQrCodeForCdp(content, ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public string GetStringBarCodeForPerceptionCdp(string content)
        {
            return GetStringBarCodeForCdp(content, ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        public string GetStringQrCodeForPerceptionCdp(string content)
        {
            return GetStringQrCodeForCdp(content, ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        /// <summary>
        /// PDF417 text is the HashSUNAT's pipe-separated form, which is produced after its digest
        /// and signature values have been set from the signature.
        /// </summary>
        private string GetStringBarCodeForCdp(string content, ESQUEMAS schemeType)
        {
            var generated = this.ProcessFlat(content, schemeType);
            return generated.GetPipeSeparated();
        }

        /// <summary>
        /// QR text uses the HashSUNAT's separate QR formatter, not the PDF417 one.
        /// </summary>
        private string GetStringQrCodeForCdp(string content, ESQUEMAS schemeType)
        {
            var generated = this.ProcessFlat(content, schemeType);
            return generated.GetQrCodeTextPipeSeparated();
        }

        /// <summary>
        /// The XML-content variants go through ProcessXml, so each call also validates, signs and
        /// writes the signed file before it returns text.
        /// </summary>
        public string GetStringBarCodeForInvoiceCdp(XmlDocument xmlDocument)
        {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForInvoiceCdp(XmlDocument xmlDocument)
        {
            return GetStringQrCodeForCdp(xmlDocument);
        }

        public string GetStringBarCodeForNoteCdp(XmlDocument xmlDocument)
        {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForNoteCdp(XmlDocument xmlDocument)
        {
            return GetStringQrCodeForCdp(xmlDocument);
        }

        public string GetStringBarCodeForRetentionCdp(XmlDocument xmlDocument)
        {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForRetentionCdp(XmlDocument xmlDocument)
        {
            return GetStringQrCodeForCdp(xmlDocument);
        }

        public string GetStringBarCodeForPerceptionCdp(XmlDocument xmlDocument)
        {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForPerceptionCdp(XmlDocument xmlDocument)
        {
            return GetStringQrCodeForCdp(xmlDocument);
        }
        /// <summary>
        /// Reads the pipe-separated text from the Hash that ProcessXml has already filled with the
        /// signature values.
        /// </summary>
        private string GetStringBarCodeForCdp(XmlDocument xmlDocument)
        {
            var processResult = ProcessXml(xmlDocument);
            return processResult.Hash.GetPipeSeparated();
        }

        private string GetStringQrCodeForCdp(XmlDocument xmlDocument)
        {
            var processResult = ProcessXml(xmlDocument);
            return processResult.Hash.GetQrCodeTextPipeSeparated();
        }

        #endregion

        #region [ Image Barcode ]

        /// <summary>
        /// The image overloads build the same text as the string overloads and render it: PDF417
        /// text to GIF bytes, QR text to PNG bytes.
        /// </summary>
        public byte[] GetImageBarCodeForInvoiceCdp(string content)
        {
            return GetImageBarCodeForCdp(content, ESQUEMAS.FACTURA_BOLETA);
        }

        public byte[] GetImageQrCodeForInvoiceCdp(string content)
        {
            return GetImageQrCodeForCdp(content, ESQUEMAS.FACTURA_BOLETA);
        }

        public byte[] GetImageBarCodeForNoteCdp(string content)
        {
            return GetImageBarCodeForCdp(content, ESQUEMAS.NOTAS);
        }

        public byte[] GetImageQrCodeForNoteCdp(string content)
        {
            return GetImageQrCodeForCdp(content, ESQUEMAS.NOTAS);
        }

        public byte[] GetImageBarCodeForRetentionCdp(string content)
        {
            return GetImageBarCodeForCdp(content, ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public byte[] GetImageQrCodeForRetentionCdp(string content)
        {
            return GetImageQrCodeForCdp(content, ESQUEMAS.COMPROBANTE_RETENCION);
        }
        
        public byte[] GetImageBarCodeForPerceptionCdp(string content)
        {
            return GetImageBarCodeForCdp(content, ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        public byte[] GetImageQrCodeForPerceptionCdp(string content)
        {
            return GetImageQrCodeForCdp(content, ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        /// <summary>
        /// A combination of GetStringBarCodeForCdp and GetImageBarCodeFromString that runs
        /// ProcessFlat only once.
        /// </summary>
        private byte[] GetImageBarCodeForCdp(string content, ESQUEMAS schemeType)
        {
            var generated = this.ProcessFlat(content, schemeType);
            var barcodePipeSeparated = generated.GetPipeSeparated();
            return GetImageBarCodeFromString(barcodePipeSeparated);
        }

        private byte[] GetImageQrCodeForCdp(string content, ESQUEMAS schemeType)
        {
            var generated = this.ProcessFlat(content, schemeType);
            var barcodePipeSeparated = generated.GetQrCodeTextPipeSeparated();
            return GetImageQrCodeFromString(barcodePipeSeparated);
        }

        public byte[] GetImageBarCodeForInvoiceCdp(XmlDocument xmlDocument)
        {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForInvoiceCdp(XmlDocument xmlDocument)
        {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForNoteCdp(XmlDocument xmlDocument)
        {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForNoteCdp(XmlDocument xmlDocument)
        {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForRetentionCdp(XmlDocument xmlDocument)
        {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForRetentionCdp(XmlDocument xmlDocument)
        {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForPerceptionCdp(XmlDocument xmlDocument)
        {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForPerceptionCdp(XmlDocument xmlDocument)
        {
            return GetImageQrCodeForCdp(xmlDocument);
        }
        /// <summary>
        /// Renders any string as a PDF417 image and returns it as GIF-encoded bytes. It needs no
        /// document processing, so it can be called directly with any text.
        /// </summary>
        public byte[] GetImageBarCodeFromString(string codeBar)
        {
            Image barcodeImage = PDF417.GetPdf417(codeBar);
            MemoryStream ms = new MemoryStream();
            barcodeImage.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
            return ms.ToArray();

        }

        /// <summary>
        /// Encodes any string as a QR code and returns PNG bytes. Error correction is level Q, each
        /// module is drawn at 5 pixels, and the code has a two-module quiet zone, black on white.
        /// </summary>
        public byte[] GetImageQrCodeFromString(string codeBar)
        {
            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.Q);
            QrCode qrCode = qrEncoder.Encode(codeBar);
            var renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
            byte[] result;
            using (var memoryStream = new MemoryStream())
            {
                renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, memoryStream);
                result = memoryStream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Like GetImageBarCodeForCdp, but from XML: the document is processed and signed, and its
        /// pipe-separated hash text becomes a PDF417 GIF.
        /// </summary>
        private byte[] GetImageBarCodeForCdp(XmlDocument xmlDocument)
        {
            var processResult = ProcessXml(xmlDocument);
            var barcodeResult = processResult.Hash.GetPipeSeparated();

            return GetImageBarCodeFromString(barcodeResult);

        }
        private byte[] GetImageQrCodeForCdp(XmlDocument xmlDocument)
        {
            var processResult = ProcessXml(xmlDocument);
            var barcodeResult = processResult.Hash.GetQrCodeTextPipeSeparated();

            return GetImageQrCodeFromString(barcodeResult);

        }

        #endregion

        #region [ Otros ]

        /// <summary>
        /// Routes an XmlDocument to its type parser, saves the signed XML, and copies the digest
        /// and signature values from the signature element into result.Hash.
        /// </summary>
        private ProcessingResultCDP ProcessXml(XmlDocument xmlDocument)
        {
            // A document with no child nodes at all is rejected before anything reads
            // DocumentElement.
            if (xmlDocument.ChildNodes.Count == 0)
            {
                throw new ValidationException("El archivo de entrada esta vacio");
            }
            // GetXmlCdpType returns -1 when the root or the invoice type code cannot be
            // identified, and that value is rejected here.
            var xmlType = this.GetXmlCdpType(xmlDocument);
            if (xmlType < 0)
            {
                throw new ValidationException("Tipo de comprobante recibido es inválido");
            }
            ProcessingResultCDP result = null;
            // Factura and Boleta share the invoice parser. Any other number, such as an invoice
            // type code outside these cases, reaches default and is rejected.
            switch ((CDP_TIPOS)xmlType)
            {
                case CDP_TIPOS.FACTURA:
                case CDP_TIPOS.BOLETA:
                    result = this.InvoiceParser(xmlDocument);
                    break;
                case CDP_TIPOS.NOTA_DE_CREDITO:
                    result = this.CreditNoteParser(xmlDocument);
                    break;
                case CDP_TIPOS.NOTA_DE_DEBITO:
                    result = this.DebitNoteParser(xmlDocument);
                    break;
                case CDP_TIPOS.RETENCION:
                    result = this.CREParser(xmlDocument);
                    break;
                case CDP_TIPOS.PERCEPCION:
                    result = this.CPEParser(xmlDocument);
                    break;
                default:
                    throw new ValidationException("Tipo de comprobante recibido es inválido");
            }

            // The file is named from the CDP's CDPFileName with ".xml" added, unlike the flat
            // path, which builds its name in GetXmlSignedFileName.
            if (!result.XmlSignedContent.Equals(string.Empty))
            {
                var fileNameXml = string.Format("{0}.xml", result.Cdp.CDPFileName);
                SaveXmlSigned(result.XmlSignedContent, fileNameXml);
            }
            // DigestValue is the inner text of the signature element's first child, and
            // SignatureValue is that of the next sibling. Both depend on the child order that
            // XMLSigner.FirmarXML produces.
            result.Hash.DigestValue = result.XemSignature.FirstChild.InnerText;
            result.Hash.SignatureValue = result.XemSignature.FirstChild.NextSibling.InnerText;
            return result;
        }

        /// <summary>
        /// Maps the root element to a CDP_TIPOS value, or to -1 when the root matches none of the
        /// Constantes.XmlCdpType names. Only invoices read a type code from the content; every
        /// other root maps to a fixed type.
        /// </summary>
        private int GetXmlCdpType(XmlDocument xmlDocument)
        {
            var result = -1;
            var xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            xmlNamespaceManager.AddNamespace(xmlDocument.DocumentElement.Prefix, xmlDocument.DocumentElement.NamespaceURI);

            // Root names are compared case-insensitively with the enum names, so "Invoice" and
            // "invoice" both match.
            if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Constantes.XmlCdpType.Invoice.ToString().ToLower()))
            {
                // GetElementsByTagName matches on the qualified name, so the type code is found
                // only when it uses the "cbc" prefix; otherwise the result stays -1.
                var xmlNodeList = xmlDocument.GetElementsByTagName("cbc:InvoiceTypeCode");
               
                if (xmlNodeList.Count > 0)
                {
                    var xmlNode = xmlNodeList[0];
                    // The first matching element wins. Text such as "01" parses to 1, and
                    // non-numeric text makes int.Parse throw a FormatException instead of
                    // returning -1.
                    result = xmlNode.InnerText != null ? int.Parse(xmlNode.InnerText) : -1;
                }
            }
            else
            {
                // These checks are independent ifs on the same root name. Only one can match, and
                // if none does, the result stays -1.
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Constantes.XmlCdpType.CreditNote.ToString().ToLower()))
                {
                    result = (int)CDP_TIPOS.NOTA_DE_CREDITO;
                }
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Constantes.XmlCdpType.DebitNote.ToString().ToLower()))
                {
                    result = (int)CDP_TIPOS.NOTA_DE_DEBITO;
                }

                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Constantes.XmlCdpType.Retention.ToString().ToLower()))
                {
                    result = (int)CDP_TIPOS.RETENCION;
                }

                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Constantes.XmlCdpType.Perception.ToString().ToLower()))
                {
                    result = (int)CDP_TIPOS.PERCEPCION;
                }
            }

            return result;
        }

        /// <summary>
        /// Counts elements by their qualified name Constantes.TAG_SIGNATURE anywhere in the
        /// document; any count above zero counts as signed.
        /// </summary>
        private bool CdpHasSignature(XmlDocument xmlDocument)
        {
            var count = xmlDocument.GetElementsByTagName(Constantes.TAG_SIGNATURE);
            return count.Count > 0;
        }

        /// <summary>
        /// Parses flat ERP text with the map for its scheme, checks the declared document type
        /// against that scheme, builds and signs the matching UBL object, saves the signed XML, and
        /// returns the HashSUNAT with signature values filled in.
        /// </summary>
        private HashSUNAT ProcessFlat(string content, ESQUEMAS schemeType)
        {
            if (string.IsNullOrEmpty(content))
            {
                throw new ValidationException("El archivo de entrada esta vacio");
            }
            // errors is replaced by the out argument of Parse and then passed by ref to each
            // GetXMLSUNAT call, so one collection gathers the builder errors checked after the
            // switch.
            var errors = new CampoSUNATErrores();
            var erpFile = new ERPFile();
            erpFile.File = content;

            var mapManager = new MapManager();
            erpFile.Mapa = mapManager.GetMap(schemeType);
            // The preprocess step runs on the loaded text before Parse, so parsing works on
            // whatever it produces.
            erpFile.AplicarPreprocessJS();

            // A failed parse stops processing before the document type is read.
            if (!erpFile.Parse(out errors))
            {
                // Each error is followed by Constantes.CSCRLF, so errors "A" and "B" become "A",
                // CSCRLF, "B", CSCRLF in the message.
                var error = errors.Aggregate(string.Empty, (current, error1) => current + (error1 + Constantes.CSCRLF));
                throw new ValidationException("El archivo de entrada tiene errores: " + error);
            }

            // Converts the type code read from the text to a number, for example "03" to 3, and
            // throws when it does not fit the scheme.
            var cdpTipos = this.ValidateCdpType(erpFile.GetCDPTipo(), schemeType);
            HashSUNAT generatedHash = null;
            var doc = new XmlDocument();

            UBL21.InvoiceType xmlCdpSunat = null;
            UBL21.CreditNoteType xmlCreditNote = null;
            UBL21.DebitNoteType xmlDebitNote = null;
            UBL20.RetentionType xmlCRE = null;
            UBL20.PerceptionType xmlCPE = null;
            UBL21.DespatchAdviceType xmlDespatchAdvice = null;
            List<UBL21.UBLExtensionType> extensiones21 = null;
            List<UBL20.UBLExtensionType> extensiones20 = null;
            XmlElement signature = null;
            string xmlSigned = string.Empty;
            string pathSigned = "";

            // Each built branch does the same steps in order: build the UBL object, stop on
            // builder errors, set the two-digit type, compute the file name, sign, write back the
            // extensions, and serialize.
            switch ((CDP_TIPOS)cdpTipos)
            {
                case CDP_TIPOS.FACTURA:
                case CDP_TIPOS.BOLETA:
                    var parser = new Common.Entities.UBL.ParsersUBL21.Invoice();
                    xmlCdpSunat = parser.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    // ToString("00") pads the number back to two digits, so 1 becomes "01" in the
                    // CDP and in the file name.
                    parser.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parser.CDP);

                    generatedHash = parser.Hash;
                    extensiones21 = xmlCdpSunat.UBLExtensions.ToList();
                    // The signature is computed over this reserialized document with its signature
                    // container, and then stored in the extension list that is written back on the
                    // next line.
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlCdpSunat, typeof(UBL21.InvoiceType)));
                    signature = GenerateSigning(parser.CDP.RUCemisor, extensiones21, doc);
                    xmlCdpSunat.UBLExtensions = extensiones21.ToArray();
                    try
                    {
                        // Serialization errors for the invoice are rewrapped as a plain Exception
                        // with a "serializando" message.
                        xmlSigned = UBLSerializer.Serialize(xmlCdpSunat, typeof(UBL21.InvoiceType));
                    }
                    catch (Exception ex)
                    {
                        throw new System.Exception("Error serializando el documento: " + ex.Message);
                    }

                    break;
                case CDP_TIPOS.NOTA_DE_CREDITO:
                    var parserCreditNote = new Common.Entities.UBL.ParsersUBL21.CreditNote();
                    xmlCreditNote = parserCreditNote.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    parserCreditNote.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    // For notes, retentions and perceptions, the hash object also receives the
                    // padded type code.
                    parserCreditNote.Hash.TipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parserCreditNote.CDP);

                    generatedHash = parserCreditNote.Hash;
                    extensiones21 = xmlCreditNote.UBLExtensions.ToList();
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlCreditNote, typeof(UBL21.CreditNoteType)));
                    signature = GenerateSigning(parserCreditNote.CDP.RUCemisor, extensiones21, doc);
                    xmlCreditNote.UBLExtensions = extensiones21.ToArray();
                    xmlSigned = UBLSerializer.Serialize(xmlCreditNote, typeof(UBL21.CreditNoteType));

                    break;
                case CDP_TIPOS.NOTA_DE_DEBITO:
                    var parserDebitNote = new Common.Entities.UBL.ParsersUBL21.DebitNote();
                    xmlDebitNote = parserDebitNote.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    parserDebitNote.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    parserDebitNote.Hash.TipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parserDebitNote.CDP);

                    generatedHash = parserDebitNote.Hash;
                    extensiones21 = xmlDebitNote.UBLExtensions.ToList();
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlDebitNote, typeof(UBL21.DebitNoteType)));
                    signature = GenerateSigning(parserDebitNote.CDP.RUCemisor, extensiones21, doc);
                    xmlDebitNote.UBLExtensions = extensiones21.ToArray();
                    xmlSigned = UBLSerializer.Serialize(xmlDebitNote, typeof(UBL21.DebitNoteType));

                    break;
                case CDP_TIPOS.RETENCION:
                    // Retentions and perceptions use the UBL 2.0 builders, so their extensions go
                    // through the UBL20 overload of GenerateSigning.
                    var parserCRE = new Common.Entities.UBL.Retention();
                    xmlCRE = parserCRE.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    parserCRE.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    parserCRE.Hash.TipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parserCRE.CDP);

                    generatedHash = parserCRE.Hash;
                    extensiones20 = xmlCRE.UBLExtensions.ToList();
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlCRE, typeof(UBL20.RetentionType)));
                    signature = GenerateSigning(parserCRE.CDP.RUCemisor, extensiones20, doc);
                    xmlCRE.UBLExtensions = extensiones20.ToArray();
                    xmlSigned = UBLSerializer.Serialize(xmlCRE, typeof(UBL20.RetentionType));
                    break;
                case CDP_TIPOS.PERCEPCION:

                    var parserCPE = new Common.Entities.UBL.Perception();
                    xmlCPE = parserCPE.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    parserCPE.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    parserCPE.Hash.TipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parserCPE.CDP);

                    generatedHash = parserCPE.Hash;
                    extensiones20 = xmlCPE.UBLExtensions.ToList();
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlCPE, typeof(UBL20.PerceptionType)));
                    signature = GenerateSigning(parserCPE.CDP.RUCemisor, extensiones20, doc);
                    xmlCPE.UBLExtensions = extensiones20.ToArray();
                    xmlSigned = UBLSerializer.Serialize(xmlCPE, typeof(UBL20.PerceptionType));

                    break;
                // This case builds a UBL 2.1 DespatchAdvice. ValidateCdpType accepts only
                // CDP_TIPOS.COMPROBANTE_RETENCION for the GUIA_DE_REMISION scheme, so despatch
                // text reaches this branch.
                case CDP_TIPOS.COMPROBANTE_RETENCION:
                    var parser50 = new Common.Entities.UBL.ParsersUBL21.DespatchAdvice();
                    xmlDespatchAdvice = parser50.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores)
                    {
                        break;
                    }
                    parser50.CDP.IdTipoComprobante = cdpTipos.ToString("00");
                    pathSigned = GetXmlSignedFileName(parser50.CDP);

                    generatedHash = parser50.Hash;
                    // The despatch builder may leave UBLExtensions null, so signing starts from an
                    // empty list in that case.
                    extensiones21 = xmlDespatchAdvice.UBLExtensions == null ? new List<UBL21.UBLExtensionType>() : xmlDespatchAdvice.UBLExtensions.ToList();
                    doc.LoadXml(UBLSerializer.SerializeAddSignContainer(xmlDespatchAdvice, typeof(UBL21.DespatchAdviceType)));
                    signature = GenerateSigning(parser50.CDP.RUCemisor, extensiones21, doc);
                    xmlDespatchAdvice.UBLExtensions = extensiones21.ToArray();
                    try
                    {
                        xmlSigned = UBLSerializer.Serialize(xmlDespatchAdvice, typeof(UBL21.DespatchAdviceType));
                    }
                    catch (Exception ex)
                    {
                        throw new System.Exception("Error serializando el documento: " + ex.Message);
                    }
                    break;
                // These types take no branch, so generatedHash and signature stay null after the
                // switch.
                case CDP_TIPOS.COMBINADO:
                    break;
                case CDP_TIPOS.CRE:
                    break;
                case CDP_TIPOS.CPE:
                    break;
                case CDP_TIPOS.NO_DEFINIDO:
                    break;
            }

            // Errors from any GetXMLSUNAT builder are reported here, after the branch's early
            // break has skipped signing and serialization.
            if (errors.TieneErrores)
            {
                var error = errors.Aggregate(string.Empty, (current, error1) => current + (error1 + Constantes.CSCRLF));
                throw new ValidationException("Error interpretando los datos del archivo :" + error);
            }

            //seteamos los valores de firma segun el xml generado.
            generatedHash.DigestValue = signature.FirstChild.InnerText;
            generatedHash.SignatureValue = signature.FirstChild.NextSibling.InnerText;

            // The flat path always saves, even when xmlSigned is empty; the file name comes from
            // GetXmlSignedFileName.
            SaveXmlSigned(xmlSigned, pathSigned);
            return generatedHash;
        }

        /// <summary>
        /// Signs the given document with the certificate configured for the sender RUC and appends
        /// the signature, wrapped as a UBL 2.1 extension, to the caller's list. The caller must
        /// then assign the list back to UBLExtensions.
        /// </summary>
        private XmlElement GenerateSigning(string senderRuc, List<UBL21.UBLExtensionType> extensiones, XmlDocument xmlUnsigned)
        {
            // Refreshes the shared ConfigurationManager property from the singleton on every call.
            ConfigurationManager = ConfigurationManagerSglton.GetConfigurationManager();
            CertificateManager certManager;
            // The lookup by RUC runs outside the try, so failures here are not rewrapped with the
            // signing message.
            CertificateConfiguration certificateConfiguration = ConfigurationManager.GetCertificateBySenderRuc(senderRuc);
            try
            {
                // A file certificate needs an existing path and a password; otherwise the
                // certificate is loaded by thumbprint.
                if (certificateConfiguration.IsCertificateFromFile)
                {
                    var certificatePath = certificateConfiguration.CertificatePath;
                    var certificatePwd = certificateConfiguration.CertificatePwd;

                    if (!File.Exists(certificatePath))
                        throw new System.Exception("La ruta configurada para el certificado no existe: " + certificatePath);
                
                    certManager = CertificateManager.GetCertificateManager(certificatePath, certificatePwd);
                }
                else
                {
                    var thumbprint = certificateConfiguration.Thumbprint;
                    
                    certManager = CertificateManager.GetCertificateManager(thumbprint);
                }
            
                if (certManager == null)
                    throw new System.Exception("certificado sin memoria");

                var cert = certManager.GetCertificate();

                if (cert == null)
                    throw new System.Exception("cert sin memoria");

                // The returned element is both stored in the extension and returned, and callers
                // read its first two children for the digest and signature values.
                XmlElement signature = XMLSigner.FirmarXML(xmlUnsigned, cert);

                var ublex = new UBL21.UBLExtensionType();

                ublex.ExtensionContent = signature;

                // The caller's list is changed in place; the method does not touch the UBL object
                // itself.
                extensiones.Add(ublex);
                return signature;
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the explicit path and null checks, is
                // rethrown as one Exception with the original message and inner exception
                // appended.
                throw new System.Exception("Error firmando el xml: " + ex.Message + "InnerException: " +
                                           ex.InnerException);
            }
        }

        /// <summary>
        /// Same steps as the UBL 2.1 overload, with the signature wrapped in a UBL 2.0 extension
        /// for retention and perception documents.
        /// </summary>
        private XmlElement GenerateSigning(string senderRuc, List<UBL20.UBLExtensionType> extensiones, XmlDocument xmlUnsigned)
        {
            ConfigurationManager = ConfigurationManagerSglton.GetConfigurationManager();
            CertificateManager certManager;
            CertificateConfiguration certificateConfiguration = ConfigurationManager.GetCertificateBySenderRuc(senderRuc);

            try
            {
                if (certificateConfiguration.IsCertificateFromFile)
                {
                    var certificatePath = certificateConfiguration.CertificatePath;
                    var certificatePwd = certificateConfiguration.CertificatePwd;

                    if (!File.Exists(certificatePath))
                        throw new System.Exception("La ruta configurada para el certificado no existe: " + certificatePath);

                    certManager = CertificateManager.GetCertificateManager(certificatePath, certificatePwd);
                }
                else
                {
                    var thumbprint = certificateConfiguration.Thumbprint;

                    certManager = CertificateManager.GetCertificateManager(thumbprint);
                }

                if (certManager == null)
                    throw new System.Exception("certificado sin memoria");

                var cert = certManager.GetCertificate();

                if (cert == null)
                    throw new System.Exception("cert sin memoria");

                XmlElement signature = XMLSigner.FirmarXML(xmlUnsigned, cert);

                var ublex = new UBL20.UBLExtensionType();

                ublex.ExtensionContent = signature;

                extensiones.Add(ublex);

                return signature;
            }
            catch (Exception ex)
            {
                throw new System.Exception("Error firmando el xml: " + ex.Message + "InnerException: " +
                                           ex.InnerException);
            }
        }
        /// <summary>
        /// Joins the sender RUC, two-digit type, series and number with hyphens, for example
        /// 20123456789, "01", "F001" and "123" give "20123456789-01-F001-123.xml".
        /// </summary>
        private string GetXmlSignedFileName(CDPBase cdp)
        {
            return $"{cdp.RUCemisor}-{cdp.IdTipoComprobante}-{cdp.Serie}-{cdp.Numero}.xml";
        }
        /// <summary>
        /// Writes the signed XML into the directory configured under PRESC_KEY_XML_OUT_PATH. Every
        /// failure is rethrown as a plain Exception whose message depends on whether the cause was
        /// a missing directory, missing permissions or anything else.
        /// </summary>
        private void SaveXmlSigned(string xmlSigned, string fileName)
        {
            try
            {
                var filePath =
                    ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_XML_OUT_PATH);
                
                // The document is reparsed from the serialized text so its XML declaration can be
                // rewritten before saving; whitespace is kept as signed, so the file verifies as written.
                var doc = new XmlDocument { PreserveWhitespace = true };
                // Parsing the text here means malformed XML throws and ends up in the general
                // catch below.
                doc.InnerXml = xmlSigned;
                // Only the declaration changes. XmlDocument.Save writes with the encoding named in
                // the declaration, so the saved file is ISO-8859-1 encoded.
                CambiarXmlEncoding(doc, "ISO-8859-1");
                doc.Save(Path.Combine(filePath, fileName));
                
                // The check runs after the first save, so a root whose OuterXml is empty still
                // leaves a file on disk before the exception.
                if (doc.DocumentElement.OuterXml.Length == 0)
                {
                    throw new System.Exception("Error el archivo esta vacio: " + fileName);
                }
                
                doc.Save(Path.Combine(filePath, fileName));
            }
            catch (DirectoryNotFoundException ex)
            {
                // The full exception text, not just its message, goes into the new message.
                throw new System.Exception("no se encuentra el directorio de salida: " + ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new System.Exception("no tiene permisos en el siguiente path: " + ex);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Error guardando el documento: Archivo: " + ex);
            }
        }
        /// <summary>
        /// Changes the encoding only when the document starts with an XML declaration. A document
        /// without one is left unchanged and saved with XmlDocument's default encoding.
        /// </summary>
        private void CambiarXmlEncoding(XmlDocument xmlDoc, string nuevoEncoding)
        {
            //cambiamos el encoding del documento a igual a la respuesta de sunat.
            
            if (xmlDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                XmlDeclaration xmldecl = (XmlDeclaration)xmlDoc.FirstChild;
                xmldecl.Encoding = nuevoEncoding;
            }
        }

        /// <summary>
        /// Parses the type code and checks it against the scheme. NOTAS has no rule here, so any
        /// numeric code passes for notes and ProcessFlat's switch decides what happens to it.
        /// </summary>
        private int ValidateCdpType(string type, ESQUEMAS schemeType)
        {
            int result = 0;

            // Empty or non-numeric codes are rejected; "01" parses to 1, and leading zeros do not
            // matter.
            if (string.IsNullOrEmpty(type) || !int.TryParse(type, out result))
                throw new ValidationException("Tipo de comprobante recibido es inválido");

            // The rules form an else-if chain, but each tests a different scheme, so at most one
            // can apply to a given call.
            if (schemeType.Equals(ESQUEMAS.FACTURA_BOLETA) && result != (int)CDP_TIPOS.FACTURA && result != (int)CDP_TIPOS.BOLETA)
                throw new ValidationException("Tipo de comprobante recibido inválido para Factura/Boleta" + Constantes.CSCRLF +
                                              "Los tipos de comprobantes válidos para esta carpeta son: FACTURA='01' o BOLETA='03'");
            
            else if (schemeType.Equals(ESQUEMAS.COMPROBANTE_RETENCION) && result != (int)CDP_TIPOS.RETENCION)
                throw new ValidationException("Tipo de comprobante recibido inválido para Comprobante de Retención" + Constantes.CSCRLF +
                                              "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE RETENCIÓN='20'");
            
            else if (schemeType.Equals(ESQUEMAS.COMPROBANTE_PERCEPCION) && result != (int)CDP_TIPOS.PERCEPCION)
                throw new ValidationException("Tipo de comprobante recibido inválido para Comprobante de Percepción" + Constantes.CSCRLF +
                                              "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE PERCEPCIÓN='40'");
            
            else if (schemeType.Equals(ESQUEMAS.GUIA_DE_REMISION) && result != (int)CDP_TIPOS.COMPROBANTE_RETENCION)
                throw new ValidationException("Tipo de comprobante recibido inválido para Comprobante de Guías de Remisión" + Constantes.CSCRLF +
                                              "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE GUIA_DE_REMISION='09'");

            // Returns the parsed number, which ProcessFlat casts to CDP_TIPOS.
            return result;
        }

        #endregion


    }
}
