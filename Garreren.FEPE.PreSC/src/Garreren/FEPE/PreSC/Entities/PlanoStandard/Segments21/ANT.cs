/*
 * Describes the record with identifier ANT and separator "|": eight element objects, each built
 * with a position number from 1 to 8, a regular-expression pattern and a third argument set to
 * true for all eight. The class only fixes their order and patterns and inherits everything else
 * from FEPE_Standard_Base.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class ANT : FEPE_Standard_Base
    {
        public FEPE_DecimalElement MontoPrepagadoOValorAnticipo { get; set; }
        public FEPE_IntElement TipoDocumento { get; set; }
        public FEPE_DateTimeElement FechaPago { get; set; }
        public FEPE_IntElement IdentificadorPago { get; set; }
        public FEPE_StringElement SerieNumeroComprobante { get; set; }
        public FEPE_StringElement TipoComprobante { get; set; }
        public FEPE_IntElement NumeroDocumentoEmisorAnticipo { get; set; }
        public FEPE_StringElement TipoDocumentoEmisorAnticipo { get; set; }

        public ANT()
        {
            Identifier = "ANT";
            Separator = "|";
            // The amount pattern allows up to 12 integer digits and an optional point with one or
            // two decimals: "1500.50" matches, "1500.505" does not.
            MontoPrepagadoOValorAnticipo = new FEPE_DecimalElement(1, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            TipoDocumento = new FEPE_IntElement(2, "^[0-9]{1,2}$", true);
            FechaPago = new FEPE_DateTimeElement(3, "", true);
            IdentificadorPago = new FEPE_IntElement(4, "^[0-9]{1,2}$", true);
            SerieNumeroComprobante = new FEPE_StringElement(5, "^.{1,13}$", true);
            TipoComprobante = new FEPE_StringElement(6, "^.{1,2}$", true);
            NumeroDocumentoEmisorAnticipo = new FEPE_IntElement(7, "^[0-9]{1,11}$", true);
            // The pattern admits exactly one character of any kind, so both an empty value and
            // "12" fail.
            TipoDocumentoEmisorAnticipo = new FEPE_StringElement(8, "^.{1}$", true);
        }
    }
}
