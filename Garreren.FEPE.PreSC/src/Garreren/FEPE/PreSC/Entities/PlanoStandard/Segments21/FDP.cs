/*
 * Describes the FDP record: six elements at positions 1 to 6. The third argument is true only for
 * the first two, and false for the amount, currency, date and count.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class FDP : FEPE_Standard_Base
    {
        public FEPE_StringElement IndicadorFormaDePago { get; set; }
        public FEPE_StringElement TipoDeFormaDePago { get; set; }
        public FEPE_DecimalElement MontoNetoDePago { get; set; }
        public FEPE_StringElement TipoDeMoneda { get; set; }
        public FEPE_DateTimeElement FechaDePago { get; set; }
        /// <summary>
        /// CantidadCuotas is a string element limited to ten characters, so any text of that length
        /// passes its pattern, whether or not it is digits.
        /// </summary>
        public FEPE_StringElement CantidadCuotas { get; set; }

        public FDP()
        {
            Identifier = "FDP";
            Separator = "|";
            IndicadorFormaDePago = new FEPE_StringElement(1, "^.{0,9}$", true);
            TipoDeFormaDePago = new FEPE_StringElement(2, "^.{0,8}$", true);
            MontoNetoDePago = new FEPE_DecimalElement(3, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            TipoDeMoneda = new FEPE_StringElement(4, "^.{0,3}$", false);
            FechaDePago = new FEPE_DateTimeElement(5, "", false);
            CantidadCuotas = new FEPE_StringElement(6, "^.{0,10}$", false);
        }
    }
}
