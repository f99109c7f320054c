/*
 * Contract for deriving a hash, barcode text and images, and QR code text and images from
 * electronic documents. Each operation has overloads for invoices, notes, retentions and
 * perceptions. These take either the document content as a string or an already parsed
 * XmlDocument. Hashes also accept the typed document objects. Despatch advice appears only in the
 * hash overloads for objects and strings.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21;
using FEPE_Factura = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Factura;
using FEPE_Nota = Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents.FEPE_Nota;
using System;
using System.Xml;

namespace Garreren.FEPE.PreSC.Interface
{
    public interface IGeneratorCdp
    {
        string GetHashForInvoiceCdp(FEPE_Factura invoice);
        string GetHashForNoteCdp(FEPE_Nota note);
        string GetHashForRetentionCdp(FEPE_Retention retention);
        string GetHashForPerceptionCdp(FEPE_Perception perception);
        /// <summary>
        /// Despatch advice has only these object and string hash overloads; this interface declares
        /// no XmlDocument, barcode or QR members for it.
        /// </summary>
        string GetHashForDespatchAdviceCdp(FEPE_Guia_De_Remision despatchAdvice);

        /// <summary>
        /// Overloads taking the document content as text; a matching XmlDocument set follows for
        /// documents already parsed.
        /// </summary>
        string GetHashForInvoiceCdp(String content);
        string GetHashForNoteCdp(String content);
        string GetHashForRetentionCdp(String content);
        string GetHashForPerceptionCdp(String content);
        string GetHashForDespatchAdviceCdp(String content);

        string GetHashForInvoiceCdp(XmlDocument xmlDocument);
        string GetHashForNoteCdp(XmlDocument xmlDocument);
        string GetHashForRetentionCdp(XmlDocument xmlDocument);
        string GetHashForPerceptionCdp(XmlDocument xmlDocument);

        /// <summary>
        /// Turns a barcode string that is already built into image bytes, with no document type
        /// involved.
        /// </summary>
        byte[] GetImageBarCodeFromString(String codeBar);

        /// <summary>
        /// Barcode text for each document type; the groups below return the same code as image
        /// bytes.
        /// </summary>
        string GetStringBarCodeForInvoiceCdp(String content);
        string GetStringBarCodeForNoteCdp(String content);
        string GetStringBarCodeForRetentionCdp(String content);
        string GetStringBarCodeForPerceptionCdp(String content);

        string GetStringBarCodeForInvoiceCdp(XmlDocument xmlDocument);
        string GetStringBarCodeForNoteCdp(XmlDocument xmlDocument);
        string GetStringBarCodeForRetentionCdp(XmlDocument xmlDocument);
        string GetStringBarCodeForPerceptionCdp(XmlDocument xmlDocument);

        byte[] GetImageBarCodeForInvoiceCdp(String content);
        byte[] GetImageBarCodeForNoteCdp(String content);
        byte[] GetImageBarCodeForRetentionCdp(String content);
        byte[] GetImageBarCodeForPerceptionCdp(String content);

        byte[] GetImageBarCodeForInvoiceCdp(XmlDocument xmlDocument);
        byte[] GetImageBarCodeForNoteCdp(XmlDocument xmlDocument);
        byte[] GetImageBarCodeForRetentionCdp(XmlDocument xmlDocument);
        byte[] GetImageBarCodeForPerceptionCdp(XmlDocument xmlDocument);

        /// <summary>
        /// QR code groups mirror the barcode groups: text first, then image bytes, each from a
        /// string or an XmlDocument.
        /// </summary>
        string GetStringQrCodeForInvoiceCdp(String content);
        string GetStringQrCodeForNoteCdp(String content);
        string GetStringQrCodeForRetentionCdp(String content);
        string GetStringQrCodeForPerceptionCdp(String content);

        string GetStringQrCodeForInvoiceCdp(XmlDocument xmlDocument);
        string GetStringQrCodeForNoteCdp(XmlDocument xmlDocument);
        string GetStringQrCodeForRetentionCdp(XmlDocument xmlDocument);
        string GetStringQrCodeForPerceptionCdp(XmlDocument xmlDocument);

        byte[] GetImageQrCodeForInvoiceCdp(String content);
        byte[] GetImageQrCodeForNoteCdp(String content);
        byte[] GetImageQrCodeForRetentionCdp(String content);
        byte[] GetImageQrCodeForPerceptionCdp(String content);

        byte[] GetImageQrCodeForInvoiceCdp(XmlDocument xmlDocument);
        byte[] GetImageQrCodeForNoteCdp(XmlDocument xmlDocument);
        byte[] GetImageQrCodeForRetentionCdp(XmlDocument xmlDocument);
        byte[] GetImageQrCodeForPerceptionCdp(XmlDocument xmlDocument);
    }
}
