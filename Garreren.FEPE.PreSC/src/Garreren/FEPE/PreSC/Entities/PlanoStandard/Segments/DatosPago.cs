/*
 * Holds the payment data of a retention item. It inherits date, number and currency at positions
 * 1, 2 and 4 from DatosTransferencia, fills position 3 with the amount before retention, and uses
 * identifier "PAG".
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// El comprobante que menciona la Retención
    /// </summary>
    /// <remarks></remarks>
    public class DatosPago : DatosTransferencia
    {
        public FEPE_DecimalElement ImporteSinRetencion { get; set; }

        public DatosPago(int order, string separator) : base(order, separator)
        {
            Identifier = "PAG";
            ImporteSinRetencion = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,2})?$");
        }
    }
}
