/*
 * Turns a document into signed UBL XML, saves it to a configured folder, and returns something
 * derived from the signing: the digest value, a pipe-separated text for a PDF417 barcode or QR
 * code, or a rendered image of either. There are two entry paths. Flat ERP text goes through
 * ProcessFlat, which parses the text with a mapping chosen by the caller's scheme. An XmlDocument
 * goes through ProcessXml, which detects the document type from the root element and hands it to
 * one of five parser methods. Both paths then serialize the UBL object with a signature container,
 * sign that XML through GenerateSigning, and append the signature as a UBL extension. They
 * re-serialize the object and write the result with SaveXmlSigned. Every public call repeats this
 * whole parse, sign and save cycle, so asking for both a hash and a barcode of the same document
 * signs it and writes its file twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml;
using System.IO;
using System.Linq;
using System.Drawing;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Security.Cryptography.X509Certificates;

using Garreren.FEPE.PreSC.Exceptions;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents;
using Garreren.FEPE.PreSC.Configuration;
using Garreren.FEPE.PreSC.Interface;
using Garreren.FEPE.TemplateEngine.PDF417Lib;

using Common.Support;
using Common.Entities;
using Common.Entities.Esquema;
using Common.Entities.Parser;

using FEPE.Core;
using System.Data;
using System.Linq.Expressions;
using Common.Entities.Mapeo;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21;
using FEPE_Factura = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Factura;
using FEPE_Nota = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Nota;

namespace Garreren.FEPE.PreSC.Core {
    /// <summary>
    /// The only instance state is the ConfigurationManager property. Every public method works only
    /// from its arguments and from configuration read during the call.
    /// </summary>
    public class GeneratorCdp : IGeneratorCdp {
        /// <summary>
        /// Shared message for both despatch advice overloads, which throw on every call.
        /// </summary>
        const string DESPATCH_ADVICE_UNPROCESABLE_DOCUMENT = "Solo se puede procesar el documento de guías de remisión con la versión UBL 2.1";
        /// <summary>
        /// GenerateSigning overwrites this with the singleton on every call, so a value a caller
        /// assigns here is replaced before any certificate lookup.
        /// </summary>
        public ConfigurationManagerSglton ConfigurationManager { get; set; }
        #region Firma de comprobantes
        /// <summary>
        /// Each typed overload takes the object's text, tries a plain-text backup first, and then
        /// delegates to the matching string overload. The backup is written even if the later
        /// parsing or signing fails.
        /// </summary>
        public string GetHashForInvoiceCdp(FEPE_Factura invoice) {
            var content = invoice.GetText();
            SavePlainBackup( content, "Factura" );
            return GetHashForInvoiceCdp(content);
        }

        public string GetHashForNoteCdp(FEPE_Nota note) {
            var content = note.GetText();
            SavePlainBackup( content, "Nota" );
            return GetHashForNoteCdp(content);
        }

        public string GetHashForRetentionCdp(FEPE_Retention retention) {
            var content = retention.GetText();
            SavePlainBackup( content, "Retencion" );
            return GetHashForRetentionCdp(content);
        }

        public string GetHashForPerceptionCdp(FEPE_Perception perception) {
            var content = perception.GetText();
            SavePlainBackup( content, "Percepcion" );
            return GetHashForPerceptionCdp(content);
        }
        
        /// <summary>
        /// Writes only when the "Ruta_Salida_Plano" app setting exists and names an existing
        /// directory. The file is named type first, then a new GUID, for example
        /// "Nota_&lt;guid&gt;.txt", and holds the content as UTF-8 bytes. Any exception is
        /// swallowed, so a failed backup never stops the hash from being produced.
        /// </summary>
        private void SavePlainBackup(string content, string tipo) {
             if( System.Configuration.ConfigurationManager.AppSettings["Ruta_Salida_Plano"] != null ){
                try{
                    string path = ( System.Configuration.ConfigurationManager.AppSettings["Ruta_Salida_Plano"]??"" );
                    if( Directory.Exists( path ) ){
                        path = Path.Combine( path, String.Format("{1}_{0}.txt", Guid.NewGuid(), tipo));
                        byte[] toSave =  System.Text.Encoding.UTF8.GetBytes( content );
                        File.WriteAllBytes( path, toSave );
                    }
                } catch {}
            }
        }
        
        /// <summary>
        /// The string overloads differ only in the scheme they pass. The scheme selects the parsing
        /// map in ProcessFlat and limits which document types ValidateCdpType accepts.
        /// </summary>
        public string GetHashForInvoiceCdp(string content) {
            return GetHashForCdp(content, Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
        }

        public string GetHashForNoteCdp(string content) {
            return GetHashForCdp(content, Common.Constantes.ESQUEMAS.NOTAS);
        }

        public string GetHashForRetentionCdp(string content) {
            return GetHashForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public string GetHashForPerceptionCdp(string content) {
            return GetHashForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        /// <summary>
        /// Returns only the digest. ProcessFlat has already replaced it with the value read from
        /// the signature element, and has saved the signed file as a side effect.
        /// </summary>
        private string GetHashForCdp(string content, Common.Constantes.ESQUEMAS schemeType) {
            var hashObject = ProcessFlat(content, schemeType);
            return hashObject.DigestValue;
        }

        /// <summary>
        /// All four XmlDocument overloads share one path. The root element of the document decides
        /// how it is parsed, not the overload called, so passing an invoice XML to
        /// GetHashForNoteCdp still processes it as an invoice.
        /// </summary>
        public string GetHashForInvoiceCdp(XmlDocument xmlDocument) {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForNoteCdp(XmlDocument xmlDocument) {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForRetentionCdp(XmlDocument xmlDocument) {
            return GetHashForCdp(xmlDocument);
        }

        public string GetHashForPerceptionCdp(XmlDocument xmlDocument) {
            return GetHashForCdp(xmlDocument);
        }       

        /// <summary>
        /// The digest returned here is the one ProcessXml copies from the generated signature, not
        /// the one CDPParser computed.
        /// </summary>
        private string GetHashForCdp(XmlDocument xmlDocument) {
            var processingResult = ProcessXml(xmlDocument);
            return processingResult.Hash.DigestValue;
        }

        /// <summary>
        /// Checks the XML against the invoice schema and deserializes it into the UBL invoice type.
        /// It then builds the document data, totals and hash from that object. After that it
        /// serializes it with a signature container, signs it, and serializes it again with the
        /// signature extension added. Schema and deserialization failures share one catch and
        /// surface as a ValidationException carrying the inner message. When GetCDPToInvoice
        /// returns null, signing and the final serialization are skipped.
        /// </summary>
        private ProcessingResultCDP InvoiceParser(XmlDocument xmlDocument) {
            
            UBL20.InvoiceType invoiceType = null;
            var cdpSchemeValidator = new CDPSchemeValidator();
            try {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Common.Constantes.XmlCdpType.Invoice);
                invoiceType = (UBL20.InvoiceType)Common.Support.ClassSerializer.UnSerialize(xmlDocument.InnerXml,typeof(UBL20.InvoiceType));                
            }
            catch (Exception ex) {
                throw new ValidationException("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }
            var processingResult = new ProcessingResultCDP();
            var cdpParser = new CDPParser();
            processingResult.Cdp = cdpParser.GetCDPToInvoice( invoiceType );
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToInvoice( invoiceType );
            // This hash is built from the parsed data. ProcessXml later overwrites its DigestValue
            // and SignatureValue with the values from the real signature.
            processingResult.Hash = cdpParser.GetHash( processingResult.Cdp, processingResult.CdpTotales );
            processingResult.XmlUnSigned = new XmlDocument();
            // Serializing with the signature container produces the XML that actually gets signed.
            // It is also the XML checked for an existing Signature tag below.
            processingResult.XmlUnSigned.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(invoiceType, typeof(UBL20.InvoiceType)));
            if (processingResult.Cdp != null) {
                //Si tiene tag signature, quejarse diciendo que el documento ya viene firmado
                if (CdpHasSignature(processingResult.XmlUnSigned)) {
                    //No dejar que se firme un comprobante que ya viene firmado desde el ERP
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var rucEmisor = processingResult.Cdp.RUCemisor;
                // GenerateSigning appends the signature extension to this list. The list is not
                // the object's own array, so the next assignment writes it back; without it the
                // serialized content would carry no signature.
                var extensiones = invoiceType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(rucEmisor, extensiones, processingResult.XmlUnSigned);
                invoiceType.UBLExtensions = extensiones.ToArray();
                // Serialized after the extension was written back, so this content includes the
                // signature and is what ProcessXml saves to disk.
                processingResult.XmlSignedContent = Common.Support.UBLSerializer.Serialize(invoiceType, typeof(UBL20.InvoiceType));
            }
            return processingResult;
        }

        /// <summary>
        /// Same sequence as InvoiceParser for credit notes. Here a schema or deserialization
        /// failure is rethrown as a plain Exception rather than a ValidationException.
        /// </summary>
        private ProcessingResultCDP CreditNoteParser(XmlDocument xmlDocument) {
            
            UBL20.CreditNoteType creditNoteType = null;
            var cdpSchemeValidator = new CDPSchemeValidator();
            try {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Common.Constantes.XmlCdpType.CreditNote);
                creditNoteType = (UBL20.CreditNoteType)Common.Support.ClassSerializer.UnSerialize(xmlDocument.InnerXml, typeof(UBL20.CreditNoteType));                
            }
            catch (Exception ex) {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }
            var processingResult = new ProcessingResultCDP();
            var cdpParser = new CDPParser();
            processingResult.Cdp = cdpParser.GetCDPToCreditNote( creditNoteType );
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToCreditNote( creditNoteType );
            processingResult.Hash = cdpParser.GetHash( processingResult.Cdp, processingResult.CdpTotales );
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(creditNoteType, typeof(UBL20.CreditNoteType)));
            if (processingResult.Cdp != null) {
                //Si tiene tag signature, quejarse diciendo que el documento ya viene firmado
                if (CdpHasSignature(processingResult.XmlUnSigned)) {
                    //No dejar que se firme un comprobante que ya viene firmado desde el ERP
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var rucEmisor = processingResult.Cdp.RUCemisor;
                var extensiones = creditNoteType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(rucEmisor, extensiones, processingResult.XmlUnSigned);
                creditNoteType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = Common.Support.UBLSerializer.Serialize(creditNoteType, typeof(UBL20.CreditNoteType));
            }
            return processingResult;
        }

        /// <summary>
        /// Same sequence as InvoiceParser for debit notes. Schema or deserialization failures are
        /// rethrown as a plain Exception.
        /// </summary>
        private ProcessingResultCDP DebitNoteParser(XmlDocument xmlDocument) {
            
            UBL20.DebitNoteType debitNoteType = null;
            var cdpSchemeValidator = new CDPSchemeValidator();
            try {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Common.Constantes.XmlCdpType.DebitNote);
                debitNoteType = (UBL20.DebitNoteType)Common.Support.ClassSerializer.UnSerialize(xmlDocument.InnerXml, typeof(UBL20.DebitNoteType));
            }
            catch (Exception ex) {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }
            var processingResult = new ProcessingResultCDP();
            var cdpParser = new CDPParser();
            processingResult.Cdp = cdpParser.GetCDPToDebitNote( debitNoteType );
            processingResult.CdpTotales = cdpParser.GetCDPTotalesToDebitNote( debitNoteType );
            processingResult.Hash = cdpParser.GetHash( processingResult.Cdp, processingResult.CdpTotales );
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(debitNoteType, typeof(UBL20.DebitNoteType)));
            if (processingResult.Cdp != null) {
                //Si tiene tag signature, quejarse diciendo que el documento ya viene firmado
                if (CdpHasSignature(processingResult.XmlUnSigned)) {
                    //No dejar que se firme un comprobante que ya viene firmado desde el ERP
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var rucEmisor = processingResult.Cdp.RUCemisor;
                var extensiones = debitNoteType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(rucEmisor, extensiones, processingResult.XmlUnSigned);
                debitNoteType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = Common.Support.UBLSerializer.Serialize(debitNoteType, typeof(UBL20.DebitNoteType));
            }
            return processingResult;
        }

        /// <summary>
        /// Same sequence for retention documents, with one difference: totals are not parsed from
        /// the document. A CDPTotales with TotalIGV set to zero is passed to GetHash instead.
        /// </summary>
        private ProcessingResultCDP CREParser(XmlDocument xmlDocument) {
            
            UBL20.RetentionType retentionType = null;
            var cdpSchemeValidator = new CDPSchemeValidator();
            try {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Common.Constantes.XmlCdpType.Retention);
                retentionType = (UBL20.RetentionType)Common.Support.ClassSerializer.UnSerialize(xmlDocument.InnerXml, typeof(UBL20.RetentionType));
            }
            catch (Exception ex) {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }
            var processingResult = new ProcessingResultCDP();
            var cdpParser = new CDPParser();
            processingResult.Cdp = cdpParser.GetCdpToRetention(retentionType);
            // Only TotalIGV is set here; every other total keeps its default value when the hash
            // is built.
            processingResult.CdpTotales = new CDPTotales() { TotalIGV = (decimal.Zero) };
            processingResult.Hash = cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(retentionType, typeof(UBL20.RetentionType)));
            if (processingResult.Cdp != null) {
                //Si tiene tag signature, quejarse diciendo que el documento ya viene firmado
                if (CdpHasSignature(processingResult.XmlUnSigned)) {
                    //No dejar que se firme un comprobante que ya viene firmado desde el ERP
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var rucEmisor = processingResult.Cdp.RUCemisor;
                var extensiones = retentionType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(rucEmisor, extensiones, processingResult.XmlUnSigned);
                retentionType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = Common.Support.UBLSerializer.Serialize(retentionType, typeof(UBL20.RetentionType));
            }
            return processingResult;
        }

        /// <summary>
        /// Same sequence as CREParser for perception documents, again with zero-IGV totals in place
        /// of parsed ones.
        /// </summary>
        private ProcessingResultCDP CPEParser(XmlDocument xmlDocument) {
            
            UBL20.PerceptionType perceptionType = null;
            var cdpSchemeValidator = new CDPSchemeValidator();
            try {
                cdpSchemeValidator.ValidateCdpSchema(xmlDocument, Common.Constantes.XmlCdpType.Perception);
                perceptionType = (UBL20.PerceptionType)Common.Support.ClassSerializer.UnSerialize(xmlDocument.InnerXml, typeof(UBL20.PerceptionType));
            }
            catch (Exception ex) {
                throw new Exception("el XML tiene error de estructura. El error del esquema es: " + ex.Message);
            }
            var processingResult = new ProcessingResultCDP();
            var cdpParser = new CDPParser();
            processingResult.Cdp = cdpParser.GetCdpToPerception(perceptionType);
            // Only TotalIGV is set; the other totals keep their defaults for GetHash.
            processingResult.CdpTotales = new CDPTotales() { TotalIGV = (decimal.Zero) };
            processingResult.Hash = cdpParser.GetHash(processingResult.Cdp, processingResult.CdpTotales);
            processingResult.XmlUnSigned = new XmlDocument();
            processingResult.XmlUnSigned.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(perceptionType, typeof(UBL20.PerceptionType)));
            if (processingResult.Cdp != null) {
                //Si tiene tag signature, quejarse diciendo que el documento ya viene firmado
                if (CdpHasSignature(processingResult.XmlUnSigned)) {
                    //No dejar que se firme un comprobante que ya viene firmado desde el ERP
                    throw new ValidationException("El archivo XML recibido contiene el tag 'Signature', pertinente a la firma del documento a procesar");
                }
                var rucEmisor = processingResult.Cdp.RUCemisor;
                var extensiones = perceptionType.UBLExtensions.ToList();
                processingResult.XemSignature = GenerateSigning(rucEmisor, extensiones, processingResult.XmlUnSigned);
                perceptionType.UBLExtensions = extensiones.ToArray();
                processingResult.XmlSignedContent = Common.Support.UBLSerializer.Serialize(perceptionType, typeof(UBL20.PerceptionType));
            }
            return processingResult;
        }
        #endregion

        #region Barcode y QrCode
        #region Factura
        /// <summary>
        /// The barcode and QR string methods run the full processing, so a signed file is saved
        /// even when only the text is wanted.
        /// </summary>
        public string GetStringBarCodeForInvoiceCdp(string content) {
            return GetStringBarCodeForCdp(content, Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
        }

        public string GetStringQrCodeForInvoiceCdp(string content) {
            return GetStringQrCodeForCdp(content, Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
        }
        #endregion

        #region Nota
        public string GetStringBarCodeForNoteCdp(string content) {
            return GetStringBarCodeForCdp(content, Common.Constantes.ESQUEMAS.NOTAS);
        }

        public string GetStringQrCodeForNoteCdp(string content) {
            return GetStringQrCodeForCdp(content, Common.Constantes.ESQUEMAS.NOTAS);
        }
        #endregion

        #region Retención
        public string GetStringBarCodeForRetentionCdp(string content) {
            return GetStringBarCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public string GetStringQrCodeForRetentionCdp(string content) {
            return GetStringQrCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
        }
        #endregion

        #region percepcion
        public string GetStringBarCodeForPerceptionCdp(string content) {
            return GetStringBarCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        public string GetStringQrCodeForPerceptionCdp(string content) {
            return GetStringQrCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }
        #endregion

        /// <summary>
        /// GetPipeSeparated feeds the PDF417 barcode, while GetQrCodeTextPipeSeparated feeds the QR
        /// code. Both read the hash object after ProcessFlat has set its digest and signature
        /// values.
        /// </summary>
        private string GetStringBarCodeForCdp(string content, Common.Constantes.ESQUEMAS schemeType) {
            var hashObject = ProcessFlat(content, schemeType);
            return hashObject.GetPipeSeparated();
        }

        private string GetStringQrCodeForCdp(string content, Common.Constantes.ESQUEMAS schemeType) {
            var hashObject = ProcessFlat(content, schemeType);
            return hashObject.GetQrCodeTextPipeSeparated();
        }
        
        /// <summary>
        /// As with the hash overloads, the document's root element picks the parser regardless of
        /// which overload is called.
        /// </summary>
        public string GetStringBarCodeForInvoiceCdp(XmlDocument xmlDocument) {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForInvoiceCdp(XmlDocument xmlDocument) {
            return GetStringQrCodeForCdp(xmlDocument);
        }
        
        public string GetStringBarCodeForNoteCdp(XmlDocument xmlDocument) {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForNoteCdp(XmlDocument xmlDocument) {
            return GetStringQrCodeForCdp(xmlDocument);
        }
        
        public string GetStringBarCodeForRetentionCdp(XmlDocument xmlDocument) {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForRetentionCdp(XmlDocument xmlDocument) {
            return GetStringQrCodeForCdp(xmlDocument);
        }
        
        public string GetStringBarCodeForPerceptionCdp(XmlDocument xmlDocument) {
            return GetStringBarCodeForCdp(xmlDocument);
        }

        public string GetStringQrCodeForPerceptionCdp(XmlDocument xmlDocument) {
            return GetStringQrCodeForCdp(xmlDocument);
        }
        
        /// <summary>
        /// The text is taken from the hash after ProcessXml has replaced its digest and signature
        /// values, so it reflects the real signature.
        /// </summary>
        private string GetStringBarCodeForCdp(XmlDocument xmlDocument) {
            var processingResult = ProcessXml(xmlDocument);
            return processingResult.Hash.GetPipeSeparated();
        }

        private string GetStringQrCodeForCdp(XmlDocument xmlDocument) {
            var processingResult = ProcessXml(xmlDocument);
            return processingResult.Hash.GetQrCodeTextPipeSeparated();
        }
        
        #region Image
        #region Factura
        /// <summary>
        /// The image methods reuse the same processing as the string methods and then render the
        /// resulting text.
        /// </summary>
        public byte[] GetImageBarCodeForInvoiceCdp(string content) {
            return GetImageBarCodeForCdp(content, Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
        }

        public byte[] GetImageQrCodeForInvoiceCdp(string content) {
            return GetImageQrCodeForCdp(content, Common.Constantes.ESQUEMAS.FACTURA_BOLETA);
        }
        #endregion

        #region Nota
        public byte[] GetImageBarCodeForNoteCdp(string content) {
            return GetImageBarCodeForCdp(content, Common.Constantes.ESQUEMAS.NOTAS);
        }

        public byte[] GetImageQrCodeForNoteCdp(string content) {
            return GetImageQrCodeForCdp(content, Common.Constantes.ESQUEMAS.NOTAS);
        }
        #endregion

        #region Retención
        public byte[] GetImageBarCodeForRetentionCdp(string content) {
            return GetImageBarCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
        }

        public byte[] GetImageQrCodeForRetentionCdp(string content) {
            return GetImageQrCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
        }
        #endregion

        #region percepcion
        public byte[] GetImageBarCodeForPerceptionCdp(string content) {
            return GetImageBarCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }

        public byte[] GetImageQrCodeForPerceptionCdp(string content) {
            return GetImageQrCodeForCdp(content, Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION);
        }
        #endregion

        /// <summary>
        /// Renders the pipe-separated text through GetImageBarCodeFromString, so the result is GIF
        /// bytes.
        /// </summary>
        private byte[] GetImageBarCodeForCdp(string content, Common.Constantes.ESQUEMAS schemeType) {
            var hashObject = ProcessFlat(content, schemeType);
            var barCode = hashObject.GetPipeSeparated();
            return GetImageBarCodeFromString(barCode);
        }

        /// <summary>
        /// Renders the QR text through GetImageQrCodeFromString, so the result is PNG bytes.
        /// </summary>
        private byte[] GetImageQrCodeForCdp(string content, Common.Constantes.ESQUEMAS schemeType) {
            var hashObject = ProcessFlat(content, schemeType);
            var qrCode = hashObject.GetQrCodeTextPipeSeparated();
            return GetImageQrCodeFromString(qrCode);
        }

        /// <summary>
        /// These image overloads route through ProcessXml, so the root element again decides the
        /// parser.
        /// </summary>
        public byte[] GetImageBarCodeForInvoiceCdp(XmlDocument xmlDocument) {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForInvoiceCdp(XmlDocument xmlDocument) {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForNoteCdp(XmlDocument xmlDocument) {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForNoteCdp(XmlDocument xmlDocument) {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForRetentionCdp(XmlDocument xmlDocument) {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForRetentionCdp(XmlDocument xmlDocument) {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        public byte[] GetImageBarCodeForPerceptionCdp(XmlDocument xmlDocument) {
            return GetImageBarCodeForCdp(xmlDocument);
        }

        public byte[] GetImageQrCodeForPerceptionCdp(XmlDocument xmlDocument) {
            return GetImageQrCodeForCdp(xmlDocument);
        }

        /// <summary>
        /// Public, so callers can render any string, not just one produced here. The PDF417 bitmap
        /// is saved into a memory stream as a GIF, and ToArray returns a copy of the bytes written.
        /// </summary>
        public byte[] GetImageBarCodeFromString(string codeBar) {
            var img = PDF417.GetPdf417(codeBar);
            var memory = new MemoryStream();
            img.Save(memory, ImageFormat.Gif);
            return memory.ToArray();
        }
        
        /// <summary>
        /// Encodes at error correction level Q and draws black modules on white, five pixels per
        /// module, with a quiet zone two modules wide on each side. For a 21-module matrix that
        /// gives (21 + 2×2)×5 = 125 pixels per side. The output is PNG bytes.
        /// </summary>
        public byte[] GetImageQrCodeFromString(string codeBar) {
            var qrEncoder = new QrEncoder(ErrorCorrectionLevel.Q);
            var qrCode = qrEncoder.Encode(codeBar);
            var renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
            using (var ms = new MemoryStream()) {
                renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Same output as the flat-text barcode path, but the text comes from ProcessXml's result.
        /// </summary>
        private byte[] GetImageBarCodeForCdp(XmlDocument xmlDocument) {
            var processingResult = ProcessXml(xmlDocument);
            var barCode = processingResult.Hash.GetPipeSeparated();
            return GetImageBarCodeFromString(barCode);
        }

        /// <summary>
        /// Same output as the flat-text QR path, but the text comes from ProcessXml's result.
        /// </summary>
        private byte[] GetImageQrCodeForCdp(XmlDocument xmlDocument) {
            var processingResult = ProcessXml(xmlDocument);
            var qrCode = processingResult.Hash.GetQrCodeTextPipeSeparated();
            return GetImageQrCodeFromString(qrCode);
        }
        #endregion       
        #endregion

        #region Shared methods
        /// <summary>
        /// Central path for XML input. It rejects an empty document, detects the type, dispatches
        /// to the matching parser, and saves the signed content when there is any. It then copies
        /// the digest from the first child of the signature element, and the signature value from
        /// that child's next sibling, into the hash.
        /// </summary>
        private ProcessingResultCDP ProcessXml(XmlDocument xmlDocument) {
            // A document with no nodes at all, such as a newly created XmlDocument, is reported as
            // empty input.
            if (xmlDocument.ChildNodes.Count == 0) {
                throw new ValidationException("El archivo de entrada esta vacio");
            }

            var cdpType = GetXmlCdpType(xmlDocument);
            // GetXmlCdpType returns -1 when the root element matches no known type or an invoice
            // has no type code.
            if (cdpType < 0) {
                throw new ValidationException("Tipo de comprobante recibido es inválido");
            }
            ProcessingResultCDP processingResult = null;
            // Factura and Boleta both go through InvoiceParser. Any other value, including an
            // invoice type code with no case here, reaches the default and throws.
            switch ((Common.Constantes.CDP_TIPOS)cdpType) {
                case Common.Constantes.CDP_TIPOS.FACTURA:
                case Common.Constantes.CDP_TIPOS.BOLETA:
                    processingResult = InvoiceParser(xmlDocument);
                    break;

                case Common.Constantes.CDP_TIPOS.NOTA_DE_CREDITO:
                    processingResult = CreditNoteParser(xmlDocument);
                    break;
                case Common.Constantes.CDP_TIPOS.NOTA_DE_DEBITO:
                    processingResult = DebitNoteParser(xmlDocument);
                    break;
                case Common.Constantes.CDP_TIPOS.RETENCION:
                    processingResult = CREParser(xmlDocument);
                    break;
                case Common.Constantes.CDP_TIPOS.PERCEPCION:
                    processingResult = CPEParser(xmlDocument);
                    break;
                default:
                    throw new ValidationException("Tipo de comprobante recibido es inválido");
            }
            // The saved file name is the document's CDPFileName with ".xml" appended.
            if (!processingResult.XmlSignedContent.Equals(string.Empty)) {
                var fileName = string.Format("{0}.xml", processingResult.Cdp.CDPFileName);
                SaveXmlSigned(processingResult.XmlSignedContent, fileName);
            }
            // Runs after saving, so a failure while writing the file leaves the hash values unset.
            processingResult.Hash.DigestValue = processingResult.XemSignature.FirstChild.InnerText;
            processingResult.Hash.SignatureValue = processingResult.XemSignature.FirstChild.NextSibling.InnerText;
            return processingResult;
        }

        /// <summary>
        /// Compares the root element's local name, case-insensitively, with the names of the
        /// XmlCdpType values. For an invoice, the type comes from the first element found by the
        /// qualified name "cbc:InvoiceTypeCode", so a different prefix is not found and the result
        /// stays -1. For example, a code text of "03" parses to 3. Non-numeric text makes int.Parse
        /// throw a FormatException rather than return -1.
        /// </summary>
        private int GetXmlCdpType(XmlDocument xmlDocument) {
            int cdpType = -1;
            var namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            namespaceManager.AddNamespace(xmlDocument.DocumentElement.Prefix, xmlDocument.DocumentElement.NamespaceURI);

            if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Common.Constantes.XmlCdpType.Invoice.ToString().ToLower())) {
                var xmlNodes = xmlDocument.GetElementsByTagName("cbc:InvoiceTypeCode");
                if (xmlNodes.Count > 0) {
                    var node = xmlNodes[0];
                    cdpType = node.InnerText != null ? int.Parse(node.InnerText) : -1;
                }
            }
            else {
                // These checks are separate ifs rather than else-ifs. Each one compares against a
                // different name, so at most one of them can set the type.
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Common.Constantes.XmlCdpType.CreditNote.ToString().ToLower())) {
                    cdpType = (int)Common.Constantes.CDP_TIPOS.NOTA_DE_CREDITO;
                }
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Common.Constantes.XmlCdpType.DebitNote.ToString().ToLower())) {
                    cdpType = (int)Common.Constantes.CDP_TIPOS.NOTA_DE_DEBITO;
                }
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Common.Constantes.XmlCdpType.Retention.ToString().ToLower())) {
                    cdpType = (int)Common.Constantes.CDP_TIPOS.RETENCION;
                }
                if (xmlDocument.DocumentElement.LocalName.ToLower().Equals(Common.Constantes.XmlCdpType.Perception.ToString().ToLower())) {
                    cdpType = (int)Common.Constantes.CDP_TIPOS.PERCEPCION;
                }
            }

            return cdpType;
        }

        /// <summary>
        /// Searches the whole document, at any depth, for elements whose qualified name equals
        /// TAG_SIGNATURE.
        /// </summary>
        private bool CdpHasSignature(XmlDocument xmlDocument) {
            XmlNodeList nodes = xmlDocument.GetElementsByTagName(Common.Constantes.TAG_SIGNATURE);
            return nodes.Count > 0;
        }

        #region Procesamiento y validacion del plano
        /// <summary>
        /// Parses flat ERP text using the map chosen by the scheme, after applying the map's
        /// JavaScript preprocessing. It then checks the document type against the scheme and builds
        /// the matching UBL object. After that it signs, saves the signed XML, and returns the hash
        /// with the digest and signature values taken from the signature.
        /// </summary>
        private HashSUNAT ProcessFlat(string content, Common.Constantes.ESQUEMAS schemeType) {
            if (string.IsNullOrEmpty(content)) {
                throw new ValidationException("El archivo de entrada esta vacio");
            }

            var errors = new CampoSUNATErrores();
            var erpFile = new ERPFile();
            erpFile.File = content;
            var mapManager = new MapManager();
            erpFile.Mapa = mapManager.GetMap(schemeType);
            erpFile.AplicarPreprocessJS();
            if (!erpFile.Parse(out errors)) {
                // Joins every error, each followed by CSCRLF, into one message. For example,
                // errors "A" and "B" become "A" + CSCRLF + "B" + CSCRLF.
                var mensaje = errors.Aggregate(string.Empty, (current, error) => current + (error + Common.Constantes.CSCRLF));
                throw new ValidationException("El archivo de entrada tiene errores: " + mensaje);
            }
            // The type read from the parsed file must suit the scheme. For the notes scheme
            // ValidateCdpType imposes no restriction, so any integer reaches the switch.
            var type = ValidateCdpType(erpFile.GetCDPTipo(), schemeType);
            HashSUNAT hashSunat = null;
            XmlDocument unsignedXmlDoc = new XmlDocument();
            UBL20.InvoiceType invoiceType = null;
            UBL20.CreditNoteType creditNoteType = null;
            UBL20.DebitNoteType debitNoteType = null;
            UBL20.RetentionType retentionType = null;
            UBL20.PerceptionType perceptionType = null;
            List<UBL20.UBLExtensionType> extensions = null;
            System.Xml.XmlElement cSXml = null;
            string unsignedXml = String.Empty;
            string xmlSignedFilename = "";
            // Each case builds its UBL object and stops early on errors, leaving hashSunat unset.
            // The check after the switch then throws with the collected messages. A type with no
            // case here leaves hashSunat and cSXml null.
            switch ((Common.Constantes.CDP_TIPOS)type) {
                case Common.Constantes.CDP_TIPOS.FACTURA:
                case Common.Constantes.CDP_TIPOS.BOLETA:
                    var invoice = new Common.Entities.UBL.Invoice();
                    invoiceType = invoice.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores) {
                        break;
                    }
                    // Pads the type to two digits, so 1 becomes "01" and 7 becomes "07". It must
                    // be set before GetXmlSignedFileName, which uses it in the file name.
                    invoice.CDP.IdTipoComprobante = type.ToString("00");
                    xmlSignedFilename = GetXmlSignedFileName(invoice.CDP);
                    hashSunat = invoice.Hash;
                    extensions = invoiceType.UBLExtensions.ToList();
                    unsignedXmlDoc.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(invoiceType, typeof(UBL20.InvoiceType)));
                    cSXml = GenerateSigning(invoice.CDP.RUCemisor, extensions, unsignedXmlDoc);
                    invoiceType.UBLExtensions = extensions.ToArray();
                    // Only the invoice branch wraps serialization errors with a message. The other
                    // branches let them propagate as thrown.
                    try {
                        unsignedXml = Common.Support.UBLSerializer.Serialize(invoiceType, typeof(UBL20.InvoiceType));
                    }
                    catch (Exception ex) {
                        throw new Exception("Error serializando el documento: " + ex.Message);
                    }
                    break;
                case Common.Constantes.CDP_TIPOS.NOTA_DE_CREDITO:
                    var creditNote = new Common.Entities.UBL.CreditNote();
                    creditNoteType = creditNote.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores) {
                        break;
                    }
                    creditNote.CDP.IdTipoComprobante = type.ToString("00");
                    // The note, retention and perception branches also copy the padded type into
                    // the hash; the invoice branch leaves the hash's TipoComprobante as
                    // GetXMLSUNAT produced it.
                    creditNote.Hash.TipoComprobante = type.ToString("00");
                    xmlSignedFilename = GetXmlSignedFileName(creditNote.CDP);
                    hashSunat = creditNote.Hash;
                    extensions = creditNoteType.UBLExtensions.ToList();
                    unsignedXmlDoc.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(creditNoteType, typeof(UBL20.CreditNoteType)));
                    cSXml = GenerateSigning(creditNote.CDP.RUCemisor, extensions, unsignedXmlDoc);
                    creditNoteType.UBLExtensions = extensions.ToArray();
                    unsignedXml = Common.Support.UBLSerializer.Serialize(creditNoteType, typeof(UBL20.CreditNoteType));
                    break;
                case Common.Constantes.CDP_TIPOS.NOTA_DE_DEBITO:
                    var debitNote = new Common.Entities.UBL.DebitNote();
                    debitNoteType = debitNote.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores) {
                        break;
                    }
                    debitNote.CDP.IdTipoComprobante = type.ToString("00");
                    debitNote.Hash.TipoComprobante = type.ToString("00");
                    xmlSignedFilename = GetXmlSignedFileName(debitNote.CDP);
                    hashSunat = debitNote.Hash;
                    extensions = debitNoteType.UBLExtensions.ToList();
                    unsignedXmlDoc.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(debitNoteType, typeof(UBL20.DebitNoteType)));
                    cSXml = GenerateSigning(debitNote.CDP.RUCemisor, extensions, unsignedXmlDoc);
                    debitNoteType.UBLExtensions = extensions.ToArray();
                    unsignedXml = Common.Support.UBLSerializer.Serialize(debitNoteType, typeof(UBL20.DebitNoteType));
                    break;
                case Common.Constantes.CDP_TIPOS.RETENCION:
                    var retention = new Common.Entities.UBL.Retention();
                    retentionType = retention.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores) {
                        break;
                    }
                    retention.CDP.IdTipoComprobante = type.ToString("00");
                    retention.Hash.TipoComprobante = type.ToString("00");
                    xmlSignedFilename = GetXmlSignedFileName(retention.CDP);
                    hashSunat = retention.Hash;
                    extensions = retentionType.UBLExtensions.ToList();
                    unsignedXmlDoc.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(retentionType, typeof(UBL20.RetentionType)));
                    cSXml = GenerateSigning(retention.CDP.RUCemisor, extensions, unsignedXmlDoc);
                    retentionType.UBLExtensions = extensions.ToArray();
                    unsignedXml = Common.Support.UBLSerializer.Serialize(retentionType, typeof(UBL20.RetentionType));
                    break;
                case Common.Constantes.CDP_TIPOS.PERCEPCION:
                    var perception = new Common.Entities.UBL.Perception();
                    perceptionType = perception.GetXMLSUNAT(erpFile, ref errors);
                    if (errors.TieneErrores) {
                        break;
                    }
                    perception.CDP.IdTipoComprobante = type.ToString("00");
                    perception.Hash.TipoComprobante = type.ToString("00");
                    xmlSignedFilename = GetXmlSignedFileName(perception.CDP);
                    hashSunat = perception.Hash;
                    extensions = perceptionType.UBLExtensions.ToList();
                    unsignedXmlDoc.LoadXml(Common.Support.UBLSerializer.SerializeAddSignContainer(perceptionType, typeof(UBL20.PerceptionType)));
                    cSXml = GenerateSigning(perception.CDP.RUCemisor, extensions, unsignedXmlDoc);
                    perceptionType.UBLExtensions = extensions.ToArray();
                    unsignedXml = Common.Support.UBLSerializer.Serialize(perceptionType, typeof(UBL20.PerceptionType));
                    break;
            }

            // Catches errors reported by GetXMLSUNAT, which the case branches left to be handled
            // here.
            if (errors.TieneErrores) {
                string mensaje = errors.Aggregate(string.Empty, (current, error) => current + (error + Common.Constantes.CSCRLF));
                throw new ValidationException("Error interpretando los datos del archivo :" + mensaje);
            }

            // The digest and signature in the returned hash come from the generated signature
            // element, not from whatever GetXMLSUNAT put in the hash.
            hashSunat.DigestValue = cSXml.FirstChild.InnerText;
            hashSunat.SignatureValue = cSXml.FirstChild.NextSibling.InnerText;

            // unsignedXml was serialized after the signature extension was written back, so the
            // file saved here contains the signature.
            SaveXmlSigned(unsignedXml, xmlSignedFilename);

            return hashSunat;
        }

        /// <summary>
        /// Reloads the configuration singleton and looks up the certificate settings for the
        /// sender. The certificate is loaded either from a file with its password or by thumbprint.
        /// The method signs the given XML, appends the signature element to the caller's extension
        /// list, and returns that same element. Any failure inside the try is rethrown as a plain
        /// Exception with the original message and inner exception text. The settings lookup sits
        /// outside the try, so its own exceptions pass through unwrapped.
        /// </summary>
        private XmlElement GenerateSigning(string senderRuc, List<UBL20.UBLExtensionType> extensiones, XmlDocument xmlUnsigned) {
            ConfigurationManager = ConfigurationManagerSglton.GetConfigurationManager();
            CertificateManager certificateManager;
            CertificateConfiguration certificateConfigData = ConfigurationManager.GetCertificateBySenderRuc(senderRuc);
            try {
                if (certificateConfigData.IsCertificateFromFile) {
                    string certificatePath = certificateConfigData.CertificatePath;
                    string certificatePassword = certificateConfigData.CertificatePwd;
                    // A missing certificate file is reported with its configured path before any
                    // attempt to load it.
                    if (!File.Exists(certificatePath))
                        throw new Exception("La ruta configurada para el certificado no existe: " + certificatePath);
                    certificateManager = CertificateManager.GetCertificateManager(certificatePath, certificatePassword);
                }
                else {
                    string thumbprint = certificateConfigData.Thumbprint;
                    certificateManager = CertificateManager.GetCertificateManager(thumbprint);
                }
                if (certificateManager == null)
                    throw new Exception("certificado sin memoria");
                X509Certificate2 certificate = certificateManager.GetCertificate();
                if (certificate == null)
                    throw new Exception("cert sin memoria");
                
                // The XML signed here is the one serialized with the signature container. The
                // returned element supplies DigestValue and SignatureValue to the callers.
                var signature = XMLSigner.FirmarXML(xmlUnsigned, certificate);
                var signatureExtension = new UBL20.UBLExtensionType();
                signatureExtension.ExtensionContent = signature;
                // This changes the list the caller passed in. Callers must assign the list back to
                // UBLExtensions before serializing, or the signature is lost.
                extensiones.Add(signatureExtension);
                
                return signature;
            }
            catch (Exception e) {
                throw new Exception("Error firmando el xml: " + e.Message + "InnerException: " + e.InnerException?.ToString());
            }
        }

        /// <summary>
        /// Joins sender, type, series and number with dashes. For example, "X", "01", "F001" and
        /// "123" become "X-01-F001-123.xml".
        /// </summary>
        private string GetXmlSignedFileName(CDPBase cdp) {
            return string.Format("{0}-{1}-{2}-{3}.xml", cdp.RUCemisor, cdp.IdTipoComprobante, cdp.Serie, cdp.Numero);
        }

        /// <summary>
        /// The output folder comes from the PRESC_KEY_XML_OUT_PATH config key. Any failure,
        /// including a missing key, unparsable XML or a write error, is rethrown as a generic
        /// message naming only the file, and the original exception is dropped.
        /// </summary>
        private void SaveXmlSigned(string xmlSigned, string fileName) {
            try {
                var xmlOutPath = ConfigUtils.GetConfigKeyValue(Common.Constantes.PRESC_KEY_XML_OUT_PATH);
                // Whitespace is kept as signed, so the file verifies as written.
                var xml = new XmlDocument { PreserveWhitespace = true };
                xml.InnerXml = xmlSigned;
                // Changes the XML declaration's encoding before saving; XmlDocument.Save to a path
                // writes the file in the encoding that declaration names.
                CambiarXmlEncoding(xml, "ISO-8859-1");
                xml.Save(Path.Combine(xmlOutPath, fileName));
            }
            catch (Exception) {
                throw new Exception("Error guardando el documento: " + "Archivo: " + fileName);
            }
        }

        /// <summary>
        /// Acts only when the first node is an XML declaration. A document without one is left
        /// unchanged.
        /// </summary>
        private void CambiarXmlEncoding(XmlDocument xmlDoc, string nuevoEncoding) {
            if (xmlDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration) {
                XmlDeclaration xmldecl;
                xmldecl = (XmlDeclaration)xmlDoc.FirstChild;
                xmldecl.Encoding = nuevoEncoding;
            }
        }

        /// <summary>
        /// Parses the type text and checks it against the scheme. Null, empty or non-integer text
        /// throws. The invoice scheme accepts only BOLETA or FACTURA, and the retention and
        /// perception schemes accept only their own type. Any other scheme accepts every integer.
        /// For example, "abc" fails TryParse and throws before any scheme check.
        /// </summary>
        private int ValidateCdpType(string type, Common.Constantes.ESQUEMAS schemeType) {
            int typeInt = 0;
            if (string.IsNullOrEmpty(type) || !int.TryParse(type, out typeInt))
                throw new ValidationException("Tipo de comprobante recibido es inválido");
            if (schemeType.Equals(Common.Constantes.ESQUEMAS.FACTURA_BOLETA)) {

                if ((typeInt != (int)Common.Constantes.CDP_TIPOS.BOLETA) && (typeInt != (int)Common.Constantes.CDP_TIPOS.FACTURA))
                    throw new ValidationException("Tipo de comprobante recibido inválido para Factura/Boleta"
                        + Common.Constantes.CSCRLF + "Los tipos de comprobantes válidos para esta carpeta son: FACTURA='01' o BOLETA='03'");
            }
            else if (schemeType.Equals(Common.Constantes.ESQUEMAS.COMPROBANTE_RETENCION)) {

                if (typeInt != (int)Common.Constantes.CDP_TIPOS.RETENCION)
                    throw new ValidationException("Tipo de comprobante recibido inválido para Comprobante de Retención" +
                        Common.Constantes.CSCRLF + "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE RETENCIÓN='20'");
            }
            else if (schemeType.Equals(Common.Constantes.ESQUEMAS.COMPROBANTE_PERCEPCION)) {

                if (typeInt != (int)Common.Constantes.CDP_TIPOS.PERCEPCION)
                    throw new ValidationException("Tipo de comprobante recibido inválido para Comprobante de Percepción" +
                        Common.Constantes.CSCRLF + "Los tipos de comprobantes válidos para esta carpeta son: COMPROBANTE PERCEPCIÓN='40'");
            }
            return typeInt;
        }
        #endregion

        /// <summary>
        /// Both despatch advice overloads always throw NotImplementedException with the fixed
        /// message; no processing is attempted.
        /// </summary>
        public string GetHashForDespatchAdviceCdp(string content)
        {
            throw new NotImplementedException(DESPATCH_ADVICE_UNPROCESABLE_DOCUMENT);
        }

        public string GetHashForDespatchAdviceCdp(FEPE_Guia_De_Remision despatchAdvice)
        {
            throw new NotImplementedException(DESPATCH_ADVICE_UNPROCESABLE_DOCUMENT);
        }
        #endregion
    }
}
