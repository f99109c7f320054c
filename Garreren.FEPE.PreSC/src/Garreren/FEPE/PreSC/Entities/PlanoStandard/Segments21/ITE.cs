/*
 * Describes one item line as an ITE segment. The constructor sets the identifier and the pipe
 * separator, then builds twelve typed elements. Each element gets a number from 1 to 12, a regex
 * pattern and a true/false flag, and its value is set on the element afterwards.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class ITE : FEPE_Standard_Base
    {

        public FEPE_IntElement NumeroItem { get; set; }

        public FEPE_StringElement UnidadMedida { get; set; }

        public FEPE_DecimalElement CantidadUnidad { get; set; }

        public FEPE_DecimalElement ValorVenta { get; set; }

        public FEPE_StringElement DescripcionVenta { get; set; }

        public FEPE_DecimalElement ValorUnitario { get; set; }

        public FEPE_StringElement CodigoEmisor { get; set; }

        public FEPE_StringElement CodigoProductoSUNAT { get; set; }

        public FEPE_StringElement CodigoProductoGS1 { get; set; }

        public FEPE_StringElement TipoEstructuraGTIN { get; set; }

        public FEPE_StringElement CodigoPrecio { get; set; }

        public FEPE_DecimalElement Precio { get; set; }
        
        public ITE()
            : base()
        {

            this.Identifier = "ITE";
            this.Separator = "|";

            // Accepts one to three digits, so 1 through 999 pass and 1000 does not.
            NumeroItem = new FEPE_IntElement(1, @"^[0-9]{1,3}$", true);

            UnidadMedida = new FEPE_StringElement(2, @"^.{1,3}$", true);

            // Allows up to 12 integer digits and an optional fraction of 1 to 10 digits. "2.5" and
            // ".5" match, and so does an empty string, since both parts can be absent.
            CantidadUnidad = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,10})?$", true);

            // Same shape but with at most two decimals: "100.25" matches, "100.255" does not.
            ValorVenta = new FEPE_DecimalElement(4, @"^\d{0,12}([\.]\d{1,2})?$", true);

            DescripcionVenta = new FEPE_StringElement(5, @"^.{1,500}$", true);

            ValorUnitario = new FEPE_DecimalElement(6, @"^\d{0,12}([\.]\d{1,10})?$", true);

            CodigoEmisor = new FEPE_StringElement(7, @"^.{0,30}$", false);

            CodigoProductoSUNAT = new FEPE_StringElement(8, @"^.{0,8}$", false);

            CodigoProductoGS1 = new FEPE_StringElement(9, @"^.{0,14}$", false);

            TipoEstructuraGTIN = new FEPE_StringElement(10, @"^.{0,14}$", false);

            CodigoPrecio = new FEPE_StringElement(11, @"^.{1,2}$", true);

            Precio = new FEPE_DecimalElement(12, @"^\d{0,12}([\.]\d{1,10})?$", true);

        }

    }
}
