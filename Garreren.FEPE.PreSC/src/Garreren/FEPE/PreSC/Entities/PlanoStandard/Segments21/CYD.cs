/*
 * Describes the CYD record: ten elements at positions 1 to 10 with flag, amount, factor, currency
 * and text patterns. The first seven are built with the third argument true and the last three
 * with false.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class CYD : FEPE_Standard_Base
    {
        public FEPE_StringElement EsCargoDescuento { get; set; }
        public FEPE_StringElement CodigoMotivo { get; set; }
        public FEPE_DecimalElement FactorCargo { get; set; }
        public FEPE_DecimalElement Monto { get; set; }
        public FEPE_StringElement TipoMoneda { get; set; }
        public FEPE_DecimalElement MontoBase { get; set; }
        public FEPE_StringElement TipoMonedaMontoBase { get; set; }
        public FEPE_StringElement Percepcion { get; set; }
        public FEPE_StringElement ImporteTotal { get; set; }
        public FEPE_StringElement TipoMonedaPercepcion { get; set; }

        public CYD()
        {
            Identifier = "CYD";
            Separator = "|";
            // Accepts true or false in any letter case, such as "True" or "FALSE"; an empty string
            // or "1" fails.
            EsCargoDescuento = new FEPE_StringElement(1, "^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$", true);
            CodigoMotivo = new FEPE_StringElement(2, "^.{0,2}$", true);
            // The factor allows up to three integer digits and one to five decimals, for example
            // "0.05" or "100.00000".
            FactorCargo = new FEPE_DecimalElement(3, "^\\d{0,3}([\\.]\\d{1,5})?$", true);
            Monto = new FEPE_DecimalElement(4, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            // Currency codes here allow four characters, one more than TipoMonedaPercepcion.
            TipoMoneda = new FEPE_StringElement(5, "^.{0,4}$", true);
            MontoBase = new FEPE_DecimalElement(6, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            TipoMonedaMontoBase = new FEPE_StringElement(7, "^.{0,4}$", true);
            Percepcion = new FEPE_StringElement(8, "^.{0,10}$", false);
            ImporteTotal = new FEPE_StringElement(9, "^.{0,15}$", false);
            TipoMonedaPercepcion = new FEPE_StringElement(10, "^.{0,3}$", false);
        }
    }
}
