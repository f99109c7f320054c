/*
 * Defines the "REF" record with "|" as separator. It holds a required identifier of up to 13
 * characters, then an optional code of up to 2 and an optional description of up to 50.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class REF : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_StringElement SerieNumeroDocumento { get; set; }
        public FEPE_StringElement CodigoTipoDocumento { get; set; }
        public FEPE_StringElement DescripcionTipoDocumento { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public REF()
        {
            this.Identifier = "REF";
            this.Separator = "|";
            // Same 13-character cap as the first element of CAB.
            this.SerieNumeroDocumento = new FEPE_StringElement(1, @"^.{0,13}$", true);
            this.CodigoTipoDocumento = new FEPE_StringElement(2, @"^.{0,2}$", false);
            this.DescripcionTipoDocumento = new FEPE_StringElement(3, @"^.{0,50}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
