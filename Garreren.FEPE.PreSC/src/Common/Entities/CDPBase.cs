/*
 * Holds one document's identity, receiver, total, state and cancellation data, plus the list of
 * documents it references, which AdicionarDocumentoReferencia creates lazily and flags.
 */
using System;
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>The document header the UBL builders fill while building a document.</summary>
    public class CDPBase
    {
        public string RUCemisor { get; set; }
        public string IdTipoComprobante { get; set; }
        public string Serie { get; set; }
        public string Numero { get; set; }
        public DateTime FechaComprobante { get; set; }
        public string HoraEmision { get; set; }
        public string CodDocReceptor { get; set; }
        public string NroDocReceptor { get; set; }
        public string RazonSocialReceptor { get; set; }
        public decimal Total { get; set; }
        public int Estado { get; set; }
        public bool EsBaja { get; set; }
        public string MotivoBaja { get; set; }
        public bool EsNotaBoleta { get; set; }
        public bool TieneDocumentosReferencia { get; set; }
        public List<ReferenceDocument> DocumentosReferencia { get; set; }

        /// <summary>
        /// Sets the flag and creates the list on first use, so the list stays null until a
        /// reference is added, and repeated calls append duplicates. Assigning DocumentosReferencia
        /// directly leaves TieneDocumentosReferencia unchanged.
        /// </summary>
        public void AdicionarDocumentoReferencia(string tipo, string serie, int numero)
        {
            TieneDocumentosReferencia = true;
            if (DocumentosReferencia == null) DocumentosReferencia = new List<ReferenceDocument>();
            DocumentosReferencia.Add(new ReferenceDocument { Type = tipo, Serie = serie, Number = numero });
        }
    }
}
