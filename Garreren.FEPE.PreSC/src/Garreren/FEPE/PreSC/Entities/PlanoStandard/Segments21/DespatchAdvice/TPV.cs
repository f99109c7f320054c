/*
 * Defines the "TPV" record with "|" as separator and eight elements. It holds an 11-digit identity
 * number with its type and a name, a plate, and a second 11-digit number with its type. Two
 * optional strings come last; the first six elements are required.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class TPV : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_IntElement NumeroDocumentoIdentidad { get; set; }
        public FEPE_StringElement TipoDocumentoIdentidad { get; set; }
        public FEPE_StringElement Denominacion { get; set; }
        public FEPE_StringElement PlacaVehiculo { get; set; }
        public FEPE_IntElement NumeroDocumentoIdentidadConductor { get; set; }
        public FEPE_StringElement TipoDocumentoIdentidadConductor { get; set; }
        public FEPE_StringElement PlacaVehiculoSecundario { get; set; }
        public FEPE_StringElement NumeroContenedor { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public TPV()
        {
            this.Identifier = "TPV";
            this.Separator = "|";
            // This and the element at position 5 allow only 11 digits, where the DES and REM
            // numbers allow 15.
            this.NumeroDocumentoIdentidad = new FEPE_IntElement(1, @"^[0-9]{0,11}$", true);
            // A string element of up to 2 characters, where DES and REM use an integer element for
            // the type.
            this.TipoDocumentoIdentidad = new FEPE_StringElement(2, @"^.{0,2}$", true);
            this.Denominacion = new FEPE_StringElement(3, @"^.{0,100}$", true);
            this.PlacaVehiculo = new FEPE_StringElement(4, @"^.{0,8}$", true);
            this.NumeroDocumentoIdentidadConductor = new FEPE_IntElement(5, @"^[0-9]{0,11}$", true);
            this.TipoDocumentoIdentidadConductor = new FEPE_StringElement(6, @"^.{0,2}$", true);
            // Same 8-character cap as PlacaVehiculo, but optional.
            this.PlacaVehiculoSecundario = new FEPE_StringElement(7, @"^.{0,8}$", false);
            this.NumeroContenedor = new FEPE_StringElement(8, @"^.{0,17}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
