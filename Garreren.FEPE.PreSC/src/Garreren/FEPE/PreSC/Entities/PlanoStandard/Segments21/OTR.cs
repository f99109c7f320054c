/*
 * Builds an OTR segment of thirteen numbered elements: origin and destination ubigeo codes and
 * addresses, trip detail, three reference values and sales agent data. Each of the three decimal
 * values follows a string element whose value the constructor presets to a fixed code, "01", "02"
 * or "03".
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class OTR : FEPE_Standard_Base
    {
        public FEPE_StringElement CodigoUbigeoOrigen { get; set; }

        public FEPE_StringElement DireccionOrigen { get; set; }

        public FEPE_StringElement CodigoUbigeoDestino { get; set; }

        public FEPE_StringElement DireccionDestino { get; set; }

        public FEPE_StringElement DetalleViaje { get; set; }

        /// <summary>
        /// Backing field for a getter-only property, so outside code cannot replace the element
        /// object; its value is set here in the constructor.
        /// </summary>
        FEPE_StringElement _IDValorReferencialServicio;
        public FEPE_StringElement IDValorReferencialServicio { get { return _IDValorReferencialServicio; } }

        public FEPE_DecimalElement ValorReferencialServicio { get; set; }

        FEPE_StringElement _IDValorReferencialCargaEfectiva;
        public FEPE_StringElement IDValorReferencialCargaEfectiva { get { return _IDValorReferencialCargaEfectiva; } }

        public FEPE_DecimalElement ValorReferencialCargaEfectiva { get; set; }

        FEPE_StringElement _IDValorReferencialCargaUtil;
        public FEPE_StringElement IDValorReferencialCargaUtil { get { return _IDValorReferencialCargaUtil; } }

        public FEPE_DecimalElement ValorReferencialCargaUtil { get; set; }
        public FEPE_StringElement RUCAgenteVentas { get; set; }

        public FEPE_StringElement TipoDocumentoAgenteVentas { get; set; }

        public OTR()
            : base()
        {

            this.Identifier = "OTR";
            this.Separator = "|";

            CodigoUbigeoOrigen = new FEPE_StringElement(1, @"^.{0,6}$", false);

            DireccionOrigen = new FEPE_StringElement(2, @"^.{0,200}$", false);

            CodigoUbigeoDestino = new FEPE_StringElement(3, @"^.{0,6}$", false);

            DireccionDestino = new FEPE_StringElement(4, @"^.{0,200}$", false);

            DetalleViaje = new FEPE_StringElement(5, @"^.{0,500}$", false);

            _IDValorReferencialServicio = new FEPE_StringElement(6, @"^.{0,2}$", false);
            // Preset code for element 6, the identifier paired with ValorReferencialServicio at
            // element 7. The pairs 8/9 and 10/11 follow the same pattern with "02" and "03".
            _IDValorReferencialServicio.Value = "01";

            // Allows at most two decimal places: "350.5" matches and "350.555" is rejected. An
            // empty value also matches the pattern.
            ValorReferencialServicio = new FEPE_DecimalElement(7, @"^\d{0,12}([\.]\d{1,2})?$", false);

            _IDValorReferencialCargaEfectiva = new FEPE_StringElement(8, @"^.{0,2}$", false);
            _IDValorReferencialCargaEfectiva.Value = "02";

            ValorReferencialCargaEfectiva = new FEPE_DecimalElement(9, @"^\d{0,12}([\.]\d{1,2})?$", false);

            _IDValorReferencialCargaUtil = new FEPE_StringElement(10, @"^.{0,2}$", false);
            _IDValorReferencialCargaUtil.Value = "03";

            ValorReferencialCargaUtil = new FEPE_DecimalElement(11, @"^\d{0,12}([\.]\d{1,2})?$", false);

            // Capped at 11 characters, unlike the 3-character type code that follows it.
            RUCAgenteVentas = new FEPE_StringElement(12, @"^.{0,11}$", false);

            TipoDocumentoAgenteVentas = new FEPE_StringElement(13, @"^.{0,3}$", false);

        }
    }
}
