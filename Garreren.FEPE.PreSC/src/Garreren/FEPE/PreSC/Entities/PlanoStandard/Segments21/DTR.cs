/*
 * Describes the DTR record: six elements at positions 1 to 6, all built with the third argument
 * false. Each pattern has a minimum length of zero, so an empty value matches every one of them.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class DTR : FEPE_Standard_Base
    {
        public FEPE_StringElement CodigoBienServicio { get; set; }
        public FEPE_StringElement NumeroCuenta { get; set; }
        public FEPE_DecimalElement MontoDetraccion { get; set; }
        public FEPE_DecimalElement PorcentajeDetraccion { get; set; }
        public FEPE_StringElement IndicarDetraccion { get; set; }
        public FEPE_StringElement ServicioTransporte { get; set; }

        public DTR()
        {
            Identifier = "DTR";
            Separator = "|";
            CodigoBienServicio = new FEPE_StringElement(1, "^.{0,3}$", false);
            NumeroCuenta = new FEPE_StringElement(2, "^.{0,100}$", false);
            MontoDetraccion = new FEPE_DecimalElement(3, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            // The percentage takes up to three integer digits and up to five decimals, so "100"
            // and "4.5" match but "1000" does not.
            PorcentajeDetraccion = new FEPE_DecimalElement(4, "^\\d{0,3}([\\.]\\d{1,5})?$", false);
            IndicarDetraccion = new FEPE_StringElement(5, "^.{0,10}$", false);
            ServicioTransporte = new FEPE_StringElement(6, "^.{0,3}$", false);
        }
    }
}
