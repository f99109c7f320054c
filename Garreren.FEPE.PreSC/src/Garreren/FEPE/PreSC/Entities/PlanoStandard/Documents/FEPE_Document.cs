/*
 * Carries the header records and repeatable sections of one flat document and renders them as a
 * single text. The list properties are plain auto-properties, so they stay null until something
 * assigns them.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents
{
    /// <summary>
    /// UBL 2.0 flat document: the sections that the subclasses create, one per CRLF line in Order
    /// sequence.
    /// </summary>
    public class FEPE_Document : FEPE_Standard_Base
    {
        public Common.Entities.UNB1 UNB1 { get; set; }
        public Common.Entities.UNB2 UNB2 { get; set; }
        public FEPE_Standard_BaseList<Nota> Notas { get; set; }
        public FEPE_Standard_BaseList<GuiaRemision> Guias { get; set; }
        public FEPE_Standard_BaseList<ReferenciaAdicional> ReferenciasAdicionales { get; set; }
        public FEPE_Standard_BaseList<Common.Entities.Descuento> Descuentos { get; set; }
        public FEPE_Standard_BaseList<ImpuestoDocumento> Impuestos { get; set; }
        public FEPE_Standard_BaseList<Tributo> Tributos { get; set; }

        public override string GetText()
        {
            // Validate comes first, so every call to GetText runs the checks before any line is
            // joined.
            Validate();
            return GetItemsString(Common.Constantes.CSCRLF);
        }
    }
}
