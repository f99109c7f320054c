/*
 * Describes the BPI record: seven elements with positions 1 to 4 and 7 to 9, each holding a
 * pattern. Five are built with the third argument true. MontoUnitario and CodigoTipoAtributoi use
 * the constructor overload without that argument.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class BPI : FEPE_Standard_Base
    {
        public FEPE_DecimalElement MontoTributoLinea { get; set; }
        public FEPE_IntElement CantidadBolsas { get; set; }
        public FEPE_StringElement CodigoUnidad { get; set; }
        public FEPE_DecimalElement MontoUnitario { get; set; }
        public FEPE_StringElement IdentificacionCategoria { get; set; }
        public FEPE_StringElement NombreTributoi { get; set; }
        public FEPE_StringElement CodigoTipoAtributoi { get; set; }

        public BPI()
        {
            Identifier = "BPI";
            Separator = "|";
            MontoTributoLinea = new FEPE_DecimalElement(1, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            CantidadBolsas = new FEPE_IntElement(2, "^[0-9]{1,5}$", true);
            CodigoUnidad = new FEPE_StringElement(3, "^.{1,3}$", true);
            // This pattern allows up to three integer digits and one to five decimals, so
            // "0.02000" matches but "1000" does not.
            MontoUnitario = new FEPE_DecimalElement(4, "^\\d{0,3}([\\.]\\d{1,5})?$");
            IdentificacionCategoria = new FEPE_StringElement(7, "^.{1,4}$", true);
            NombreTributoi = new FEPE_StringElement(8, "^.{1,6}$", true);
            CodigoTipoAtributoi = new FEPE_StringElement(9, "^.{0,3}$");
        }
    }
}
