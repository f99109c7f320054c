/*
 * Builds a TTR segment of six numbered elements for a trip leg, with the service identifier preset
 * to "01". It overrides GetText to append a fixed trailing field.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class TTR : FEPE_Standard_Base
    {
        public FEPE_StringElement PuntoOrigenViaje { get; set; }

        FEPE_StringElement _IDServicio;
        public FEPE_StringElement IDServicio { get { return _IDServicio; } }

        public FEPE_StringElement PuntoDestinoViaje { get; set; }

        public FEPE_StringElement DescripcionTramo { get; set; }

        public FEPE_StringElement IdentificadorTramo { get; set; }

        public FEPE_DecimalElement ValorPreliminarCargaEfectiva { get; set; }
   
        public TTR()
            : base()
        {

            this.Identifier = "TTR";
            this.Separator = "|";

            PuntoOrigenViaje = new FEPE_StringElement(1, @"^.{0,6}$", false);

            _IDServicio = new FEPE_StringElement(2, @"^.{0,2}$", false);
            // IDServicio exposes only a getter, so this element object cannot be replaced from
            // outside.
            _IDServicio.Value = "01";

            PuntoDestinoViaje = new FEPE_StringElement(3, @"^.{0,6}$", false);

            DescripcionTramo = new FEPE_StringElement(4, @"^.{0,100}$", false);

            IdentificadorTramo = new FEPE_StringElement(5, @"^.{0,2}$", false);

            ValorPreliminarCargaEfectiva = new FEPE_DecimalElement(6, @"^\d{0,12}([\.]\d{1,2})?$", false);
        }

        public override string GetText()
        {
            // Appends a separator and the literal "PEN" after all items, so with the pipe
            // separator the text reads "TTR|" + items + "|PEN".
            return (Identifier + Separator + GetItemsString(Separator) + Separator + "PEN");
        }
    }
}
