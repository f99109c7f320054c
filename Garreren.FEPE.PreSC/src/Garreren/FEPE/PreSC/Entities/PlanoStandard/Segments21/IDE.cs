/*
 * Describes the IDE record: seven elements at positions 1 to 7, with the third argument true for
 * the first, second and fourth.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class IDE : FEPE_Standard_Base
    {
        public FEPE_StringElement TipoCargos { get; set; }

        public FEPE_StringElement MotivoDescuento { get; set; }
        public FEPE_StringElement DescripcionMotivoDescuento { get; set; }
        public FEPE_IntElement ImporteFinalDescuento { get; set; }

        public FEPE_DecimalElement PorcentajeDescuento { get; set; }
        public FEPE_DecimalElement MontoBaseCargo { get; set; }
        public FEPE_DecimalElement FactorCargo { get; set; }

        public IDE()
        {
            Identifier = "IDE";
            Separator = "|";
            // This uses the same case-insensitive true/false pattern as CYD, so "true" and "False"
            // match and empty text does not.
            TipoCargos = new FEPE_StringElement(1, "^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$", true);
            // MotivoDescuento needs one to three characters, unlike most fields here, whose
            // patterns also allow empty text.
            MotivoDescuento = new FEPE_StringElement(2, "^.{1,3}$", true);
            DescripcionMotivoDescuento = new FEPE_StringElement(3, "^.{0,100}$", false);
            ImporteFinalDescuento = new FEPE_IntElement(4, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            // The percentage allows up to three integer digits and up to two decimals, such as
            // "12.5".
            PorcentajeDescuento = new FEPE_DecimalElement(5, "^\\d{0,3}([\\.]\\d{1,2})?$", false);
            MontoBaseCargo = new FEPE_DecimalElement(6, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            FactorCargo = new FEPE_DecimalElement(7, "^\\d{0,3}([\\.]\\d{1,5})?$", false);
        }
    }
}
