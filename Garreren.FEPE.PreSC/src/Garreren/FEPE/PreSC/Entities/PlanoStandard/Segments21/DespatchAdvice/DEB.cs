/*
 * Defines the "DEB" record with "|" as separator. It holds a required code of up to 2 characters
 * followed by two optional date elements, each limited by its pattern to 10 characters.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class DEB : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_StringElement ModalidadTraslado { get; set; }
        public FEPE_DateTimeElement FechaInicioTraslado { get; set; }
        public FEPE_DateTimeElement FechaEntregaBienesTransportista { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public DEB()
        {
            this.Identifier = "DEB";
            this.Separator = "|";
            this.ModalidadTraslado = new FEPE_StringElement(1, @"^.{0,2}$", true);
            // The pattern limits only length, so any string of up to 10 characters passes it,
            // whatever its date layout.
            this.FechaInicioTraslado = new FEPE_DateTimeElement(2, @"^.{0,10}$", false);
            this.FechaEntregaBienesTransportista = new FEPE_DateTimeElement(3, @"^.{0,10}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
