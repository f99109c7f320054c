/*
 * Defines the "DAM" record as two required string elements, a value of up to 20 characters and a
 * code of up to 2, with "|" as separator.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class DAM : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_StringElement NumeroDeDocumento { get; set; }
        public FEPE_StringElement CodigoDocumentoRelacionado { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public DAM()
        {
            this.Identifier = "DAM";
            this.Separator = "|";
            // Both patterns allow length zero, so the pattern alone also accepts an empty string;
            // requiredness comes only from the third argument.
            this.NumeroDeDocumento = new FEPE_StringElement(1, @"^.{0,20}$", true);
            this.CodigoDocumentoRelacionado = new FEPE_StringElement(2, @"^.{0,2}$", true);
        }

        #endregion ---------------- Constructors ----------------
    }
}
